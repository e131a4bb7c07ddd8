public interface IDialogWindowView
{
    void Init(IDialogWindowController controller);
    void SetPanel(DialogWindowModel.DialogType type, bool show);
    void ShowFuelPanel();
    void SetConnectPanel(bool isConnected);
}
