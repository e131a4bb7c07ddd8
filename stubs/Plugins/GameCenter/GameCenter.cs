// Stand-in for the Game Center / Google Play Games plugin: keeps the best value reported to each achievement
// check and leaderboard for the session and logs them when shown; nothing is sent. Offline it does not sign in.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameCenter
{
    public static readonly GameCenter Instance = new GameCenter();

    readonly SortedDictionary<string, int> achievements = new SortedDictionary<string, int>();
    readonly SortedDictionary<string, int> leaderboards = new SortedDictionary<string, int>();

    public void Init()
    {
        Debug.Log(Application.internetReachability == NetworkReachability.NotReachable ? "GameCenter: no connection, not signed in" : "GameCenter: signed in");
    }

    public void CheckDriver(int value) { Keep(achievements, "Driver", value); }
    public void CheckImpregnable(int value) { Keep(achievements, "Impregnable", value); }
    public void CheckMagnat(int value) { Keep(achievements, "Magnat", value); }
    public void CheckExplorer(int value) { Keep(achievements, "Explorer", value); }
    public void CheckJuggernaut(int value) { Keep(achievements, "Juggernaut", value); }
    public void CheckExterminator(int value) { Keep(achievements, "Exterminator", value); }
    public void CheckGunner(int value) { Keep(achievements, "Gunner", value); }
    public void CheckMechanic(int value) { Keep(achievements, "Mechanic", value); }
    public void CheckDude(int value) { Keep(achievements, "Dude", value); }

    public void SubmitScore(int value) { Keep(leaderboards, "Score", value); }
    public void SubmitDistance(int value) { Keep(leaderboards, "Distance", value); }

    public void ShowAchievements()
    {
        Debug.Log("GameCenter achievements: " + Describe(achievements));
    }

    public void ShowLeaderBoards()
    {
        Debug.Log("GameCenter leaderboards: " + Describe(leaderboards));
    }

    public void ResetAllAchievements()
    {
        achievements.Clear();
        Debug.Log("GameCenter: achievements reset");
    }

    static void Keep(SortedDictionary<string, int> kept, string name, int value)
    {
        int best;
        if (!kept.TryGetValue(name, out best) || value > best)
            kept[name] = value;
    }

    static string Describe(SortedDictionary<string, int> kept)
    {
        return kept.Count == 0 ? "none reported" : string.Join(", ", kept.Select(p => p.Key + " " + p.Value));
    }
}
