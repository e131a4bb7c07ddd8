using System;
using UnityEngine;

public class Car2DModuleBase : MonoBehaviour
{
    [HideInInspector]
    public bool moduleEnabled = true;
}

[Serializable]
public class Car2DBarrel
{
    public float Value;
    public float MaxValue;
    public bool Restore;
    public float RestoreTime;
    public float UsageValue;

    // fills the barrel from empty to MaxValue in RestoreTime seconds; true when the value changed
    public bool Refill(float deltaTime)
    {
        if (!Restore || Value >= MaxValue || RestoreTime <= 0)
            return false;

        Value = Mathf.Min(MaxValue, Value + MaxValue * deltaTime / RestoreTime);
        return true;
    }
}
