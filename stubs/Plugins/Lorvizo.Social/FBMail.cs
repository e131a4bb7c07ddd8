// Stand-in for the Lorvizo Facebook plugin's mail (requests between friends): the requests that the signed-in
// player received come from the MADDAY_FACEBOOK file (see FBLeaderboard.cs); removals and "sent to" marks
// last for the session.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lorvizo.Social
{
    public class FBRequest
    {
        public enum FBRequestActionType { AskFor, Send }
        public enum FBRequestState { Received, Deleted }

        public string FromId;
        public string FromName;
        public FBRequestActionType ActionType;
        public FBRequestState State;
    }

    public static class FBMail
    {
        public const string TitleSend = "Free fuel";
        public const string MessageSend = "Here is some fuel for your car in #MadDay!";
        public const string TitleAsk = "Need fuel";
        public const string MessageAsk = "Please send me some fuel for #MadDay!";

        public static event Action<List<FBRequest>> OnRequestsLoaded;

        internal static readonly List<FBRequest> received = new List<FBRequest>();
        static readonly List<string> sendedTo = new List<string>();

        public static void Init()
        {
            FBLeaderboard.OnUserLoggedIn -= OnUserLoggedIn;
            FBLeaderboard.OnUserLoggedIn += OnUserLoggedIn;
        }

        static void OnUserLoggedIn(bool isLogged)
        {
            if (isLogged) LoadRequests();
        }

        public static void LoadRequests()
        {
            if (OnRequestsLoaded != null) OnRequestsLoaded(new List<FBRequest>(received));
        }

        public static List<FBRequest> GetUniqueAsks()
        {
            return Unique(FBRequest.FBRequestActionType.AskFor);
        }

        public static List<FBRequest> GetUniqueSends()
        {
            return Unique(FBRequest.FBRequestActionType.Send);
        }

        // the request stands for every request of its kind from that friend: all are removed
        public static void RemoveRequest(FBRequest request)
        {
            received.RemoveAll(r =>
            {
                if (r.FromId != request.FromId || r.ActionType != request.ActionType) return false;
                r.State = FBRequest.FBRequestState.Deleted;
                return true;
            });
            request.State = FBRequest.FBRequestState.Deleted;
            Debug.Log("Facebook: request " + request.ActionType + " from " + request.FromName + " removed");
        }

        public static void SendedTo(string userID)
        {
            if (!sendedTo.Contains(userID)) sendedTo.Add(userID);
        }

        public static bool CanSendToUser(string userID)
        {
            return !sendedTo.Contains(userID);
        }

        static List<FBRequest> Unique(FBRequest.FBRequestActionType type)
        {
            List<FBRequest> list = new List<FBRequest>();
            foreach (FBRequest r in received)
            {
                if (r.ActionType == type && list.Find(u => u.FromId == r.FromId) == null) list.Add(r);
            }
            return list;
        }
    }
}
