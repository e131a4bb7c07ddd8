// Stand-in for the Unity scene Menu: MenuInitializator (builds MenuModel over MenuView), QuitGame (Escape) and MenuView: the main buttons
// (play, endless, settings, Facebook with its reward text, achievements, scores); the settings panel (hidden)
// with its caption, close button, settings content (music and sound buttons with their on/off icons, credits,
// reset with yes/no, restore, Facebook), credits content (scrolling team text and the hidden cheat button) and
// the controls content; the restore window (hidden) with its success/failed parts and a close button.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static MadDay.Host.GarageScene;

namespace MadDay.Host
{
    static class MenuScene
    {
        [Scene("Menu")]
        static void Build()
        {
            Wiring.Object<MenuInitializator>("MenuInitializator");
            Wiring.Object<QuitGame>("QuitGame");

            GameObject canvas = new GameObject("MenuCanvas", typeof(Canvas));
            MenuView view = Wiring.Child(canvas.transform, "MenuView").AddComponent<MenuView>();
            Transform root = view.transform;

            Btn(view, "_playBtn", root, "PLAY");
            Btn(view, "_playEndlessBtn", root, "ENDLESS");
            Btn(view, "_settingsBtn", root, "SETTINGS");
            Button menuFb = Btn(view, "_menuFacebookBtn", root, "LOG IN");
            view.fbLoginRewardText = Wiring.Child(menuFb.transform, "fbLoginRewardText").AddComponent<Text>();
            Btn(view, "_achButton", root, "ACHIEVEMENTS");
            Btn(view, "_scoreButton", root, "SCORES");

            GameObject panel = Object(view, "_mainSettingsPanel", root);
            Set(view, "_captionText", Wiring.Child(panel.transform, "_captionText").AddComponent<Text>());
            Btn(view, "_closeBtn", panel.transform, "X");

            GameObject settings = Object(view, "_settingsContent", panel.transform);
            Button music = Btn(view, "_musicBtn", settings.transform, "MUSIC");
            Set(view, "_musicIcons", Icons(music.transform, "_musicIcons"));
            Button sound = Btn(view, "_soundBtn", settings.transform, "SOUND");
            Set(view, "_soundIcons", Icons(sound.transform, "_soundIcons"));
            Btn(view, "_creditsBtn", settings.transform, "CREDITS");
            Btn(view, "_resetBtn", settings.transform, "RESET PROGRESS");
            Button yes = Btn(view, "_resetBtnYes", settings.transform, "YES");
            Button no = Btn(view, "_resetBtnNo", settings.transform, "NO");
            Set(view, "_resetAnimList", new List<Animation> { yes.gameObject.AddComponent<Animation>(), no.gameObject.AddComponent<Animation>() });
            yes.gameObject.SetActive(false);
            no.gameObject.SetActive(false);
            Btn(view, "_restoreBtn", settings.transform, "RESTORE PURCHASES");
            Btn(view, "_facebookBtn", settings.transform, "LOG IN");

            GameObject credits = Object(view, "_creditsContent", panel.transform);
            Text creditsText = Wiring.Child(credits.transform, "_creditsText").AddComponent<Text>();
            Set(view, "_creditsText", creditsText);
            Button cheat = Btn(view, "CheatButton", credits.transform, string.Empty);
            cheat.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
            Button scroll = creditsText.gameObject.AddComponent<Button>();
            scroll.onClick.AddListener(view.OnCreditsScrollClick);
            credits.SetActive(false);

            Object(view, "_controlsContent", panel.transform).SetActive(false);
            panel.SetActive(false);

            GameObject restore = Object(view, "restoreWindow", root);
            Label(Object(view, "restoreWindowSuccess", restore.transform).transform, "PURCHASES RESTORED");
            Label(Object(view, "restoreWindowFailed", restore.transform).transform, "NOTHING TO RESTORE");
            Button close = (Button)Wiring.Placeholder(typeof(Button), "_restoreCloseBtn", restore.transform);
            close.GetComponentInChildren<Text>().text = "OK";
            close.onClick.AddListener(view.CloseRestoreWindow);
            restore.SetActive(false);

            Wiring.Fill(view);
        }

        static Button Btn(MenuView view, string field, Transform parent, string text)
        {
            Button button = (Button)Wiring.Placeholder(typeof(Button), field, parent);
            button.GetComponentInChildren<Text>().text = text;
            Set(view, field, button);
            return button;
        }

        static GameObject Object(MenuView view, string field, Transform parent)
        {
            GameObject go = Wiring.Child(parent, field);
            Set(view, field, go);
            return go;
        }

        static void Label(Transform parent, string text)
        {
            Wiring.Child(parent, "Text").AddComponent<Text>().text = text;
        }

        // the on (1) and off (2) icons of a settings button
        static List<Image> Icons(Transform parent, string name)
        {
            Transform holder = Wiring.Child(parent, name).transform;
            return new List<Image> { Wiring.Child(holder, "1").AddComponent<Image>(), Wiring.Child(holder, "2").AddComponent<Image>() };
        }
    }
}
