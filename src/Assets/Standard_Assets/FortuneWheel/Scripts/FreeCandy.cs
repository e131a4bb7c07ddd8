/*
 * Connects the free-candy view to a rewarded video ad. The constructor hands itself to the view
 * through Init, and the view forwards its button clicks here. A finished video adds one candy,
 * stamps the watch time that the view's cooldown reads, and runs the callback. Without a cached
 * video, the view's no-video panel opens instead.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FreeCandyModel: IFreeCandyController
{
    /// <summary>
    /// Must match the format FreeCandyView parses, or the saved watch time cannot be read back.
    /// </summary>
    const string _dateFormat = "dd.MM.yyyy HH:mm:ss";

    IFreeCandyView _view;
    Action _callBack;
        
    /// <summary>
    /// Starts at -1 so the first click always passes the 0.2 second repeat guard in ShowVideo.
    /// </summary>
    float dt = -1f;

    public FreeCandyModel (IFreeCandyView view, Action callBack)
    {
        _view = view;
        if (callBack != null)
        {
            _callBack = callBack;
        }
        
        _view.Init (this);
    }

    public void OnVideoClick ()
    {
        Audio.PlayAction (Audio.Action.OnClick);

        ShowVideo ();
    }

    void ShowVideo ()
    {
        if (Time.realtimeSinceStartup - dt < 0.2f)
            return;
        
        dt = Time.realtimeSinceStartup;
        
        if (Lorvizo.Ads.AdsManager.ChartboostHasCachedRewardedVideo)
        {
            // Game audio is paused while the ad plays and resumed in VideoClosed.
            Audio.PauseBackgroundMusic ();
            Audio.Pause ();

            Lorvizo.Ads.AdsManager.ChartboostShowRewardedVideo ("None", VideoClosed, VideoAdsIsWatched);
        }
        else
        {              
            _view.SetNoVideoPanel (true);      
        }

        Lorvizo.Analytics.AnalyticsManager.LogEvent (Lorvizo.Analytics.AnalyticsEvent.fortune_clicks.free_candies_clicked);
    }    

    void VideoClosed (string location, string reason)
    {
        Audio.ResumeBackgroundMusic ();
        Audio.Resume();
    }

    void VideoAdsIsWatched (int k)
    {
        Progress.game.candy ++;

        Progress.game.lastVideoWatchedTime = DateTime.Now.ToString (_dateFormat, System.Globalization.CultureInfo.InvariantCulture);
        _view.CheckTimer ();
        
        if (_callBack != null) _callBack ();

        Lorvizo.Analytics.AnalyticsManager.LogEvent (Lorvizo.Analytics.AnalyticsEvent.fortune_clicks.free_candies_received);
    }

    public void OnCloseClick ()
    {
        Audio.PlayAction (Audio.Action.OnClick);

        _view.SetFreeCandyPanel (false);
    }

    public void OnCloseNoVideoClick ()
    {
        Audio.PlayAction (Audio.Action.OnClick);

        _view.SetNoVideoPanel (false);
    }

    public void SetFreeCandyPanel (bool enable)
    {
 
       _view.SetFreeCandyPanel (enable);

        // The viewed event is logged only when the panel opens.
        if (enable)
        {
            Lorvizo.Analytics.AnalyticsManager.LogEvent (Lorvizo.Analytics.AnalyticsEvent.fortune_clicks.free_candies_viewed);
        }
    }
}
