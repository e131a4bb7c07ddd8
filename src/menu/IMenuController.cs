public interface IMenuController
{
    void OnSettingsClick();
    void OnCloseClick();
    void OnMusicClick();
    void OnSoundClick();
    void OnCreditsClick();
    void OnResetClick();
    void OnResetYesClick();
    void OnResetNoClick();
    void OnRestoreClick();
    void OnPlayClick();
    void OnFacebookClick();
    void OnMenuFacebookClick();
    void OnAchClick();
    void OnScoreClick();
}
