/*
 * Runs the one-time leaderboard tutorial that asks the player to connect to Facebook. After the
 * result GUI finishes counting, it fades in a dark blocker and opens the window. A successful
 * login closes the window and reveals the high-score connect button.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Lorvizo.Social;

public class TutorialFBLeaderboard : MonoBehaviour {

    public GUIView gui;
    public Image blocker;
    public GameObject window;
    
    public GameObject btnfConnectHightScores;
    public GameObject btnfConnectTutorial;
    public Button btnLogin;
    public Text fbRewardText;

    void OnEnable()
    {
        // Subscribed before the early exit. Switching the object off there runs OnDisable, which
        // removes this subscription again.
        gui.OnCountingEnded += OnCountingEnded;

        fbRewardText.text = PriceConfig.instance.facebook.amountPrefix +  PriceConfig.instance.facebook.FirstLoginReward.ToString();

        if (Progress.tutorial.isLeaderboardShown || FBLeaderboard.IsUserLoggedIn)
        {
            gameObject.SetActive(false);
            return;
        }

      
        blocker.gameObject.SetActive(true);

        if (FBLeaderboard.IsUserLoggedIn)
        {
            btnfConnectTutorial.SetActive(false);
            btnfConnectHightScores.SetActive(false);
        }
        else
        {
            btnfConnectTutorial.SetActive(true);
        }

        // Each click subscribes OnUserLoggedFB anew. The handler removes itself on its first
        // callback.
        btnLogin.onClick.AddListener(() =>
        {
            FBLeaderboard.OnUserLoggedIn += OnUserLoggedFB;
            FBLeaderboard.LogIn();
        });
    }

    void OnUserLoggedFB(bool isLogged)
    {
        FBLeaderboard.OnUserLoggedIn -= OnUserLoggedFB;

        if(isLogged)
        {
            CloseWindow();
            btnfConnectHightScores.SetActive(true);
            // Disabling the component stops Update, which otherwise hides the high-score connect
            // button every frame, so the button stays visible after login.
            enabled = false;
        }
    }

    void Update()
    {
        btnfConnectHightScores.SetActive(false);
    }

    void OnDisable()
    {
        gui.OnCountingEnded -= OnCountingEnded;
        btnLogin.onClick.RemoveAllListeners();
    }

    void OnCountingEnded()
    {
        StartCoroutine(AnimateBlocker());
    }

    IEnumerator AnimateBlocker()
    {
        float alpha = 0;
        while (alpha < 0.75f)
        {
            // Alpha rises 0.015 per frame, reaching 0.75 after 50 frames, and only then does the
            // window open.
            alpha += 0.015f;
            blocker.color = new Color(0, 0, 0, alpha);
            yield return null;
        }
        window.SetActive(true);
    }

    public void CloseWindow()
    {
        // Sets the shown flag, so OnEnable skips the tutorial from then on.
        Progress.tutorial.isLeaderboardShown = true;
        window.SetActive(false);
        blocker.gameObject.SetActive(false);
    }
}
