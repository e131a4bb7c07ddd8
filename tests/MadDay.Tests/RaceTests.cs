using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Xunit;

namespace MadDay.Tests
{
    /// <summary>The race's jobs (level, car and player, weapons, collectibles, enemies, bosses, death,
    /// endless) and the rules under them: LevelGenerator's distance, the skipping of beaten bosses, weapon and health.
    /// The level is src/Assets/Levels/Trip.xml: start_01 (-80..120), tutorial_01 (looped on the first race),
    /// main_01 (static enemy at 290), main_02 (the house: out at 640, in at its door at 643; repair at 620, berserk at 720), main_03
    /// (triple rockets), the boss pattern, ... each pattern 400 long.</summary>
    public class RaceTests
    {

        // The race (scene Trip) with the given progress, past its loading.
        static GameSession Race(bool tutorialShown = true, params object[] progress)
        {
            GameSession s = new GameSession("Trip");
            s.Set("Progress.tutorial.isRaceShown", tutorialShown);
            s.Set("Progress.statistics.days", 1);
            for (int i = 0; i < progress.Length; i += 2) s.Set((string)progress[i], progress[i + 1]);
            s.Run("load Trip", "frames 130");
            return s;
        }

        static float F(GameSession s, string path) { return Convert.ToSingle(s.Get(path)); }

        static float CarX(GameSession s) { return F(s, "RaceLogic.instance.car.transform.position.x"); }

        static float Distance(GameSession s, float x)
        {
            return (float)s.FindType("LevelGenerator").GetMethod("DistanceWithoutBonusAndLoop").Invoke(null, new object[] { x });
        }

        static List<string> Patterns(GameSession s)
        {
            List<string> names = new List<string>();
            foreach (object p in (IList)s.Get("LevelGenerator.instance.levelPatterns")) names.Add((string)GameSession.Member(p, "name"));
            return names;
        }

        // Runs frames until the car is at x (at most max frames), one at a time near it; answers what they printed.
        static string DriveTo(GameSession s, float x, int max = 3000)
        {
            string log = "";
            for (int i = 0; i < max && CarX(s) < x; )
            {
                int n = x - CarX(s) > 20f ? 10 : 1;
                log += s.Run("frames " + n);
                i += n;
            }
            return log;
        }

        static int ActiveRockets(GameSession s)
        {
            int n = 0;
            foreach (object r in (IList)((IDictionary)s.Get("RocketsPool.instance.items"))["Car_0(Clone)"])
                if ((bool)GameSession.Member(r, "gameObject.activeSelf")) n++;
            return n;
        }

        // Fires every 15 frames until the condition holds (at most max shots).
        static void FireUntil(GameSession s, Func<bool> done, int max = 60)
        {
            for (int i = 0; i < max && !done(); i++) s.Run("click _fireBtn", "frames 14");
        }

        [Fact]
        public void TripLoadsTheLevelPlacesTheCarAndLoadsTheGui()
        {
            using (GameSession s = new GameSession("Trip"))
            {
                s.Set("Progress.statistics.days", 1);
                s.Run("load Trip", "frames 10");
                Assert.Contains("\"LOADING 10%\"", s.Show("Preloader"));
                s.Run("frames 98");
                Assert.Contains("\"LOADING 100%\"", s.Show("Preloader"));
                s.Run("frames 20");
                Assert.False(s.Shown("Preloader"));
                Assert.Contains("Ground", s.Show("LevelGenerator/_ground"));
                Assert.Contains("Object_Collectible", s.Show("LevelGenerator/_collectible"));
                Assert.Equal(new List<string> { "Pattern_Pat_start_01", "Pattern_Pat_tutorial_01" }, Patterns(s));
                Assert.InRange(CarX(s), 0f, 20f);
                Assert.InRange(F(s, "RaceLogic.instance.car.transform.position.y"), -1f, 0f);
                Assert.True(s.Shown("Car_0(Clone)/Player"));
                Assert.True((bool)s.Get("RaceLogic.instance.player.IsInCar"));
                Assert.True(s.Shown("GUI/GUIView"));
                Assert.True(s.Shown("_fireBtn"));
            }
        }

        [Fact]
        public void CarDrivesJumpsTwiceFiresAndThePlayerLeavesAndBoards()
        {
            using (GameSession s = Race())
            {
                float y = F(s, "RaceLogic.instance.car.transform.position.y");
                float seat = F(s, "RaceLogic.instance.player.transform.position.x") - CarX(s);
                s.Run("click _jumpBtn", "frames 10");
                Assert.True(F(s, "RaceLogic.instance.car.transform.position.y") > y + 1f);
                s.Run("click _jumpBtn");
                float up = F(s, "RaceLogic.instance.car.Body.velocity.y");
                Assert.True(up > 7f, "second jump in the air: " + up);
                s.Run("frames 10", "click _jumpBtn");
                Assert.True(F(s, "RaceLogic.instance.car.Body.velocity.y") < up - 3f, "no third jump");
                s.Run("frames 90");
                Assert.False((bool)s.Get("RaceLogic.instance.car.isFalling"));
                Assert.InRange(F(s, "RaceLogic.instance.car.transform.position.y"), y - 0.2f, y + 0.2f);
                Assert.True(CarX(s) > 100f, "the car drives on: " + CarX(s));

                DriveTo(s, 230f);
                Assert.Equal(100f, F(s, "LevelGenerator.instance.enemyHolder.allEnemies[0].Health"));
                s.Run("click _fireBtn", "frames 20");
                Assert.Equal(50f, F(s, "LevelGenerator.instance.enemyHolder.allEnemies[0].Health"));
                Assert.Equal(1, Convert.ToInt32(s.Get("Progress.statistics.rocketsShot")));

                // the crate ahead: destroyed, it throws its scraps, each with its sprite
                DriveTo(s, 330f);
                s.Run("click _fireBtn", "frames 20");
                object sprite = GameSession.Member(s.Component("PoolScrapsDynamic/Scrap_Crate_1", "UnityEngine.SpriteRenderer"), "sprite");
                Assert.NotNull(sprite);
                Assert.Equal("Scrap_Crate_1", GameSession.Member(sprite, "name"));

                // the house: out at its door, in at the next, then the keys
                DriveTo(s, 637f);
                s.Run("frames 6");
                Assert.False((bool)s.Get("RaceLogic.instance.player.IsInCar"));
                Assert.False((bool)s.Get("RaceLogic.instance.car.Enabled"));
                s.Run("frames 30");
                Assert.True((bool)s.Get("RaceLogic.instance.player.IsInCar"));
                s.Run("key O", "frames 30");
                Assert.False((bool)s.Get("RaceLogic.instance.player.IsInCar"));
                float carX = CarX(s), playerX = F(s, "RaceLogic.instance.player.transform.position.x");
                s.Run("frames 30");
                Assert.Equal(carX, CarX(s));
                Assert.True(F(s, "RaceLogic.instance.player.transform.position.x") > playerX + 10f, "the player runs on");
                s.Run("key I", "frames 30");
                Assert.True((bool)s.Get("RaceLogic.instance.player.IsInCar"));
                Assert.True(CarX(s) > carX + 5f, "the car drives again");
                s.Run("frames 270");
                Assert.Equal(seat, F(s, "RaceLogic.instance.player.transform.position.x") - CarX(s), 2);
            }
        }

        [Fact]
        public void CoinsCandyRepairBerserkAndTripleRocketsAreCollected()
        {
            using (GameSession s = Race())
            {
                DriveTo(s, 200f);
                int coins = Convert.ToInt32(s.Get("RaceLogic.instance.collectedCoins"));
                Assert.True(coins >= 3, "coins " + coins);
                Assert.Contains("\"" + s.Get("RaceLogic.instance.allCoins") + "\"", s.Show("_currencyText"));
                DriveTo(s, 500f);
                Assert.Equal(1, Convert.ToInt32(s.Get("RaceLogic.instance.candyOnLevel")));
                DriveTo(s, 630f);
                Assert.True(F(s, "RaceLogic.instance.car.RestoredValue") > 100f);
                DriveTo(s, 730f);
                Assert.True((bool)s.Get("RaceLogic.instance.car.IsBerserker"));
                Assert.True(F(s, "RaceLogic.instance.car.EngineModule.MaxSpeed") > 60f);
                s.Run("frames 160");
                Assert.False((bool)s.Get("RaceLogic.instance.car.IsBerserker"));
                DriveTo(s, 1180f);
                Assert.True((bool)s.Get("RaceLogic.instance.car.IsTripleRokcets"));
                Assert.Equal(3f, F(s, "RaceLogic.instance.car.rocketsNumber"));
                s.Run("frames 30", "click _fireBtn");
                Assert.Equal(3, ActiveRockets(s));
                RaceGuiTests.Cheat(s, "Die Car");
                Assert.False((bool)s.Get("RaceLogic.instance.car.IsTripleRokcets"));
                Assert.Equal(0f, F(s, "RaceLogic.instance.car.tripleRocketsTime"));
            }
        }

        [Fact]
        public void EnemiesComeShootHurtDieForCoinsAndDropABooster()
        {
            using (GameSession s = Race(true, "Progress.game.StaticEnemyesKilled", 30))
            {
                Assert.False((bool)s.Get("LevelGenerator.instance.enemyHolder.allEnemies[0].gameObject.activeSelf"));
                DriveTo(s, 180f);
                Assert.True((bool)s.Get("LevelGenerator.instance.enemyHolder.allEnemies[0].gameObject.activeSelf"));
                DriveTo(s, 284f);
                Assert.True(F(s, "RaceLogic.instance.car.HealthModule._Barrel.Value") < 300f, "the static enemy's gun hit the car");
                FireUntil(s, () => !(bool)s.Get("LevelGenerator.instance.enemyHolder.allEnemies[0].gameObject.activeSelf"));
                Assert.Equal(10, Convert.ToInt32(s.Get("RaceLogic.instance.enemyKilledCoins")));
                Assert.Contains("Dcr_Bonus_Refresh", s.Show("Pool"));
                float carX = CarX(s);
                IList boosters = (IList)((IDictionary)GameSession.Member(s.Get("Pool.instance"), "pool"))["Dcr_Bonus_Refresh"];
                object booster = null;
                foreach (object b in boosters) if ((bool)GameSession.Member(b, "activeSelf")) booster = b;
                Assert.True(Convert.ToSingle(GameSession.Member(booster, "transform.position.x")) > carX + 50f, "booster ahead");

                DriveTo(s, 700f);
                Assert.True((bool)s.Get("LevelGenerator.instance.enemyHolder.allEnemies[2].gameObject.activeSelf"));
                float x = F(s, "LevelGenerator.instance.enemyHolder.allEnemies[2].transform.position.x");
                s.Run("frames 30");
                Assert.True(F(s, "LevelGenerator.instance.enemyHolder.allEnemies[2].transform.position.x") < x - 3f, "the moving enemy comes on");
            }
        }

        [Fact]
        public void TheBossHoldsTheLevelLeavesAtItsStepAndEndsTheTripAtTheLast()
        {
            using (GameSession s = Race())
            {
                ((IList)s.Get("LevelGenerator.instance.enemyHolder.allEnemies[3].Steps"))[2] = null;
                Assert.DoesNotContain("error:", DriveTo(s, 1380f));
                Assert.True((bool)s.Get("LevelGenerator.instance.patternIsLooped"));
                Assert.True((bool)s.Get("RaceLogic.instance.isMainBoss"));
                Assert.Equal(0, Convert.ToInt32(s.Get("LevelGenerator.instance.enemyHolder.allEnemies[3].Step")));
                Assert.True(s.Shown("Dcr_MainBoss/Step_0"));
                FireUntil(s, () => Convert.ToInt32(s.Get("Progress.game.bossLevel")) == 1);
                Assert.Equal(1, Convert.ToInt32(s.Get("Progress.game.bossLevel")));
                Assert.False((bool)s.Get("LevelGenerator.instance.patternIsLooped"));
                s.Run("frames 90");
                Assert.False((bool)s.Get("LevelGenerator.instance.enemyHolder.allEnemies[3].gameObject.activeSelf"));
            }
            using (GameSession s = Race(true, "Progress.game.bossLevel", 3))
            {
                DriveTo(s, 3900f, 6000);
                Assert.True((bool)s.Get("LevelGenerator.instance.patternIsLooped"));
                Assert.Equal(3, Convert.ToInt32(s.Get("LevelGenerator.instance.enemyHolder.allEnemies[3].Step")));
                FireUntil(s, () => (bool)s.Get("Progress.game.tripIsEnded"));
                Assert.True((bool)s.Get("Progress.game.tripIsEnded"));
                s.Run("frames 100");
                Assert.True(s.Shown("FinalComics"));
            }
        }

        [Fact]
        public void EndlessStartsFarRightWithEnemiesFromEndlessAIs()
        {
            using (GameSession s = new GameSession("Trip"))
            {
                s.Set("Progress.tutorial.isRaceShown", true);
                s.Call("Game", "LoadLevel", Enum.Parse(s.FindType("Game+Scene"), "TripEndless"));
                s.Run("frames 130");
                Assert.InRange(CarX(s), 15000f, 15020f);
                Assert.Equal(14920f, Convert.ToSingle(GameSession.Member(((IList)s.Get("LevelGenerator.instance.levelPatterns"))[0], "minX")));
                s.Run("frames 600");
                Assert.True(Patterns(s).Count >= 3);
                HashSet<string> names = new HashSet<string>();
                foreach (object e in (IList)s.Get("LevelGenerator.instance.enemies.activeNodes")) names.Add((string)GameSession.Member(e, "gameObject.name"));
                foreach (object e in (IEnumerable)s.Get("LevelGenerator.instance.enemies.rStack")) names.Add((string)GameSession.Member(e, "name"));
                Assert.NotEmpty(names);
                Assert.Subset(new HashSet<string> { "Dcr_Enemy_01", "Dcr_Enemy_02", "Dcr_Enemy_03" }, names);
                Assert.True(Convert.ToInt32(s.Get("RaceLogic.instance.distanceCoins")) > 0);
                RaceGuiTests.Cheat(s, "Die Car");
                Assert.InRange(Convert.ToInt32(s.Get("Progress.statistics.distanceRide")), 1, 1000);
            }
        }

        [Fact]
        public void DistanceLeavesOutTheBonusAndTheLoopedPatterns()
        {
            using (GameSession s = Race(false))
            {
                DriveTo(s, 700f);
                Assert.Equal(new List<string> { "Pattern_Pat_start_01", "Pattern_Pat_tutorial_01", "Pattern_Pat_tutorial_01" }, Patterns(s).GetRange(0, 3));
                Assert.Equal(100f, Distance(s, 100f));
                Assert.Equal(120f, Distance(s, 300f));
                Assert.Equal(120f, Distance(s, 700f));
            }
            using (GameSession s = Race(true, "Progress.statistics.distanceMaxReached", 600))
            {
                DriveTo(s, 1000f);
                Assert.Equal(new List<string> { "Pattern_Pat_start_01", "Pattern_Pat_main_01", "Pattern_Pat_main_02", "Pattern_Pat_platform_01" }, Patterns(s).GetRange(0, 4));
                Assert.Equal(920f, Distance(s, 1000f));
                Assert.Equal(1100f, Distance(s, 1500f));
            }
        }

        [Fact]
        public void BeatenBossesPatternsAreSkippedAndTheirLengthCounted()
        {
            using (GameSession s = Race(true, "Progress.game.bossLevel", 2))
            {
                DriveTo(s, 2600f, 4000);
                List<string> names = Patterns(s);
                Assert.DoesNotContain("Pattern_Pat_sentiel_05", names);
                Assert.Equal(new List<string> { "Pattern_Pat_start_01", "Pattern_Pat_main_01", "Pattern_Pat_main_02", "Pattern_Pat_main_03",
                    "Pattern_Pat_main_01", "Pattern_Pat_main_02", "Pattern_Pat_main_03" }, names.GetRange(0, 7));
                Assert.Equal(2, Convert.ToInt32(s.Get("LevelGenerator.instance.bossesSkipped")));
                Assert.Equal(2000f + 800f, Distance(s, 2000f));
            }
        }

        [Fact]
        public void WeaponAndHealthRules()
        {
            using (GameSession s = Race())
            {
                object car = s.Get("RaceLogic.instance.car");
                object health = GameSession.Member(car, "HealthModule");
                GameSession.Invoke(car, "ChangeHealth", -150f);
                Assert.Equal(150f, Convert.ToSingle(GameSession.Member(health, "_barrel.Value")));
                Assert.True(s.Shown("Car_0(Clone)/HullDamage/1"));
                GameSession.Invoke(car, "IncreaseHealth", -30f);
                Assert.Equal(60f, Convert.ToSingle(GameSession.Member(health, "_barrel.Value")));
                Assert.True(s.Shown("Car_0(Clone)/HullDamage/2"));
                GameSession.Invoke(car, "ChangeHealth", 1000f);
                Assert.Equal(300f, Convert.ToSingle(GameSession.Member(health, "_barrel.Value")));
                s.Set("RaceLogic.instance.car.RestoredValue", 100f);
                GameSession.Invoke(car, "Wound", -150f);
                Assert.Equal(0f, F(s, "RaceLogic.instance.car.RestoredValue"));
                Assert.True(Convert.ToSingle(GameSession.Member(health, "_barrel.Value")) < 300f);
                GameSession.Invoke(car, "ChangeHealth", 1000f);
                s.Set("RaceLogic.instance.car.HealthModule.moduleEnabled", false);
                GameSession.Invoke(car, "ChangeHealth", -100f);
                Assert.Equal(300f, Convert.ToSingle(GameSession.Member(health, "_barrel.Value")));
                s.Set("RaceLogic.instance.car.HealthModule.moduleEnabled", true);

                object weapon = GameSession.Member(car, "WeaponModule");
                Assert.True((bool)GameSession.Member(weapon, "canShoot"));
                s.Run("click _fireBtn");
                Assert.False((bool)GameSession.Member(weapon, "canShoot"));
                Assert.InRange(Convert.ToSingle(GameSession.Member(weapon, "_barrel.Value")), 0f, 0.05f);
                s.Run("frames 15");
                Assert.InRange(Convert.ToSingle(GameSession.Member(weapon, "_barrel.Value")), 0.4f, 0.6f);
                Assert.False((bool)GameSession.Member(weapon, "canShoot"));
                s.Run("frames 16");
                Assert.True((bool)GameSession.Member(weapon, "canShoot"));
                Assert.Equal(1f, Convert.ToSingle(GameSession.Member(weapon, "_barrel.Value")));

                IList targets = (IList)GameSession.Member(weapon, "Targets");
                targets.Clear();
                Type go = s.FindType("UnityEngine.GameObject");
                object near = GameSession.Member(Activator.CreateInstance(go, "Near"), "transform");
                object far = GameSession.Member(Activator.CreateInstance(go, "Far"), "transform");
                GameSession.Invoke(weapon, "AddTarget", far);
                GameSession.Invoke(weapon, "AddTarget", near);
                SetX(near, CarX(s) + 20f);
                SetX(far, CarX(s) + 40f);
                Assert.Same(near, GameSession.Member(weapon, "Target"));
                GameSession.Invoke(GameSession.Member(near, "gameObject"), "SetActive", false);
                Assert.Same(far, GameSession.Member(weapon, "Target"));

                object pool = s.Get("RocketsPool.instance");
                object rocket = GameSession.Invoke(pool, "GetRocket", "Player_6");
                Assert.Equal("Bullet_Bob", GameSession.Member(rocket, "gameObject.name"));
                GameSession.Invoke(pool, "UpdateModuleValues", 40f, "Player_6");
                Assert.Equal(40f, Convert.ToSingle(GameSession.Member(GameSession.Invoke(pool, "GetRocket", "Player_6"), "Damage")));
                Assert.Equal(50f, Convert.ToSingle(GameSession.Member(GameSession.Invoke(pool, "GetRocket", GameSession.Member(car, "gameObject")), "Damage")));
            }
        }

        static void SetX(object transform, float x)
        {
            PropertyInfo p = transform.GetType().GetProperty("position");
            object v = p.GetValue(transform);
            v.GetType().GetField("x").SetValue(v, x);
            p.SetValue(transform, v);
        }
    }
}
