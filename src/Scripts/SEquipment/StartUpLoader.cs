/*
 * On Start it resets timeScale to 1, keeps the screen from sleeping, and initializes ads
 * (Chartboost, AdMob), purchases, Facebook features, energy and analytics in that order. ShowMenu
 * then loads the Menu scene.
 */
using Lorvizo.Ads;
using Lorvizo.Analytics;
using Lorvizo.InAppPurchases;
using Lorvizo.Social;
using UnityEngine;

public class StartUpLoader : MonoBehaviour {
    void Start() {
        Time.timeScale = 1f;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        AdsManager.InitChartboost();
        AdsManager.AdMobInit();
        AdsManager.AdMobInterstisialLoad();
        InAppManager.instance.InitPurchases();
        FBLeaderboard.Init();
        FBMail.Init();
        GameEnergy.Init();
        AnalyticsManager.StartSession();
        AnalyticsManagerTorriRo.StartSession();
    }

    public void ShowMenu() {
        Application.LoadLevel("Menu");
    }
}
