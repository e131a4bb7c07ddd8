using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace MadDay.Tests
{
    public class RaceGuiTests
    {
        [Fact]
        public void Scratch()
        {
            using (GameSession s = new GameSession("Trip", null, new Dictionary<string, string> { { "MADDAY_FACEBOOK", "/tmp/madday/gx-gui/fb.xml" } }))
            {
                s.Set("Progress.tutorial.isRaceShown", true);
                string o = (string)s.Call("Lorvizo.Social.FBLeaderboard", "LogIn");
                o += s.Run("load Trip", "frames 400", "show FBAvatarSpawner");
                o += "\nPX " + s.Get("RaceLogic.instance.player.transform.position.x");
                try { s.FindType("FBGameAvatar").GetMethod("CreateAvatar").Invoke(null, new object[] { null }); } catch (Exception e) { o += "\nEXC " + e; }
                o += s.Run("frames 300");
                o += "\nPX " + s.Get("RaceLogic.instance.player.transform.position.x");
                o += (string)s.Call("RaceLogic", "EndGame");
                o += (string)s.Call("RaceLogic", "ShowEndGame");
                o += s.Run("frames 200", "show _resultPanel", "show");
                File.WriteAllText("/tmp/madday/gx-gui/scratch.txt", o);
            }
        }
    }
}
