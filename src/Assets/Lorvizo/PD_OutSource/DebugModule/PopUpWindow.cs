using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Lorvizo.DebugModule
{
    public class PopUpWindow : MonoBehaviour
    {
        private static PopUpWindow p_instance = null;

        public static PopUpWindow instance
        {
            get
            {
                if (p_instance == null)
                {
                    GameObject go = new GameObject("PopUpWindow");
                    DontDestroyOnLoad(go);
                    go.AddComponent<Canvas>();
                    p_instance = go.AddComponent<PopUpWindow>();
                }
                return p_instance;
            }
        }

        private GameObject _message;
        private int _shown = 0;

        // one message, replaced by the next one, hidden after the given seconds
        public void Show(string text, float time)
        {
            if (_message == null)
                _message = CreateBox("Message");
            _message.GetComponentInChildren<Text>().text = text;
            _message.SetActive(true);
            StartCoroutine(HideMessage(++_shown, time));
        }

        // a box of its own, removed after the given seconds
        public void CreateDialogBox(string text, float time)
        {
            GameObject box = CreateBox("DialogBox");
            box.GetComponentInChildren<Text>().text = text;
            StartCoroutine(RemoveBox(box, time));
        }

        GameObject CreateBox(string name)
        {
            GameObject box = new GameObject(name);
            box.transform.SetParent(transform, false);
            box.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.8f);
            GameObject label = new GameObject("Text");
            label.transform.SetParent(box.transform, false);
            label.AddComponent<Text>();
            return box;
        }

        IEnumerator HideMessage(int shown, float time)
        {
            yield return StartCoroutine(global::Utilities.WaitForRealSeconds(time));
            if (shown == _shown)
                _message.SetActive(false);
        }

        IEnumerator RemoveBox(GameObject box, float time)
        {
            yield return StartCoroutine(global::Utilities.WaitForRealSeconds(time));
            Destroy(box);
        }
    }
}
