using System;
using UnityEngine;

namespace Lorvizo.DebugModule
{
    public static class DebugFacade
    {
        // release build: the debug purchase paths stay off
        public static bool isDebug
        {
            get { return false; }
        }

        public static Action CustomAction;

        private static GameObject _panel;

        // opens the debug panel; its button runs CustomAction
        public static void Init()
        {
            if (_panel == null)
            {
                _panel = new GameObject("DebugPanel");
                UnityEngine.Object.DontDestroyOnLoad(_panel);
                _panel.AddComponent<Canvas>();
                ModalWindow.CreateButton(_panel.transform, "DebugButton", () =>
                {
                    if (CustomAction != null)
                        CustomAction();
                });
            }
            _panel.SetActive(true);
        }
    }
}
