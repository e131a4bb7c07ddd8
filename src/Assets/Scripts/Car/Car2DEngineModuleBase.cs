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

    // as a wheel motor: brings the bodies' speed to MaxSpeed in the direction by Torque per second; while braking they are held
    public void Accelerate(float direction)
    {
        if (bodies.Count == 0 || (!moduleEnabled && !isBreak))
            return;

        float speed = bodies[0].velocity.x;
        speed = isBreak ? 0 : speed + Mathf.Clamp(MaxSpeed * direction - speed, -Torque * Time.deltaTime, Torque * Time.deltaTime);
        for (int i = 0; i < bodies.Count; i++)
            bodies[i].velocity = new Vector2(speed, bodies[i].velocity.y);
    }

    public void Break(bool isBreak)
    {
        this.isBreak = isBreak;
        if (isBreak)
            Accelerate(0);
    }
}
