/*
 * Unity view for the dialog window. It holds the serialized panel objects and buttons, forwards
 * button clicks to the controller passed to Init, and switches panels when the controller asks.
 * Init must run before any click reaches the controller, because the listeners are attached there.
 * The fuel panel lives in a separate scene. That scene is loaded additively on first use, and its
 * model is cached until its own close callback destroys it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class DialogWindowView : MonoBehaviour, IDialogWindowView
{
    #region Fields

    [SerializeField]
    private GameObject _panelConnection;

    [SerializeField]
    private GameObject _panelMessage;

    [SerializeField]
    private GameObject _panelNoFuel;

    [SerializeField]
    private GameObject _panelAskForFuel;

    [SerializeField]
    private Button _pMessageBtnClose;

    [SerializeField]
    private Button _pNoFuelBtnClose;

    [SerializeField]
    private Button _pNoFuelBtnGetFuel;

    [SerializeField]
    private Button _pNoFuelBtnAsk;

    [SerializeField]
    private Button _pAskBtnClose;

    [SerializeField]
    private Button _pConnectBtnClose;

    /// <summary>
    /// Needs at least two entries: index 0 is shown while disconnected and index 1 while connected.
    /// </summary>
    [SerializeField]
    private List<GameObject> _connectContent = new List<GameObject>();

    private IDialogWindowController _controller;
    private GetCoinsAndFuelModel _getCoinsAndFuelModel = null;

    #endregion

    public void Init(IDialogWindowController controller)
    {
        _controller = controller;
        AttachEvents();
    }

    #region IDialogWindowView implementation

    public void SetPanel(DialogWindowModel.DialogType type, bool show)
    {
        // A type with no matching case leaves every panel unchanged.
        switch(type)
        {
            case DialogWindowModel.DialogType.Connection:
                _panelConnection.SetActive(show);
                break;
            case DialogWindowModel.DialogType.Messages:
                _panelMessage.SetActive(show);
                break;
            case DialogWindowModel.DialogType.NoFuel:
                _panelNoFuel.SetActive(show);
                break;
            case DialogWindowModel.DialogType.AskFoeFuel:
                _panelAskForFuel.SetActive(show);
                break;
        }
    }

    public void ShowFuelPanel()
    {
        // Passing false makes the loaded panel show fuel rather than currency.
        this.StartCoroutine(InitGetCoinsAndFuel(false));
    }

    public void SetConnectPanel(bool isConnected)
    {
        _connectContent[0].SetActive(!isConnected);
        _connectContent[1].SetActive(isConnected);
    }

    #endregion

    #region Helpers

    private void AttachEvents()
    {
        _pMessageBtnClose.onClick.AddListener(_controller.OnMessageBtnClose);
        _pNoFuelBtnClose.onClick.AddListener(_controller.OnNoFuelBtnClose);
        _pNoFuelBtnGetFuel.onClick.AddListener(_controller.OnNoFuelBtnGet);
        _pNoFuelBtnAsk.onClick.AddListener(_controller.OnNoFuelBtnAsk);
        _pAskBtnClose.onClick.AddListener(_controller.OnAskBtnClose);
        _pConnectBtnClose.onClick.AddListener(_controller.OnConnectBtnClose);
    }

    private IEnumerator InitGetCoinsAndFuel(bool isShowCurrency = true)
    {
        if (_getCoinsAndFuelModel == null)
        {
            // Objects from an additively loaded scene only exist a frame later, so the lookup
            // waits one frame.
            Application.LoadLevelAdditive("GetCoinsAndFuel");
            yield return 0;
            GameObject go = FindObjectOfType<GetCoinsAndFuelView>().gameObject;
            IGetCoinsAndFuelView view = (IGetCoinsAndFuelView)go.GetComponent(typeof(IGetCoinsAndFuelView));
            // The close callback destroys the loaded canvas and clears the cache, so the next
            // request loads the scene again rather than reusing a destroyed view.
            _getCoinsAndFuelModel = new GetCoinsAndFuelModel(view, () =>
            {
                GameObject obj = GameObject.Find("GetCoinsAndFuelCanvas");
                if (obj != null)
                {
                    Destroy(obj);
                }
                _getCoinsAndFuelModel = null;
                return;
            });
        }

        // When the model is already cached, this runs in the same frame without loading anything.
        if (isShowCurrency)
        {
            _getCoinsAndFuelModel.ShowCurrency();
        }
        else
        {
            _getCoinsAndFuelModel.ShowFuel();
        }
    }

    #endregion
}
