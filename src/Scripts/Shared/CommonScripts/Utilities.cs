using System;
using System.Collections;
using UnityEngine;

public class Utilities : MonoBehaviour
{
    private static Utilities p_instance = null;

    public static Utilities instance
    {
        get
        {
            if (p_instance == null)
            {
                GameObject go = new GameObject("Utilities");
                DontDestroyOnLoad(go);
                p_instance = go.AddComponent<Utilities>();
            }
            return p_instance;
        }
    }

    public void RunAfterTime(float time, Action action)
    {
        StartCoroutine(RunAfterTimeRoutine(time, action));
    }

    IEnumerator RunAfterTimeRoutine(float time, Action action)
    {
        yield return StartCoroutine(WaitForRealSeconds(time));
        action();
    }

    public static IEnumerator WaitForRealSeconds(float time)
    {
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + time)
            yield return null;
    }
}
