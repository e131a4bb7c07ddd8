public class PriceConfig
{
    private static PriceConfig p_instance = null;

    public static PriceConfig instance
    {
        get
        {
            if (p_instance == null)
                p_instance = Config.Load<PriceConfig>("PriceConfig");
            return p_instance;
        }
    }

    public class Currency
    {
        public int coinsPack1;
        public int coinsPack2;
        public int coinsPack3;
        public int coinsPack4;
        public int coinsPack5;
        public string coinsPack1DefaultPrice;
        public string coinsPack2DefaultPrice;
        public string coinsPack3DefaultPrice;
        public string coinsPack4DefaultPrice;
        public string coinsPack5DefaultPrice;
        public string coinsPack2Benefit;
        public string coinsPack3Benefit;
        public string coinsPack4Benefit;
        public string coinsPack5Benefit;
    }

    public class Energy
    {
        public int fuelPack1;
        public int fuelPack2;
        public int fuelPack3;
        public int fuelPack4;
        public int fuelPack1Price;
        public int fuelPack2Price;
        public int fuelPack3Price;
        public int fuelPack4Price;
        public string fuelPack5DefaultPrice;
        public string fuelPack2Benefit;
        public string fuelPack3Benefit;
        public string fuelPack4Benefit;
    }

    public class Facebook
    {
        public string amountPrefix;
        public int FirstLoginReward;
    }

    public class CarPrices
    {
        public string buggyDefaultPrice;
        public string bikeDefaultPrice;
        public string jetcarDefaultPrice;
        public string blasterDefaultPrice;
    }

    public Currency currency = new Currency();
    public Energy energy = new Energy();
    public Facebook facebook = new Facebook();
    public CarPrices carPrices = new CarPrices();
}
