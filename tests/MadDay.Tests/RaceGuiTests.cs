using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace MadDay.Tests
{
    /// <summary>The race's GUI and end (result window, pause menu, finish, tutorials, leaderboard) and the HUD rules.</summary>
    public class RaceGuiTests
    {

        // The race (scene Trip) with the given progress, past its loading; from day 2 past the boosters panel.
        static GameSession Race(int days = 1, bool raceTutorialShown = true, IDictionary<string, string> env = null, params object[] progress)
        {
            GameSession s = new GameSession("Trip", null, env);
            s.Set("Progress.tutorial.isRaceShown", raceTutorialShown);
            s.Set("Progress.tutorial.isBoostersShown", true);
            s.Set("Progress.statistics.days", days);
            for (int i = 0; i < progress.Length; i += 2) s.Set((string)progress[i], progress[i + 1]);
            s.Run("load Trip", "frames 150");
            if (s.Shown("_boosterPanel/_goBtn")) s.Run("click _boosterPanel/_goBtn");
            return s;
        }

        // A button of the cheats window (MadDayCheats, as the credits cheat opens it).
        internal static void Cheat(GameSession s, string button)
        {
            s.Call("MadDayCheats", "CreateCheats");
            s.Run("click " + button);
        }

        static int Int(GameSession s, string path) { return Convert.ToInt32(s.Get(path)); }

        // the race's coins as the result window adds them: distance, enemies, collected
        static int Coins(GameSession s)
        {
            return Int(s, "RaceLogic.instance.distanceCoins") + Int(s, "RaceLogic.instance.enemyKilledCoins") + Int(s, "RaceLogic.instance.collectedCoins");
        }

        static float CarX(GameSession s) { return Convert.ToSingle(s.Get("RaceLogic.instance.car.transform.position.x")); }

        static float PlayerX(GameSession s) { return Convert.ToSingle(s.Get("RaceLogic.instance.player.transform.position.x")); }

        static float X(GameSession s, string path) { return Convert.ToSingle(GameSession.Member(GameSession.Member(GameSession.Member(s.Find(path), "transform"), "position"), "x")); }

        static float Fill(GameSession s, string path) { return (float)GameSession.Member(s.Component(path, "UnityEngine.UI.Image"), "fillAmount"); }

        // Runs frames one at a time until path shows (at most max frames).
        static void Until(GameSession s, string path, int max)
        {
            for (int i = 0; i < max && !s.Shown(path); i++) s.Run("frames 1");
            Assert.True(s.Shown(path), path + " did not show");
        }

        [Fact]
        public void PlayerKilledShowsResultCountingUp()
        {
            using (GameSession s = Race())
            {
                s.Run("frames 150");
                Cheat(s, "Die Car");
                Assert.Equal(Coins(s).ToString(), s.Text("GUIView/_currencyText"));
                float x = PlayerX(s);
                s.Run("frames 20");
                Assert.True(PlayerX(s) > x + 5f, "the player runs on");
                Assert.False((bool)s.Get("RaceLogic.instance.player.IsInCar"));
                Assert.False(s.Shown("_revivePanel"));
                Assert.True(s.Shown("GUIView/_playerIcon"));
                Assert.False(s.Shown("GUIView/_carIcon"));
                int currency = Int(s, "Progress.game.currency");
                Cheat(s, "Die Bob");
                int enemy = Int(s, "RaceLogic.instance.enemyKilledCoins"), distance = Int(s, "RaceLogic.instance.distanceCoins"), collected = Int(s, "RaceLogic.instance.collectedCoins");
                Assert.True(distance > 1);
                Assert.Contains("_pauseBtn [off]", s.Show("GUIView"));
                Until(s, "_resultPanel", 90);
                Assert.Equal("Finish", s.Get("Game.currentState").ToString());
                Assert.Equal("", s.Text("_totalText"));
                List<int> shown = new List<int>();
                for (int i = 0; i < 150; i++)
                {
                    s.Run("frames 1");
                    string d = s.Text("_distanceText");
                    if (d != "" && (shown.Count == 0 || shown[shown.Count - 1] != int.Parse(d))) shown.Add(int.Parse(d));
                }
                Assert.True(shown.Count > 2, string.Join(",", shown));
                for (int i = 1; i < shown.Count; i++) Assert.True(shown[i] > shown[i - 1]);
                Assert.Equal(enemy.ToString(), s.Text("_enemyText"));
                Assert.Equal(distance.ToString(), s.Text("_distanceText"));
                Assert.Equal(collected.ToString(), s.Text("_collectedText"));
                Assert.Equal((enemy + distance + collected).ToString(), s.Text("_totalText"));
                Assert.Equal("DAY 1", s.Text("_dayText"));
                Assert.Equal(currency + enemy + distance + collected, Int(s, "Progress.game.currency"));
                Assert.Contains("Facebook: not logged in, nothing posted", s.Run("click _shareBtn"));
                Assert.Equal(1, Int(s, "Progress.statistics.deathsCount"));
                Assert.True(Int(s, "Progress.statistics.distanceMaxReached") > 0);
                Assert.True(Fill(s, "_tripResult/_distanceFill") > 0f);
                s.Run("click _resultPanel/_fuelBtn", "frames 2");
                Assert.True(s.Shown("GetCoinsAndFuelCanvas/GetCoinsAndFuelView/_mainPanel/_fuelContent"));
                s.Run("key Escape", "frames 2");
                Assert.True(s.Shown("GarageView"));
            }
        }

        [Fact]
        public void ReviveFromDayTwo()
        {
            using (GameSession s = Race(2, true, null, "Progress.game.boostRevive", 1))
            {
                s.Run("frames 150");
                Cheat(s, "Die Car");
                s.Run("frames 2");
                Assert.True(s.Shown("_revivePanel"));
                Assert.Equal(Coins(s).ToString(), s.Text("_revivePanel/_revivePriceText"));
                Assert.Equal("1", s.Text("_revivePanel/_reviveText"));
                s.Run("click _revivePanel/_reviveBtn");
                Assert.False(s.Shown("_revivePanel"));
                Assert.True(s.Shown("Pool/Helicopter"));
                Assert.Equal(true, s.Get("RaceLogic.instance.player.IsRevived"));
                Assert.Equal(0, Int(s, "Progress.game.boostRevive"));
            }
        }

        [Fact]
        public void PauseMenu()
        {
            using (GameSession s = Race())
            {
                s.Run("click _pauseBtn");
                Assert.Equal("PausedRace", s.Get("Game.currentState").ToString());
                Assert.Equal(0f, s.Get("UnityEngine.Time.timeScale"));
                float x = CarX(s);
                s.Run("frames 30");
                Assert.Equal(x, CarX(s));
                Assert.Contains("On", s.Show("_pausePanel/_musicBtn"));
                s.Run("click _pausePanel/_musicBtn", "click _pausePanel/_soundBtn");
                Assert.Equal(false, s.Get("Progress.settings.isMusic"));
                Assert.Equal(false, s.Get("Progress.settings.isSound"));
                Assert.Contains("Off", s.Show("_pausePanel/_musicBtn"));
                Assert.DoesNotContain("On", s.Show("_pausePanel/_soundBtn"));
                s.Run("click _resumeBtn", "frames 30");
                Assert.False(s.Shown("_pausePanel"));
                Assert.Equal("Race", s.Get("Game.currentState").ToString());
                float x1 = CarX(s);
                Assert.True(x1 > x);

                int days = Int(s, "Progress.statistics.days"), fuel = Int(s, "GameEnergy.GetEnergy");
                s.Run("click _pauseBtn", "click _restartBtn", "frames 150");
                Assert.Equal(days + 1, Int(s, "Progress.statistics.days"));
                Assert.True(Int(s, "GameEnergy.GetEnergy") < fuel);
                Assert.True(CarX(s) < x1);
                Assert.False(s.Shown("_pausePanel"));

                s.Call("GameEnergy", "AddFuel", -1000);
                s.Run("click _pauseBtn", "click _restartBtn", "frames 2");
                Assert.True(s.Shown("_panelNoFuel"));
                s.Run("click _pNoFuelBtnClose", "click _homeBtn", "frames 5");
                Assert.Equal("Garage", s.Get("Game.currentState").ToString());
                Assert.True(s.Shown("GarageView"));
            }
        }

        [Fact]
        public void FinishPlaysFinalComicsThenResultThenEndless()
        {
            using (GameSession s = Race())
            {
                s.Run("frames 100");
                s.Call("RaceLogic", "EndGame");
                Assert.Equal(true, s.Get("Progress.game.tripIsEnded"));
                Assert.Contains("tripIsEnded", File.ReadAllText(s.PrefsPath));
                s.Run("frames 85");
                Assert.False(s.Shown("FinalComicsCanvas"));
                s.Run("frames 10");
                Assert.Equal("FinalComics", s.Get("Game.currentState").ToString());
                Assert.False(s.Shown("_garageBtn"));
                s.Run("frames 250");
                for (int i = 1; i <= 5; i++)
                    Assert.True(Convert.ToSingle(GameSession.Member(GameSession.Member(s.Component("_images/Page" + i, "UnityEngine.UI.Image"), "color"), "a")) >= 1f);
                s.Run("click FinalComics/_garageBtn");
                Assert.False(s.Shown("FinalComicsCanvas"));
                Assert.True(s.Shown("_resultPanel"));
                Assert.Equal("Finish", s.Get("Game.currentState").ToString());
                Assert.Equal(true, s.Get("Progress.game.isFinalComicsShowed"));
                s.Run("click _resultHomeBtn", "frames 60", "click _goButton", "frames 150");
                Assert.Equal("TripEndless", s.Get("Game.CurrentScene").ToString());
                Assert.False(s.Shown("_progressPanel"));
                Assert.InRange(int.Parse(s.Text("_endlessPanel/_endlessDistanceText")), 15001, (int)CarX(s));
                Assert.Equal(s.Get("Progress.statistics.distanceMaxReached").ToString(), s.Text("_endlessPanel/_endlessBestText"));
                Cheat(s, "Die Car");
                s.Run("frames 5");
                Cheat(s, "Die Bob");
                s.Run("frames 70");
                Assert.False(s.Shown("_tripResult"));
                Assert.Equal(s.Get("Progress.statistics.distanceMaxReached").ToString(), s.Text("_endlessResult/_endlessResultText"));
            }
        }

        [Fact]
        public void FirstRacePromptsJumpAndShootThenMovesOn()
        {
            using (GameSession s = Race(1, false))
            {
                Assert.Equal(true, s.Get("Progress.tutorial.isRaceShown"));
                Until(s, "TutorialGUI/JumpPrompt", 300);
                Assert.Equal(true, s.Get("LevelGenerator.instance.patternIsLooped"));
                s.Run("click _jumpBtn", "frames 80");
                Assert.False(s.Shown("JumpPrompt"));
                Until(s, "TutorialGUI/ShootPrompt", 600);
                Assert.False(s.Shown("JumpPrompt"));
                s.Run("click _fireBtn", "frames 80");
                Assert.False(s.Shown("TutorialGUI"));
                Assert.Equal(false, s.Get("LevelGenerator.instance.patternIsLooped"));
                s.Run("frames 600");
                Assert.DoesNotContain("tutorial", (string)s.Get("LevelGenerator.instance.currentPattern"));
            }
        }

        [Fact]
        public void BoostersTutorialOnDayTwo()
        {
            using (GameSession s = new GameSession("Trip"))
            {
                s.Set("Progress.tutorial.isRaceShown", true);
                s.Set("Progress.statistics.days", 2);
                s.Run("load Trip", "frames 150");
                Assert.Equal("PreRace", s.Get("Game.currentState").ToString());
                Assert.Equal(1, Int(s, "Progress.game.boostRepair"));
                Assert.Equal(1, Int(s, "Progress.game.boostBerserk"));
                Assert.Equal(1, Int(s, "Progress.game.boostRevive"));
                Assert.True(s.Shown("TutorialBoosters/window"));
                Assert.False(s.Shown("_goBtn"));
                s.Run("click _repairBtn", "click _repairBtn", "click _berserkBtn", "frames 2");
                Assert.Equal("0", s.Text("_repairText"));
                Assert.Contains("_repairBtn [off]", s.Show("_boosterPanel"));
                Assert.False(s.Shown("TutorialBoosters"));
                Assert.Equal(true, s.Get("Progress.tutorial.isBoostersShown"));
                s.Run("click _goBtn", "frames 2");
                Assert.Equal("Race", s.Get("Game.currentState").ToString());
                Assert.False(s.Shown("_boosterPanel"));
                Assert.Equal(true, s.Get("RaceLogic.instance.car.IsBerserker"));
            }
        }

        // A Facebook file with three friends and their best distances.
        static string FacebookFile()
        {
            string file = Path.Combine(Path.GetTempPath(), "madday-fb-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(file, "<facebook><friend id=\"101\" name=\"ANNA\" score=\"400\"/><friend id=\"102\" name=\"BORIS\" score=\"3000\"/>"
                + "<friend id=\"103\" name=\"CARLA\" score=\"5000\"/></facebook>");
            return file;
        }

        [Fact]
        public void LeaderboardTutorialAfterTheCountLogsIn()
        {
            string file = FacebookFile();
            try
            {
                using (GameSession s = Race(1, true, new Dictionary<string, string> { { "MADDAY_FACEBOOK", file } }))
                {
                    Cheat(s, "Die Car");
                    s.Run("frames 5");
                    Cheat(s, "Die Bob");
                    Until(s, "_resultPanel", 90);
                    Assert.False(s.Shown("TutorialFBLeaderboard/window"));
                    Until(s, "TutorialFBLeaderboard/window", 250);
                    Assert.NotEqual("", s.Text("_totalText"));
                    Assert.False(s.Shown("Leaderboard/ConnectButtons"));
                    s.Run("click TutorialFBLeaderboard/window/btnLoginTutorial", "frames 2");
                    Assert.False(s.Shown("TutorialFBLeaderboard/window"));
                    Assert.Equal(true, s.Get("Progress.tutorial.isLeaderboardShown"));
                    string board = s.Show("Leaderboard/content");
                    foreach (string name in new[] { "CARLA", "BORIS", "ANNA", "YOU" }) Assert.Contains("\"" + name + "\"", board);
                }
            }
            finally { File.Delete(file); }
        }

        [Fact]
        public void LeaderboardAndAvatarsFromFacebookFriends()
        {
            string file = FacebookFile();
            try
            {
                using (GameSession s = new GameSession("Trip", null, new Dictionary<string, string> { { "MADDAY_FACEBOOK", file } }))
                {
                    s.Set("Progress.tutorial.isRaceShown", true);
                    s.Call("Lorvizo.Social.FBLeaderboard", "LogIn");
                    s.Run("load Trip");
                    Until(s, "FBPlayerAvatar(Clone)", 600);
                    float avatarX = X(s, "FBPlayerAvatar(Clone)");
                    Assert.InRange(avatarX, 400f, 460f);
                    s.Run("frames 300");
                    Cheat(s, "Die Car");
                    s.Run("frames 5");
                    Cheat(s, "Die Bob");
                    s.Run("frames 250");
                    string board = s.Show("Leaderboard/content");
                    int carla = board.IndexOf("CARLA"), boris = board.IndexOf("BORIS"), you = board.IndexOf("YOU"), anna = board.IndexOf("ANNA");
                    Assert.True(carla > 0 && carla < boris && boris < you && you < anna, board);
                    Assert.Equal(3, Regex.Matches(board, "send_btn \\[button\\]").Count);
                    Assert.False(s.Shown("TutorialFBLeaderboard"));
                    s.Run("click Leaderboard/content/Item(Clone)/send_btn");
                    board = s.Show("Leaderboard/content");
                    Assert.Equal(2, Regex.Matches(board, "send_btn \\[button\\]").Count);
                    Assert.Single(Regex.Matches(board, "send_enable"));
                    Assert.Equal(false, s.FindType("Lorvizo.Social.FBMail").GetMethod("CanSendToUser").Invoke(null, new object[] { "103" }));
                    Assert.Equal(3, Regex.Matches(s.Show("_tripResult/_friendsThumbs"), "\n  \\d").Count);
                    Assert.Contains("posted \"I've reached", s.Run("click _shareBtn"));
                }
            }
            finally { File.Delete(file); }
        }

        [Fact]
        public void HudRules_ProgressClampedCurrencySumReviveOnlyWhenAllowed()
        {
            using (GameSession s = Race())
            {
                object gui = s.Get("RaceLogic.instance.guiLogic");
                foreach (float[] c in new[] { new[] { -50f, 0f }, new[] { 500f, 0.5f }, new[] { 1500f, 1f } })
                {
                    GameSession.Invoke(gui, "SetGameProgressValue", c[0], 1000f);
                    Assert.Equal(c[1], Fill(s, "_progressPanel/_progressFill"));
                }
                s.Set("Progress.statistics.distanceMaxReached", 250);
                s.Run("load Trip", "frames 150");
                Assert.True(s.Shown("_progressPanel/_bestThumb"));

                // a part that steps up for one frame and back (the distance on a skipped pattern's end) leaves no coins behind
                int distance = Int(s, "RaceLogic.instance.distanceCoins");
                s.Set("RaceLogic.instance.distanceCoins", distance + 20);
                s.Set("RaceLogic.instance.distanceCoins", distance);
                s.Set("RaceLogic.instance.collectedCoins", Int(s, "RaceLogic.instance.collectedCoins") + 7);
                s.Set("RaceLogic.instance.enemyKilledCoins", Int(s, "RaceLogic.instance.enemyKilledCoins") + 30);
                int sum = Coins(s);
                Assert.Equal(sum, Int(s, "RaceLogic.instance.allCoins"));
                Assert.Equal(sum.ToString(), s.Text("_currencyText"));

                object pos = s.Get("RaceLogic.instance.player.transform.position");
                GameSession.Invoke(gui = s.Get("RaceLogic.instance.guiLogic"), "SetCoin", s.FindType("UnityEngine.Vector2").GetMethod("op_Implicit", new[] { pos.GetType() }).Invoke(null, new[] { pos }));
                s.Run("frames 1");
                Assert.True(s.Shown("GUIView/_candyMark"));
                Assert.InRange(X(s, "GUIView/_candyMark"), 0f, 1280f);
                s.Run("frames 30");
                Assert.False(s.Shown("GUIView/_candyMark"));

                Cheat(s, "Die Car");
                s.Run("frames 2");
                Assert.False(s.Shown("_revivePanel"));
                gui = s.Get("RaceLogic.instance.guiLogic");
                GameSession.Invoke(gui, "SetReviveMenu", 12);
                Assert.Equal("12", s.Text("_revivePanel/_revivePriceText"));
                s.Run("click _revivePanel/_reviveBuyBtn");
                Assert.Equal(0, Int(s, "RaceLogic.instance.collectedCoins"));
                Assert.Equal(true, s.Get("RaceLogic.instance.player.IsRevived"));
                Assert.False(s.Shown("_revivePanel"));
                s.Call("RaceLogic", "BuyRevive");
                s.Set("Progress.game.boostRevive", 1);
                GameSession.Invoke(gui, "SetReviveMenu", 0);
                Assert.True(s.Shown("_revivePanel/_reviveBtn"));
                Assert.False(s.Shown("_revivePanel/_reviveBuyBtn"));
                s.Set("Progress.game.boostRevive", 0);
                GameSession.Invoke(gui, "SetReviveMenu", 0);
                Assert.False(s.Shown("_revivePanel"));
            }
        }
    }
}
