/*
 * Drives the coin and fuel shop screen. Init stores the controller and wires each button to it,
 * and pack buttons pass their GameObject name on click. The controller then calls the Set methods
 * to open panels and fill in prices, pack sizes and balances. Store prices come from InAppManager
 * and fall back to PriceConfig defaults when empty. While the main panel is active, Update
 * refreshes the fuel count every frame. On the fuel tab it also updates the refill bar and a timer
 * button that replaces the first fuel pack until energy is full again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GetCoinsAndFuelView : MonoBehaviour, IGetCoinsAndFuelView
{
    #region Var

    /// <summary>
    /// Update returns at once while this panel is inactive, so fuel text, the refill bar and the
    /// timer only change while the shop is shown.
    /// </summary>
    [SerializeField]
    private GameObject _mainPanel;
    [SerializeField]
    private GameObject _currencyContent;
    [SerializeField]
    private GameObject _fuelContent;
    [SerializeField]
    private GameObject _noVideoPanel;

    [SerializeField]
    private Button _closeVideoBtn;
    [SerializeField]
    private Button _currencyBtn;
    [SerializeField]
    private Button _fuelBtn;
    [SerializeField]
    private Button _closeBtn;
    [SerializeField]
    private Button _fuelTimerBtn;

    [SerializeField]
    private Image _energyFill;

    /// <summary>
    /// AttachEvents and the price setters index entries 0 to 4, so at least five buttons must be
    /// assigned. Each button's GameObject name is what the controller receives on click.
    /// </summary>
    [SerializeField]
    private List<Button> _currencyBtns = new List<Button>();
    /// <summary>
    /// This list also needs five entries. Entry 0 is swapped out for _fuelTimerBtn while energy
    /// refills, and the last entry is the one locked by SetInfinityFuelIcon.
    /// </summary>
    [SerializeField]
    private List<Button> _fuelBtns = new List<Button>();

    [SerializeField]
    private List<Text> _currencyText = new List<Text>();
    [SerializeField]
    private List<Text> _fuelText = new List<Text>();
    /// <summary>
    /// Paired by index with _fuelText in SetInfinityFuelIcon, so it needs at least as many entries
    /// as _fuelText.
    /// </summary>
    [SerializeField]
    private List<Image> _infinityFuelIcons = new List<Image>();

    /// <summary>
    /// Entry 0 is never written by SetCurrencyPricesAndValues; only entries 1 to 4 receive benefit
    /// text.
    /// </summary>
    [SerializeField]
    private List<Text> _currencyBenefit = new List<Text>();
    [SerializeField]
    private List<Text> _currencyValues = new List<Text>();
    [SerializeField]
    private List<Text> _currencyPrices = new List<Text>();

    /// <summary>
    /// Only entries 1 to 3 are written, by SetFuelPricesAndValues.
    /// </summary>
    [SerializeField]
    private List<Text> _fuelBenefits = new List<Text>();
    [SerializeField]
    private List<Text> _fuelValues = new List<Text>();
    [SerializeField]
    private List<Text> _fuelPrices = new List<Text>();

    private IGetCoinsAndFuelController _controller;

    #endregion

    #region Public

    /// <summary>
    /// Must run before any button does anything, since every listener calls into _controller; each
    /// call adds another set of listeners to the same buttons.
    /// </summary>
    public void Init(IGetCoinsAndFuelController controller)
    {
        _controller = controller;

        AttachEvents();
    }

    public void SetMainPanel(bool enable)
    {
        _mainPanel.SetActive(enable);

        // Opening the panel is the point where already owned infinite fuel is shown, by swapping
        // the fuel counts for infinity icons.
        if (enable)
            CheckInfinityFuel();
    }

    public void SetCurrencyContent(bool enable)
    {
        _currencyContent.SetActive(enable);

        if (enable)
            Lorvizo.Analytics.AnalyticsManager.LogEvent<Lorvizo.Analytics.AnalyticsEvent.coins_screen>(Lorvizo.Analytics.AnalyticsEvent.coins_screen.viewed, string.Empty);
    }

    public void SetFuelContent(bool enable)
    {
        _fuelContent.SetActive(enable);

        if (enable)
            Lorvizo.Analytics.AnalyticsManager.LogEvent<Lorvizo.Analytics.AnalyticsEvent.fuel_screen>(Lorvizo.Analytics.AnalyticsEvent.fuel_screen.viewed, string.Empty);
    }

    private void CheckInfinityFuel()
    {
        if (Progress.gameEnergy.isInfinite)
            SetInfinityFuelIcon();
    }

    public void SetCurrencyText(int currency)
    {
        // Inactive labels are skipped and keep whatever they last showed.
        for (int i = 0; i < _currencyText.Count; i++)
            if (_currencyText[i].gameObject.activeSelf)
                _currencyText[i].text = currency.ToString();
    }

    public void SetFuelText(int fuel)
    {
        // With infinite fuel the counts are left as they are, since SetInfinityFuelIcon has hidden
        // those labels.
        if (Progress.gameEnergy.isInfinite)
            return;

        for (int i = 0; i < _fuelText.Count; i++)
            if (_fuelText[i].gameObject.activeSelf)
                _fuelText[i].text = fuel.ToString();
    }

    public void SetCurrencyPricesAndValues()
    {
        // Store products CoinsPack0 to CoinsPack4 map to labels 0 to 4 and to the config fields
        // numbered 1 to 5, so CoinsPack0 pairs with coinsPack1DefaultPrice.
        string pricePack1 = Lorvizo.InAppPurchases.InAppManager.instance.GetPrice(Lorvizo.InAppPurchases.Purchase.CoinsPack0);
        string pricePack2 = Lorvizo.InAppPurchases.InAppManager.instance.GetPrice(Lorvizo.InAppPurchases.Purchase.CoinsPack1);
        string pricePack3 = Lorvizo.InAppPurchases.InAppManager.instance.GetPrice(Lorvizo.InAppPurchases.Purchase.CoinsPack2);
        string pricePack4 = Lorvizo.InAppPurchases.InAppManager.instance.GetPrice(Lorvizo.InAppPurchases.Purchase.CoinsPack3);
        string pricePack5 = Lorvizo.InAppPurchases.InAppManager.instance.GetPrice(Lorvizo.InAppPurchases.Purchase.CoinsPack4);

        // A null or empty store price falls back to the configured default string for that pack.
        _currencyPrices[0].text = string.IsNullOrEmpty(pricePack1) ? PriceConfig.instance.currency.coinsPack1DefaultPrice : pricePack1;
        _currencyPrices[1].text = string.IsNullOrEmpty(pricePack2) ? PriceConfig.instance.currency.coinsPack2DefaultPrice : pricePack2;
        _currencyPrices[2].text = string.IsNullOrEmpty(pricePack3) ? PriceConfig.instance.currency.coinsPack3DefaultPrice : pricePack3;
        _currencyPrices[3].text = string.IsNullOrEmpty(pricePack4) ? PriceConfig.instance.currency.coinsPack4DefaultPrice : pricePack4;
        _currencyPrices[4].text = string.IsNullOrEmpty(pricePack5) ? PriceConfig.instance.currency.coinsPack5DefaultPrice : pricePack5;

        _currencyValues[0].text = PriceConfig.instance.currency.coinsPack1.ToString();
        _currencyValues[1].text = PriceConfig.instance.currency.coinsPack2.ToString();
        _currencyValues[2].text = PriceConfig.instance.currency.coinsPack3.ToString();
        _currencyValues[3].text = PriceConfig.instance.currency.coinsPack4.ToString();
        _currencyValues[4].text = PriceConfig.instance.currency.coinsPack5.ToString();

        _currencyBenefit[1].text = PriceConfig.instance.currency.coinsPack2Benefit;
        _currencyBenefit[2].text = PriceConfig.instance.currency.coinsPack3Benefit;
        _currencyBenefit[3].text = PriceConfig.instance.currency.coinsPack4Benefit;
        _currencyBenefit[4].text = PriceConfig.instance.currency.coinsPack5Benefit;
    }

    public void SetFuelPricesAndValues()
    {
        // Resets to the full-energy layout, with the timer hidden and the first pack shown. If
        // energy is not full, UpdateFuelTimer swaps them back on the next frame.
        if (_fuelTimerBtn.gameObject.activeSelf)
            _fuelTimerBtn.gameObject.SetActive(false);

        if (!_fuelBtns[0].gameObject.activeSelf)
            _fuelBtns[0].gameObject.SetActive(true);

        // Fuel packs 1 to 4 show configured numbers for both amount and price; only pack 5 uses a
        // store price.
        _fuelValues[0].text = PriceConfig.instance.energy.fuelPack1.ToString();
        _fuelValues[1].text = PriceConfig.instance.energy.fuelPack2.ToString();
        _fuelValues[2].text = PriceConfig.instance.energy.fuelPack3.ToString();
        _fuelValues[3].text = PriceConfig.instance.energy.fuelPack4.ToString();


        _fuelPrices[0].text = PriceConfig.instance.energy.fuelPack1Price.ToString();
        _fuelPrices[1].text = PriceConfig.instance.energy.fuelPack2Price.ToString();
        _fuelPrices[2].text = PriceConfig.instance.energy.fuelPack3Price.ToString();
        _fuelPrices[3].text = PriceConfig.instance.energy.fuelPack4Price.ToString();

        string pricePack5 = string.IsNullOrEmpty(Lorvizo.InAppPurchases.InAppManager.instance.GetPrice(Lorvizo.InAppPurchases.Purchase.UnlimitedFuel)) ? PriceConfig.instance.energy.fuelPack5DefaultPrice : Lorvizo.InAppPurchases.InAppManager.instance.GetPrice(Lorvizo.InAppPurchases.Purchase.UnlimitedFuel);
        // Once infinite fuel is owned, the last price label reads Bought instead of a price.
        _fuelPrices[4].text = Progress.gameEnergy.isInfinite ? "Bought" : pricePack5;

        foreach (var button in _fuelBtns)
        {
            // Infinite fuel makes every fuel pack unclickable, not only the last one.
            button.interactable = !Progress.gameEnergy.isInfinite;
        }

        _fuelBenefits[1].text = PriceConfig.instance.energy.fuelPack2Benefit;
        _fuelBenefits[2].text = PriceConfig.instance.energy.fuelPack3Benefit;
        _fuelBenefits[3].text = PriceConfig.instance.energy.fuelPack4Benefit;
    }

    public void SetNoVideoPanel(bool enable)
    {
        _noVideoPanel.SetActive(enable);
    }

    /// <summary>
    /// Hides each fuel count label and shows the infinity icon at the same index, then makes the
    /// last fuel button non-interactable.
    /// </summary>
    public void SetInfinityFuelIcon()
    {
        for (int i = 0; i < _fuelText.Count; i++)
        {
            _fuelText[i].gameObject.SetActive(false);
            _infinityFuelIcons[i].gameObject.SetActive(true);
        }

        //last button has 'inifinity button' action, so disable it
        _fuelBtns[_fuelBtns.Count - 1].interactable = false;
    }
    /// <summary>
    /// When the panel is visible, each frame writes the current energy, then the refill bar, then
    /// the timer state, in that order.
    /// </summary>
    private void Update()
    {
        if (!_mainPanel.activeSelf)
            return;

        SetFuelText(GameEnergy.GetEnergy);

        RestoreFuel();

        UpdateFuelTimer();
    }

    /// <summary>
    /// Only acts on the fuel tab. When energy is full, the bar is raised to 1 if it is below that.
    /// Otherwise it shows GetTotalTime divided by GetRestoreTime, so 30 and 120 give a fill of
    /// 0.25.
    /// </summary>
    private void RestoreFuel()
    {
        if (!_fuelContent.activeSelf)
            return;

        if (GameEnergy.isEnergyFull)
        {
            if (_energyFill.fillAmount < 1f)
                _energyFill.fillAmount = 1f;
        }
        else
        {
            float total = GameEnergy.GetTotalTime;
            float restore = GameEnergy.GetRestoreTime;
            _energyFill.fillAmount = total / restore;
        }
    }

    /// <summary>
    /// While energy is below full, the timer button replaces fuel pack 0 and shows NextFuelTimer in
    /// its first child Text. Once energy is full, SetFuelTimer swaps them back.
    /// </summary>
    private void UpdateFuelTimer()
    {
        if (!_fuelContent.activeSelf)
            return;

        if (!GameEnergy.isEnergyFull)
        {
            if (!_fuelTimerBtn.gameObject.activeSelf)
                _fuelTimerBtn.gameObject.SetActive(true);

            if (_fuelBtns[0].gameObject.activeSelf)
                _fuelBtns[0].gameObject.SetActive(false);

            _fuelTimerBtn.GetComponentInChildren<Text>().text = GameEnergy.NextFuelTimer;
        }
        else
        {
            SetFuelTimer();
        }
    }

    /// <summary>
    /// If fuel pack 0 is hidden, the timer was showing, so this is the first full-energy frame:
    /// prices and counts are filled in again before the pack is shown. Later full frames change
    /// nothing.
    /// </summary>
    private void SetFuelTimer()
    {
        if (_fuelTimerBtn.gameObject.activeSelf)
            _fuelTimerBtn.gameObject.SetActive(false);

        if (!_fuelBtns[0].gameObject.activeSelf)
        {
            SetFuelPricesAndValues();

            SetFuelText(GameEnergy.GetEnergy);

            _fuelBtns[0].gameObject.SetActive(true);
        }
    }

    private void AttachEvents()
    {
        _currencyBtn.onClick.AddListener(_controller.OnCurrenncyClick);
        _fuelBtn.onClick.AddListener(_controller.OnFuelClick);
        _closeBtn.onClick.AddListener(_controller.OnCloseClick);

        // Each lambda reads the button's name at click time, so renaming a button GameObject
        // changes what the controller receives.
        _currencyBtns[0].onClick.AddListener(() =>
            _controller.OnGetCurrencyClick(_currencyBtns[0].name));
        _currencyBtns[1].onClick.AddListener(() =>
            _controller.OnGetCurrencyClick(_currencyBtns[1].name));
        _currencyBtns[2].onClick.AddListener(() =>
            _controller.OnGetCurrencyClick(_currencyBtns[2].name));
        _currencyBtns[3].onClick.AddListener(() =>
            _controller.OnGetCurrencyClick(_currencyBtns[3].name));
        _currencyBtns[4].onClick.AddListener(() =>
            _controller.OnGetCurrencyClick(_currencyBtns[4].name));

        _fuelBtns[0].onClick.AddListener(() =>
            _controller.OnGetFuelClick(_fuelBtns[0].name));
        _fuelBtns[1].onClick.AddListener(() =>
            _controller.OnGetFuelClick(_fuelBtns[1].name));
        _fuelBtns[2].onClick.AddListener(() =>
            _controller.OnGetFuelClick(_fuelBtns[2].name));
        _fuelBtns[3].onClick.AddListener(() =>
            _controller.OnGetFuelClick(_fuelBtns[3].name));
        _fuelBtns[4].onClick.AddListener(() =>
            _controller.OnGetFuelClick(_fuelBtns[4].name));

        _closeVideoBtn.onClick.AddListener(_controller.OnCloseVideoBtnClick);
    }

    #endregion
}
