/*
 * Sets up the garage scene. On Awake it reports the garage game state and caches the saved game,
 * first car and player upgrade records. It then attaches a GarageModel wired to the scene's
 * GarageView and to shop tables parsed from an XML resource. A coroutine waits one second, has the
 * model spawn the active car, and hides the preloader. The dialog and coins-and-fuel windows are
 * loaded as additive scenes on first request and their models reused. The coins-and-fuel model is
 * dropped when its window closes, so the next request loads the scene again.
 */
using UnityEngine;
using System.Collections;
using System;
using Lorvizo.Ads;
using Lorvizo.Social;
using Random = UnityEngine.Random;


public class GarageLogic : MonoBehaviour
{
	private Progress.Game _pGame;
	private Progress.CarUpgrades _pCarUpgrades;
	private Progress.PlayerUpgrades _pPlayerUpgrades;

	private GarageModel _garageModel;
	private GetCoinsAndFuelModel _getCoinsAndFuelModel;

	private Action<Progress.Game> _callBack;
	private Action<Progress.Game> _getCoinsFuelCallback;
	
	[SerializeField]
	private GameObject _preloader;

	private DialogWindowModel _dialogWindowModel;

    /// <summary>
    /// Loads the shopData text asset from Resources and deserializes it. If the asset is absent,
    /// the `as` cast yields null and reading `.text` throws.
    /// </summary>
    public static ShopData GetShopData()
    {
        var textAsset = Resources.Load("shopData") as TextAsset;
        return XML.Deserialize<ShopData>(textAsset.text);
    }
	
    private void Awake()
    {
        Game.OnStateChange(Game.gameState.Garage);
        InitGarage();
    }
    /// <summary>
    /// Holds one int array per upgrade or clothing category, each preallocated with six slots and
    /// filled from the shopData XML.
    /// </summary>
    public class ShopData
    {
        public int[] armor = new int[6];
        public int[] launcher = new int[6];
        public int[] recharger = new int[6];
        public int[] ram = new int[6];
        public int[] gun = new int[6];
        public int[] hat = new int[6];
        public int[] jacket = new int[6];
        public int[] strap = new int[6];
        public int[] pants = new int[6];
        public int[] shoes = new int[6];


    }
    private void InitGarage()
	{
		_pGame = Progress.game;
		_pCarUpgrades = Progress.cars[0];
		_pPlayerUpgrades = Progress.Player;
		
		// Handed to the model as its game callback so sub-models can refresh the displayed
		// currency. It reads _garageModel only when invoked, and that field is assigned below.
		Action<Progress.Game> gameCallback = delegate(Progress.Game game)
		{
			_garageModel.SetCurrency(game.currency);
		};

        // Ignores its argument and opens the coins-and-fuel window on its currency tab.
        Action<Progress.Game> getCoinsFuelCallback = delegate (Progress.Game game)
        {
            ShowGetCoinsAndFuelWindow();
        };


        // Takes the first GarageView found and reaches it through its IGarageView component.
        GameObject go = FindObjectOfType<GarageView>().gameObject;
		IGarageView view = (IGarageView) go.GetComponent(typeof(IGarageView));
		
		// The model is added as a component so it can run coroutines. Init must be called before
		// any other model method is used.
		_garageModel = gameObject.AddComponent<GarageModel>();
		_garageModel.Init(view, this, _pGame, _pCarUpgrades, _pPlayerUpgrades, GetShopData(), gameCallback, getCoinsFuelCallback);
		_garageModel.SetFuel(GameEnergy.GetEnergy);

        StartCoroutine(HidePreloader());
    }

   private IEnumerator HidePreloader()
    {
        yield return Utilities.WaitForRealSeconds(1f);
        // Spawning happens after the wait, while the preloader still covers the screen.
        _garageModel.CheckForSpawn(Progress.game.activeCar);
        _preloader.SetActive(false);
    }
    
    /// <summary>
    /// Uses _garageModel directly, so it requires InitGarage to have run.
    /// </summary>
    public void SetCustomCamera(bool enable)
    {
        _garageModel.SetCustomCamera(enable);
    }

    public void SetSuperGun(bool enable)
    {
        if (_garageModel != null)
        {
            _garageModel.SetSuperGun(enable);
        }
    }

    public void ShowGetCoinsAndFuelWindow(bool isShowCurrency = true)
    {
        StartCoroutine(InitGetCoinsAndFuel(isShowCurrency));
    }

    public void ShowDialogWindow(DialogWindowModel.DialogType type, Action closeCallback = null)
    {
        StartCoroutine(InitDialogWindow(type, closeCallback));
    }

    /// <summary>
    /// The first call loads DialogCanvas additively and yields one frame so its objects exist
    /// before the search. Later calls reuse the model and only swap the close callback and the
    /// panel shown.
    /// </summary>
    private IEnumerator InitDialogWindow(DialogWindowModel.DialogType type, Action closeCallback = null)
    {
        if (_dialogWindowModel == null)
        {
            Application.LoadLevelAdditive("DialogCanvas");
            yield return 0;

            GameObject go = FindObjectOfType<DialogWindowView>().gameObject;
            IDialogWindowView view = (IDialogWindowView)go.GetComponent(typeof(IDialogWindowView));
            _dialogWindowModel = new DialogWindowModel(view, closeCallback);
        }
        _dialogWindowModel.SetCloseCallback(closeCallback);
        _dialogWindowModel.SetPanel(type);
    }

    private IEnumerator InitGetCoinsAndFuel(bool isShowCurrency = true)
	{
		if (_getCoinsAndFuelModel == null)
		{
			Application.LoadLevelAdditive("GetCoinsAndFuel");
			yield return 0;
			
			GameObject go = FindObjectOfType<GetCoinsAndFuelView>().gameObject;
			IGetCoinsAndFuelView view = (IGetCoinsAndFuelView) go.GetComponent(typeof(IGetCoinsAndFuelView));

			// The close delegate destroys the loaded canvas and clears the field, so the next
			// request reloads the scene and builds a new model.
			_getCoinsAndFuelModel = new GetCoinsAndFuelModel(view, delegate
			{
				GameObject destroyObj = GameObject.Find("GetCoinsAndFuelCanvas");
				if (destroyObj != null) Destroy(destroyObj);
			    _getCoinsAndFuelModel = null;
            });
		}
		// True shows the currency tab and false shows the fuel tab; the fuel button in the model
		// passes false.
		if (isShowCurrency) _getCoinsAndFuelModel.ShowCurrency();
		else _getCoinsAndFuelModel.ShowFuel();
	}
}
