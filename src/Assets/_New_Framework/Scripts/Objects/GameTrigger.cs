using System;
using System.Reflection;
using UnityEngine;

// runs the TutorialLogic step named by methodName once, when the car or the player passes
public class GameTrigger : MonoBehaviour
{
    public string methodName;

    bool used;

    void OnEnable()
    {
        used = false;
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (used || string.IsNullOrEmpty(methodName))
            return;
        if (!coll.CompareTag("Player") && !coll.CompareTag("CarMain"))
            return;

        MethodInfo method = typeof(TutorialLogic).GetMethod(methodName, BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null);
        if (method == null)
            return;

        used = true;
        method.Invoke(null, null);
    }
}
