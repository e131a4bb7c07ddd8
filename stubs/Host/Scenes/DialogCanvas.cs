// Stand-in for the Unity scene DialogCanvas (loaded additively by the menu, garage and race): DialogWindowView with its four panels,
// all hidden at start. The messages panel holds MessagesScroll and the ask-for-fuel panel AskFriendsScroll, so
// each starts when its panel opens; their item prefabs hold the children the scrolls look up by name.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static MadDay.Host.GarageScene;

namespace MadDay.Host
{
    static class DialogCanvasScene
    {
        [Scene("DialogCanvas")]
        static void Build()
        {
            GameObject canvas = new GameObject("DialogCanvas", typeof(Canvas));
            GameObject viewGo = new GameObject("DialogWindowView", typeof(RectTransform));
            viewGo.transform.SetParent(canvas.transform, false);

            DialogWindowView view = viewGo.AddComponent<DialogWindowView>();
            GameObject connection = Panel(view, "_panelConnection", "CONNECTION", "_pConnectBtnClose", "OK");
            GameObject messages = Panel(view, "_panelMessage", "MESSAGES", "_pMessageBtnClose", "X");
            GameObject noFuel = Panel(view, "_panelNoFuel", "NO FUEL", "_pNoFuelBtnClose", "X", "_pNoFuelBtnGetFuel", "GET FUEL", "_pNoFuelBtnAsk", "ASK FRIENDS");
            GameObject ask = Panel(view, "_panelAskForFuel", "ASK FRIENDS FOR FUEL", "_pAskBtnClose", "X");
            Set(view, "_connectContent", new List<GameObject>
            {
                Label(connection.transform, "Failed", "NO CONNECTION").gameObject,
                Label(connection.transform, "Connected", "CONNECTED").gameObject
            });

            MessagesScroll messagesScroll = messages.AddComponent<MessagesScroll>();
            messagesScroll.content = Content(messages.transform);
            messagesScroll.messagePrefab = PlayerLoop.BuildAsset(() => Item("Message", "Title", "Text"));
            Buttons(messagesScroll, messages, "_pMessageBtnCheckAll", "CHECK ALL", "_pMessageBtnAccept", "ACCEPT");
            Wiring.Fill(messagesScroll);

            AskFriendsScroll askScroll = ask.AddComponent<AskFriendsScroll>();
            askScroll.content = Content(ask.transform);
            askScroll.friendPrefab = PlayerLoop.BuildAsset(() => Item("Friend", "Name"));
            Buttons(askScroll, ask, "_btnChekAll", "CHECK ALL", "_btnSend", "SEND");
            Wiring.Fill(askScroll);

            foreach (GameObject panel in new[] { connection, messages, noFuel, ask }) panel.SetActive(false);
        }

        // A panel of the view (its field name) with a caption and its buttons (field name, label pairs).
        static GameObject Panel(DialogWindowView view, string name, string caption, params string[] buttons)
        {
            GameObject panel = new GameObject(name, typeof(RectTransform));
            panel.transform.SetParent(view.transform, false);
            Set(view, name, panel);
            Label(panel.transform, "Caption", caption);
            Buttons(view, panel, buttons);
            return panel;
        }

        // Buttons on the panel for fields of owner: field name, label pairs.
        static void Buttons(Component owner, GameObject panel, params string[] buttons)
        {
            for (int i = 0; i < buttons.Length; i += 2)
            {
                Button button = (Button)Wiring.Placeholder(typeof(Button), buttons[i], panel.transform);
                button.GetComponentInChildren<Text>().text = buttons[i + 1];
                Set(owner, buttons[i], button);
            }
        }

        static Text Label(Transform parent, string name, string text)
        {
            Text label = Wiring.Child(parent, name).AddComponent<Text>();
            label.text = text;
            return label;
        }

        static GameObject Content(Transform panel)
        {
            GameObject content = new GameObject("content", typeof(RectTransform));
            content.transform.SetParent(panel, false);
            return content;
        }

        // A list item: a button with the texts named, an avatar (mask/Avatar), a Toggle (with its Check) and a Check mark.
        static GameObject Item(string name, params string[] texts)
        {
            GameObject item = new GameObject(name, typeof(RectTransform), typeof(Image), typeof(Button));
            ((RectTransform)item.transform).sizeDelta = new Vector2(500, 100);
            foreach (string t in texts) Wiring.Child(item.transform, t).AddComponent<Text>();
            Wiring.Child(Wiring.Child(item.transform, "mask").transform, "Avatar").AddComponent<RawImage>();
            GameObject toggle = Wiring.Child(item.transform, "Toggle");
            toggle.AddComponent<Toggle>();
            Wiring.Child(toggle.transform, "Check").SetActive(false);
            Wiring.Child(item.transform, "Check").SetActive(false);
            return item;
        }
    }
}
