/*
 * Serves as the garage screen's view for the controller. It wires the serialized buttons to the
 * controller's handlers and holds the car objects by index. It shows currency, fuel, candy and
 * mail counts, and animates the camera between its start framing and a customization framing.
 * OnEnable records the camera and canvas starting state and subscribes to mail request loading.
 * For players with no purchase, it also shows a top banner and shifts the currency panel down.
 * Dialog and fortune scenes are loaded additively on first use and their objects reused after
 * that.
 */
using Lorvizo.Ads;
using Lorvizo.Social;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GarageView : MonoBehaviour, IGarageView
{
    [SerializeField]
    private Button _upgButton;
    [SerializeField]
    private Button _custButton;
    [SerializeField]
    private Button _premiumBtn;
    [SerializeField]
    private Button _addCurrencyButton;
    [SerializeField]
    private Button _addFuelButton;
    [SerializeField]
    private Button _goButton;
    [SerializeField]
    private Button _backButton;
    [SerializeField]
    private Button _achButton;
    [SerializeField]
    private Button _scoreButton;
    [SerializeField]
    private Button _btnFortune;
    [SerializeField]
    private Button _mailBtn;
    /// <summary>
    /// One pointer image per tab. The controller uses index 0 for upgrades, 1 for customization and
    /// 2 for premium.
    /// </summary>
    [SerializeField]
    private List<Image> _btnPointerList = new List<Image>(4);
    [SerializeField]
    private Text _currencyText;
    [SerializeField]
    private Text _fuelText;
    [SerializeField]
    private Image _infinityFuelImage;
    [SerializeField]
    private Text _candiesText;
    [SerializeField]
    private GameObject _mailObj;
    [SerializeField]
    private Camera _camera;
    [SerializeField]
    private Canvas _canvas;
    [SerializeField] private RectTransform CurrencyPanel;

    /// <summary>
    /// Indexed by car number. SetCar overwrites entries with spawned instances, so there must be a
    /// slot for every index used.
    /// </summary>
    [SerializeField]
    private List<GameObject> _carsList = new List<GameObject>();

    private IGarageController _controller;
    private DialogWindowModel _dialogWindowModel;

    /// <summary>
    /// Target camera position and orthographic size for customization mode.
    /// </summary>
    private Vector3 _needCameraPos = new Vector3(-6.7f, -7.5f);
    private float _needCameraSize = 9f;
    private Vector3 _startCameraPos;
    private float _startCameraSize;
    private RenderMode _startRenderMode;
    /// <summary>
    /// Frames per camera transition. Each frame lerps by i/_step, so 30 gives 31 updates from t=0
    /// to t=1.
    /// </summary>
    private int _step = 30;

    private bool _isCameraMoving;
    private bool _isCustomCamera;

    private FortuneView fw;

    void OnEnable()
    {
        // The captured starting camera position, size and render mode are what leaving
        // customization returns to.
        _startCameraPos = _camera.transform.localPosition;
        _startCameraSize = _camera.orthographicSize;
        _startRenderMode = _canvas.renderMode;
        // This subscription is paired with the removal in OnDisable.
        FBMail.OnRequestsLoaded += OnRequestsLoaded;
        FBMail.LoadRequests();
        UpdateMail();

        if (!Progress.game.atLeastOnePurchase)
        {
            SetCurrencyWithAds();
            AdsManager.AdMobBannerShow(TextAnchor.UpperCenter);
        }
    }

    public void SetCurrencyWithAds()
    {
        float h = Screen.height;
        float w = Screen.width;
        // The offset scales with the short-to-long side ratio. For example, 1080x1920 gives
        // 0.5625, so the panel moves to y -78.75. The editor branch sets localPosition and devices
        // set anchoredPosition.
        float ratio = (h < w) ? (h / w) : (w / h);
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            CurrencyPanel.localPosition = new Vector3(0, -140*ratio);
        }
        else
        {
            CurrencyPanel.anchoredPosition = new Vector3(0, -140*ratio);
        }
    }
    
    void OnDisable()
    {
        FBMail.OnRequestsLoaded -= OnRequestsLoaded;
        
        AdsManager.AdMobBannerHide();
    }

    private void OnRequestsLoaded(List<FBRequest> list)
    {
        UpdateMail();
    }

    public void UpdateMail()
    {
        // The badge count is unique asks plus unique sends. At zero, the mail button is disabled
        // and the counter hidden, though its text is still written.
        int count = FBMail.GetUniqueAsks().Count + FBMail.GetUniqueSends().Count;
        if (count > 0)
        {
            _mailObj.transform.FindChild("Mail").GetComponent<Button>().enabled = true;
            _mailObj.transform.FindChild("Counter 1").gameObject.SetActive(true);
            _mailObj.transform.FindChild("Counter 1").FindChild("Marker").FindChild("Text").GetComponent<Text>().text = count.ToString();
        }
        else
        {
            _mailObj.transform.FindChild("Mail").GetComponent<Button>().enabled = false;
            _mailObj.transform.FindChild("Counter 1").gameObject.SetActive(false);
            _mailObj.transform.FindChild("Counter 1").FindChild("Marker").FindChild("Text").GetComponent<Text>().text = count.ToString();
        }
        
    }

    public void SetCar(int id, GameObject referenceGO)
    {
        _carsList[id] = referenceGO;
    }
    public void ShowCar(int current)
    {
        _carsList[current].SetActive(true);
    }
    public void hideCars(int current)
    {
        _carsList[current].SetActive(false);
    }
    public GameObject GetCurrentCar(int current)
    {
        return _carsList[current];
    }

    public void SetCustomCamera(bool enable)
    {
        StartCoroutine(MoveCamera(enable));
    }

    /// <summary>
    /// Lerps from the camera's current state, so a reverse move starts wherever the camera is.
    /// Entering switches the canvas to world space before moving. Leaving restores the saved render
    /// mode only after the move. _isCameraMoving stays true through the loop, which the
    /// controller's click guards check.
    /// </summary>
    private IEnumerator MoveCamera(bool enable)
    {
        Vector3 startPos = _camera.transform.localPosition;
        float size = _camera.orthographicSize;
        if (enable)
        {
            _canvas.renderMode = RenderMode.WorldSpace;
            for (int i = 0; i <= _step; i++)
            {
                _camera.transform.localPosition = Vector3.Lerp(startPos, _needCameraPos, i / (float)_step);
                _camera.orthographicSize = Mathf.Lerp(size, _needCameraSize, i / (float)_step);
                _isCameraMoving = true;
                yield return null;
            }
            _isCustomCamera = true;
        }
        else
        {
                     
            for (int i = 0; i <= _step; i++)
            {
                _camera.transform.localPosition = Vector3.Lerp(startPos, _startCameraPos, i / (float)_step);
                _camera.orthographicSize = Mathf.Lerp(size, _startCameraSize, i / (float)_step);
                _isCameraMoving = true;
                yield return null;
            }
            _canvas.renderMode = _startRenderMode;
            _isCustomCamera = false;
        }
        _isCameraMoving = false;
        yield return null;
    }

    public bool IsCameraMoving()
    {
        return _isCameraMoving;
    }

    public bool IsCustCamera()
    {
        return _isCustomCamera;
    }

    /// <summary>
    /// Runs every frame, so a value passed to SetCurrencyText is replaced by the saved total on the
    /// next frame. With infinite fuel, the number is hidden and the infinity image shown. The
    /// activeSelf checks skip redundant SetActive calls.
    /// </summary>
    private void Update()
    {
        _currencyText.text = Progress.game.currency.ToString();
        if (!Progress.gameEnergy.isInfinite)
        {
            _fuelText.text = GameEnergy.GetEnergy.ToString();
        }
        else
        {
            if (_fuelText.gameObject.activeSelf) _fuelText.gameObject.SetActive(false);
            if (!_infinityFuelImage.gameObject.activeSelf) _infinityFuelImage.gameObject.SetActive(true);
        }

    }

    public void Init(IGarageController controller)
    {
        _controller = controller;
        AttachEvents();
    }

    public void SetCurrencyText(int currency)
    {
        _currencyText.text = currency.ToString();
    }

    public void SetFuelText(int fuel)
    {
        _fuelText.text = fuel.ToString();
    }

    /// <summary>
    /// Deactivates every pointer, then activates the one at current; an index outside the list
    /// throws.
    /// </summary>
    public void SetButtonPointer(int current)
    {
        for (int i = 0; i < _btnPointerList.Count; i++)
        {
            _btnPointerList[i].gameObject.SetActive(false);
        }
        _btnPointerList[current].gameObject.SetActive(true);
    }

    /// <summary>
    /// Each call adds another listener to every button, so this runs once through Init. The fortune
    /// button is handled in the view rather than the controller. The candy counter's parent is
    /// hidden when the count is zero.
    /// </summary>
    private void AttachEvents()
    {
        _upgButton.onClick.AddListener(_controller.OnUpgradesClick);
        _custButton.onClick.AddListener(_controller.OnCustomizationClick);
        _premiumBtn.onClick.AddListener(_controller.OnPremiumClick);
        _addCurrencyButton.onClick.AddListener(_controller.OnAddCurrencyClick);
        _addFuelButton.onClick.AddListener(_controller.OnAddFuelClick);
        _goButton.onClick.AddListener(_controller.OnGoClick);
        _backButton.onClick.AddListener(_controller.OnBackClick);
        _achButton.onClick.AddListener(_controller.OnAchClick);
        _scoreButton.onClick.AddListener(_controller.OnScoreClick);
        _btnFortune.onClick.AddListener(()=>{ShowFortune();});

        _candiesText.text = Progress.game.candy.ToString();
        _candiesText.transform.parent.gameObject.SetActive(Progress.game.candy>0);
        _mailBtn.onClick.AddListener(_controller.OnMailClick);
    }

    /// <summary>
    /// The first use loads the fortune scene; later uses show the cached FortuneView. Both paths
    /// pass a close callback that refreshes the candy text and its visibility.
    /// </summary>
    private void ShowFortune()
    {
        Audio.PlayAction(Audio.Action.OnClick);
        if (fw == null)
        {
            StartCoroutine(LoadFortuneAndShow());
        }
        else
        {
            fw.Show(()=>
            {
                _candiesText.text = Progress.game.candy.ToString();
                _candiesText.transform.parent.gameObject.SetActive(Progress.game.candy>0);
            });
        }

    }

    IEnumerator LoadFortuneAndShow()
        {
            // Yields one frame after the additive load so the scene's objects exist before
            // FindObjectOfType.
            Application.LoadLevelAdditive(Game.Scene.Fortune.ToString());
            yield return null;
            fw = FindObjectOfType<FortuneView>();
            fw.Show(()=>
            {
                _candiesText.text = Progress.game.candy.ToString();
                _candiesText.transform.parent.gameObject.SetActive(Progress.game.candy>0);
            });
        }

    public void ShowConnectionWindow(bool isConnected)
    {
        StartCoroutine(InitDialogWindow(DialogWindowModel.DialogType.Connection, isConnected));
    }

    /// <summary>
    /// This view keeps its own dialog model, created on first call after loading DialogCanvas and
    /// waiting a frame. Each call selects the panel and then sets the connection state.
    /// </summary>
    private IEnumerator InitDialogWindow(DialogWindowModel.DialogType type, bool isConnected)
    {
        if (_dialogWindowModel == null)
        {
            Application.LoadLevelAdditive("DialogCanvas");
            yield return 0;

            GameObject go = FindObjectOfType<DialogWindowView>().gameObject;
            IDialogWindowView view = (IDialogWindowView)go.GetComponent(typeof(IDialogWindowView));
            _dialogWindowModel = new DialogWindowModel(view, null);
        }
        _dialogWindowModel.SetPanel(type);
        _dialogWindowModel.SetConnectPanel(isConnected);
        yield break;
    }
}
