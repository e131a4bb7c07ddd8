/*
 * Provides an in-game debug menu built on the shared modal window. CreateCheats creates one host
 * object on first use and shows the menu. The main window is built once and its ID kept, so later
 * calls re-show it instead of rebuilding it. Its buttons load a test scene, damage the car or the
 * player, add candy, fuel or boosters, show an interstitial ad, load the endless level, reset
 * achievements, or open a second window of purchase triggers. That second window is also built
 * once and reused.
 */
using UnityEngine;
using System.Collections;
using Lorvizo.DebugModule;
using Lorvizo.InAppPurchases;
using System;
using System.Collections.Generic;
using Lorvizo.Ads;

public class MadDayCheats : MonoBehaviour {

	/// <summary>
	/// Both IDs start at -1 and take the values returned by modal.Show once their windows are
	/// built.
	/// </summary>
	public int cheatsWindowID = -1;
	public int cheatsInApWindowID = -1;

	/// <summary>
	/// Cleared in OnDestroy, so the next CreateCheats call creates a new host object.
	/// </summary>
	static MadDayCheats pInstance = null;

	public static void CreateCheats()
	{
		if (pInstance == null) {
			pInstance = new GameObject("_cheats").AddComponent<MadDayCheats>();
		}

		pInstance.Show();
	}

	void OnDestroy()
	{
		pInstance = null;
	}

	ModalWindow _modal;
	public ModalWindow modal 
	{
		get {
			if (_modal == null) 
			{
				// Fetched on first use and fetched again whenever the cached reference is null.
				_modal = ModalWindow.instance;
			}
			return _modal;
		}
	}
	public void Show()
	{
		// Re-shows the stored window, so the buttons are not rebuilt on every open.
		if(modal.HasWindow(cheatsWindowID))
		{
			modal.Show(cheatsWindowID, true);
		}
		else
		{
	        cheatsWindowID = modal.Show("Some game cheats", new ButtonInfo[]{
	            new ButtonInfo("Test levels", () => { Application.LoadLevel("SelectTestLevelScene"); }),
	            new ButtonInfo("Die Car", () => 
	            {   
	                var logic = FindObjectOfType<RaceLogic>();
	                // Does nothing when no RaceLogic is present in the scene.
	                if (!logic) return;
	                logic.car.IncreaseHealth(-100);
	            }),
	            new ButtonInfo("Die Bob", () => 
	            {
	                var logic = FindObjectOfType<RaceLogic>();
	                if (!logic) return;
	                // Sets the health barrel below zero, then calls HealthChanged so the new value
	                // is acted on.
	                logic.player.HealthModule._barrel.Value = -1;
	                logic.player.HealthChanged();
	            }),
	            new ButtonInfo("Chartboost", () => { AdsManager.ChartboostShowInterstitial("None"); }),
	            new ButtonInfo("InApp", () => { ShowInApps(); }),
				new ButtonInfo("Add 1 Candy", () => { Progress.game.candy++; FortuneView view = FindObjectOfType<FortuneView>(); if (view != null) {view.UpdateValues();} }),
				new ButtonInfo("Energy", () => {
					modal.Show("Energy", new ButtonInfo[]{
						new ButtonInfo("Show/Hide", () => { GameEnergy.showEnergy = !GameEnergy.showEnergy; }),
						new ButtonInfo("Add 10 Fuel", () => { GameEnergy.AddFuel(10); }),
						new ButtonInfo("Del 10 Fuel", () => { GameEnergy.AddFuel(-10); }),
					});
				}),
				new ButtonInfo("Boosters", () => {
					modal.Show("Add b00ster", new ButtonInfo[]{
						new ButtonInfo("Berserk", () => { Progress.game.boostBerserk++; }),
						new ButtonInfo("Repair", () => { Progress.game.boostRepair++; }),
						new ButtonInfo("Revive", () => { Progress.game.boostRevive++; }),
					});
				}),
				new ButtonInfo("Endless", () => {
					Game.LoadLevel(Game.Scene.TripEndless);
				}),
				new ButtonInfo("Reset Achievements", () => {
					GameCenter.Instance.ResetAllAchievements();
				}),
	        });
	        modal.SetDialogLinesCount(cheatsWindowID, 2);
		}
    }

    void ShowInApps()
    {
        StartCoroutine(WaitAndShowInApps());
    }

    IEnumerator WaitAndShowInApps()
    {
        // Waits one frame, so the purchase window opens after the callback of the button that
        // requested it has returned.
        yield return null;
        if (modal.HasWindow(cheatsInApWindowID))
        {
            modal.Show(cheatsInApWindowID, true);
        }
        else
        {
            cheatsInApWindowID = modal.Show("In-app purchases", new ButtonInfo[]{
                    new ButtonInfo("CoinsPack1", () => { InAppManager.instance.Purchase(Purchase.CoinsPack1, () => { }); }),
                    new ButtonInfo("CoinsPack2", () => { InAppManager.instance.Purchase(Purchase.CoinsPack2, () => { }); }),
                    new ButtonInfo("CoinsPack3", () => { InAppManager.instance.Purchase(Purchase.CoinsPack3, () => { }); }),
                    new ButtonInfo("CoinsPack4", () => { InAppManager.instance.Purchase(Purchase.CoinsPack4, () => { }); }),

                    new ButtonInfo("SuperCar", () => { InAppManager.instance.Purchase(Purchase.SuperCar, () => { }); }),

                    new ButtonInfo("UnlimitedFuel", () => { InAppManager.instance.Purchase(Purchase.UnlimitedFuel, () => { }); }),

                    new ButtonInfo("Bike", () => { InAppManager.instance.Purchase(Purchase.Bike, () => { }); }),
                    new ButtonInfo("Buggy", () => { InAppManager.instance.Purchase(Purchase.Buggy, () => { }); }),
                    new ButtonInfo("Jetpack", () => { InAppManager.instance.Purchase(Purchase.Jetpack, () => { }); }),

                    new ButtonInfo("SuperGun", () => { InAppManager.instance.Purchase(Purchase.SuperGun, () => { }); }),

                    new ButtonInfo("Restore", () => { InAppManager.instance.RestorePurchases((List<string> l) => { foreach (string p in l) { PopUpWindow.instance.CreateDialogBox(p, 3.0f); } }); }),
                });
            modal.SetDialogLinesCount(cheatsInApWindowID, 4);
        }
    }
}
