// Stand-in for the Unity scene GUI (loaded additively by the race's GUILogic): GUIView with its HUD and its panels (boosters with the go
// button, revive, pause, result) holding their buttons and texts, all panels hidden at start; the result panel
// holds the Facebook leaderboard (FBScrollPanel, its item prefab with Number, Name, Distance, mask/Avatar,
// send_btn and send_enable) and TutorialFBLeaderboard, so both start when the result shows. IGUIContainer holds
// the controls (fire, jump) and the boosters, whose repair and berserk buttons sit in the boosters panel and
// whose revive button sits in the revive panel. TutorialGUI (jump and shoot prompts) and TutorialBoosters.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static MadDay.Host.GarageScene;

namespace MadDay.Host
{
    static class GUIScene
    {
        [Scene("GUI")]
        static void Build()
        {
            GameObject canvas = new GameObject("GUI", typeof(Canvas));
            GameObject viewGo = new GameObject("GUIView", typeof(RectTransform));
            viewGo.transform.SetParent(canvas.transform, false);
            GUIView view = viewGo.AddComponent<GUIView>();
            Set(view, "_musicIcons", Icons(view, "_musicBtn"));
            Set(view, "_soundIcons", Icons(view, "_soundBtn"));
            Wiring.Fill(view);
            Transform v = view.transform;

            Move(v, Get<GameObject>(view, "_progressPanel").transform, "_progressFill", "_bestThumb");
            Move(v, Get<GameObject>(view, "_endlessPanel").transform, "_endlessDistanceText", "_endlessBestText");
            Get<GameObject>(view, "_endlessPanel").SetActive(false);
            Get<RectTransform>(view, "_bestThumb").gameObject.SetActive(false);
            Get<GameObject>(view, "_playerIcon").SetActive(false);
            foreach (string mark in new[] { "_candyMark", "_berserkMark", "_refreshMark", "_rocketsMark" })
            {
                Animation anim = Get<Animation>(view, mark);
                anim.clip = new AnimationClip { name = "Pickup" };
                anim.gameObject.SetActive(false);
            }
            Label(Get<Button>(view, "_pauseBtn"), "II");

            GameObject boosterPanel = Get<GameObject>(view, "_boosterPanel");
            Button go = Get<Button>(view, "_goBtn");
            Label(go, "GO");
            go.gameObject.AddComponent<Animation>();
            Move(v, boosterPanel.transform, "_goBtn");

            GameObject revivePanel = Get<GameObject>(view, "_revivePanel");
            Label(Get<Button>(view, "_reviveBuyBtn"), "REVIVE");
            Move(v, revivePanel.transform, "_revivePriceText", "_reviveBuyBtn");

            GameObject pausePanel = Get<GameObject>(view, "_pausePanel");
            Label(Get<Button>(view, "_resumeBtn"), "RESUME");
            Label(Get<Button>(view, "_homeBtn"), "HOME");
            Label(Get<Button>(view, "_restartBtn"), "RESTART");
            Move(v, pausePanel.transform, "_resumeBtn", "_musicBtn", "_soundBtn", "_homeBtn", "_restartBtn");

            GameObject resultPanel = Get<GameObject>(view, "_resultPanel");
            GameObject tripResult = Get<GameObject>(view, "_tripResult");
            Move(v, tripResult.transform, "_distanceFill", "_playerThumb", "_friendsThumbs");
            Move(v, Get<GameObject>(view, "_endlessResult").transform, "_endlessResultText");
            Label(Get<Button>(view, "_shareBtn"), "SHARE");
            Label(Get<Button>(view, "_fuelBtn"), "+FUEL");
            Label(Get<Button>(view, "_resultHomeBtn"), "HOME");
            Label(Get<Button>(view, "_resultRestartBtn"), "RESTART");
            Move(v, resultPanel.transform, "_enemyText", "_distanceText", "_collectedText", "_totalText", "_dayText",
                "_tripResult", "_endlessResult", "_shareBtn", "_fuelBtn", "_resultHomeBtn", "_resultRestartBtn");
            LeaderboardTutorial(view, resultPanel.transform, Leaderboard(resultPanel.transform));

            IGUIContainer container = new GameObject("IGUIContainer", typeof(RectTransform)).AddComponent<IGUIContainer>();
            container.transform.SetParent(canvas.transform, false);
            container.interface_Controls = Wiring.Object<GUIControls>("Controls", container.transform);
            Label(Get<Button>(container.interface_Controls, "_fireBtn"), "FIRE");
            Label(Get<Button>(container.interface_Controls, "_jumpBtn"), "JUMP");
            GUIBoosters boosters = Wiring.Object<GUIBoosters>("Boosters", container.transform);
            container.interface_Boosters = boosters;
            Transform b = boosters.transform;
            Move(b, boosterPanel.transform, "_repairBtn", "_repairText", "_berserkBtn", "_berserkText");
            Move(b, revivePanel.transform, "_reviveBtn", "_reviveText");
            Label(Get<Button>(boosters, "_repairBtn"), "REPAIR");
            Label(Get<Button>(boosters, "_berserkBtn"), "BERSERK");
            Label(Get<Button>(boosters, "_reviveBtn"), "USE REVIVE");

            TutorialGUI tutorial = new GameObject("TutorialGUI", typeof(RectTransform)).AddComponent<TutorialGUI>();
            tutorial.transform.SetParent(canvas.transform, false);
            tutorial.jump = Prompt(tutorial.transform, "JumpPrompt", "TAP JUMP!");
            tutorial.shoot = Prompt(tutorial.transform, "ShootPrompt", "TAP FIRE!");
            tutorial.curveShow = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
            tutorial.curveHide = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
            Wiring.Fill(tutorial);

            TutorialBoosters tb = new GameObject("TutorialBoosters", typeof(RectTransform)).AddComponent<TutorialBoosters>();
            tb.transform.SetParent(canvas.transform, false);
            tb.objGO = go.gameObject;
            tb.objHealth = Get<Button>(boosters, "_repairBtn").gameObject;
            tb.objBers = Get<Button>(boosters, "_berserkBtn").gameObject;
            Wiring.Fill(tb);
            Text hint = Wiring.Child(tb.window.transform, "Text").AddComponent<Text>();
            hint.text = "USE YOUR BOOSTERS";
            tb.window.SetActive(false);
            tb.block.SetActive(false);

            foreach (GameObject panel in new[] { boosterPanel, revivePanel, pausePanel, resultPanel }) panel.SetActive(false);
        }

        // FBScrollPanel (the result's leaderboard) with its content, buttons (its log-in in ConnectButtons) and item prefab.
        static FBScrollPanel Leaderboard(Transform parent)
        {
            GameObject go = new GameObject("Leaderboard", typeof(RectTransform));
            go.transform.SetParent(parent, false);
            ((RectTransform)go.transform).sizeDelta = new Vector2(500, 400);
            FBScrollPanel scroll = go.AddComponent<FBScrollPanel>();
            scroll.content = new GameObject("content", typeof(RectTransform));
            scroll.content.transform.SetParent(go.transform, false);
            scroll.playerPrefab = PlayerLoop.BuildAsset(() => Item());
            Wiring.Fill(scroll);
            Label(scroll.btnLogin, "LOG IN");
            Label(scroll.btnInvite, "SEND TO ALL");
            scroll.btnLogin.transform.SetParent(Wiring.Child(go.transform, "ConnectButtons").transform, false);
            return scroll;
        }

        // A leaderboard line: Number, Name, Distance, mask/Avatar, send_btn and send_enable.
        static GameObject Item()
        {
            GameObject item = new GameObject("Item", typeof(RectTransform), typeof(Image));
            ((RectTransform)item.transform).sizeDelta = new Vector2(500, 60);
            foreach (string t in new[] { "Number", "Name", "Distance" }) Wiring.Child(item.transform, t).AddComponent<Text>();
            Wiring.Child(Wiring.Child(item.transform, "mask").transform, "Avatar").AddComponent<RawImage>();
            Label((Button)Wiring.Placeholder(typeof(Button), "send_btn", item.transform), "SEND");
            Wiring.Child(item.transform, "send_enable").SetActive(false);
            return item;
        }

        // TutorialFBLeaderboard: a blocker that darkens after the result's count, then its window with a log-in
        // button (the leaderboard's btnLoginTutorial) and a close button (CloseWindow, as the scene's button event);
        // it hides the leaderboard's ConnectButtons.
        static void LeaderboardTutorial(GUIView view, Transform parent, FBScrollPanel scroll)
        {
            TutorialFBLeaderboard t = new GameObject("TutorialFBLeaderboard", typeof(RectTransform)).AddComponent<TutorialFBLeaderboard>();
            t.transform.SetParent(parent, false);
            t.gui = view;
            t.btnLogin = scroll.btnLoginTutorial;
            t.btnfConnectTutorial = t.btnLogin.gameObject;
            t.btnfConnectHightScores = scroll.btnLogin.transform.parent.gameObject;
            Wiring.Fill(t);
            t.blocker.color = new Color(0, 0, 0, 0);
            t.blocker.gameObject.SetActive(false);
            Label(t.btnLogin, "LOG IN");
            t.btnLogin.transform.SetParent(t.window.transform, false);
            Move(t.transform, t.window.transform, "fbRewardText");
            Button close = (Button)Wiring.Placeholder(typeof(Button), "btnClose", t.window.transform);
            Label(close, "X");
            close.onClick.AddListener(t.CloseWindow);
            t.window.SetActive(false);
            t.btnfConnectTutorial.SetActive(false);
        }

        // A switch button of the view (field name) with its on and off icons.
        static List<Image> Icons(GUIView view, string field)
        {
            Button button = (Button)Wiring.Placeholder(typeof(Button), field, view.transform);
            Label(button, field == "_musicBtn" ? "MUSIC" : "SOUND");
            Set(view, field, button);
            return new List<Image> { Wiring.Child(button.transform, "On").AddComponent<Image>(), Wiring.Child(button.transform, "Off").AddComponent<Image>() };
        }

        static GameObject Prompt(Transform parent, string name, string text)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            Wiring.Child(go.transform, "Text").AddComponent<Text>().text = text;
            go.SetActive(false);
            return go;
        }

        static void Label(Button button, string text)
        {
            button.GetComponentInChildren<Text>().text = text;
        }
    }
}
