using System;
using System.Collections.Generic;
using UnityEngine;

public class Car2DController : MonoBehaviour
{
    private Car2DHealthModuleBase healthModule;
    private Car2DWeaponModuleBase weaponModule;
    private Car2DEngineModuleBase engineModule;
    private Car2DSuspensionModuleBase suspensionModule;
    private Car2DTurboModuleBase turboModule;
    private Car2DJumpModuleBase jumpModule;
    private Car2DAnimatorSkiner skinerModule;
    private bool enabledState = true;

    #region Modules

    private T Module<T>(ref T module) where T : Component
    {
        if (module == null)
        {
            module = GetComponent<T>();
            if (module == null)
                module = gameObject.AddComponent<T>();
        }
        return module;
    }

    public Car2DHealthModuleBase HealthModule
    {
        get { return Module(ref healthModule); }
    }

    public Car2DWeaponModuleBase WeaponModule
    {
        get { return Module(ref weaponModule); }
    }

    public Car2DEngineModuleBase EngineModule
    {
        get { return Module(ref engineModule); }
    }

    public Car2DSuspensionModuleBase SuspensionModule
    {
        get { return Module(ref suspensionModule); }
    }

    public Car2DTurboModuleBase TurboModule
    {
        get { return Module(ref turboModule); }
    }

    public Car2DJumpModuleBase JumpModule
    {
        get { return Module(ref jumpModule); }
    }

    public Car2DAnimatorSkiner SkinerModule
    {
        get { return Module(ref skinerModule); }
    }

    #endregion

    public virtual bool Enabled
    {
        get { return enabledState; }
        set { enabledState = value; }
    }

    #region Init

    public void InitSuspension(Rigidbody2D body, List<Rigidbody2D> wheels)
    {
        SuspensionModule.Init(body, wheels);
    }

    public void InitEngine(List<Rigidbody2D> wheels)
    {
        EngineModule.Init(wheels);
    }

    public void InitHealth(Action<float> damage, Action changed)
    {
        HealthModule.Init(damage, changed);
    }

    public void InitJump(List<Rigidbody2D> bodies)
    {
        JumpModule.Init(bodies);
    }

    public void InitTurbo(List<Rigidbody2D> bodies)
    {
        TurboModule.Init(bodies);
    }

    public void InitWeapon(Transform shootPoint, Action changed, Action shoot)
    {
        WeaponModule.Init(shootPoint, changed, shoot);
    }

    public void InitSkiner()
    {
        SkinerModule.Init();
    }

    #endregion

    public void ChangeHealth(float value)
    {
        HealthModule.ChangeHealth(value);
    }

    // changes the health by a percent of its maximum
    public void IncreaseHealth(float percent)
    {
        ChangeHealth(HealthModule._Barrel.MaxValue * percent / 100f);
    }

    public void ChangeSkin(int level, string layer)
    {
        SkinerModule.ChangeProgres(level, layer);
    }

    // the trigger plays the upgrade's animation
    public void ChangeSkin(int level, string layer, string trigger)
    {
        ChangeSkin(level, layer);
        Animator animator = GetComponent<Animator>();
        if (animator != null)
            animator.SetTrigger(trigger);
    }

    public void Rotate(float direction)
    {
        SuspensionModule.Rotate(direction);
    }

    public void Accelerate(float direction)
    {
        EngineModule.Accelerate(direction);
    }

    public void Fire(Transform projectile, Vector3 position, Vector2 impulse)
    {
        WeaponModule.Fire(projectile, position, impulse);
    }
}
