using System;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using Xunit;

namespace MadDay.Tests
{
    /// <summary>The garage's jobs (garage, shops, coins and fuel, go, fortune wheel, free candy) and their rules.</summary>
    public class GarageTests
    {
        static readonly string[] Upgrades = { "gun", "armor", "launcher", "recharger", "ram" };
        static readonly string[] Kinds = { "hats", "jackets", "straps", "pants", "shoes" };
        static readonly string[] ShopKinds = { "hat", "jacket", "strap", "pants", "shoes" };
        static readonly string[] BobLayers = { "HatUpgrades", "BodyUpgrades", "BeltUpgrades", "PantsUpgrades", "ShoesUpgrades" };

        // The garage with the given progress: the values are set, then the garage loads again and its car stands.
        static GameSession Garage(params object[] progress)
        {
            GameSession s = new GameSession("Garage");
            for (int i = 0; i < progress.Length; i += 2) s.Set((string)progress[i], progress[i + 1]);
            s.Run("load Garage", "frames 70");
            return s;
        }

        static int Int(GameSession s, string path) { return Convert.ToInt32(s.Get(path)); }

        static int[] Prices(GameSession s, string kind)
        {
            object data = s.FindType("GarageLogic").GetMethod("GetShopData").Invoke(null, null);
            return (int[])GameSession.Member(data, kind);
        }

        // The level a skin layer shows: the name of its child that is shown (none: 0).
        static int Skin(GameSession s, string path, string layer)
        {
            Match shown = Regex.Match(s.Show(path + "/" + layer), "\n +(\\d+)");
            return shown.Success ? int.Parse(shown.Groups[1].Value) : 0;
        }

        [Fact]
        public void GarageShowsProgressSpawnsTheCarAndGoesBack()
        {
            using (GameSession s = Garage("Progress.game.currency", 1234, "Progress.game.candy", 2, "Progress.cars[0].armorActLev", 2))
            {
                Assert.Equal("1234", s.Text("GarageView/_currencyText"));
                Assert.Equal(Int(s, "Progress.gameEnergy.fuel").ToString(), s.Text("GarageView/_fuelText"));
                Assert.Equal("2", s.Text("GarageView/CandiesPanel/_candiesText"));
                Assert.False(s.Shown("GarageLogic/_preloader"));
                Assert.True(s.Shown("CarSpawnPoint/Car_0(Clone)"));
                Assert.Equal(2, Skin(s, "Car_0(Clone)", "HullUpgrades"));
                Assert.True(s.Shown("Car_0(Clone)/HullUpgrades/2"));
                s.Run("click _backButton");
                Assert.False(s.Shown("GarageView"));
                Assert.Equal("Menu", s.Get("Game.CurrentScene").ToString());
            }
        }

        [Fact]
        public void UpgradesPayAdvanceAndStopAtMaximum()
        {
            using (GameSession s = Garage("Progress.game.currency", 100000))
            {
                foreach (string u in Upgrades)
                {
                    int[] prices = Prices(s, u);
                    for (int level = 0; level < 5; level++)
                    {
                        int coins = Int(s, "Progress.game.currency");
                        s.Run("click _" + u + "Btn");
                        Assert.Equal(coins - prices[level], Int(s, "Progress.game.currency"));
                        Assert.Equal(level < 4 ? prices[level + 1].ToString() : "MAXIMUM", s.Text("_" + u + "PriceText"));
                        object star = s.Component("_" + u + "ProgressList/" + (level + 1), "UnityEngine.UI.Image");
                        Assert.Equal("_goldStarImage", GameSession.Member(GameSession.Member(star, "sprite"), "name"));
                    }
                    Assert.False(s.Shown("_upgPanel/_" + u + "Btn"));
                }
                Assert.Equal(5, Skin(s, "Bob", "GunUpgrades"));
                Assert.Equal(5, Skin(s, "Car_0(Clone)", "RamUpgrades"));
            }
            using (GameSession s = Garage("Progress.game.currency", 0))
            {
                s.Run("click _showUpgradeBtns/3", "frames 40");
                Assert.Equal(1, Skin(s, "Car_0(Clone)", "HullUpgrades"));
                s.Run("click _showUpgradeBtns/3", "frames 40");
                Assert.Equal(0, Skin(s, "Car_0(Clone)", "HullUpgrades"));
                s.Run("click _armorBtn", "frames 3");
                Assert.True(s.Shown("GetCoinsAndFuelCanvas/GetCoinsAndFuelView/_mainPanel/_currencyContent"));
            }
        }

        [Fact]
        public void ClothesAreBoughtEquippedAndUnequipped()
        {
            using (GameSession s = Garage("Progress.game.currency", 1000))
            {
                for (int k = 0; k < Kinds.Length; k++)
                {
                    s.Run("click _custButton", "frames 40", "click _" + Kinds[k] + "Btn", "frames 40");
                    int price = Prices(s, ShopKinds[k])[1], coins = Int(s, "Progress.game.currency");
                    string btn = "_" + Kinds[k] + "Btns/2";
                    s.Run("click " + btn);
                    Assert.Equal(coins - price, Int(s, "Progress.game.currency"));
                    Assert.Equal("BOUGHT", s.Text("_" + Kinds[k] + "Prices/2"));
                    Assert.Equal("UNEQUIP", s.Text(btn + "/Text"));
                    Assert.Equal(2, Skin(s, "Bob", BobLayers[k]));
                    s.Run("click " + btn);
                    Assert.Equal("EQUIP", s.Text(btn + "/Text"));
                    Assert.Equal(0, Skin(s, "Bob", BobLayers[k]));
                    s.Run("click " + btn);
                    Assert.Equal("UNEQUIP", s.Text(btn + "/Text"));
                    Assert.Equal(coins - price, Int(s, "Progress.game.currency"));
                    s.Run("click _show" + char.ToUpper(Kinds[k][0]) + Kinds[k].Substring(1) + "Btns/4");
                    Assert.Equal(4, Skin(s, "Bob", BobLayers[k]));
                }
                s.Set("Progress.game.currency", 10);
                s.Run("click _shoesBtns/5", "frames 3");
                Assert.Equal(10, Int(s, "Progress.game.currency"));
                Assert.False((bool)s.Get("Progress.Player.bougthShoes[4]"));
                Assert.True(s.Shown("GetCoinsAndFuelView/_mainPanel/_currencyContent"));

                // the worn hat off, then the worn jacket off
                s.Run("click _closeBtn", "frames 1");
                s.Run("click _custButton", "frames 40", "click _hatsBtn", "frames 40", "click _hatsBtns/2");
                s.Run("click _custButton", "frames 40", "click _jacketsBtn", "frames 40", "click _jacketsBtns/2");
                Assert.Equal("EQUIP", s.Text("_jacketsBtns/2/Text"));
                Assert.Equal(-1, Int(s, "Progress.Player.jacketActLev"));
                Assert.Equal(0, Skin(s, "Bob", "BodyUpgrades"));
            }
        }

        [Fact]
        public void PremiumItemsNeedAPaidPurchase()
        {
            using (GameSession s = Garage())
            {
                s.Run("click _premiumBtn", "frames 40");
                Assert.Contains("not paid", s.Run("click _buyItemsBtns/1"));
                Assert.Contains("not paid", s.Run("click _buyItemsBtns/4"));
                Assert.Equal(0, Int(s, "Progress.game.activeCar"));
                Assert.False((bool)s.Get("Progress.premium.boughtItems[0]"));
                Assert.Equal("BUY", s.Text("_buyItemsBtns/1/Text"));

                s.Call("Lorvizo.InAppPurchases.InAppManager", "ApproveNextPurchase");
                s.Run("click _buyItemsBtns/1", "frames 5");
                Assert.True((bool)s.Get("Progress.premium.boughtItems[0]"));
                Assert.Equal(1, Int(s, "Progress.game.activeCar"));
                Assert.Equal("BOUGHT", s.Text("_prices/1"));
                s.Run("click _buyItemsBtns/1", "frames 5");
                Assert.Equal(0, Int(s, "Progress.game.activeCar"));
                Assert.Equal("EQUIP", s.Text("_buyItemsBtns/1/Text"));
                Assert.True(s.Shown("CarSpawnPoint/Car_0(Clone)"));
                s.Run("click _buyItemsBtns/1", "frames 5");
                Assert.Equal(1, Int(s, "Progress.game.activeCar"));
                Assert.Equal("UNEQUIP", s.Text("_buyItemsBtns/1/Text"));
                Assert.True(s.Shown("CarSpawnPoint/Car_1(Clone)"));
                Assert.False(s.Shown("CarSpawnPoint/Car_0(Clone)"));

                s.Call("Lorvizo.InAppPurchases.InAppManager", "ApproveNextPurchase");
                s.Run("click _buyItemsBtns/4", "frames 5");
                Assert.True((bool)s.Get("Progress.premium.superGunEquiped"));
                Assert.Equal("UNEQUIP", s.Text("_buyItemsBtns/4/Text"));
                s.Run("click _buyItemsBtns/4", "frames 5");
                Assert.False((bool)s.Get("Progress.premium.superGunEquiped"));
                Assert.Equal("EQUIP", s.Text("_buyItemsBtns/4/Text"));
                s.Run("click _buyItemsBtns/4", "frames 5");
                Assert.True((bool)s.Get("Progress.premium.superGunEquiped"));
                Assert.Equal(6, Skin(s, "Bob", "GunUpgrades"));

                // closing waits for the panel's and then the items' animations
                s.Run("click _upgButton", "frames 40");
                Assert.True(s.Shown("PremiumView/_premiumPanel"));
                s.Run("frames 25");
                Assert.False(s.Shown("PremiumView/_premiumPanel"));
            }
        }

        [Fact]
        public void FuelPacksCostCoinsAndRealMoneyPacksStayUnpaid()
        {
            using (GameSession s = Garage("Progress.game.currency", 300, "Progress.gameEnergy.fuel", 20, "Progress.gameEnergy.lastTime", DateTime.Now))
            {
                s.Run("click _addFuelButton", "frames 3");
                Assert.True(s.Shown("_mainPanel/_fuelContent"));
                Assert.Equal("25", s.Text("_fuelValues/2"));
                Assert.Equal("225", s.Text("_fuelPrices/2"));
                Assert.Matches("^0[23]:[0-5][0-9]$", s.Text("_fuelTimerBtn/Text"));
                s.Set("Progress.gameEnergy.lastTime", DateTime.Now.AddSeconds(-100));
                s.Run("frames 1");
                Assert.Matches("^01:[12][0-9]$", s.Text("_fuelTimerBtn/Text"));

                s.Run("click _fuelBtns/2");
                Assert.Equal(45, Int(s, "Progress.gameEnergy.fuel"));
                Assert.Equal(75, Int(s, "Progress.game.currency"));
                Assert.Equal("45", s.Text("GarageView/_fuelText"));
                s.Run("click _fuelBtns/3", "frames 1");
                Assert.Equal(75, Int(s, "Progress.game.currency"));
                Assert.True(s.Shown("_mainPanel/_currencyContent"));
                Assert.False(s.Shown("_mainPanel/_fuelContent"));

                Assert.Contains("coinspack0 not paid", s.Run("click _currencyBtns/1"));
                Assert.Equal(75, Int(s, "Progress.game.currency"));
                s.Run("click _fuelBtn");
                Assert.Contains("unlimitedfuel not paid", s.Run("click _fuelBtns/5"));
                Assert.False((bool)s.Get("Progress.gameEnergy.isInfinite"));
                s.Run("click _closeBtn", "frames 1");
                Assert.False(s.Shown("GetCoinsAndFuelCanvas"));
            }
        }

        [Fact]
        public void GoTakesFuelOrOpensTheNoFuelDialog()
        {
            using (GameSession s = Garage("Progress.gameEnergy.fuel", 50))
            {
                s.Run("click _goButton");
                Assert.Equal(45, Int(s, "Progress.gameEnergy.fuel"));
                Assert.Equal(1, Int(s, "Progress.statistics.days"));
                Assert.Equal("Trip", s.Get("Game.CurrentScene").ToString());
                Assert.False(s.Shown("GarageView"));
            }
            using (GameSession s = Garage("Progress.game.tripIsEnded", true))
            {
                s.Run("click _goButton");
                Assert.Equal("TripEndless", s.Get("Game.CurrentScene").ToString());
            }
            using (GameSession s = Garage("Progress.gameEnergy.fuel", 2))
            {
                s.Run("click _goButton", "frames 1");
                Assert.Equal(2, Int(s, "Progress.gameEnergy.fuel"));
                Assert.True(s.Shown("DialogWindowView/_panelNoFuel"));
                s.Run("click _pNoFuelBtnClose");
                Assert.False(s.Shown("DialogWindowView/_panelNoFuel"));
                s.Run("click _goButton", "frames 1", "click _pNoFuelBtnGetFuel", "frames 2");
                Assert.True(s.Shown("GetCoinsAndFuelView/_mainPanel/_fuelContent"));
                s.Run("click _closeBtn", "click _goButton", "frames 1", "click _pNoFuelBtnAsk", "frames 2");
                Assert.True(s.Shown("DialogWindowView/_panelAskForFuel"));
            }
        }

        [Fact]
        public void ASpinTakesACandyAndPaysTheSectorItStopsAt()
        {
            using (GameSession s = Garage("Progress.game.candy", 2))
            {
                s.Run("click _btnFortune", "frames 2");
                Assert.Equal("2", s.Text("FortuneView/txtCandies"));
                for (int spin = 0; spin < 2; spin++)
                {
                    int[] before = Counters(s);
                    s.Run("click btnSpin", "frames 90");
                    Assert.Equal(1 - spin, Int(s, "Progress.game.candy"));
                    Assert.Contains("btnSpin [off]", s.Show("FortuneView"));
                    s.Run("frames 250");
                    object fortune = s.Component("FortuneView", "Fortune");
                    IList sectors = (IList)GameSession.Member(fortune, "sectors");
                    float z = (float)GameSession.Member(GameSession.Member(GameSession.Member(fortune, "wheel"), "localEulerAngles"), "z");
                    int index = (int)Math.Round((360f - z) % 360f / (360f / sectors.Count)) % sectors.Count;
                    int type = (int)GameSession.Member(sectors[index], "sectorType");
                    int[] after = Counters(s);
                    for (int i = 0; i < 4; i++)
                        Assert.Equal(before[i] + (i == type ? (int)GameSession.Member(sectors[index], "amount") : 0), after[i]);
                    Assert.Equal(after[0].ToString(), s.Text("FortuneView/txtCoins"));
                    Assert.Equal(after[1].ToString(), s.Text("FortuneView/txtBerserk"));
                    Assert.Equal(after[2].ToString(), s.Text("FortuneView/txtRepair"));
                    Assert.Equal(after[3].ToString(), s.Text("FortuneView/txtRevive"));
                    Assert.Contains("btnSpin [button]", s.Show("FortuneView"));
                }
                s.Run("click btnSpin", "frames 2");
                Assert.True(s.Shown("FreeCandyView/_mainPanel"));
                s.Run("click btnClose");
                Assert.False(s.Shown("GarageView/CandiesPanel"));
            }
        }

        // currency, boostBerserk, boostRepair, boostRevive: in the order of FortuneSector.SectorType
        static int[] Counters(GameSession s)
        {
            return new[] { Int(s, "Progress.game.currency"), Int(s, "Progress.game.boostBerserk"), Int(s, "Progress.game.boostRepair"), Int(s, "Progress.game.boostRevive") };
        }

        [Fact]
        public void AWatchedVideoGivesACandyAndStartsTheTimer()
        {
            using (GameSession s = Garage())
            {
                s.Run("click _btnFortune", "frames 2", "click btnSpin", "frames 2");
                s.Run("click _videoBtn");
                Assert.True(s.Shown("FreeCandyView/_noVideoPanel"));
                s.Run("click _closeNoVideoBtn");
                Assert.False(s.Shown("FreeCandyView/_noVideoPanel"));
                s.Run("frames 10");
                s.Call("Lorvizo.Ads.AdsManager", "CacheRewardedVideo");
                s.Run("click _videoBtn");
                Assert.Equal(1, Int(s, "Progress.game.candy"));
                Assert.False(string.IsNullOrEmpty((string)s.Get("Progress.game.lastVideoWatchedTime")));
                Assert.Equal("1", s.Text("FortuneView/txtCandies"));
                Assert.Matches("^_videoBtn \\[off\\]", s.Show("_videoBtn"));
                Assert.Matches("^(03:00|02:59)$", s.Text("_videoBtn/Text"));
                s.Run("click _closeCandyBtn");
                Assert.False(s.Shown("FreeCandyView/_mainPanel"));

                // a video watched a year ago, on tomorrow's date
                s.Set("Progress.game.candy", 0);
                s.Set("Progress.game.lastVideoWatchedTime", DateTime.Now.AddYears(-1).AddDays(1).ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture));
                s.Run("click btnSpin", "frames 2");
                Assert.Matches("^_videoBtn \\[button\\]", s.Show("_videoBtn"));
                Assert.Equal("VIDEO", s.Text("_videoBtn/Text"));
            }
        }

        [Fact]
        public void Rule_TooFewCoinsNeverLowerCoins()
        {
            using (GameSession s = Garage())
            {
                foreach (string u in Upgrades)
                {
                    s.Set("Progress.game.currency", Prices(s, u)[0] - 1);
                    s.Run("click _" + u + "Btn", "frames 2");
                    Assert.Equal(Prices(s, u)[0] - 1, Int(s, "Progress.game.currency"));
                    Assert.True(s.Shown("GetCoinsAndFuelView/_mainPanel"));
                    s.Run("click _closeBtn", "frames 1");
                }
                s.Set("Progress.game.currency", Prices(s, "hat")[0] - 1);
                s.Run("click _custButton", "frames 40", "click _hatsBtn", "frames 40", "click _hatsBtns/1", "frames 2");
                Assert.Equal(Prices(s, "hat")[0] - 1, Int(s, "Progress.game.currency"));
                Assert.Equal(0, Int(s, "Progress.Player.gunActLev"));
                Assert.False((bool)s.Get("Progress.Player.bougthHats[0]"));
            }
        }

        [Fact]
        public void Rule_EachSectorTypePaysItsAmount()
        {
            using (GameSession s = new GameSession("Fortune"))
            {
                object fortune = s.Component("FortuneView", "Fortune");
                IList sectors = (IList)GameSession.Member(fortune, "sectors");
                Type sectorType = s.FindType("FortuneSector");
                string[] counters = { "currency", "boostBerserk", "boostRepair", "boostRevive" };
                for (int type = 0; type < 4; type++)
                {
                    object sector = Activator.CreateInstance(sectorType);
                    sectorType.GetField("sectorType").SetValue(sector, Enum.ToObject(sectorType.GetField("sectorType").FieldType, type));
                    sectorType.GetField("amount").SetValue(sector, 7 + type);
                    sectors.Clear();
                    sectors.Add(sector);
                    int[] before = Counters(s);
                    fortune.GetType().GetField("canSpin").SetValue(fortune, true);
                    fortune.GetType().GetMethod("DoSpin").Invoke(fortune, null);
                    s.Run("frames 150");
                    int[] after = Counters(s);
                    for (int i = 0; i < 4; i++)
                        Assert.True(before[i] + (i == type ? 7 + type : 0) == after[i], counters[i] + " after a " + type + " sector");
                }
            }
        }
    }
}
