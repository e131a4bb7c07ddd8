/*
 * Drives the premium garage panel. The view reports clicks by passing button names as 1-based
 * index strings, and this class turns them into previews, purchases and equip toggles. Indices 0
 * to 2 are vehicles, stored in Progress.game.activeCar as index plus one, with 0 meaning none.
 * Index 3 is the super gun, tracked by Progress.premium.superGunEquiped. Previews go through
 * SetSkiner, which asks GarageModel to spawn a car and set a gun. Purchases run through a debug
 * modal or InAppManager, and both paths end in BoughtPremiumItem. _prevItem records which item's
 * panel is open so a second click closes it, and hiding an item or toggling the panel resets it to
 * -1.
 */
using Lorvizo.Analytics;
using Lorvizo.InAppPurchases;
using Lorvizo.DebugModule;
using System;

public class PremiumModel : IPremiumController {

    #region Vars

    private IPremiumView _view;
    private GarageModel _garageModel;

    /// <summary>
    /// Zero-based index of the last item clicked in OnShowItemClick; ResetSkiner reads it to decide
    /// whether the custom camera is turned off.
    /// </summary>
    private int _currentItem;
    /// <summary>
    /// Zero-based index of the open preview, or -1 when none is open; a non-negative value makes
    /// ShowPremiumItem play that item's panel back out.
    /// </summary>
    private int _prevItem = -1;

    #endregion

    /// <summary>
    /// Init attaches the view's button listeners, so clicks reach this model from construction
    /// onward.
    /// </summary>
    public PremiumModel(IPremiumView view, GarageModel garageModel) {
        _view = view;
        _garageModel = garageModel;

        _view.Init(this);
    }

    public void SetLoadingObjActive(bool b) { _view.SetLoadingGOActive(b); }

    public void SetPremiumPanel(bool enable) {
        _prevItem = -1;

        _view.SetPremiumPanel(enable);
    }

    /// <summary>
    /// Toggles a preview: the button name "4" gives index 3, the super gun. Clicking a new item
    /// opens its panel, closes the previous one and previews it. Clicking the item that is already
    /// open reverts to the saved car and gun and clears _prevItem. The custom camera is turned on
    /// when the super gun preview opens, and off when another item is clicked or the super gun
    /// preview closes.
    /// </summary>
    public void OnShowItemClick(string index) {
        // int.Parse throws on a name that is not a number, so the button names must be digits.
        _currentItem = int.Parse(index) - 1;

        if(_garageModel.IsCustCamera() && _currentItem != 3)
            _garageModel.SetCustomCamera(false);

        //showItem
        if(_prevItem != _currentItem) {
            _view.ShowPremiumItem(_currentItem, _prevItem);

            SetSkiner(_currentItem);

            _prevItem = _currentItem;

            if(_currentItem == 3)
                _garageModel.SetSuperGun(true);

            if(_currentItem == 3 && !_garageModel.IsCustCamera())
                _garageModel.SetCustomCamera(true);

        } else {
            _view.ShowPremiumItem(_currentItem, _prevItem);

            // show is true only when this item is the equipped car, so both branches of SetSkiner
            // spawn the same car; otherwise the saved active car comes back.
            SetSkiner(_currentItem, (Progress.game.activeCar == _currentItem + 1));

            // Closing the super gun preview restores its saved equip state.
            if(_currentItem == 3)
                _garageModel.SetSuperGun(Progress.premium.superGunEquiped);

            _prevItem = -1;

            if(_currentItem == 3 && _garageModel.IsCustCamera())
                _garageModel.SetCustomCamera(false);
        }
    }

    /// <summary>
    /// Runs the hide branch of SetSkiner for indices 0 to 2; each pass respawns the saved active
    /// car.
    /// </summary>
    public void ResetSkiner() {
        for(int i = 0; i < 3; i++) {
            SetSkiner(i, false);
        }

        if(_garageModel.IsCustCamera() && _currentItem != 3)
            _garageModel.SetCustomCamera(false);
    }

    #region SkinerActions

    /// <summary>
    /// Spawns a car through GarageModel.CheckForSpawn. With show it uses the item's own car number
    /// (index 0 gives 1); without it, it uses Progress.game.activeCar. Index 3 matches no case, so
    /// only the gun logic runs for it. With show, the super gun is set if equipped, otherwise gun
    /// 5.
    /// </summary>
    private void SetSkiner(int current, bool show = true) {
        switch(current) {
            case 0:
                _garageModel.CheckForSpawn(show ? 1 : Progress.game.activeCar);
                break;
            case 1:
                _garageModel.CheckForSpawn(show ? 2 : Progress.game.activeCar);
                break;
            case 2:
                _garageModel.CheckForSpawn(show ? 3 : Progress.game.activeCar);
                break;
            case 4:
                _garageModel.CheckForSpawn(show ? 4 : Progress.game.activeCar);
                break;
        }

        if(show) {
            if(Progress.premium.superGunEquiped)
                _garageModel.SetSuperGun(true);
            else
                _garageModel.SetGun(5);
        } else {
            if(Progress.game.activeCar == 0 && !Progress.premium.superGunEquiped)
                _garageModel.SetGun(Progress.game.activeCar > 0 ? 5 : Progress.Player.gunActLev);
        }
    }

    #endregion

    /// <summary>
    /// Buys an unowned vehicle or toggles an owned one. Clicking the active car sets activeCar to 0
    /// and restores the saved gun. Otherwise the car becomes active with activeCar = index + 1, so
    /// button "2" gives index 1 and activeCar 2.
    /// </summary>
    public void OnPremiumClick(string index) {
        int current = int.Parse(index) - 1;

        // Ownership is recorded only inside the debug or purchase callback, through
        // BoughtPremiumItem.
        if(!Progress.premium.boughtItems[current]) { //buy
            if(DebugFacade.isDebug)
                ModalWindow.instance.Show("Debug buy premium item " + index,
                    new ButtonInfo("Buy", () => {
                        BoughtPremiumItem(current);
                    }));
            else {
                // Only indices 0 to 2 have a store product here; any other index falls through
                // with no purchase.
                switch(current) {
                    case 0:
                        InAppManager.instance.Purchase(Purchase.Buggy, () => {
                            BoughtPremiumItem(current);
                        });
                        break;
                    case 1:
                        InAppManager.instance.Purchase(Purchase.Bike, () => {
                            BoughtPremiumItem(current);
                        });
                        break;
                    case 2:
                        InAppManager.instance.Purchase(Purchase.Jetpack, () => {
                            BoughtPremiumItem(current);
                        });
                        break;
                }
            }
        } else { //equip
            Audio.PlayAction(Audio.Action.OnClick);

            if(current == (Progress.game.activeCar - 1)) {
                Progress.game.activeCar = 0;
                SetSkiner(current, false);
                _view.SetBtnEquip(current);
            } else {
                Progress.game.activeCar = current + 1;
                SetSkiner(current);
                _view.SetBtnUnequip(current);
            }

            HideItem(current);

            // Refreshes every button after the toggle; activeCar - 1 is -1 when nothing is
            // equipped, and SetBtnUnequip ignores that value.
            _view.SetPremiumItems(Progress.premium.boughtItems, Progress.game.activeCar - 1);
        }
    }

    /// <summary>
    /// Same buy-or-toggle flow as OnPremiumClick for index 3, but it flips superGunEquiped instead
    /// of activeCar and leaves the car untouched.
    /// </summary>
    public void OnSuperGunClick() {
        if(!Progress.premium.boughtItems[3]) {
            if(DebugFacade.isDebug)
                ModalWindow.instance.Show("Debug buy premium item SuperGun", new ButtonInfo("Buy", () => {
                    BoughtPremiumItem(3);
                }));
            else {
                InAppManager.instance.Purchase(Purchase.SuperGun, () => {
                    BoughtPremiumItem(3);
                });
            }
        } else { //equip
            Audio.PlayAction(Audio.Action.OnClick);

            if(Progress.premium.superGunEquiped) {
                Progress.premium.superGunEquiped = false;
                _garageModel.SetSuperGun(false);
                _view.SetBtnEquip(3);
            } else {
                Progress.premium.superGunEquiped = true;
                _garageModel.SetSuperGun(true);
                _view.SetBtnUnequip(3);
            }

            HideItem(3);
        }
    }

    public bool IsAnimPlaying { get { return _view.IsAnimPlaying(); } }

    #region HelpMethods

    /// <summary>
    /// Marks the item owned and equips it at once: the super gun sets superGunEquiped, and a
    /// vehicle becomes activeCar. The button refresh, panel hide and analytics follow, and
    /// atLeastOnePurchase is set on both the debug and store paths.
    /// </summary>
    private void BoughtPremiumItem(int current) {
        Audio.PlayAction(Audio.Action.OnBuyItem);

        Progress.premium.boughtItems[current] = true;

        if(current == 3) { //SuperGun
            Progress.premium.superGunEquiped = true;
            _view.SetBtnUnequip(current);
        } else {
            Progress.game.activeCar = current + 1;
            UnityEngine.Debug.Log("BoughtPremiumItem. activeCar : " + Progress.game.activeCar);
        }

        _view.SetPremiumItems(Progress.premium.boughtItems, Progress.game.activeCar - 1);

        HideItem(current);

        // Debug purchases are not sent to analytics.
        if(!DebugFacade.isDebug) {
            switch(current) {
                case 0: //Buggy = 0
                    AnalyticsManager.LogEvent<AnalyticsEvent.purchases>(AnalyticsEvent.purchases.getPurchase(AnalyticsEvent.purchases.purchs.buggy));
                    AnalyticsManagerTorriRo.LogEvent("IAP", "Vehicle", "Buggy");
                    break;
                case 1: //Bike = 1
                    AnalyticsManager.LogEvent<AnalyticsEvent.purchases>(AnalyticsEvent.purchases.getPurchase(AnalyticsEvent.purchases.purchs.bike));
                    AnalyticsManagerTorriRo.LogEvent("IAP", "Vehicle", "Bike");
                    break;
                case 2: //Jetcar = 2
                    AnalyticsManager.LogEvent<AnalyticsEvent.purchases>(AnalyticsEvent.purchases.getPurchase(AnalyticsEvent.purchases.purchs.jetcar));
                    AnalyticsManagerTorriRo.LogEvent("IAP", "Vehicle", "Jetcar");
                    break;
                case 3: //Blaster = 3
                    AnalyticsManager.LogEvent<AnalyticsEvent.purchases>(AnalyticsEvent.purchases.getPurchase(AnalyticsEvent.purchases.purchs.blaster));
                    AnalyticsManagerTorriRo.LogEvent("IAP", "Vehicle", "Blaster");
                    break;
                default:
                    break;
            }
        }

        Progress.game.atLeastOnePurchase = true;
    }

    /// <summary>
    /// Playing the panel back in leaves no preview open, so _prevItem returns to -1.
    /// </summary>
    private void HideItem(int current) {
        _prevItem = -1;

        _view.HideItem(current);
    }

    #endregion
}
