/// <summary>
/// Connects the dialog view to the rest of the game. Callers open or close panels by DialogType.
/// The view's buttons call back into the On... handlers, and each handler plays a click sound and
/// then hides, opens or fills a panel through the view.
/// </summary>
public class DialogWindowModel : IDialogWindowController
{
    #region Fields

    private IDialogWindowView _view;
    private System.Action _closeCallback;

    #endregion

    public DialogWindowModel(IDialogWindowView view, System.Action closeCallback = null)
    {
        _view = view;
        // Init wires the view's buttons to this object, so the button handlers below are reachable
        // once the constructor returns.
        _view.Init(this);
        _closeCallback = closeCallback;
    }

    public void SetCloseCallback(System.Action closeCallback)
    {
        _closeCallback = closeCallback;
    }

    public void SetPanel(DialogType type, bool show = true)
    {
        _view.SetPanel(type, show);
    }

    public void SetConnectPanel(bool isConnected)
    {
        _view.SetConnectPanel(isConnected);
    }

    #region Button Event

    public void OnMessageBtnClose()
    {
        Audio.PlayAction(Audio.Action.OnClick);
        // Only the messages panel runs the close callback, and it runs before the panel is hidden.
        if(_closeCallback != null)
            _closeCallback();
        SetPanel(DialogType.Messages, false);
    }

    public void OnNoFuelBtnClose()
    {
        Audio.PlayAction(Audio.Action.OnClick);
        SetPanel(DialogType.NoFuel, false);
    }

    public void OnNoFuelBtnGet()
    {
        Audio.PlayAction(Audio.Action.OnClick);
        _view.ShowFuelPanel();
    }

    public void OnNoFuelBtnAsk()
    {
        Audio.PlayAction(Audio.Action.OnClick);
        // The ask panel opens on top of the no-fuel panel without hiding it, so closing the ask
        // panel leaves the no-fuel panel showing.
        _view.SetPanel(DialogType.AskFoeFuel, true);
    }

    public void OnAskBtnClose()
    {
        Audio.PlayAction(Audio.Action.OnClick);
        _view.SetPanel(DialogType.AskFoeFuel, false);
    }

    public void OnConnectBtnClose()
    {
        Audio.PlayAction(Audio.Action.OnClick);
        _view.SetPanel(DialogType.Connection, false);
    }

    #endregion

    public enum DialogType
    {
        Connection,
        Messages,
        NoFuel,
        AskFoeFuel
    }
}
