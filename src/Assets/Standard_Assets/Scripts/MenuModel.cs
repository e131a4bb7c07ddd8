/*
 * Acts as the controller behind the main menu view. The constructor applies the saved music and
 * sound flags to Audio and registers itself with the view, which then forwards button clicks here.
 * Handlers play a click sound, change Progress settings or saved state, update the view and log an
 * analytics event. Settings and credits share one close button, so a flag tracks whether credits
 * are open, and closing steps back to settings first. Closing the settings panel hands the
 * settings to the callback given at construction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Lorvizo.Analytics;
using Lorvizo.InAppPurchases;
using Lorvizo.Social;

public class MenuModel : IMenuController
{
    #region Var

    private IMenuView _view;
    private Progress.Settings _settings;
    private Action<Progress.Settings> _callBack;

    /// <summary>
    /// Read by OnCloseClick: when true, close returns from credits to settings instead of closing
    /// the panel.
    /// </summary>
    private bool _isCreditsOpened;
    private bool _isControlsOpened;
    private bool _isSettingsOpened;

    #endregion

    #region Init

    public MenuModel(IMenuView view, Progress.Settings settings, Action<Progress.Settings> callBack)
    {
        _view = view;
        _settings = settings;
        _callBack = callBack;

        // Audio starts equal to the saved flags, which keeps the paired toggles in OnMusicClick
        // and OnSoundClick in step.
        Audio.musicEnabled = _settings.isMusic;
        Audio.soundEnabled = _settings.isSound;

        // Called last, so the view receives a model whose fields are already set.
        _view.Init(this);
    }
    #endregion
    #region IMenu

    public void OnSettingsClick()
    {
        Audio.PlayAction(Audio.Action.OnClick);

        _isSettingsOpened = true;

        _view.SetSettingsPanel(true);

        _view.SetFacebookBtn(FBLeaderboard.IsUserLoggedIn);
        _view.SetMusicBtn(_settings.isMusic);
        _view.SetSoundBtn(_settings.isSound);

        AnalyticsManager.LogEvent(AnalyticsEvent.menu_clicks.settings, string.Empty);
    }

    public void OnMusicClick()
    {
        Audio.PlayAction(Audio.Action.OnClick);

        // The setting and the Audio flag are each flipped rather than copied from one another, so
        // they agree only while they started equal.
        _settings.isMusic = !_settings.isMusic;
        Audio.musicEnabled = !Audio.musicEnabled;

        _view.SetMusicBtn(_settings.isMusic);
    }

    public void OnSoundClick()
    {
        Audio.PlayAction(Audio.Action.OnClick);

        _settings.isSound = !_settings.isSound;
        Audio.soundEnabled = !Audio.soundEnabled;

        _view.SetSoundBtn(_settings.isSound);
    }

    public void OnCreditsClick()
    {
        Audio.PlayAction(Audio.Action.OnClick);

        _isSettingsOpened = false;
        _isCreditsOpened = true;

        _view.SetSettingsContent(false);
        _view.SetCredits(true);

        AnalyticsManager.LogEvent(AnalyticsEvent.settings_clicks.credits, string.Empty);
    }


    public void OnResetClick()
    {
        Audio.PlayAction(Audio.Action.OnClick);

        _view.ShowResetConfirmBtns();
    }

    public void OnResetYesClick()
    {
        Audio.PlayAction(Audio.Action.OnClick);

        Audio.PlayAction(Audio.Action.OnResetProgress);

        // Saved prefs are wiped first, and then the in-memory progress, tutorial and energy state
        // are reset as well.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();

        Progress.GetInstance().Reset();

        TutorialLogic.Reset();
        GameEnergy.Reset();
        // For a logged-in user, the score is set to 0 before logging out, and both FB buttons in
        // the view are turned off.
        if (FBLeaderboard.IsUserLoggedIn)
        {
            if (FBLeaderboard.CurrentUser != null)
            {
                FBLeaderboard.CurrentUser.SetScore(0);
            }
            FBLeaderboard.LogOut();
            OnUserLoggedOut();

        }
        _view.SetResetBtn(true);

        Lorvizo.Analytics.AnalyticsManager.LogEvent(Lorvizo.Analytics.AnalyticsEvent.settings_clicks.reset_game_yes, string.Empty);
    }

    public void OnResetNoClick()
    {
        Audio.PlayAction(Audio.Action.OnClick);

        _view.SetResetBtn(false);
    }

    public void OnRestoreClick()
    {
        Audio.PlayAction(Audio.Action.OnClick);

        // The restored product ids come back through this callback to OnRestoreCompleted.
        InAppManager.instance.RestorePurchases((List<string> ids) =>
        {
            OnRestoreCompleted(ids);
        });

        Lorvizo.Analytics.AnalyticsManager.LogEvent(Lorvizo.Analytics.AnalyticsEvent.settings_clicks.restore_purchases, string.Empty);
    }

    private void OnRestoreCompleted(List<string> ids)
    {
        var premiumItems = Progress.premium;
        var gameEnergy = Progress.gameEnergy;


        // Each restored id is compared with the SKU of each known product. Buggy, Bike, Jetpack
        // and SuperGun set boughtItems 0 to 3, UnlimitedFuel sets infinite energy, and unmatched
        // ids set nothing here.
        foreach (var id in ids)
        {
            if (id.Equals(InAppSettings.instance.GetSKU(Purchase.Buggy)))
                premiumItems.boughtItems[0] = true;
            if (id.Equals(InAppSettings.instance.GetSKU(Purchase.Bike)))
                premiumItems.boughtItems[1] = true;
            if (id.Equals(InAppSettings.instance.GetSKU(Purchase.Jetpack)))
                premiumItems.boughtItems[2] = true;
            if (id.Equals(InAppSettings.instance.GetSKU(Purchase.SuperGun)))
                premiumItems.boughtItems[3] = true;
            if (id.Equals(InAppSettings.instance.GetSKU(Purchase.UnlimitedFuel)))
                gameEnergy.isInfinite = true;
        }

        // Any returned id, matched or not, marks a purchase and makes the restore window report
        // success; an empty list reports none.
        if (ids.Count > 0)
            Progress.game.atLeastOnePurchase = true;

        _view.SetRestoreWindow(ids.Count > 0);
    }

    public void OnFacebookClick()
    {
        Audio.PlayAction(Audio.Action.OnClick);

        Debug.Log("IsUserLoggedIn: " + FBLeaderboard.IsUserLoggedIn);
        if (FBLeaderboard.IsUserLoggedIn)
        {
            FBLeaderboard.LogOut();

            OnUserLoggedOut();

            AnalyticsManager.LogEvent(AnalyticsEvent.settings_clicks.fb_logout, string.Empty);
        }
        else
        {
            // Subscribed before LogIn so the result is caught. OnUserLoggedIn removes itself, so a
            // completed attempt leaves no handler behind.
            FBLeaderboard.OnUserLoggedIn += OnUserLoggedIn;

            FBLeaderboard.LogIn();

            AnalyticsManager.LogEvent(AnalyticsEvent.settings_clicks.fb_login, string.Empty);

        }
    }

    private void OnUserLoggedIn(bool b)
    {
        FBLeaderboard.OnUserLoggedIn -= OnUserLoggedIn;

        _view.SetFacebookBtn(b);
    }

    private void OnUserLoggedOut()
    {
        _view.SetFacebookBtn(false);
        _view.SetMenuFacebookBtn(false);

        // Logged through its own event call, separate from the settings_clicks events.
        AnalyticsManagerTorriRo.LogEvent("Facebook", "Logout", "Main Menu");
    }

    public void OnCloseClick()
    {
        Audio.PlayAction(Audio.Action.OnClickExit);

        // From credits, close goes back to settings. From settings, it closes the panel and passes
        // the settings to the callback, if one was given.
        if (_isCreditsOpened)
        {
            _isCreditsOpened = false;
            _isSettingsOpened = true;
            _view.SetCredits(false);
            _view.SetSettingsContent(true);
        }
        else
        {
            _view.SetSettingsPanel(false);
            if (_callBack != null)
                _callBack(_settings);
        }
    }
    #endregion

    #region Controller 

    public void OnPlayClick()
    {
        Audio.PlayAction(Audio.Action.OnClick);

        AnalyticsManager.LogEvent(AnalyticsEvent.menu_clicks.play, string.Empty);

        // The comics scene is loaded until Progress marks it as shown; after that, Play goes to
        // the garage.
        if (Progress.game.isComicsShowed)
            Game.LoadLevel(Game.Scene.Garage);
        else
            Game.LoadLevel(Game.Scene.Comics);
    }

    public void OnMenuFacebookClick()
    {
        FBLeaderboard.LogIn();

        AnalyticsManager.LogEvent<AnalyticsEvent.menu_clicks>(Lorvizo.Analytics.AnalyticsEvent.menu_clicks.fb_login, string.Empty);
    }

    public void OnAchClick()
    {
        Audio.PlayAction(Audio.Action.OnClick);

        // When offline, the connection window is shown instead and no event is logged.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            _view.ShowConnectionWindow(false);
        }
        else
        {
            GameCenter.Instance.ShowAchievements();
            AnalyticsManager.LogEvent<AnalyticsEvent.menu_clicks>(AnalyticsEvent.menu_clicks.achievements, string.Empty);
        }
    }

    public void OnScoreClick()
    {
        Audio.PlayAction(Audio.Action.OnClick);

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            _view.ShowConnectionWindow(false);
        }
        else
        {
            GameCenter.Instance.ShowLeaderBoards();
            AnalyticsManager.LogEvent<AnalyticsEvent.menu_clicks>(AnalyticsEvent.menu_clicks.scores, string.Empty);
        }
    }
    #endregion
    #region Public

    /// <summary>
    /// Only updates the main menu FB button to match isConnected.
    /// </summary>
    public void CheckFBConnect(bool isConnected)
    {
        _view.SetMenuFacebookBtn(isConnected);
    }

    #endregion
}
