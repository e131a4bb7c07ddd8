/*
 * Runs the coins-and-fuel shop panel. The view forwards button clicks here, and this class updates
 * `Progress.game.currency` and `GameEnergy`, then pushes the new values back to the view. Coin
 * packs are bought through `InAppManager` outside debug mode, or through a `ModalWindow` BUY
 * button in debug mode; both routes end in `OnMoneytierBought`. Fuel packages one to four are paid
 * for with in-game currency. The fifth fuel button is the real-money infinite-fuel purchase, which
 * ends in `OnFuelBought`.
 */
using UnityEngine;
using Lorvizo;
using Lorvizo.InAppPurchases;
using Lorvizo.Analytics;
using Lorvizo.DebugModule;

public class GetCoinsAndFuelModel : IGetCoinsAndFuelController
{
    private IGetCoinsAndFuelView _view;
    private System.Action _closeCallback;

    /// <summary>
    /// `closeCallback` is optional. It is stored only when non-null, and `OnCloseClick` calls it
    /// after hiding the panel.
    /// </summary>
    public GetCoinsAndFuelModel(IGetCoinsAndFuelView view, System.Action closeCallback = null)
    {
        _view = view;
        if (closeCallback!=null)
        {
            _closeCallback = closeCallback;
        }
        
        // The view receives this controller before the first text update, so its buttons can route
        // clicks back here.
        view.Init(this);
        _view.SetCurrencyText(Progress.game.currency);
    }

    public void OnCurrenncyClick()
    {
        Audio.PlayAction(Audio.Action.OnClick);
        ShowCurrency();
    }

    public void OnFuelClick()
    {
        Audio.PlayAction(Audio.Action.OnClick);
        ShowFuel();
    }

    public void OnCloseClick()
    {
        Audio.PlayAction(Audio.Action.OnClickExit);
        _view.SetMainPanel(false);
        if (_closeCallback!=null)
        {
            _closeCallback();
        }
    }

    /// <summary>
    /// `index` is the button's one-based pack number as text; `int.Parse` throws on a non-numeric
    /// string. Values 1 to 5 select a pack, and any other value matches no case in either route.
    /// </summary>
    public void OnGetCurrencyClick(string index)
    {
        Audio.PlayAction(Audio.Action.OnClick);
        int indx = int.Parse(index);
        if (DebugFacade.isDebug == false)
        {
            BuyCoinsForRealMoney(indx);
        }
        else
        {
            // In debug mode the modal's BUY button grants the pack directly, with no store call.
            // `OnMoneytierBought` skips analytics in this mode.
            ModalWindow.instance.Show("PURCHASE", new ButtonInfo("BUY", () => OnMoneytierBought(indx)));
        }
    }

    public void OnGetFuelClick(string index)
    {
        Audio.PlayAction(Audio.Action.OnClick);
        // Converts the one-based button number to a zero-based index into `GameEnergy.Prices` and
        // `GameEnergy.Values`. Button "5" becomes 4 and is diverted to the real-money purchase, so
        // only 0 to 3 reach the arrays.
        int number = int.Parse(index)-1;
        if(number==4)
        {
            BuyFuelForRealMoney();
            return;
        }
        // Affordability check. With 300 coins and a price of 250, 300 - 250 = 50 >= 0, so the
        // purchase goes through. With a price of 400 the result is -100, and the player is sent to
        // the coin tab instead.
        if (Progress.game.currency - GameEnergy.Prices[number] >= 0)
        {
            Audio.PlayAction(Audio.Action.OnBuyItem);
            Audio.PlayAction(Audio.Action.OnFuelPurchase);
            Progress.game.currency -= GameEnergy.Prices[number];
            GameEnergy.AddFuel(GameEnergy.Values[number]);
            _view.SetFuelText(GameEnergy.GetEnergy);
            _view.SetCurrencyText(Progress.game.currency);

            // Analytics labels use one-based package numbers, so `number` 0 is logged as package
            // 1.
            switch (number)
            {
                case 0:
                    AnalyticsManager.LogEvent<AnalyticsEvent.fuel>(AnalyticsEvent.fuel.fuel_1);
                    AnalyticsManagerTorriRo.LogEvent("Fuel", "package 1");
                    break;
                case 1:
                    AnalyticsManager.LogEvent<AnalyticsEvent.fuel>(AnalyticsEvent.fuel.fuel_2);
                    AnalyticsManagerTorriRo.LogEvent("Fuel", "package 2");
                    break;
                case 2:
                    AnalyticsManager.LogEvent<AnalyticsEvent.fuel>(AnalyticsEvent.fuel.fuel_3);
                    AnalyticsManagerTorriRo.LogEvent("Fuel", "package 3");
                    break;
                case 3:
                    AnalyticsManager.LogEvent<AnalyticsEvent.fuel>(AnalyticsEvent.fuel.fuel_4);
                    AnalyticsManagerTorriRo.LogEvent("Fuel", "package 4");
                    break;
            }
        }
        else
        {
            // Switches the open panel to the currency content so the player can buy coins.
            ShowCurrency();
        }
    }

    private void BuyFuelForRealMoney()
    {
        if (DebugFacade.isDebug == false)
        {
            InAppManager.instance.Purchase(Purchase.UnlimitedFuel, OnFuelBought);
            
        }
        else
        {
            ModalWindow.instance.Show("PURCHASE", new ButtonInfo("BUY", OnFuelBought));
        }
    }

    /// <summary>
    /// Grants infinite fuel: sets the persistent `isInfinite` flag, fills fuel to `GetMaximum` and
    /// swaps in the infinity icon. Debug purchases skip analytics but still set
    /// `atLeastOnePurchase`.
    /// </summary>
    private void OnFuelBought()
    {
        Audio.PlayAction(Audio.Action.OnBuyItem);
        Audio.PlayAction(Audio.Action.OnFuelPurchase);
        Progress.gameEnergy.isInfinite = true;
        GameEnergy.AddFuel(GameEnergy.GetMaximum);
        _view.SetInfinityFuelIcon();
        if (DebugFacade.isDebug == false)
        {
            AnalyticsManager.LogEvent<AnalyticsEvent.purchases>(AnalyticsEvent.purchases.getPurchase(AnalyticsEvent.purchases.purchs.fuel, 5));
            AnalyticsManagerTorriRo.LogEvent("IAP", "Infinite Fuel", "Completed");
        }
        Progress.game.atLeastOnePurchase=true;

        // Prices are redrawn after `isInfinite` is set so the fuel content reflects the new state.
        _view.SetFuelPricesAndValues();
    }

    public void OnCloseVideoBtnClick()
    {
        _view.SetNoVideoPanel(false);
    }

    /// <summary>
    /// Maps the one-based index to `CoinsPack0` through `CoinsPack4`. The callback handed to
    /// `InAppManager` passes the same one-based index on to `OnMoneytierBought`.
    /// </summary>
    private void BuyCoinsForRealMoney(int index)
    {
        switch(index)
        {
            case 1:
                InAppManager.instance.Purchase(Purchase.CoinsPack0, () =>
                {
                    OnMoneytierBought(1);
                });
                break;
            case 2:
                InAppManager.instance.Purchase(Purchase.CoinsPack1, () =>
                {
                    OnMoneytierBought(2);
                });
                break;
            case 3:
                InAppManager.instance.Purchase(Purchase.CoinsPack2, () =>
                {
                    OnMoneytierBought(3);
                });
                break;
            case 4:
                InAppManager.instance.Purchase(Purchase.CoinsPack3, () =>
                {
                    OnMoneytierBought(4);
                });
                break;
            case 5:
                InAppManager.instance.Purchase(Purchase.CoinsPack4, () =>
                {
                    OnMoneytierBought(5);
                });
                break;
        }       
    }

    /// <summary>
    /// Adds the amount configured in `PriceConfig` for the pack. Analytics gets the zero-based
    /// tier: for `current` 3 this adds `coinsPack3` and logs tier 2.
    /// </summary>
    private void OnMoneytierBought(int current)
    {        
        Audio.PlayAction(Audio.Action.OnBuyItem);
        switch(current)
        {
            case 1:
                Progress.game.currency += PriceConfig.instance.currency.coinsPack1;
                break;
            case 2:
                Progress.game.currency += PriceConfig.instance.currency.coinsPack2;
                break;
            case 3:
                Progress.game.currency += PriceConfig.instance.currency.coinsPack3;
                break;
            case 4:
                Progress.game.currency += PriceConfig.instance.currency.coinsPack4;
                break;
            case 5:
                Progress.game.currency += PriceConfig.instance.currency.coinsPack5;
                break;
        }
        _view.SetCurrencyText(Progress.game.currency);
        if (DebugFacade.isDebug == false)
        {
            AnalyticsManager.LogEvent<AnalyticsEvent.purchases>(AnalyticsEvent.purchases.getPurchase(AnalyticsEvent.purchases.purchs.coins, current - 1));
            AnalyticsManagerTorriRo.LogEvent("IAP", "Gold", "package " + current);
        }

        // Set on both the store and the debug routes.
        Progress.game.atLeastOnePurchase = true;
    }

    private void ShowVideo()
    {
    }

    private void VideoClosed(string location, string reason)
    {
        // Restores the background music and the general audio.
        Audio.ResumeBackgroundMusic();
        Audio.Resume();
    }

    /// <summary>
    /// Adds a fixed 200 coins and refreshes the counter.
    /// </summary>
    private void VideoAdsIsWatched(int k)
    {
        Audio.PlayAction(Audio.Action.OnBuyItem);
        Progress.game.currency += 200;
        _view.SetCurrencyText(Progress.game.currency);
    }

    /// <summary>
    /// Opens the main panel on the currency content. Both counters are refreshed, so the fuel and
    /// currency figures are current whichever tab is shown.
    /// </summary>
    public void ShowCurrency()
    {
        _view.SetMainPanel(true);
        _view.SetFuelContent(false);
        _view.SetCurrencyContent(true);
        _view.SetCurrencyPricesAndValues();
        _view.SetCurrencyText(Progress.game.currency);
        _view.SetFuelText(GameEnergy.GetEnergy);
    }

    /// <summary>
    /// Mirror of `ShowCurrency` for the fuel content.
    /// </summary>
    public void ShowFuel()
    {
        _view.SetMainPanel(true);
        _view.SetCurrencyContent(false);
        _view.SetFuelContent(true);
        _view.SetFuelPricesAndValues();
        _view.SetCurrencyText(Progress.game.currency);
        _view.SetFuelText(GameEnergy.GetEnergy);
    }
}
