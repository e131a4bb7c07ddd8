using System;
using UnityEngine;

public class Car2DHealthModuleBase : Car2DModuleBase
{
    public Car2DBarrel _barrel = new Car2DBarrel();

    private Action<float> onDamage;
    private Action onChanged;

    public Car2DBarrel _Barrel
    {
        get { return _barrel; }
    }

    public void Init(Action<float> damage, Action changed)
    {
        onDamage = damage;
        onChanged = changed;
    }

    public void ChangeHealth(float value)
    {
        if (!moduleEnabled)
            return;

        _barrel.Value = Mathf.Clamp(_barrel.Value + value, 0, _barrel.MaxValue);

        if (onDamage != null)
            onDamage(_barrel.Value / _barrel.MaxValue * 100f);

        if (onChanged != null)
            onChanged();
    }

    public void UpdateModuleValue(float value)
    {
        _barrel.MaxValue = _barrel.Value = value;
    }
}
