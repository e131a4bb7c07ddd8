// Stand-in for the Unity scene Garage: GarageLogic with its preloader, GarageView (the mail object's Mail, which is
// _mailBtn, and Counter 1/Marker/Text; the candies text in its own panel), UpgradesView, CustomizationView and
// PremiumView with their buttons inside the panels they open, the CarSpawnPoint, Bob (the PlayerShopSkiner the
// customization dresses) and QuitGame.
// Panels start hidden; the garage opens them.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace MadDay.Host
{
    static class GarageScene
    {
        static readonly string[] Kinds = { "hats", "jackets", "straps", "pants", "shoes" };

        [Scene("Garage")]
        static void Build()
        {
            Wiring.Object<GarageLogic>("GarageLogic");
            Wiring.Object<QuitGame>("QuitGame");
            new GameObject("CarSpawnPoint").transform.position = new Vector3(0, -2);

            GameObject bob = new GameObject("Bob");
            bob.transform.position = new Vector3(-6.7f, -8f);
            foreach (string layer in new[] { "HatUpgrades", "BodyUpgrades", "BeltUpgrades", "PantsUpgrades", "ShoesUpgrades" })
                Skins(bob.transform, layer, 1, 5);
            Skins(bob.transform, "GunUpgrades", 0, 6);
            PlayerShopSkiner skiner = Wiring.Add<PlayerShopSkiner>(bob);

            BuildGarageView();
            BuildUpgradesView();
            BuildCustomizationView(skiner);
            BuildPremiumView();
        }

        /// <summary>Under parent, a skin layer holding one child per level from..to (Car2DAnimatorSkiner shows one).</summary>
        public static void Skins(Transform parent, string layer, int from, int to)
        {
            Transform holder = Wiring.Child(parent, layer).transform;
            for (int i = from; i <= to; i++) Wiring.Child(holder, i.ToString()).SetActive(i == from);
        }

        static void BuildGarageView()
        {
            GameObject go = new GameObject("GarageView", typeof(RectTransform));
            GarageView view = go.AddComponent<GarageView>();
            GameObject mail = Wiring.Child(go.transform, "_mailObj");
            Set(view, "_mailBtn", Wiring.Placeholder(typeof(Button), "Mail", mail.transform));
            Transform marker = Wiring.Child(Wiring.Child(mail.transform, "Counter 1").transform, "Marker").transform;
            Wiring.Child(marker, "Text").AddComponent<Text>();
            Set(view, "_mailObj", mail);
            GameObject candies = Wiring.Child(go.transform, "CandiesPanel");
            Set(view, "_candiesText", Wiring.Child(candies.transform, "_candiesText").AddComponent<Text>());
            Wiring.Fill(view);
            Get<Image>(view, "_infinityFuelImage").gameObject.SetActive(false);
        }

        static void BuildUpgradesView()
        {
            UpgradesView view = Wiring.View<UpgradesView>();
            Transform t = view.transform;
            GameObject panel = Get<GameObject>(view, "_upgPanel");
            Move(t, panel.transform, "_gunBtn", "_armorBtn", "_launcherBtn", "_rechargerBtn", "_ramBtn",
                "_gunPriceText", "_armorPriceText", "_launcherPriceText", "_rechargerPriceText", "_ramPriceText",
                "_gunProgressList", "_gunEffectList", "_armorProgressList", "_armorEffectList", "_launcherProgressList",
                "_launcherEffectList", "_rechargerProgressList", "_rechargerEffectList", "_ramProgressList", "_ramEffectList",
                "_coinsImagesList", "_showUpgradeBtns", "_showAnimList");
            GameObject superPanel = Get<GameObject>(view, "_superCarUpgPanel");
            Move(t, superPanel.transform, "_showSuperCarUpgBtns", "_showSuperCarAnimList");
            panel.SetActive(false);
            superPanel.SetActive(false);
        }

        static void BuildCustomizationView(PlayerShopSkiner bob)
        {
            GameObject go = new GameObject("CustomizationView", typeof(RectTransform));
            CustomizationView view = go.AddComponent<CustomizationView>();
            Set(view, "Bob", bob);
            Wiring.Fill(view);
            Transform t = view.transform;
            GameObject main = Get<GameObject>(view, "_mainCustPanel");
            Move(t, main.transform, "_hatsBtn", "_jacketsBtn", "_strapsBtn", "_pantsBtn", "_shoesBtn");
            List<GameObject> panels = Get<List<GameObject>>(view, "_itemsPanels");
            for (int i = 0; i < Kinds.Length; i++)
            {
                string k = Kinds[i], K = char.ToUpper(k[0]) + k.Substring(1);
                panels[i].AddComponent<Animation>();
                Move(t, panels[i].transform, "_" + k + "Btns", "_" + k + "Prices", "_show" + K + "Btns",
                    "_show" + K + "AnimList", "_" + k + "CoinsList");
                panels[i].SetActive(false);
            }
            main.SetActive(false);
        }

        static void BuildPremiumView()
        {
            PremiumView view = Wiring.View<PremiumView>();
            GameObject panel = Get<GameObject>(view, "_premiumPanel");
            Move(view.transform, panel.transform, "_showItemsBtns", "_buyItemsBtns", "_itemsAnimList", "_prices");
            Get<List<Button>>(view, "_buyItemsBtns")[4].gameObject.SetActive(false);
            Get<GameObject>(view, "_loadingTextObj").SetActive(false);
            panel.SetActive(false);
        }

        public static void Move(Transform from, Transform to, params string[] names)
        {
            foreach (string n in names) from.Find(n).SetParent(to, false);
        }

        public static T Get<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
        }

        public static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }
    }
}
