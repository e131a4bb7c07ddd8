using System;
using System.IO;
using Xunit;

namespace MadDay.Tests
{
    /// <summary>Start-up, the menu's jobs (settings, credits and cheats, reset, play, endless, escape) and the fuel rules.</summary>
    public class MenuTests
    {
        // a static method's answer (GameSession.Call answers the output)
        static object Invoke(GameSession s, string type, string method, params object[] args)
        {
            return s.FindType(type).GetMethod(method).Invoke(null, args);
        }

        static float CreditsY(GameSession s)
        {
            object text = Invoke(s, "UnityEngine.GameObject", "Find", "_creditsText");
            return (float)GameSession.Member(GameSession.Member(GameSession.Member(text, "transform"), "localPosition"), "y");
        }

        [Fact]
        public void StartUpFadesTheSplashAndLoadsMenu()
        {
            using (GameSession s = new GameSession("StartUp"))
            {
                string log = s.Run("frames 30");
                Assert.Contains("Facebook: ready", log);
                Assert.Contains("Analytics: session started", log);
                Assert.Contains("LOADING ...", s.Show("PreloaderImage"));
                Assert.Equal(50, s.Get("GameEnergy.GetEnergy"));
                Assert.DoesNotContain("MenuView", s.Show());
                s.Run("frames 120");
                Assert.Contains("MenuView", s.Show());
                Assert.DoesNotContain("StartUpLoader", s.Show());
            }
        }

        [Fact]
        public void SettingsToggleMusicAndSoundAndAreKept()
        {
            string prefs = Path.Combine(Path.GetTempPath(), "madday-menu-" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                using (GameSession s = new GameSession("Menu", prefs))
                {
                    s.Run("frames 2", "click _settingsBtn");
                    Assert.Contains("_captionText \"SETTINGS\"", s.Show("_mainSettingsPanel"));
                    Assert.Contains("_musicIcons\n        1\n", s.Show("_mainSettingsPanel").Replace("\r", ""));
                    s.Run("click _musicBtn", "click _soundBtn");
                    Assert.Equal(false, s.Get("Progress.settings.isMusic"));
                    Assert.Equal(false, s.Get("Progress.settings.isSound"));
                    Assert.Equal(false, s.Get("Audio.musicEnabled"));
                    Assert.Equal(false, s.Get("Audio.soundEnabled"));
                    Assert.Equal("_musicIcons\n  2\n", s.Show("_musicBtn/_musicIcons").Replace("\r", ""));
                    Assert.Equal("_soundIcons\n  2\n", s.Show("_soundBtn/_soundIcons").Replace("\r", ""));
                    s.Run("click _closeBtn");
                    Assert.DoesNotContain("_mainSettingsPanel", s.Show());
                }
                using (GameSession s = new GameSession("Menu", prefs))
                {
                    s.Run("frames 2");
                    Assert.Equal(false, s.Get("Audio.musicEnabled"));
                    Assert.Equal(false, s.Get("Audio.soundEnabled"));
                    s.Run("click _settingsBtn");
                    Assert.Equal("_musicIcons\n  2\n", s.Show("_musicBtn/_musicIcons").Replace("\r", ""));
                }
            }
            finally { File.Delete(prefs); }
        }

        [Fact]
        public void CreditsScrollAndCheatsWork()
        {
            using (GameSession s = new GameSession("Menu"))
            {
                s.Run("frames 2", "click _settingsBtn", "click _creditsBtn");
                string credits = s.Show("_mainSettingsPanel");
                Assert.Contains("\"CREDITS\"", credits);
                Assert.Contains("PROGRAMMING", credits);
                float y = CreditsY(s);
                s.Run("frames 30");
                Assert.True(CreditsY(s) > y);
                s.Run("click _closeBtn");
                Assert.Contains("\"SETTINGS\"", s.Show("_mainSettingsPanel"));

                s.Run("click _creditsBtn");
                for (int i = 0; i < 15; i++) s.Run("click CheatButton");
                Assert.DoesNotContain("_mainSettingsPanel", s.Show());
                s.Run("click DebugButton");
                Assert.Contains("Title \"Some game cheats\"", s.Show("ModalWindow"));
                s.Run("click Add 1 Candy");
                Assert.Equal(1, s.Get("Progress.game.candy"));
                s.Run("click DebugButton", "click Energy", "click Add 10 Fuel");
                Assert.Equal(60, s.Get("GameEnergy.GetEnergy"));
                s.Run("click DebugButton", "click Boosters", "click Repair");
                Assert.Equal(1, s.Get("Progress.game.boostRepair"));
                s.Run("click DebugButton", "click InApp", "frames 1");
                Assert.Contains("not paid", s.Run("click CoinsPack1"));
                Assert.Equal(0, s.Get("Progress.game.currency"));
                s.Run("click DebugButton", "click Endless", "frames 1");
                Assert.Equal("TripEndless", s.Get("Game.CurrentScene").ToString());
                Assert.Contains("Entrance", s.Show());
            }
        }

        [Fact]
        public void ResetPutsProgressBackOrKeepsIt()
        {
            using (GameSession s = new GameSession("Menu"))
            {
                s.Run("frames 2");
                s.Set("Progress.game.currency", 900);
                s.Set("Progress.cars[0].armorActLev", 3);
                s.Set("Progress.tutorial.isRaceShown", true);
                s.Call("GameEnergy", "AddFuel", -20);
                s.Run("click _settingsBtn", "click _musicBtn", "click _resetBtn", "click _resetBtnNo");
                string settings = s.Show("_settingsContent");
                Assert.Contains("_resetBtn [button]", settings);
                Assert.DoesNotContain("_resetBtnYes", settings);
                Assert.Equal(900, s.Get("Progress.game.currency"));

                s.Run("click _resetBtn", "click _resetBtnYes");
                Assert.Contains("_resetBtn [off]\n    Text \"CLEARED\"", s.Show("_settingsContent").Replace("\r", ""));
                Assert.Equal(0, s.Get("Progress.game.currency"));
                Assert.Equal(0, s.Get("Progress.cars[0].armorActLev"));
                Assert.Equal(false, s.Get("Progress.tutorial.isRaceShown"));
                Assert.Equal(50, s.Get("GameEnergy.GetEnergy"));
                Assert.Equal(false, s.Get("Progress.settings.isMusic"));
                Assert.Equal(false, s.Get("Audio.musicEnabled"));
                string saved = File.ReadAllText(s.PrefsPath);
                Assert.Contains("&lt;currency&gt;0&lt;/currency&gt;", saved);
                Assert.Contains("&lt;fuel&gt;50&lt;/fuel&gt;", saved);
            }
        }

        [Fact]
        public void PlayShowsComicsThenTutorialRaceThenGarage()
        {
            using (GameSession s = new GameSession("Menu"))
            {
                s.Run("frames 2", "click _playBtn", "frames 1");
                Assert.Contains("Page3", s.Show("ComicsCanvas"));
                Assert.Equal(true, s.Get("Audio.isBackgroundMusicPlaying"));
                Assert.Equal("OnStartComixMusic", s.Get("Lorvizo.Audio.AudioManager.instance._background.clip.name"));
                Assert.DoesNotContain("_playBtn", s.Show("ComicsCanvas"));
                s.Run("frames 200");
                Assert.Contains("Text \"PLAY\"", s.Show("ComicsCanvas"));
                s.Run("click ComicsCanvas/_playBtn");
                Assert.Equal(true, s.Get("Progress.game.isComicsShowed"));
                Assert.Equal("Trip", s.Get("Game.CurrentScene").ToString());
                Assert.Contains("Entrance", s.Show());

                s.Run("load Menu", "frames 2", "click _playBtn", "frames 2");
                Assert.Contains("GarageView", s.Show());
            }
        }

        [Fact]
        public void EndlessTakesFuelOrShowsThePopup()
        {
            using (GameSession s = new GameSession("Menu"))
            {
                s.Run("frames 2");
                s.Set("Progress.gameEnergy.fuel", 3);
                s.Run("click _playEndlessBtn");
                Assert.Contains("Message\n    Text \"Not enough fuel!\"", s.Show("PopUpWindow").Replace("\r", ""));
                Assert.Equal(3, s.Get("GameEnergy.GetEnergy"));
                s.Run("frames 95");
                Assert.DoesNotContain("Not enough fuel!", s.Show());

                s.Set("Progress.gameEnergy.fuel", 12);
                s.Run("click _playEndlessBtn");
                Assert.Equal(7, s.Get("GameEnergy.GetEnergy"));
                Assert.Equal("TripEndless", s.Get("Game.CurrentScene").ToString());
                Assert.Contains("Entrance", s.Show());
            }
        }

        [Fact]
        public void EscapeQuitsFromMenuAndLeavesGarage()
        {
            using (GameSession s = new GameSession("Menu"))
            {
                s.Run("frames 2");
                Assert.Contains("Are you sure you want to quit the game?", s.Run("key Escape"));
                s.Run("frames 40");
                Assert.False(s.Stopped);
                s.Run("key Escape", "frames 5", "key Escape");
                Assert.True(s.Stopped);
            }
            using (GameSession s = new GameSession("Garage"))
            {
                s.Run("frames 2", "key Escape", "frames 2");
                Assert.Contains("MenuView", s.Show());
                Assert.Equal("Menu", s.Get("Game.currentState").ToString());
            }
        }

        [Fact]
        public void FuelRules_RestoreTimerAndInfinite()
        {
            using (GameSession s = new GameSession("Menu"))
            {
                // one unit every 3 minutes
                s.Set("Progress.gameEnergy.fuel", 45);
                s.Set("Progress.gameEnergy.lastTime", DateTime.Now.AddMinutes(-7));
                s.Call("GameEnergy", "Init");
                Assert.Equal(47, s.Get("GameEnergy.GetEnergy"));
                Assert.Matches("^0[12]:[0-5][0-9]$", (string)s.Get("GameEnergy.NextFuelTimer"));
                float restore = (float)s.Get("GameEnergy.GetRestoreTime");
                Assert.InRange(restore, 100f, 120f);
                Assert.InRange((float)s.Get("GameEnergy.GetTotalTime"), restore + 359f, restore + 361f);

                // never past the maximum
                s.Set("Progress.gameEnergy.lastTime", DateTime.Now.AddHours(-5));
                s.Call("GameEnergy", "Init");
                Assert.Equal(50, s.Get("GameEnergy.GetEnergy"));
                Assert.Equal("00:00", s.Get("GameEnergy.NextFuelTimer"));

                s.Set("Progress.gameEnergy.fuel", 4);
                s.Set("Progress.gameEnergy.isInfinite", true);
                Assert.Equal(true, Invoke(s, "GameEnergy", "GetFuelForRace"));
                Assert.Equal(4, s.Get("GameEnergy.GetEnergy"));
                Assert.Equal(true, s.Get("GameEnergy.isEnergyFull"));
            }
        }
    }
}
