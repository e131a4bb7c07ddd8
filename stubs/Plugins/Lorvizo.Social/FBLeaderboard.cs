// Stand-in for the Lorvizo Facebook plugin (login, friends' scores, gifts, posts); nothing goes online.
// LogIn signs in the local player (FBLeaderboardSettings.DefaultPlayerName; with MADDAY_OFFLINE set it fails);
// posts need a signed-in player, posts and requests the connection; scores answer on the next frame.
// Friends, their best distances and their requests to the player come from the XML file named by the
// environment variable MADDAY_FACEBOOK (unset: no friends), read at each LogIn:
//   <facebook>
//     <friend id="101" name="ANNA" score="1200">   score: the friend's best distance (default 0)
//       <request type="Send"/>                     a gift the friend sent (type="AskFor": the friend asks for one)
//     </friend>
//   </facebook>
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Lorvizo.Social
{
    public class FBLeaderboardSettings
    {
        public static readonly FBLeaderboardSettings Instance = new FBLeaderboardSettings();

        public string DefaultPlayerName = "YOU";
    }

    public class FBUser : IComparable<FBUser>
    {
        public string userID;
        public string username;
        public int score;
        public bool userIsPlayer;
        public Texture2D image;
        public Texture2D imageSquare;
        public Action<FBUser> OnImageUpdated;

        public void SetScore(int value)
        {
            score = value;
            Debug.Log("Facebook: score " + value + " posted for " + username);
        }

        // best score first
        public int CompareTo(FBUser other)
        {
            return other.score.CompareTo(score);
        }
    }

    public static class FBLeaderboard
    {
        public static event Action<bool> OnUserLoggedIn;
        public static event Action<List<FBUser>> OnScoresLoaded;
        public static event Action<List<string>> OnRequestComplete;

        public static bool IsFBInited { get; private set; }
        public static bool IsUserLoggedIn { get; private set; }
        public static FBUser CurrentUser { get; private set; }
        public static List<FBUser> users { get; private set; }

        static FBLeaderboard()
        {
            users = new List<FBUser>();
        }

        public static void Init()
        {
            IsFBInited = true;
            Debug.Log("Facebook: ready");
        }

        public static void LogIn()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Debug.Log("Facebook: no connection, not logged in");
                if (OnUserLoggedIn != null) OnUserLoggedIn(false);
                return;
            }
            CurrentUser = User("me", FBLeaderboardSettings.Instance.DefaultPlayerName, CurrentUser != null ? CurrentUser.score : 0);
            CurrentUser.userIsPlayer = true;
            users = new List<FBUser> { CurrentUser };
            FBMail.received.Clear();
            string path = Environment.GetEnvironmentVariable("MADDAY_FACEBOOK");
            if (!string.IsNullOrEmpty(path))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                foreach (XmlElement friend in doc.SelectNodes("/facebook/friend"))
                {
                    int score;
                    int.TryParse(friend.GetAttribute("score"), out score);
                    FBUser user = User(friend.GetAttribute("id"), friend.GetAttribute("name"), score);
                    users.Add(user);
                    foreach (XmlElement request in friend.SelectNodes("request"))
                    {
                        FBMail.received.Add(new FBRequest
                        {
                            FromId = user.userID,
                            FromName = user.username,
                            ActionType = (FBRequest.FBRequestActionType)Enum.Parse(typeof(FBRequest.FBRequestActionType), request.GetAttribute("type"))
                        });
                    }
                }
            }
            IsUserLoggedIn = true;
            Debug.Log("Facebook: logged in as " + CurrentUser.username + " with " + (users.Count - 1) + " friends");
            if (OnUserLoggedIn != null) OnUserLoggedIn(true);
        }

        public static void LogOut()
        {
            IsUserLoggedIn = false;
            CurrentUser = null;
            users = new List<FBUser>();
            FBMail.received.Clear();
            Debug.Log("Facebook: logged out");
        }

        // the real request answers later: the scores come on the next frame
        public static void LoadAppScores()
        {
            GameObject request = new GameObject("FBScoresRequest");
            UnityEngine.Object.DontDestroyOnLoad(request);
            request.AddComponent<ScoresRequest>();
        }

        class ScoresRequest : MonoBehaviour
        {
            void Update()
            {
                Destroy(gameObject);
                if (OnScoresLoaded != null) OnScoresLoaded(users);
            }
        }

        public static void LoadAppRequests()
        {
            FBMail.LoadRequests();
        }

        public static void SendGift(string title, string message, string objectId, string data, string[] to)
        {
            Request("gift", title, to);
        }

        public static void AskGift(string title, string message, string objectId, string data, string[] to)
        {
            Request("ask for a gift", title, to);
        }

        public static void PostToFacebook(string text)
        {
            if (!IsUserLoggedIn || Application.internetReachability == NetworkReachability.NotReachable)
            {
                Debug.Log("Facebook: " + (IsUserLoggedIn ? "no connection" : "not logged in") + ", nothing posted");
                return;
            }
            Debug.Log("Facebook: posted \"" + text + "\"");
        }

        static void Request(string kind, string title, string[] to)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Debug.Log("Facebook: no connection, " + kind + " not sent");
                if (OnRequestComplete != null) OnRequestComplete(null);
                return;
            }
            foreach (string id in to)
            {
                FBUser user = users.Find(u => u.userID == id);
                Debug.Log("Facebook: " + kind + " \"" + title + "\" sent to " + (user != null ? user.username : "?") + " (" + id + ")");
            }
            if (OnRequestComplete != null) OnRequestComplete(new List<string>(to));
        }

        static FBUser User(string id, string name, int score)
        {
            return new FBUser { userID = id, username = name, score = score, image = new Texture2D(100, 100), imageSquare = new Texture2D(50, 50) };
        }
    }
}
