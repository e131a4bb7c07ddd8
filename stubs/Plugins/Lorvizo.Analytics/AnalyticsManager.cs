// Stand-in for the Lorvizo analytics plugin: each event is logged as one line, nothing is sent.
#pragma warning disable CS8981 // the event names are the lower-case names the game uses
using UnityEngine;

namespace Lorvizo.Analytics
{
    public static class AnalyticsManager
    {
        public static void StartSession()
        {
            Debug.Log("Analytics: session started");
        }

        public static void LogEvent<T>(T evt, string label = "", int value = -1)
        {
            Debug.Log("Analytics: " + typeof(T).Name + "." + evt + (string.IsNullOrEmpty(label) ? "" : " " + label) + (value < 0 ? "" : " " + value));
        }
    }

    public static class AnalyticsEvent
    {
        public enum menu_clicks { play, settings, endless, fb_login, achievements, scores }
        public enum settings_clicks { credits, fb_login, fb_logout, reset_game_yes, restore_purchases }
        public enum shop_clicks { achievements, scores }
        public enum start_game { trip, race }
        public enum result_screen { fb_connect_clicked, fb_send_to_all_clicked }
        public enum fortune_clicks { free_candies_clicked, free_candies_viewed, free_candies_received }
        public enum coins_screen { viewed }
        public enum fuel_screen { viewed }
        public enum fuel { fuel_1, fuel_2, fuel_3, fuel_4 }
        public enum upgrades { gun, armor, launcher, recharger, ram }
        public enum clothing { hats, jackets, belts, pants, shoes }

        public class upgrades_by_levels
        {
            string name;

            public static upgrades_by_levels UpgradesByLevels(upgrades upgrade, int level)
            {
                return new upgrades_by_levels { name = upgrade + "_" + level };
            }

            public override string ToString() { return name; }
        }

        public class clothing_by_levels
        {
            string name;

            public static clothing_by_levels clothName(clothing cloth, int level)
            {
                return new clothing_by_levels { name = cloth + "_" + level };
            }

            public override string ToString() { return name; }
        }

        public class purchases
        {
            public enum purchs { buggy, bike, jetcar, blaster, coins, fuel }

            string name;

            public static purchases getPurchase(purchs item, int pack = -1)
            {
                return new purchases { name = pack < 0 ? item.ToString() : item + "_" + pack };
            }

            public override string ToString() { return name; }
        }

        public class progress
        {
            public enum percent { p_0_25, p_25_50, p_50_75, p_75_100, p_100 }

            string name;

            public static progress getPercent(percent part)
            {
                return new progress { name = part.ToString() };
            }

            public override string ToString() { return name; }
        }

        public class days_to_win
        {
            string name;

            public static days_to_win days(int count)
            {
                return new days_to_win { name = "days_" + count };
            }

            public override string ToString() { return name; }
        }
    }
}
