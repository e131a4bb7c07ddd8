/*
 * Shows a scrollable leaderboard of players inside the content object and wires the login,
 * invite-all and per-row send buttons to FBLeaderboard and FBMail. OnEnable subscribes to
 * leaderboard events and fills the rows either from the current user alone or from the inspector's
 * offline entries plus the local player. Scores that arrive later replace the rows through
 * UpdateScroll, which always clears the old rows first. A shared requestInProgress flag blocks new
 * gift requests until OnRequestComplete clears it. OnDisable removes listeners, subscriptions and
 * rows, so each enable rebuilds the panel from scratch.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Lorvizo.Social;
using System.Collections;
using UnityEngine.EventSystems;

public class FBScrollPanel : MonoBehaviour, IEndDragHandler, IDragHandler
{
    /// <summary>
    /// Inspector-editable entry shown when no leaderboard user exists; CreateOfflineUsers turns
    /// each one into an FBUser without a userID, so its row hides the send button.
    /// </summary>
    [System.Serializable]
    public class OfflineFBUser
    {
        public string name;
        public int score;
        public Texture2D texture;
    }
    public List<OfflineFBUser> offlineUsers = new List<OfflineFBUser>();
    /// <summary>
    /// Pairs each displayed FBUser with its row object; UpdateImage and OnRequestComplete search it
    /// by userID, and ClearUsers empties it.
    /// </summary>
    private List<KeyValuePair<FBUser, GameObject>> scrollUsers = new List<KeyValuePair<FBUser, GameObject>>();

    public GameObject content;
    public GameObject playerPrefab;

    public Image scrollHandle;

    public Text _panelText;
    public GameObject _rightScrollbar;

    public Button btnLogin;
    public Button btnInvite;
    public Button btnLoginTutorial;


    void OnEnable()
    {
        _panelText.gameObject.SetActive(false);
        if (btnLogin != null)
        {
            // Removing the handler before adding it means repeated clicks leave at most one
            // OnUserLoggenIn subscription.
            btnLogin.onClick.AddListener(() =>
            {
                Audio.PlayAction(Audio.Action.OnClick);
                FBLeaderboard.OnUserLoggedIn -= OnUserLoggenIn;
                FBLeaderboard.OnUserLoggedIn += OnUserLoggenIn;
                FBLeaderboard.LogIn();
                Lorvizo.Analytics.AnalyticsManager.LogEvent(Lorvizo.Analytics.AnalyticsEvent.result_screen.fb_connect_clicked);
            });
        }
        if (btnInvite != null)
        {
            btnInvite.onClick.AddListener(() =>
            {
                if (requestInProgress) return;
                Audio.PlayAction(Audio.Action.OnClick);
                Lorvizo.Analytics.AnalyticsManager.LogEvent(Lorvizo.Analytics.AnalyticsEvent.result_screen.fb_send_to_all_clicked);
                var list = new List<string>();

                // Invite-all picks every leaderboard user who is not the player, has not been sent
                // to from this panel and is allowed by FBMail.
                foreach (var u in FBLeaderboard.users)
                {
                    if (!u.userIsPlayer && !sendedToIDs.Contains(u.userID) && FBMail.CanSendToUser(u.userID))
                    {
                        list.Add(u.userID);
                    }
                }
                // Set before the call so both invite-all and per-row buttons ignore clicks until
                // OnRequestComplete resets it.
                requestInProgress = true;
                FBLeaderboard.SendGift(FBMail.TitleSend, FBMail.MessageSend, "YOUR_FB_GIFT_OBJECT_ID", "", list.ToArray());
            });
        }
        if (btnLoginTutorial != null)
        {
            // Reuses the login button's listeners by invoking its onClick instead of repeating the
            // login code.
            btnLoginTutorial.onClick.AddListener(() =>
            {
                if (btnLogin != null)
                    btnLogin.onClick.Invoke();
            });
        }
        // These subscriptions are paired with the removals in OnDisable.
        FBLeaderboard.OnScoresLoaded += OnScoresLoaded;
        FBLeaderboard.OnRequestComplete += OnRequestComplete;
        // Before scores load, only the current user is shown, with the stored best distance pushed
        // into its score first.
        if (FBLeaderboard.CurrentUser != null)
        {
            FBLeaderboard.CurrentUser.SetScore(Progress.statistics.distanceMaxReached);
            var list = new List<FBUser>();
            list.Add(FBLeaderboard.CurrentUser);
            UpdateScroll(list);
        }
        else
        {
            UpdateScroll(CreateOfflineUsers());
        }
        // When logged in, LoadAppScores later triggers OnScoresLoaded, which rebuilds the rows;
        // the invite button replaces the login button.
        if (FBLeaderboard.IsUserLoggedIn)
        {
            FBLeaderboard.LoadAppScores();
            SetFbButton(false);
        }
        else
        {
            SetFbButton(true);
        }
    }

    /// <summary>
    /// RemoveAllListeners is needed because OnEnable adds new lambdas on each enable; without it
    /// the handlers would stack and fire several times.
    /// </summary>
    void OnDisable()
    {
        if (btnLogin != null)
        {
            btnLogin.onClick.RemoveAllListeners();
        }
        if (btnInvite != null)
        {
            btnInvite.onClick.RemoveAllListeners();
        }
        if (btnLoginTutorial != null)
        {
            btnLoginTutorial.onClick.RemoveAllListeners();
        }
        FBLeaderboard.OnScoresLoaded -= OnScoresLoaded;
        FBLeaderboard.OnRequestComplete -= OnRequestComplete;
        FBLeaderboard.OnUserLoggedIn -= OnUserLoggenIn;
        ClearUsers();
    }

    /// <summary>
    /// One-shot handler: it unsubscribes itself, requests scores only on success, and refreshes the
    /// rows at once whether or not login worked.
    /// </summary>
    void OnUserLoggenIn(bool isSuccess)
    {
        FBLeaderboard.OnUserLoggedIn -= OnUserLoggenIn;
        if (isSuccess)
        {
            FBLeaderboard.LoadAppScores();
        }
        if (FBLeaderboard.CurrentUser != null)
        {
            var list = new List<FBUser>();
            list.Add(FBLeaderboard.CurrentUser);
            UpdateScroll(list);
        }
        else
        {
            UpdateScroll(CreateOfflineUsers());
        }
        SetFbButton(!FBLeaderboard.IsUserLoggedIn);
    }

    void OnScoresLoaded(List<FBUser> list)
    {
        // UpdateScroll's remove-then-add pair leaves a single image subscription per user despite
        // this extra add.
        foreach (var l in list)
        {
            l.OnImageUpdated += UpdateImage;
        }
        UpdateScroll(list);
        SetFbButton(!FBLeaderboard.IsUserLoggedIn);
    }

    /// <summary>
    /// Finds the first row whose userID matches, unsubscribes so each user's avatar is applied
    /// once, and sets the texture on the row's mask/Avatar RawImage.
    /// </summary>
    void UpdateImage(FBUser user)
    {
        foreach (var sc in scrollUsers)
        {
            if (sc.Key.userID == user.userID)
            {
                user.OnImageUpdated -= UpdateImage;
                sc.Value.transform.FindChild("mask").FindChild("Avatar").GetComponent<RawImage>().texture = user.image;
                break;
            }
        }
    }

    /// <summary>
    /// Clears old rows, sorts with FBUser's own ordering, and builds one row per user; i starts at
    /// 30 and the loop breaks once it drops below zero, so at most 31 rows are shown.
    /// </summary>
    void UpdateScroll(List<FBUser> list)
    {
        ClearUsers();
        list.Sort();
        float height = 0;
        var i = 30;
        for (var j = 0; j < list.Count; j++)
        {
            var go = Instantiate(playerPrefab);
            go.transform.SetParent(content.transform);
            var number = go.transform.FindChild("Number").GetComponent<Text>();
            number.text = (j + 1).ToString();
            var name = go.transform.FindChild("Name").GetComponent<Text>();
            name.text = list[j].username;
            var distance = go.transform.FindChild("Distance").GetComponent<Text>();
            distance.text = list[j].score.ToString();
            var avatar = go.transform.FindChild("mask").FindChild("Avatar").GetComponent<RawImage>();
            avatar.texture = list[j].image;
            list[j].OnImageUpdated -= UpdateImage;
            list[j].OnImageUpdated += UpdateImage;
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            var itemRect = go.GetComponent<RectTransform>();
            // Rows are spaced by their own height plus 50; for a 100-unit row the spacing is 150,
            // so the third row (j = 2) sits at y = -300.
            height = itemRect.sizeDelta.y + 50;
            itemRect.localPosition = new Vector2(0, -height * j);

            var btn = go.transform.FindChild("send_btn").GetComponent<Button>();
            // The player row and rows without an id get no send button; for the player, the stored
            // score and Progress's best distance are both set to the larger one.
            if (list[j].userIsPlayer || string.IsNullOrEmpty(list[j].userID))
            {
                if (list[j].userIsPlayer)
                {
                    if (list[j].score < Progress.statistics.distanceMaxReached)
                    {
                        list[j].SetScore(Progress.statistics.distanceMaxReached);
                    }
                    else
                    {
                        Progress.statistics.distanceMaxReached = list[j].score;
                    }
                }
                btn.gameObject.SetActive(false);
            }
            else
            {
                // The id is stored in a per-row local so each button's lambda sends to its own
                // user rather than reading the shared loop index.
                var userID = string.Copy(list[j].userID);
                SetSendBtn(go, FBMail.CanSendToUser(userID));
                btn.onClick.AddListener(() =>
                {
                    if (requestInProgress) return;
                    requestInProgress = true;
                    FBLeaderboard.SendGift(FBMail.TitleSend, FBMail.MessageSend, "YOUR_FB_GIFT_OBJECT_ID", "", new string[] { userID });
                });
            }
            scrollUsers.Add(new KeyValuePair<FBUser, GameObject>(list[j], go));
            i--;
            if (i < 0) break;
        }
        // Content height is the last row spacing times the row count, with the panel's own width;
        // an empty list gives height 0.
        var rect = content.GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(GetComponent<RectTransform>().sizeDelta.x, height * scrollUsers.Count);
    }

    /// <summary>
    /// Ids confirmed as sent; these are skipped by later invite-all clicks.
    /// </summary>
    List<string> sendedToIDs = new List<string>();
    /// <summary>
    /// Always clears the request flag; a null id list marks nothing, otherwise each displayed row
    /// whose id came back gets its send button swapped and is recorded here and in FBMail.
    /// </summary>
    void OnRequestComplete(List<string> ids)
    {
        requestInProgress = false;
        if (ids == null)
        {
            return;
        }
        Audio.PlayAction(Audio.Action.OnMessageSent);
        scrollUsers.ForEach(sc =>
        {
            if (ids.Contains(sc.Key.userID))
            {
                SetSendBtn(sc.Value, false);
                sendedToIDs.Add(sc.Key.userID);
                FBMail.SendedTo(sc.Key.userID);
            }
        });
    }

    /// <summary>
    /// Removes rows from the front, unsubscribing each user's image event before destroying its row
    /// object.
    /// </summary>
    void ClearUsers()
    {
        while (scrollUsers.Count > 0)
        {
            scrollUsers[0].Key.OnImageUpdated -= UpdateImage;
            Destroy(scrollUsers[0].Value);
            scrollUsers.RemoveAt(0);
        }
    }

    /// <summary>
    /// Builds the local player entry with the default name and best distance, then adds each
    /// inspector entry; UpdateScroll sorts the list again.
    /// </summary>
    List<FBUser> CreateOfflineUsers()
    {
        var userList = new List<FBUser>();
        var currentMaxUserScore = new FBUser()
        {
            username = FBLeaderboardSettings.Instance.DefaultPlayerName,
            userIsPlayer = true,
            score = Progress.statistics.distanceMaxReached,
        };
        userList.Add(currentMaxUserScore);

        foreach (var u in offlineUsers)
        {
            var user = new FBUser()
            {
                username = u.name,
                score = u.score,
                image = u.texture,
            };
            userList.Add(user);
        }
        userList.Sort();
        return userList;
    }

    /// <summary>
    /// Restarts the fade on every drag end so the handle stays visible for a full second after the
    /// last drag.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (_hideScroll != null)
        {
            StopCoroutine(_hideScroll);
            _hideScroll = null;
        }
        _hideScroll = HideScrollHandle();
        StartCoroutine(_hideScroll);
    }

    IEnumerator _hideScroll;
    /// <summary>
    /// Waits 1 second, then lowers alpha by 0.05 per frame, so fading from fully opaque takes 20
    /// frames.
    /// </summary>
    IEnumerator HideScrollHandle()
    {
        var temp = scrollHandle.color;
        yield return Utilities.WaitForRealSeconds(1.0f);
        while (scrollHandle.color.a > 0)
        {
            temp.a -= 0.05f;
            scrollHandle.color = temp;
            yield return null;
        }
        _hideScroll = null;
        yield break;
    }

    public void OnDrag(PointerEventData eventData)
    {
        scrollHandle.color = new Color(1f, 1f, 1f, 1f);
    }

    bool requestInProgress = false;
    /// <summary>
    /// send_btn and send_enable are mutually exclusive: one is shown when sending is allowed, the
    /// other otherwise.
    /// </summary>
    public void SetSendBtn(GameObject go, bool enable)
    {
        go.transform.FindChild("send_btn").gameObject.SetActive(enable);
        go.transform.FindChild("send_enable").gameObject.SetActive(!enable);
    }

    /// <summary>
    /// true shows the login button and hides invite; false does the reverse.
    /// </summary>
    void SetFbButton(bool isFb)
    {
        btnLogin.gameObject.SetActive(isFb);
        btnInvite.gameObject.SetActive(!isFb);
    }

}
