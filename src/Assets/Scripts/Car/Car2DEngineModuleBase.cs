using System.Collections.Generic;
using UnityEngine;

public class Car2DEngineModuleBase : Car2DModuleBase
{
    public float MaxSpeed;
    public float Torque;

    private List<Rigidbody2D> bodies = new List<Rigidbody2D>();
    private bool isBreak;

    // the wheels and the car body they belong to are driven together
    public void Init(List<Rigidbody2D> wheels)
    {
        bodies.Clear();
        Rigidbody2D body = GetComponent<Rigidbody2D>();
        if (body != null)
            bodies.Add(body);
        for (int i = 0; i < wheels.Count; i++)
        {
            if (!bodies.Contains(wheels[i]))
                bodies.Add(wheels[i]);
        }
    }

    // speeds the bodies up by Torque per second up to MaxSpeed; while braking they are held
    public void Accelerate(float direction)
    {
        for (int i = 0; i < bodies.Count; i++)
        {
            Vector2 velocity = bodies[i].velocity;
            if (isBreak)
                velocity.x = 0;
            else if (moduleEnabled && velocity.x < MaxSpeed * direction)
                velocity.x = Mathf.Min(velocity.x + Torque * direction * Time.deltaTime, MaxSpeed * direction);
            bodies[i].velocity = velocity;
        }
    }

    public void Break(bool isBreak)
    {
        this.isBreak = isBreak;
        if (isBreak)
            Accelerate(0);
    }
}
