public interface IDialogWindowController
{
    void OnMessageBtnClose();
    void OnNoFuelBtnClose();
    void OnNoFuelBtnGet();
    void OnNoFuelBtnAsk();
    void OnAskBtnClose();
    void OnConnectBtnClose();
}
