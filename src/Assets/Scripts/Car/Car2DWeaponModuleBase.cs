using System;
using System.Collections.Generic;
using UnityEngine;

public class Car2DWeaponModuleBase : Car2DModuleBase
{
    public Car2DBarrel _barrel = new Car2DBarrel();
    public float Distance;
    public float StartPower;
    public float PauseTime;

    [HideInInspector]
    public bool canShoot = true;
    [HideInInspector]
    public List<Transform> Targets = new List<Transform>();

    private Transform shootPoint;
    private Action onChanged;
    private Action onShoot;
    private float pauseTime;

    public Car2DBarrel _Barrel
    {
        get { return _barrel; }
    }

    // the nearest live target to the shoot point
    public Transform Target
    {
        get
        {
            Transform nearest = null;
            float best = float.MaxValue;
            Vector3 from = shootPoint != null ? shootPoint.position : transform.position;
            for (int i = 0; i < Targets.Count; i++)
            {
                if (Targets[i] == null || !Targets[i].gameObject.activeInHierarchy)
                    continue;

                float d = (Targets[i].position - from).sqrMagnitude;
                if (d < best)
                {
                    best = d;
                    nearest = Targets[i];
                }
            }
            return nearest;
        }
    }

    public void Init(Transform shootPoint, Action changed, Action shoot)
    {
        this.shootPoint = shootPoint;
        onChanged = changed;
        onShoot = shoot;
    }

    public void AddTarget(Transform target)
    {
        Targets.Add(target);
    }

    // sends the projectile from the position with the impulse; each shot takes one charge from the barrel
    public void Fire(Transform projectile, Vector3 position, Vector2 impulse)
    {
        projectile.position = position;
        Rigidbody2D body = projectile.GetComponent<Rigidbody2D>();
        if (body != null)
            body.AddForce(impulse, ForceMode2D.Impulse);

        _barrel.Value = Mathf.Max(0, _barrel.Value - 1);

        if (onChanged != null)
            onChanged();
        if (onShoot != null)
            onShoot();
    }

    public void Update()
    {
        if (!moduleEnabled)
            return;

        if (!canShoot)
        {
            pauseTime += Time.deltaTime;
            if (pauseTime >= PauseTime)
            {
                pauseTime = 0;
                canShoot = true;
            }
        }

        if (_barrel.Refill(Time.deltaTime) && onChanged != null)
            onChanged();
    }
}
