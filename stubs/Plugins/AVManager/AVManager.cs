// Stand-in for the Lorvizo settings module's AVManager (advertising video on the menu): logs the ad request.
using UnityEngine;

namespace Lorvizo.SettingsModule
{
    public static class AVManager
    {
        public static void ShowAVad()
        {
            Debug.Log("AVManager: ad video requested");
        }
    }
}
