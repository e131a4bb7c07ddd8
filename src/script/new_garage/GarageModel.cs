/*
 * Acts as the garage screen's controller, receiving the view's button events and driving the
 * upgrades, customization and premium sub-models. Init prepares five empty car slots, stores the
 * progress records and callbacks, registers with the view and builds the premium model. The
 * upgrades and customization models are created lazily from views found in the scene. Four flags
 * track which panel is up. Each tab handler closes the others, and returns early while sub-model
 * animations or a camera move are running. CheckForSpawn shows a cached car or instantiates one
 * from Resources, then sets the gun level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lorvizo.Analytics;
using Lorvizo.Social;
using UnityEngine;
using Event = Lorvizo.Analytics.AnalyticsEvent;
using Random = UnityEngine.Random;


public class GarageModel : MonoBehaviour, IGarageController
{
	private IGarageView _view;
	private UpgradesModel _upgradesModel;
	private CustomizationModel _custModel;
	private PremiumModel _premiumModel;

	private Progress.Game _pGame;
	private Progress.CarUpgrades _pCarUpgrades;
	private Progress.PlayerUpgrades _pPlayerUpgrades;

	private Action<Progress.Game> _gameCallBack;
	private GarageLogic.ShopData _shopData;

	private CarController _car;
	private PlayerController _player;
    private PlayerShopSkiner _playerSkin;

    private Action<Progress.CarUpgrades> _carUpgCallback;
	private Action<Progress.PlayerUpgrades> _playerUpgCallback;
	private Action<Progress.Game> _getCoinsFuelCallback;

    private List<GameObject> cars = new List<GameObject>();
    private List<CarController> cars2d = new List<CarController>();

    private GarageLogic _garageLogic;

	private bool _upgOpen, _premiumUpgOpen;
	private bool _custOpen, _premiumOpen;
    private bool firstStart = true;


	/// <summary>
	/// Returns early while customization or premium animations or the camera are moving, or when
	/// the basic upgrades panel is already open. Otherwise it highlights pointer 0, ensures the
	/// upgrades model exists, moves the camera back and closes any customization or premium panel.
	/// </summary>
	public void OnUpgradesClick()
	{
        if (((_custModel != null && _custModel.IsAnimPlaying) || _upgOpen || _view.IsCameraMoving() || _premiumModel.IsAnimPlaying))
            return;

        Audio.PlayAction(Audio.Action.OnClick);
        _view.SetButtonPointer(0);

        InitUpgrades();

        if (_view.IsCustCamera())
            _view.SetCustomCamera(false);

        if (_custModel != null && _custOpen)
        {
            _custOpen = false;
            _custModel.DisableAll();
            _custModel.SetMainCustPanel(false);
            _custModel.ResetPreview();
        }

        if (_premiumOpen)
        {
            _premiumOpen = false;
            _premiumModel.SetPremiumPanel(false);
            _premiumModel.ResetSkiner();
        }

        // Car 0 gets the normal upgrades panel and any higher index gets the super-car panel. Each
        // branch clears the other flag so only one upgrades variant counts as open.
        if (Progress.game.activeCar == 0 && !_upgOpen)
        {
            _upgOpen = true;
            _premiumUpgOpen = false;

            _upgradesModel.SetUpgradesPanel(true);
        }
        if (Progress.game.activeCar > 0 && !_premiumUpgOpen)
        {
            _premiumUpgOpen = true;
            _upgOpen = false;

            _upgradesModel.SetSuperCarUpgrades(true);
        }

    }

    public void SetCustomCamera(bool enable)
    {
        _view.SetCustomCamera(enable);
    }

    public void OnCustomizationClick()
	{
        // _premiumModel is read without a null check; it is created in Init.
        if (((_upgradesModel != null && _upgradesModel.IsAnimPlaying)
			|| (_custModel != null && _custModel.IsAnimPlaying)
			|| _view.IsCameraMoving() || _premiumModel.IsAnimPlaying))
            return;

        Audio.PlayAction(Audio.Action.OnClick);
        _view.SetButtonPointer(1);

        InitCustomization();

        if (!_view.IsCustCamera())
            _view.SetCustomCamera(true);


        if (_premiumOpen)
        {
            _premiumOpen = false;
            _premiumModel.SetPremiumPanel(false);
            _premiumModel.ResetSkiner();
        }
        
        if (_upgOpen)
        {
            _upgOpen = false;
            _upgradesModel.SetUpgradesPanel(false);
            _upgradesModel.ResetPreview();
        }

        if (_premiumUpgOpen)
        {
            _premiumUpgOpen = false;
            _upgradesModel.SetSuperCarUpgrades(false);
        }

        // Reopening is allowed here: if customization is already open but a sub-panel is showing,
        // the main panel is restored and the preview reset.
        if (!_custOpen || _custModel.IsSubPanelsOpened)
        {
            _custOpen = true;
            _custModel.SetMainCustPanel(true);
            _custModel.IsSubPanelsOpened = false;
            _custModel.ResetPreview();
        }
    }

	public void OnPremiumClick()
	{ 
	    // The _premiumOpen guard makes a second click while the panel is up do nothing.
	    // _upgradesModel is used directly, so this relies on InitCar having created it.
	    if (_upgradesModel.IsAnimPlaying || 
            _custModel != null && _custModel.IsAnimPlaying ||
		    _premiumModel.IsAnimPlaying || _premiumOpen || _view.IsCameraMoving())
		    return;

	    Audio.PlayAction(Audio.Action.OnClick);
	    _view.SetButtonPointer(2);

        _premiumOpen = true;

        if (_view.IsCustCamera())
            _view.SetCustomCamera(false);

        if (_upgOpen)
        {
            _upgOpen = false;
            _upgradesModel.SetUpgradesPanel(false);
            _upgradesModel.ResetPreview();
        }

        if (_premiumUpgOpen)
        {
            _premiumUpgOpen = false;
            _upgradesModel.SetSuperCarUpgrades(false);
        }

        if (_custModel != null && _custOpen)
        {
            _custOpen = false;
            _custModel.DisableAll();
            _custModel.SetMainCustPanel(false);
            _custModel.ResetPreview();
        }

        _premiumModel.SetPremiumPanel(true); 
	}

    public void OnAddCurrencyClick()
	{
		Audio.PlayAction(Audio.Action.OnClick);
		// The callback comes from GarageLogic and opens the coins-and-fuel window on the currency
		// tab.
		if (_getCoinsFuelCallback != null)
			_getCoinsFuelCallback(_pGame);
	}

	public void OnAddFuelClick()
	{
		Audio.PlayAction(Audio.Action.OnClick);
	    _garageLogic.ShowGetCoinsAndFuelWindow(false);
	}

	public void OnGoClick()
	{
		Audio.PlayAction(Audio.Action.OnStartGame);

	    // tripIsEnded selects endless mode over trip mode. When the matching fuel check returns
	    // true, the day counter is incremented and that scene loads. Otherwise control falls
	    // through to the no-fuel dialog.
	    if (!Progress.game.tripIsEnded)
	    {
	        if (GameEnergy.GetFuelForRace())
	        {
	            ++Progress.statistics.days;
	            Game.LoadLevel(Game.Scene.Trip);
	            return;
	        }
	    }
	    else
	    {
	        if (GameEnergy.GetFuelForEndless())
	        {
	            ++Progress.statistics.days;
	            Game.LoadLevel(Game.Scene.TripEndless);
	            return;
	        }
	    }

        _garageLogic.ShowDialogWindow(DialogWindowModel.DialogType.NoFuel);
	}
    public void OnBackClick()
	{
		Audio.PlayAction(Audio.Action.OnClick);
		Game.LoadLevel(Game.Scene.Menu);
	}
	
	public void OnAchClick()
	{
		Audio.PlayAction(Audio.Action.OnClick);
		Debug.Log("ShowAchievements");
		// When offline, the connection dialog is shown instead, and no analytics event is logged.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			_view.ShowConnectionWindow(false);
			return;
		}
		GameCenter.Instance.ShowAchievements();
		AnalyticsManager.LogEvent(Event.shop_clicks.achievements);
	}

	public void OnScoreClick()
	{
		Audio.PlayAction(Audio.Action.OnClick);
		Debug.Log("ShowLeaderBoards");
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			_view.ShowConnectionWindow(false);
			return;
		}
		GameCenter.Instance.ShowLeaderBoards();
		AnalyticsManager.LogEvent(Event.shop_clicks.scores);
	}

    public bool IsCustCamera()
    {
        return _view.IsCustCamera();
    }

    public void OnMailClick()
	{
		Audio.PlayAction(Audio.Action.OnClick);
		// The dialog's close callback recounts the mail badge.
		_garageLogic.ShowDialogWindow(DialogWindowModel.DialogType.Messages, (() => _view.UpdateMail()));
	}


    public void SetSuperGun(bool enable)
    {
        // Enabled means level 6. Disabled means level 5 for any car above index 0, and the
        // player's own active gun level for car 0.
        if (_upgradesModel != null)
            _upgradesModel.SetGunLevel(enable ? 6 : (Progress.game.activeCar > 0 ? 5 : Progress.Player.gunActLev));
    }

    public void SetGun(int level)
    {
        if (_upgradesModel != null)
        {
            _upgradesModel.SetGunLevel(level);
        }

    }

    public void Init(IGarageView view, GarageLogic garageLogic, Progress.Game pGame, Progress.CarUpgrades pCarUpgrades, 
		Progress.PlayerUpgrades pPlayerUpgrades, GarageLogic.ShopData shopData, Action<Progress.Game> gameCallback,
		Action<Progress.Game> getCoinsFuelCallBack)
	{
        // Five null slots let InitCar assign cars[index] and cars2d[index] directly for indices 0
        // to 4.
        for (int i = 0, len = 5; i < len; i++)
        {
            cars.Add(null);
            cars2d.Add(null);
        }


        _view = view;
		_garageLogic = garageLogic;
		_pGame = pGame;
		_pCarUpgrades = pCarUpgrades;
		_pPlayerUpgrades = pPlayerUpgrades;
		_shopData = shopData;
		_gameCallBack = gameCallback;
		_getCoinsFuelCallback = getCoinsFuelCallBack;

        // The view wires its buttons here. The premium model is built last, since the tab handlers
        // read _premiumModel unguarded.
        _view.Init(this);

		RefreshGarage(_pGame.currency);
		InitPremiumItems();
	}

    /// <summary>
    /// Hides every cached car, then activates the target if it is already built. Otherwise the
    /// first spawn is synchronous and later ones use the loading overlay. For example, target 3 on
    /// a later call with slot 3 empty starts InitCarWithLoading(3). Afterwards the super gun is
    /// applied if equipped; otherwise cars above index 0 get level 5 and car 0 keeps its gun.
    /// </summary>
    public void CheckForSpawn(int target)
    {
        foreach (var car in cars)
        {
            if (car != null) car.SetActive(false);
        }


        // The Count check keeps targets beyond the preallocated slots from indexing out of range;
        // those fall through to spawning.
        if (cars.Count > target && cars[target] != null)
        {
            cars[target].SetActive(true);
        }
        else
        {
            if (firstStart)
            {
                InitCar(target);
                firstStart = false;
            }
            else
                StartCoroutine(InitCarWithLoading(target));
        }

        if (Progress.premium.superGunEquiped)
        {
            SetSuperGun(true);
        }
        else if (target > 0)
        {
            SetGun(5);
        }
    }

    private IEnumerator InitCarWithLoading(int current)
    {
        // Two end-of-frame waits let the loading object render before the blocking load and
        // instantiation in InitCar.
        _premiumModel.SetLoadingObjActive(true);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        InitCar(current);
        _premiumModel.SetLoadingObjActive(false);
    }
    private void InitCar(int current)
    {
        // Loads the prefab named "Car_" plus the index. If it is missing, the error is logged and
        // the slot stays empty.
        var carGo = Resources.Load("Car_" + current);
        GameObject go;
        if (carGo != null)
        {
            go = (GameObject) Instantiate(carGo);
        }
        else
        {
            Debug.LogError("Cannot init car: " + "\"Car_" + current + "\"");
            return;
        }

        Transform transf = GameObject.Find("CarSpawnPoint").transform;
        // Assigning a parent keeps world scale by changing localScale, so the prefab's own local
        // scale is saved and restored.
        Vector3 cloneScale = go.transform.localScale;
        go.transform.parent = transf;
        go.transform.localPosition = new Vector2(0, 0);
        go.transform.rotation = transf.rotation;
        go.transform.localScale = cloneScale;
        go.transform.position = transf.position;

        // Per-car adjustments: car 2 is tilted -8 degrees and lowered 1.5, car 3 is scaled to 1.7,
        // and car 1 is shrunk to 90% further down.
        if (current.Equals(2))
        {
            go.transform.localRotation = Quaternion.Euler(new Vector3(0,0,-8));
            go.transform.localPosition = new Vector2(0, -1.5f);
        }

        if (current.Equals(3))
            go.transform.localScale = new Vector3(1.7f, 1.7f,2);

        _view.SetCar(current, go);
        _view.ShowCar(current);
        _car = _view.GetCurrentCar(current).GetComponent<CarController>();
        // Made kinematic and braked so the car stays still in the garage; its rider object is
        // hidden.
        _car.GetComponentInChildren<Rigidbody2D>().isKinematic = true;
        _car.Init(current);
        _car.Break(true);

        _player = _car.GetComponentInChildren<PlayerController>();
        _player.gameObject.SetActive(false);

        _playerSkin = FindObjectOfType<PlayerShopSkiner>();

        cars[current] = _view.GetCurrentCar(current);
        cars2d[current] = _car;

        if (current == 1)
            _car.transform.localScale *= 0.9f;

        // The upgrades model is built only once, with the _car and _playerSkin from that first
        // spawn. The panel matching the active car is opened at the same time.
        if (_upgradesModel == null)
        {
            InitUpgrades();
            if (Progress.game.activeCar == 0)
            {
                _upgOpen = true;
                _upgradesModel.SetUpgradesPanel(true);
            }
            else if (_upgradesModel != null)
            {
                if (!_premiumUpgOpen)
                {
                    _premiumUpgOpen = true;
                    _upgradesModel.SetSuperCarUpgrades(true);
                }
            }

        }

        
    }

    public void RefreshGarage(int currency)
    {
        SetCurrency(currency);
    }

    public void SetCurrency(int currency)
    {
        _view.SetCurrencyText(currency);
    }

    public void SetFuel(int fuel)
    {
        _view.SetFuelText(fuel);
    }
    private void InitUpgrades()
	{
		// Built at most once; later calls do nothing.
		if (_upgradesModel == null)
		{
			GameObject go = FindObjectOfType<UpgradesView>().gameObject;
			IUpgradesView view = (IUpgradesView) go.GetComponent(typeof(IUpgradesView));
			_upgradesModel = new UpgradesModel(view, _garageLogic, _pGame, _pCarUpgrades, _pPlayerUpgrades, _shopData, _car, _playerSkin,
			_gameCallBack, _carUpgCallback, _playerUpgCallback);
            _view.SetButtonPointer(0);
        }
	}
	
	private void InitCustomization()
	{
		if (_custModel == null)
		{
			GameObject go = FindObjectOfType<CustomizationView>().gameObject;
			ICustomizationView view = (ICustomizationView) go.GetComponent(typeof(ICustomizationView));
			// The supplied delegate refreshes the displayed currency from _pGame whenever the
			// customization model invokes it.
			_custModel = new CustomizationModel(view, _garageLogic, 
				_pPlayerUpgrades, _pGame, _shopData, delegate {SetCurrency(_pGame.currency);});
		}
	}

	private void InitPremiumItems()
	{
        // Built at most once, receiving this controller so it can call back into the garage.
        if (_premiumModel == null)
		{
			GameObject go = FindObjectOfType<PremiumView>().gameObject;
			IPremiumView view = (IPremiumView) go.GetComponent(typeof(IPremiumView));
			_premiumModel = new PremiumModel(view, this);
		}
	}
}
