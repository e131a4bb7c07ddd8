/*
 * Runs the clothing customization screen for five categories. The view forwards clicks here, and
 * this class buys, equips, takes off and previews items, then pushes the result back to the view.
 * Ownership flags and the equipped index for each category live in the shared player-upgrades
 * object, money lives in the game progress object and prices live in the shop data, all indexed by
 * the same zero-based item index. A purchase deducts currency, marks the item owned and equips it,
 * then reports to GameCenter and analytics. Each category also keeps a preview index that opening
 * its sub-panel, equipping or hiding resets to -1.
 */
using System;
using UnityEngine;

public class CustomizationModel : ICustomizationController
{
    /// <summary>
    /// Five clothing categories; the belts category is backed by the strap fields and prices.
    /// </summary>
    public enum CustomType
    {
        hats = 0,
        jackets = 1,
        belts = 2,
        pants = 3,
        shoes = 4
    }

    private ICustomizationView _view;
    private Progress.PlayerUpgrades _pPlayerUpgrades;
    private Progress.Game _pGame;
    private readonly GarageLogic.ShopData _shopData;
    /// <summary>
    /// Called after each buy, re-equip or insufficient-funds click, but not after taking an item
    /// off; it may be null.
    /// </summary>
    private Action _callBack;
    private GarageLogic _garageLogic;
    /// <summary>
    /// Set true when any category is opened; in this class only the IsSubPanelsOpened setter can
    /// set it back to false.
    /// </summary>
    private bool _custSubPanelOpen;
    /// <summary>
    /// These five fields hold the index currently previewed in each category, or -1 when nothing is
    /// previewed.
    /// </summary>
    private int _prevHat = -1;
    private int _prevJacket = -1;
    private int _prevStraps = -1;
    private int _prevPants = -1;
    private int _prevShoes = -1;
    /// <summary>
    /// Within each item-click method this is written before it is read, so a value left over from
    /// an earlier click never changes the outcome.
    /// </summary>
    private bool _unequip = true;

    public CustomizationModel(ICustomizationView view, GarageLogic garageLogic, Progress.PlayerUpgrades playerUpgrades, Progress.Game pGame, GarageLogic.ShopData shopData, Action callBack)
    {
        this._view = view;
        this._garageLogic = garageLogic;
        this._pPlayerUpgrades = playerUpgrades;
        this._pGame = pGame;
        this._shopData = shopData;
        this._callBack = callBack;
        // Init is called last, so the view receives a model whose fields are already set.
        this._view.Init(this);
    }

    public void DisableAll()
    {
        // Passes false to HideAllItems, whereas SetMainCustPanel always passes true.
        _view.HideAllItems(false);
    }

    public void SetMainCustPanel(bool enable)
    {
        _view.SetMainCustomPanel(enable);
        _view.HideAllItems(true);
    }

    /// <summary>
    /// Opening a category hides the main panel and clears that category's preview index. It then
    /// fills the item list with the ownership flags, the equipped index and the prices. The other
    /// four category handlers follow the same steps.
    /// </summary>
    public void OnHatsClick()
    {
        _custSubPanelOpen = true;
        Audio.PlayAction(Audio.Action.OnClick);
        SetMainCustPanel(false);
        _prevHat = -1;
        _view.SetCustomItemsPanel(CustomType.hats, _pPlayerUpgrades.bougthHats, _pPlayerUpgrades.hatActLev, true);
        _view.SetPrices(CustomType.hats, _pPlayerUpgrades.bougthHats, _shopData.hat);
    }

    public void OnJacketsClick()
    {
        _custSubPanelOpen = true;
        Audio.PlayAction(Audio.Action.OnClick);
        SetMainCustPanel(false);
        _prevJacket = -1;
        _view.SetCustomItemsPanel(CustomType.jackets, _pPlayerUpgrades.bougthJackets, _pPlayerUpgrades.jacketActLev, true);
        _view.SetPrices(CustomType.jackets, _pPlayerUpgrades.bougthJackets, _shopData.jacket);
    }

    public void OnStrapsClick()
    {
        _custSubPanelOpen = true;
        Audio.PlayAction(Audio.Action.OnClick);
        SetMainCustPanel(false);
        // The belts panel is driven by the strap arrays and strapActLev.
        _prevStraps = -1;
        _view.SetCustomItemsPanel(CustomType.belts, _pPlayerUpgrades.bougthStraps, _pPlayerUpgrades.strapActLev, true);
        _view.SetPrices(CustomType.belts, _pPlayerUpgrades.bougthStraps, _shopData.strap);
    }

    public void OnPantsClick()
    {
        _custSubPanelOpen = true;
        Audio.PlayAction(Audio.Action.OnClick);
        SetMainCustPanel(false);
        _prevPants = -1;
        _view.SetCustomItemsPanel(CustomType.pants, _pPlayerUpgrades.bougthPants, _pPlayerUpgrades.pantsActLev, true);
        _view.SetPrices(CustomType.pants, _pPlayerUpgrades.bougthPants, _shopData.pants);
    }

    public void OnShoesClick()
    {
        _custSubPanelOpen = true;
        Audio.PlayAction(Audio.Action.OnClick);
        SetMainCustPanel(false);
        _prevShoes = -1;
        _view.SetCustomItemsPanel(CustomType.shoes, _pPlayerUpgrades.bougthShoes, _pPlayerUpgrades.shoesActLev, true);
        _view.SetPrices(CustomType.shoes, _pPlayerUpgrades.bougthShoes, _shopData.shoes);
    }

    /// <summary>
    /// Counts the owned items in each category and returns the smallest count times five. Example:
    /// owned counts of hats 3, jackets 2, belts 4, pants 2 and shoes 5 give min 2, so the method
    /// returns 10.
    /// </summary>
    int CountSetsOfClothes()
    {
        int[] sets = new int[5];
        Array.ForEach(_pPlayerUpgrades.bougthHats, b => { if (b) sets[0]++; });
        Array.ForEach(_pPlayerUpgrades.bougthJackets, b => { if (b) sets[1]++; });
        Array.ForEach(_pPlayerUpgrades.bougthStraps, b => { if (b) sets[2]++; });
        Array.ForEach(_pPlayerUpgrades.bougthPants, b => { if (b) sets[3]++; });
        Array.ForEach(_pPlayerUpgrades.bougthShoes, b => { if (b) sets[4]++; });

        // Starting at 5 caps the result, so seven owned items in every category still return 25.
        int set = 5;
        Array.ForEach(sets, val => set = Mathf.Min(set, val));
        return set * 5;
    }

    /// <summary>
    /// The view sends a one-based index as text, so "3" becomes 2; int.Parse throws on text that is
    /// not a number.
    /// </summary>
    public void OnHatItemClick(string index)
    {
        int i = int.Parse(index) - 1;
        // Clicking the item that is already equipped takes it off.
        if (i == _pPlayerUpgrades.hatActLev)
        {
            Audio.PlayAction(Audio.Action.OnClick);
            _unequip = false;
            // Because _unequip was set false just above, this stores -1, so nothing is equipped in
            // the category and SetBobSkin receives -1.
            _pPlayerUpgrades.hatActLev = _unequip ? i : -1;
            _view.SetUnequipItem(CustomType.hats, i, _unequip);
            _view.SetBobSkin(CustomType.hats, _pPlayerUpgrades.hatActLev);
            HideItem(CustomType.hats, i);
            // This early return skips the panel and price redraw and the callback.
            return;
        }
        else if (IsEnoughCurrency(_pGame.currency, _shopData.hat[i]) && !_pPlayerUpgrades.bougthHats[i])
        {
            Audio.PlayAction(Audio.Action.OnBuyItem);
            Audio.PlayAction(Audio.Action.OnBuyClothing);
            // This is checked before the item is marked owned, so the statistic only grows on the
            // first purchase in this category.
            if (Array.TrueForAll(_pPlayerUpgrades.bougthHats, x => !x))
                Progress.statistics.boughtClothes++;
            _unequip = true;
            _pGame.currency -= _shopData.hat[i];
            _pPlayerUpgrades.bougthHats[i] = true;
            _pPlayerUpgrades.hatActLev = i;
            _view.SetBobSkin(CustomType.hats, i);
            // This runs after the ownership flag is set, so the count includes the item just
            // bought.
            GameCenter.Instance.CheckDude(CountSetsOfClothes());
            Lorvizo.Analytics.AnalyticsManager.LogEvent(Lorvizo.Analytics.AnalyticsEvent.clothing.hats);
            // Analytics receives the one-based number i + 1, matching the text the view sent.
            Lorvizo.Analytics.AnalyticsManager.LogEvent<Lorvizo.Analytics.AnalyticsEvent.clothing_by_levels>(Lorvizo.Analytics.AnalyticsEvent.clothing_by_levels.clothName(Lorvizo.Analytics.AnalyticsEvent.clothing.hats, i + 1));
        }
        else if (_pPlayerUpgrades.bougthHats[i])
        {
            Audio.PlayAction(Audio.Action.OnClick);
            _unequip = true;
            _pPlayerUpgrades.hatActLev = i;
            _view.SetBobSkin(CustomType.hats, i);
        }
        else _garageLogic.ShowGetCoinsAndFuelWindow(true);

        // Redraws with false as the last argument, while opening a category passes true.
        _view.SetCustomItemsPanel(CustomType.hats, _pPlayerUpgrades.bougthHats, _pPlayerUpgrades.hatActLev, false);
        _view.SetPrices(CustomType.hats, _pPlayerUpgrades.bougthHats, _shopData.hat);
        HideItem(CustomType.hats, i);
        // The callback lets the caller react to changed currency or equipment.
        if (_callBack != null) _callBack();
    }

    /// <summary>
    /// Same flow as OnHatItemClick, using jacketActLev, bougthJackets and the jacket prices.
    /// </summary>
    public void OnJacketItemClick(string index)
    {
        int i = int.Parse(index) - 1;
        if (i == _pPlayerUpgrades.jacketActLev)
        {
            Audio.PlayAction(Audio.Action.OnClick);
            _unequip = false;
            _pPlayerUpgrades.jacketActLev = _unequip ? i : -1;
            _view.SetUnequipItem(CustomType.jackets, i, _unequip);
            _view.SetBobSkin(CustomType.jackets, _pPlayerUpgrades.jacketActLev);
            HideItem(CustomType.jackets, i);
            return;
        }
        else if (IsEnoughCurrency(_pGame.currency, _shopData.jacket[i]) && !_pPlayerUpgrades.bougthJackets[i])
        {
            Audio.PlayAction(Audio.Action.OnBuyItem);
            Audio.PlayAction(Audio.Action.OnBuyClothing);
            // Counts the first jacket purchase only.
            if (Array.TrueForAll(_pPlayerUpgrades.bougthJackets, x => !x))
                Progress.statistics.boughtClothes++;
            _unequip = true;
            _pGame.currency -= _shopData.jacket[i];
            _pPlayerUpgrades.bougthJackets[i] = true;
            _pPlayerUpgrades.jacketActLev = i;
            _view.SetBobSkin(CustomType.jackets, i);
            GameCenter.Instance.CheckDude(CountSetsOfClothes());
            Lorvizo.Analytics.AnalyticsManager.LogEvent(Lorvizo.Analytics.AnalyticsEvent.clothing.jackets);
            Lorvizo.Analytics.AnalyticsManager.LogEvent<Lorvizo.Analytics.AnalyticsEvent.clothing_by_levels>(Lorvizo.Analytics.AnalyticsEvent.clothing_by_levels.clothName(Lorvizo.Analytics.AnalyticsEvent.clothing.jackets, i + 1));

        }
        else if (_pPlayerUpgrades.bougthJackets[i])
        {
            Audio.PlayAction(Audio.Action.OnClick);
            _unequip = true;
            _pPlayerUpgrades.jacketActLev = i;
            _view.SetBobSkin(CustomType.jackets, i);
        }
        else _garageLogic.ShowGetCoinsAndFuelWindow(true);
        _view.SetCustomItemsPanel(CustomType.jackets, _pPlayerUpgrades.bougthJackets, _pPlayerUpgrades.jacketActLev, false);
        _view.SetPrices(CustomType.jackets, _pPlayerUpgrades.bougthJackets, _shopData.jacket);
        HideItem(CustomType.jackets, i);
        if (_callBack != null) _callBack();
    }

    /// <summary>
    /// Same flow as OnHatItemClick for belts, using strapActLev, bougthStraps and the strap prices.
    /// </summary>
    public void OnStrapItemClick(string index)
    {
        int i = int.Parse(index) - 1;
        if (i == _pPlayerUpgrades.strapActLev)
        {
            Audio.PlayAction(Audio.Action.OnClick);
            _unequip = false;
            _pPlayerUpgrades.strapActLev = _unequip ? i : -1;
            _view.SetUnequipItem(CustomType.belts, i, _unequip);
            _view.SetBobSkin(CustomType.belts, _pPlayerUpgrades.strapActLev);
            HideItem(CustomType.belts, i);
            return;
        }
        else if (IsEnoughCurrency(_pGame.currency, _shopData.strap[i]) && !_pPlayerUpgrades.bougthStraps[i])
        {
            Audio.PlayAction(Audio.Action.OnBuyItem);
            Audio.PlayAction(Audio.Action.OnBuyClothing);
            if (Array.TrueForAll(_pPlayerUpgrades.bougthStraps, x => !x))
                Progress.statistics.boughtClothes++;
            _unequip = true;
            _pGame.currency -= _shopData.strap[i];
            _pPlayerUpgrades.bougthStraps[i] = true;
            _pPlayerUpgrades.strapActLev = i;
            _view.SetBobSkin(CustomType.belts, i);
            GameCenter.Instance.CheckDude(CountSetsOfClothes());
            Lorvizo.Analytics.AnalyticsManager.LogEvent(Lorvizo.Analytics.AnalyticsEvent.clothing.belts);
            Lorvizo.Analytics.AnalyticsManager.LogEvent<Lorvizo.Analytics.AnalyticsEvent.clothing_by_levels>(Lorvizo.Analytics.AnalyticsEvent.clothing_by_levels.clothName(Lorvizo.Analytics.AnalyticsEvent.clothing.belts, i + 1));

        }
        else if (_pPlayerUpgrades.bougthStraps[i])
        {
            Audio.PlayAction(Audio.Action.OnClick);
            _unequip = true;
            _pPlayerUpgrades.strapActLev = i;
            _view.SetBobSkin(CustomType.belts, i);
        }
        else _garageLogic.ShowGetCoinsAndFuelWindow(true);
        _view.SetCustomItemsPanel(CustomType.belts, _pPlayerUpgrades.bougthStraps, _pPlayerUpgrades.strapActLev, false);
        _view.SetPrices(CustomType.belts, _pPlayerUpgrades.bougthStraps, _shopData.strap);
        HideItem(CustomType.belts, i);
        if (_callBack != null) _callBack();
    }

    /// <summary>
    /// Same flow as OnHatItemClick, using pantsActLev, bougthPants and the pants prices.
    /// </summary>
    public void OnPantsItemClick(string index)
    {
        int i = int.Parse(index) - 1;
        if (i == _pPlayerUpgrades.pantsActLev)
        {
            Audio.PlayAction(Audio.Action.OnClick);
            _unequip = false;
            _pPlayerUpgrades.pantsActLev = _unequip ? i : -1;
            _view.SetUnequipItem(CustomType.pants, i, _unequip);
            _view.SetBobSkin(CustomType.pants, _pPlayerUpgrades.pantsActLev);
            HideItem(CustomType.pants, i);
            return;
        }
        else if (IsEnoughCurrency(_pGame.currency, _shopData.pants[i]) && !_pPlayerUpgrades.bougthPants[i])
        {
            Audio.PlayAction(Audio.Action.OnBuyItem);
            Audio.PlayAction(Audio.Action.OnBuyClothing);
            if (Array.TrueForAll(_pPlayerUpgrades.bougthPants, x => !x))
                Progress.statistics.boughtClothes++;
            _unequip = true;
            _pGame.currency -= _shopData.pants[i];
            _pPlayerUpgrades.bougthPants[i] = true;
            _pPlayerUpgrades.pantsActLev = i;
            _view.SetBobSkin(CustomType.pants, i);
            GameCenter.Instance.CheckDude(CountSetsOfClothes());
            Lorvizo.Analytics.AnalyticsManager.LogEvent(Lorvizo.Analytics.AnalyticsEvent.clothing.pants);
            Lorvizo.Analytics.AnalyticsManager.LogEvent<Lorvizo.Analytics.AnalyticsEvent.clothing_by_levels>(Lorvizo.Analytics.AnalyticsEvent.clothing_by_levels.clothName(Lorvizo.Analytics.AnalyticsEvent.clothing.pants, i + 1));

        }
        else if (_pPlayerUpgrades.bougthPants[i])
        {
            Audio.PlayAction(Audio.Action.OnClick);
            _unequip = true;
            _pPlayerUpgrades.pantsActLev = i;
            _view.SetBobSkin(CustomType.pants, i);
        }
        else _garageLogic.ShowGetCoinsAndFuelWindow(true);
        _view.SetCustomItemsPanel(CustomType.pants, _pPlayerUpgrades.bougthPants, _pPlayerUpgrades.pantsActLev, false);
        _view.SetPrices(CustomType.pants, _pPlayerUpgrades.bougthPants, _shopData.pants);
        HideItem(CustomType.pants, i);
        if (_callBack != null) _callBack();
    }

    /// <summary>
    /// Same flow as OnHatItemClick, using shoesActLev, bougthShoes and the shoes prices.
    /// </summary>
    public void OnShoesItemClick(string index)
    {
        int i = int.Parse(index) - 1;
        if (i == _pPlayerUpgrades.shoesActLev)
        {
            Audio.PlayAction(Audio.Action.OnClick);
            _unequip = false;
            _pPlayerUpgrades.shoesActLev = _unequip ? i : -1;
            _view.SetUnequipItem(CustomType.shoes, i, _unequip);
            _view.SetBobSkin(CustomType.shoes, _pPlayerUpgrades.shoesActLev);
            HideItem(CustomType.shoes, i);
            return;
        }
        else if (IsEnoughCurrency(_pGame.currency, _shopData.shoes[i]) && !_pPlayerUpgrades.bougthShoes[i])
        {
            Audio.PlayAction(Audio.Action.OnBuyItem);
            Audio.PlayAction(Audio.Action.OnBuyClothing);
            if (Array.TrueForAll(_pPlayerUpgrades.bougthShoes, x => !x))
                Progress.statistics.boughtClothes++;
            _unequip = true;
            _pGame.currency -= _shopData.shoes[i];
            _pPlayerUpgrades.bougthShoes[i] = true;
            _pPlayerUpgrades.shoesActLev = i;
            _view.SetBobSkin(CustomType.shoes, i);
            GameCenter.Instance.CheckDude(CountSetsOfClothes());
            Lorvizo.Analytics.AnalyticsManager.LogEvent(Lorvizo.Analytics.AnalyticsEvent.clothing.shoes);
            Lorvizo.Analytics.AnalyticsManager.LogEvent<Lorvizo.Analytics.AnalyticsEvent.clothing_by_levels>(Lorvizo.Analytics.AnalyticsEvent.clothing_by_levels.clothName(Lorvizo.Analytics.AnalyticsEvent.clothing.shoes, i + 1));

        }
        else if (_pPlayerUpgrades.bougthShoes[i])
        {
            Audio.PlayAction(Audio.Action.OnClick);
            _unequip = true;
            _pPlayerUpgrades.shoesActLev = i;
            _view.SetBobSkin(CustomType.shoes, i);
        }
        else _garageLogic.ShowGetCoinsAndFuelWindow(true);
        _view.SetCustomItemsPanel(CustomType.shoes, _pPlayerUpgrades.bougthShoes, _pPlayerUpgrades.shoesActLev, false);
        _view.SetPrices(CustomType.shoes, _pPlayerUpgrades.bougthShoes, _shopData.shoes);
        HideItem(CustomType.shoes, i);
        if (_callBack != null) _callBack();
    }

    /// <summary>
    /// Clicking a new item previews it on the character and passes the previous preview index to
    /// the view. Clicking the previewed item again restores the equipped item. Example: with
    /// _prevHat at -1, "2" previews index 1 and stores 1; "2" again restores hatActLev and stores
    /// -1.
    /// </summary>
    public void OnShowHatsClick(string index)
    {
        int i = int.Parse(index) - 1;
        if (_prevHat != i)
        {
            SetPreview(CustomType.hats, i);
            _view.ShowHatItem(i, _prevHat);
            _prevHat = i;
        }
        else
        {
            SetPreview(CustomType.hats, i, false);
            // The view receives the same index twice here, because _prevHat is only cleared
            // afterwards.
            _view.ShowHatItem(i, _prevHat);
            _prevHat = -1;
        }
    }

    /// <summary>
    /// Same toggle as OnShowHatsClick, using _prevJacket and ShowJacketItem.
    /// </summary>
    public void OnShowJacketClick(string index)
    {
        int i = int.Parse(index) - 1;
        if (_prevJacket != i)
        {
            SetPreview(CustomType.jackets, i);
            _view.ShowJacketItem(i, _prevJacket);
            _prevJacket = i;
        }
        else
        {
            SetPreview(CustomType.jackets, i, false);
            _view.ShowJacketItem(i, _prevJacket);
            _prevJacket = -1;
        }
    }

    /// <summary>
    /// Same toggle as OnShowHatsClick for belts, using _prevStraps and ShowStrapItem.
    /// </summary>
    public void OnShowStrapsClick(string index)
    {
        int i = int.Parse(index) - 1;
        if (_prevStraps != i)
        {
            SetPreview(CustomType.belts, i);
            _view.ShowStrapItem(i, _prevStraps);
            _prevStraps = i;
        }
        else
        {
            SetPreview(CustomType.belts, i, false);
            _view.ShowStrapItem(i, _prevStraps);
            _prevStraps = -1;
        }
    }

    /// <summary>
    /// Same toggle as OnShowHatsClick, using _prevPants and ShowPantsItem.
    /// </summary>
    public void OnShowPantsClick(string index)
    {
        int i = int.Parse(index) - 1;
        if (_prevPants != i)
        {
            SetPreview(CustomType.pants, i);
            _view.ShowPantsItem(i, _prevPants);
            _prevPants = i;
        }
        else
        {
            SetPreview(CustomType.pants, i, false);
            _view.ShowPantsItem(i, _prevPants);
            _prevPants = -1;
        }
    }

    /// <summary>
    /// Same toggle as OnShowHatsClick, using _prevShoes and ShowShoesItem.
    /// </summary>
    public void OnShowShoesClick(string index)
    {
        int i = int.Parse(index) - 1;
        if (_prevShoes != i)
        {
            SetPreview(CustomType.shoes, i);
            _view.ShowShoesItem(i, _prevShoes);
            _prevShoes = i;
        }
        else
        {
            SetPreview(CustomType.shoes, i, false);
            _view.ShowShoesItem(i, _prevShoes);
            _prevShoes = -1;
        }
    }

    /// <summary>
    /// Routes a skin change to one category. When show is false, the index argument is ignored and
    /// the equipped level is used instead, which may be -1.
    /// </summary>
    private void SetPreview(CustomType type, int index, bool show = true)
    {
        switch (type)
        {
            case CustomType.hats:
                _view.SetBobSkin(CustomType.hats, show ? index : _pPlayerUpgrades.hatActLev);
                break;
            case CustomType.jackets:
                _view.SetBobSkin(CustomType.jackets, show ? index : _pPlayerUpgrades.jacketActLev);
                break;
            case CustomType.belts:
                _view.SetBobSkin(CustomType.belts, show ? index : _pPlayerUpgrades.strapActLev);
                break;
            case CustomType.pants:
                _view.SetBobSkin(CustomType.pants, show ? index : _pPlayerUpgrades.pantsActLev);
                break;
            case CustomType.shoes:
                _view.SetBobSkin(CustomType.shoes, show ? index : _pPlayerUpgrades.shoesActLev);
                break;
        }
    }

    /// <summary>
    /// Puts the equipped items back on the character in all five categories. The preview index
    /// fields are left as they are, so a later show-click still compares against them.
    /// </summary>
    public void ResetPreview()
    {
        SetPreview(CustomType.hats, _pPlayerUpgrades.hatActLev, false);
        SetPreview(CustomType.jackets, _pPlayerUpgrades.jacketActLev, false);
        SetPreview(CustomType.belts, _pPlayerUpgrades.strapActLev, false);
        SetPreview(CustomType.pants, _pPlayerUpgrades.pantsActLev, false);
        SetPreview(CustomType.shoes, _pPlayerUpgrades.shoesActLev, false);
    }

    public bool IsSubPanelsOpened
    {
        get { return _custSubPanelOpen; }
        set { _custSubPanelOpen = value; }
    }

    /// <summary>
    /// Reads the animation state straight from the view; the model keeps no copy of it.
    /// </summary>
    public bool IsAnimPlaying
    {
        get { return _view.IsAnimPlaying(); }
    }

    /// <summary>
    /// A price equal to the balance is allowed: a currency of 100 and a price of 100 gives 0, which
    /// is true, while a currency of 99 gives false.
    /// </summary>
    private bool IsEnoughCurrency(int currency, int price)
    {
        return currency - price >= 0;
    }

    /// <summary>
    /// Clears the preview index for the given category before asking the view to hide that item, so
    /// the next show-click previews again instead of toggling off.
    /// </summary>
    private void HideItem(CustomType type, int current)
    {
        switch (type)
        {
            case CustomType.hats:
                _prevHat = -1;
                break;
            case CustomType.jackets:
                _prevJacket = -1;
                break;
            case CustomType.belts:
                _prevStraps = -1;
                break;
            case CustomType.pants:
                _prevPants = -1;
                break;
            case CustomType.shoes:
                _prevShoes = -1;
                break;
        }
        _view.HideItem(type, current);
    }
}
