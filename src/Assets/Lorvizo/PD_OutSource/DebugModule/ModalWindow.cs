using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Lorvizo.DebugModule
{
    public class ButtonInfo
    {
        public string text;
        public Action action;

        public ButtonInfo(string text, Action action)
        {
            this.text = text;
            this.action = action;
        }
    }

    public class ModalWindow : MonoBehaviour
    {
        private const float ButtonWidth = 320f;
        private const float ButtonHeight = 90f;

        private static ModalWindow p_instance = null;

        public static ModalWindow instance
        {
            get
            {
                if (p_instance == null)
                {
                    GameObject go = new GameObject("ModalWindow");
                    DontDestroyOnLoad(go);
                    go.AddComponent<Canvas>();
                    p_instance = go.AddComponent<ModalWindow>();
                }
                return p_instance;
            }
        }

        private Dictionary<int, GameObject> _windows = new Dictionary<int, GameObject>();
        private int _nextId = 0;

        // a titled window with one button per info; a click hides the window and runs the action
        public int Show(string title, params ButtonInfo[] buttons)
        {
            GameObject window = new GameObject(title);
            window.transform.SetParent(transform, false);
            window.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.8f);

            GameObject caption = new GameObject("Title");
            caption.transform.SetParent(window.transform, false);
            caption.transform.localPosition = new Vector3(0f, ButtonHeight * 2f);
            caption.AddComponent<Text>().text = title;

            foreach (ButtonInfo info in buttons)
            {
                Action action = info.action;
                CreateButton(window.transform, info.text, () =>
                {
                    window.SetActive(false);
                    action();
                });
            }

            int id = _nextId++;
            _windows[id] = window;
            SetDialogLinesCount(id, 1);
            return id;
        }

        public void Show(int id, bool show)
        {
            _windows[id].SetActive(show);
        }

        public bool HasWindow(int id)
        {
            return _windows.ContainsKey(id);
        }

        // spreads the buttons over the given number of lines
        public void SetDialogLinesCount(int id, int lines)
        {
            Transform window = _windows[id].transform;
            List<Button> buttons = new List<Button>(window.GetComponentsInChildren<Button>(true));
            int columns = Math.Max(1, (buttons.Count + lines - 1) / lines);
            for (int i = 0; i < buttons.Count; i++)
            {
                int row = i / columns;
                int column = i % columns;
                buttons[i].transform.localPosition = new Vector3((column - (columns - 1) / 2f) * ButtonWidth, ButtonHeight - row * ButtonHeight);
            }
        }

        internal static Button CreateButton(Transform parent, string text, Action action)
        {
            GameObject go = new GameObject(text);
            go.transform.SetParent(parent, false);
            go.AddComponent<Image>();
            Button button = go.AddComponent<Button>();
            button.onClick.AddListener(() => action());

            GameObject label = new GameObject("Text");
            label.transform.SetParent(go.transform, false);
            label.AddComponent<Text>().text = text;
            return button;
        }
    }
}
