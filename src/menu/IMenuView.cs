public interface IMenuView
{
    void Init(IMenuController controller);
    void SetSettingsPanel(bool enable);
    void SetMusicBtn(bool toggle);
    void SetSoundBtn(bool toggle);
    void SetSettingsContent(bool enable);
    void SetCredits(bool enable);
    void ShowResetConfirmBtns();
    void SetResetBtn(bool eneble);
    void SetFacebookBtn(bool login);
    void SetRestoreWindow(bool isRestored);
    void SetMenuFacebookBtn(bool isConnected);
    void ShowConnectionWindow(bool isConnected);
}
