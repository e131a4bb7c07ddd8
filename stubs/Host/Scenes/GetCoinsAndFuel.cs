// Stand-in for the Unity scene GetCoinsAndFuel (loaded additively by the garage and the dialog window; destroyed on close by its root's
// name): root GetCoinsAndFuelCanvas holding GetCoinsAndFuelView. Its main panel (hidden at start) holds the coin
// and fuel tabs, the close button and the texts; the coin page holds the five coin packs, the fuel page the five
// fuel packs (the fifth is unlimited fuel), the fuel bar and the timer button; the infinity icons start hidden.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MadDay.Host
{
    static class GetCoinsAndFuelScene
    {
        [Scene("GetCoinsAndFuel")]
        static void Build()
        {
            GameObject canvas = new GameObject("GetCoinsAndFuelCanvas", typeof(Canvas));
            GetCoinsAndFuelView view = Wiring.View<GetCoinsAndFuelView>(canvas.transform);
            Transform t = view.transform;
            GameObject main = GarageScene.Get<GameObject>(view, "_mainPanel");
            GameObject coins = GarageScene.Get<GameObject>(view, "_currencyContent");
            GameObject fuel = GarageScene.Get<GameObject>(view, "_fuelContent");
            GameObject noVideo = GarageScene.Get<GameObject>(view, "_noVideoPanel");
            GarageScene.Move(t, coins.transform, "_currencyBtns", "_currencyBenefit", "_currencyValues", "_currencyPrices");
            GarageScene.Move(t, fuel.transform, "_fuelBtns", "_fuelTimerBtn", "_energyFill", "_fuelBenefits", "_fuelValues", "_fuelPrices");
            GarageScene.Move(t, noVideo.transform, "_closeVideoBtn");
            GarageScene.Move(t, main.transform, "_currencyContent", "_fuelContent", "_currencyBtn", "_fuelBtn", "_closeBtn",
                "_currencyText", "_fuelText", "_infinityFuelIcons");
            foreach (Image icon in GarageScene.Get<List<Image>>(view, "_infinityFuelIcons")) icon.gameObject.SetActive(false);
            GarageScene.Get<Button>(view, "_fuelTimerBtn").gameObject.SetActive(false);
            foreach (GameObject panel in new[] { main, coins, fuel, noVideo }) panel.SetActive(false);
        }
    }
}
