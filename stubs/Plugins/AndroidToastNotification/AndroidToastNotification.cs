// Stand-in for the Android toast plugin: the toast is logged as one line.
using UnityEngine;

public static class AndroidToastNotification
{
    public enum ToastLength { LENGTH_LONG = 1 }

    public static void ShowToast(string text, ToastLength length)
    {
        Debug.Log("Toast (" + length + "): " + text);
    }
}
