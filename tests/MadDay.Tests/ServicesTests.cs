using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace MadDay.Tests
{
    /// <summary>The services' jobs (restore, Facebook, Game Center, mail and friends).</summary>
    public class ServicesTests : IDisposable
    {
        string facebookFile, startLog;

        public void Dispose() { if (facebookFile != null) File.Delete(facebookFile); }

        // ANNA sent a gift, BOB asks for one, CARL has sent nothing
        const string Friends = "<facebook><friend id=\"101\" name=\"ANNA\" score=\"1200\"><request type=\"Send\"/></friend>"
            + "<friend id=\"102\" name=\"BOB\" score=\"800\"><request type=\"AskFor\"/></friend>"
            + "<friend id=\"103\" name=\"CARL\" score=\"300\"/></facebook>";

        // The game from StartUp to the menu; facebook: the friends file's text (none: no file), offline: MADDAY_OFFLINE.
        GameSession Start(string facebook = null, bool offline = false)
        {
            Dictionary<string, string> env = new Dictionary<string, string>();
            if (facebook != null)
            {
                facebookFile = Path.Combine(Path.GetTempPath(), "madday-fb-" + Guid.NewGuid().ToString("N") + ".xml");
                File.WriteAllText(facebookFile, facebook);
                env["MADDAY_FACEBOOK"] = facebookFile;
            }
            if (offline) env["MADDAY_OFFLINE"] = "1";
            GameSession s = new GameSession("StartUp", null, env);
            startLog = s.Run("frames 200");
            Assert.True(s.Shown("MenuView"), "menu not reached");
            return s;
        }

        [Fact]
        public void RestoreFindsNothingAndShowsTheFailedWindow()
        {
            using (GameSession s = Start())
            {
                string log = s.Run("click _settingsBtn", "click _restoreBtn");
                Assert.Contains("Billing: nothing to restore", log);
                string window = s.Show("restoreWindow");
                Assert.Contains("NOTHING TO RESTORE", window);
                Assert.DoesNotContain("PURCHASES RESTORED", window);
                Assert.False((bool)s.Get("Progress.game.atLeastOnePurchase"));
                Assert.False((bool)s.Get("Progress.premium.boughtItems[0]"));
            }
        }

        [Fact]
        public void FacebookLogInAndOutFromTheMenu()
        {
            using (GameSession s = Start(Friends))
            {
                Assert.True(s.Shown("MenuView/_menuFacebookBtn"));
                Assert.Contains("Facebook: logged in as YOU with 3 friends", s.Run("click _menuFacebookBtn", "frames 2"));
                Assert.False(s.Shown("MenuView/_menuFacebookBtn"));
                s.Run("click _settingsBtn");
                Assert.Contains("\"LOG OUT\"", s.Show("_facebookBtn"));
                Assert.Contains("Facebook: logged out", s.Run("click _facebookBtn"));
                Assert.Contains("\"LOG IN\"", s.Show("_facebookBtn"));
                Assert.True(s.Shown("MenuView/_menuFacebookBtn"));
                Assert.False((bool)s.Get("Lorvizo.Social.FBLeaderboard.IsUserLoggedIn"));
            }
        }

        [Fact]
        public void OfflineLogInFailsWithTheConnectionDialog()
        {
            using (GameSession s = Start(Friends, true))
            {
                Assert.Contains("Facebook: no connection", s.Run("click _menuFacebookBtn", "frames 2"));
                Assert.True(s.Shown("MenuView/_menuFacebookBtn"));
                Assert.Contains("NO CONNECTION", s.Show("_panelConnection"));
            }
        }

        [Fact]
        public void AchievementsAndScoresShowWhatWasReported()
        {
            using (GameSession s = Start())
            {
                Assert.Contains("GameCenter achievements: none reported", s.Run("click _achButton"));
                s.Set("Progress.game.currency", 100000);
                s.Set("Progress.game.isComicsShowed", true);
                s.Run("click _playBtn", "frames 60", "click _gunBtn", "click _armorBtn");
                string log = s.Run("click GarageView/_achButton", "click GarageView/_scoreButton");
                Assert.Contains("GameCenter achievements: Mechanic 2", log);
                Assert.Contains("GameCenter leaderboards: none reported", log);
            }
        }

        [Fact]
        public void OfflineOpensTheConnectionDialog()
        {
            using (GameSession s = Start(null, true))
            {
                Assert.Contains("GameCenter: no connection, not signed in", startLog);
                string log = s.Run("click _achButton", "frames 2");
                Assert.DoesNotContain("GameCenter achievements", log);
                Assert.Contains("NO CONNECTION", s.Show("_panelConnection"));
                s.Run("click _pConnectBtnClose");
                Assert.False(s.Shown("_panelConnection"));
            }
        }

        // Menu: log in, then the garage (comics already seen).
        GameSession Garage()
        {
            GameSession s = Start(Friends);
            s.Run("click _menuFacebookBtn", "frames 2");
            s.Set("Progress.game.isComicsShowed", true);
            s.Run("click _playBtn", "frames 60");
            Assert.True(s.Shown("GarageView"), "garage not reached");
            return s;
        }

        [Fact]
        public void MailAcceptsTheGiftAndAnswersTheAsk()
        {
            using (GameSession s = Garage())
            {
                Assert.Contains("\"2\"", s.Show("Counter 1/Marker/Text"));
                int fuel = Convert.ToInt32(s.Get("GameEnergy.GetEnergy"));
                s.Run("click Mail", "frames 2");
                string list = s.Show("_panelMessage");
                Assert.Contains("\"YOU GOT A GIFT\"", list);
                Assert.Contains("\"ANNA\"", list);
                Assert.Contains("\"YOUR FRIEND ASKS A GIFT\"", list);
                Assert.Contains("\"BOB\"", list);

                // ANNA's gift alone (all checked, then BOB's ask, the first line, unchecked), then the mail again
                s.Run("click _pMessageBtnCheckAll", "click _panelMessage/content/Message(Clone)", "click _pMessageBtnAccept", "frames 2");
                Assert.Equal(fuel + 5, Convert.ToInt32(s.Get("GameEnergy.GetEnergy")));
                s.Run("click _pMessageBtnClose", "frames 1", "click Mail", "frames 2");
                list = s.Show("_panelMessage");
                Assert.DoesNotContain("\"ANNA\"", list);
                Assert.Contains("\"BOB\"", list);

                string log = s.Run("click _pMessageBtnCheckAll", "frames 1", "click _pMessageBtnAccept", "frames 2");
                Assert.Contains("Facebook: gift \"Free fuel\" sent to BOB (102)", log);
                Assert.Equal(fuel + 5, Convert.ToInt32(s.Get("GameEnergy.GetEnergy")));
                Assert.False(s.Shown("_panelMessage"));
                Assert.False(s.Shown("Counter 1"));
                Assert.Contains("not clickable", s.Run("click Mail"));
            }
        }

        [Fact]
        public void NoFuelAsksTheCheckedFriends()
        {
            using (GameSession s = Garage())
            {
                s.Set("Progress.gameEnergy.fuel", 0);
                s.Run("click _goButton", "frames 2", "click _pNoFuelBtnAsk", "frames 2");
                string list = s.Show("_panelAskForFuel");
                foreach (string name in new[] { "ANNA", "BOB", "CARL" }) Assert.Contains("\"" + name + "\"", list);
                Assert.DoesNotContain("\"YOU\"", list);
                string log = s.Run("click _btnChekAll", "frames 1", "click _btnSend", "frames 2");
                Assert.Contains("Facebook: ask for a gift \"Need fuel\" sent to ANNA (101)", log);
                Assert.Contains("sent to CARL (103)", log);
                Assert.False(s.Shown("_panelAskForFuel"));
            }
        }
    }
}
