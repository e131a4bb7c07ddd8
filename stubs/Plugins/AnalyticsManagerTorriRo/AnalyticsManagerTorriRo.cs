// Stand-in for the publisher's (TorriRo) analytics plugin: each event is logged as one line, nothing is sent.
using UnityEngine;

public static class AnalyticsManagerTorriRo
{
    public static void StartSession()
    {
        Debug.Log("TorriRo analytics: session started");
    }

    public static void LogEvent(string category, string action, string label = "")
    {
        Debug.Log("TorriRo analytics: " + category + " / " + action + (string.IsNullOrEmpty(label) ? "" : " / " + label));
    }
}
