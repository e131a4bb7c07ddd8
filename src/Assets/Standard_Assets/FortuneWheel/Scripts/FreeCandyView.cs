/*
 * Shows the free-candy panel and a no-video panel for a controller that Init wires to three
 * buttons. After a video, the video button is locked for 180 seconds from the time saved in
 * Progress. CheckAvailable parses that time into lastTime. While the main panel is active,
 * ShowTimer shows a countdown on the button each frame, or unlocks it once the time has passed.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class FreeCandyView : MonoBehaviour, IFreeCandyView
{
    const string dateFormat = "dd.MM.yyyy HH:mm:ss";
    const int secondsToWait = 180;    

    IFreeCandyController _controller;

    [SerializeField]
    GameObject _mainPanel;

    [SerializeField]
    GameObject _noVideoPanel;
        
    [SerializeField]
    Button _videoBtn;
    [SerializeField]
    Button _closeCandyBtn;
    [SerializeField]
    Button _closeNoVideoBtn;

    DateTime? lastTime;

    public void Init (IFreeCandyController controller)
    {
        _controller = controller;
        AttachEvents ();
    }

    public void SetFreeCandyPanel (bool enable)
    {        
        _mainPanel.SetActive (enable);
        
        CheckAvailable ();   
    }

    public void SetNoVideoPanel (bool enable)
    {
        _noVideoPanel.SetActive (enable);
    }

    public void CheckTimer ()
    {
        CheckAvailable ();
    }

    bool CheckAvailable ()
    {
        string timeString = Progress.game.lastVideoWatchedTime;

        if (string.IsNullOrEmpty (timeString))
        {
            return true;
        }

        // Accepts the full format or one without the year; text matching neither throws
        // FormatException.
        lastTime = DateTime.ParseExact (timeString, new[] { dateFormat, "dd.MM HH:mm:ss" }, CultureInfo.InvariantCulture, DateTimeStyles.None);


        if ((DateTime.Now - lastTime.Value).TotalSeconds >= secondsToWait)
        {
            return true;
        }
        else
            return false;
    }

    void Update ()
    {
        ShowTimer ();
    }

    void ShowTimer ()
    {
        if (!_mainPanel.activeSelf)
            return;

        // Until CheckAvailable has parsed a saved time, the button is left as it is.
        if (!lastTime.HasValue)
            return;

        var videoDate = new DateTime (lastTime.Value.AddSeconds (secondsToWait).Ticks);

        if ((videoDate - DateTime.Now).TotalSeconds < 0)
        {           
            _videoBtn.interactable = true;
            _videoBtn.GetComponentInChildren<Text> ().text = "VIDEO";
        }
        else
        {
            // For example, watched at 12:00:00 with the time now 12:01:15, the unlock time is
            // 12:03:00 and the label reads 01:45. The span is wrapped in a DateTime only so it can
            // be formatted as mm:ss.
            var timer = new DateTime ((videoDate - DateTime.Now).Ticks);            

            _videoBtn.interactable = false;
            _videoBtn.GetComponentInChildren<Text> ().text = timer.ToString ("mm:ss");
        }
    }
    
    void AttachEvents ()
    {
        _videoBtn.onClick.AddListener (_controller.OnVideoClick);        
        _closeCandyBtn.onClick.AddListener (_controller.OnCloseClick);
        _closeNoVideoBtn.onClick.AddListener (_controller.OnCloseNoVideoClick);
    }   
}
