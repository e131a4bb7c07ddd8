using System;

public class Progress : ProgressBase<Progress>
{
    #region Parts

    public class Game
    {
        public int currency;
        public int candy;
        public int activeCar;
        public int bossLevel;
        public int boostRepair;
        public int boostBerserk;
        public int boostRevive;
        public bool atLeastOnePurchase;
        public bool isComicsShowed;
        public bool isFinalComicsShowed;
        public bool tripIsEnded;
        public string lastVideoWatchedTime;
        public int StaticEnemyesKilled;
        public int RuningEnemyesKilled;
        public int FlyingEnemyesKilled;
    }

    public class Settings
    {
        public bool isMusic = true;
        public bool isSound = true;
    }

    public class Statistics
    {
        public int days;
        public int distanceMaxReached;
        public int distanceMaxReachedPrevious;
        public int distanceRide;
        public int distanceRun;
        public int deathsCount;
        public int highscoreLeaderboard;
        public int coinsCollected;
        public int killsInHouse;
        public int bossesKilled;
        public int gunKills;
        public int rocketsKill;
        public int rocketsShot;
        public int boughtUpgrades;
        public int boughtClothes;
    }

    public class Tutorial
    {
        public bool isRaceShown;
        public bool isBoostersShown;
        public bool isLeaderboardShown;
    }

    public class Premium
    {
        public bool[] boughtItems = new bool[4];
        public bool superGunEquiped;
    }

    public class GameEnergy
    {
        public bool isInfinite;
        public int fuel = global::GameEnergy.GetMaximum;
        public DateTime lastTime = DateTime.Now;
    }

    public class CarUpgrades
    {
        public int armorActLev;
        public int launcherActLev;
        public int rechargerActLev;
        public int ramActLev;
    }

    public class PlayerUpgrades
    {
        public int gunActLev;
        public int hatActLev = -1;
        public int jacketActLev = -1;
        public int strapActLev = -1;
        public int pantsActLev = -1;
        public int shoesActLev = -1;
        public bool[] bougthHats = new bool[5];
        public bool[] bougthJackets = new bool[5];
        public bool[] bougthStraps = new bool[5];
        public bool[] bougthPants = new bool[5];
        public bool[] bougthShoes = new bool[5];
    }

    #endregion

    #region Data

    public Game p_game = new Game();
    public Settings p_settings = new Settings();
    public Statistics p_statistics = new Statistics();
    public Tutorial p_tutorial = new Tutorial();
    public Premium p_premium = new Premium();
    public GameEnergy p_gameEnergy = new GameEnergy();
    public CarUpgrades[] p_cars = NewCars();
    public PlayerUpgrades p_player = new PlayerUpgrades();

    static CarUpgrades[] NewCars()
    {
        CarUpgrades[] cars = new CarUpgrades[5];
        for (int i = 0; i < cars.Length; i++)
            cars[i] = new CarUpgrades();
        return cars;
    }

    #endregion

    #region Access

    public static Game game { get { return GetInstance().p_game; } }
    public static Settings settings { get { return GetInstance().p_settings; } }
    public static Statistics statistics { get { return GetInstance().p_statistics; } }
    public static Tutorial tutorial { get { return GetInstance().p_tutorial; } }
    public static Premium premium { get { return GetInstance().p_premium; } }
    public static GameEnergy gameEnergy { get { return GetInstance().p_gameEnergy; } }
    public static CarUpgrades[] cars { get { return GetInstance().p_cars; } }
    public static PlayerUpgrades Player { get { return GetInstance().p_player; } }

    #endregion

    public void Reset()
    {
        p_game = new Game();
        p_statistics = new Statistics();
        p_tutorial = new Tutorial();
        p_premium = new Premium();
        p_gameEnergy = new GameEnergy();
        p_cars = NewCars();
        p_player = new PlayerUpgrades();
        Save();
    }
}
