public interface IGUIController
{
    void OnGoClick();
    void OnPauseClick();
    void OnResumeClick();
    void OnMusicClick();
    void OnSoundClick();
    void OnHomeClick();
    void OnRestartClick();
    void OnFuelClick();
    void OnShareClick();
}
