using System.Collections.Generic;
using UnityEngine;

public class Car2DSuspensionModuleBase : Car2DModuleBase
{
    public float BodyMass;
    public float WheelMass;
    public float SpringMass;
    public float Distance;
    public float Frequency;
    public float Damping;
    public float WheelsFriction;
    public float RotationAcceleration;

    private Rigidbody2D body;

    // the masses go to the body and the wheels, the friction to the wheels' colliders
    public void Init(Rigidbody2D body, List<Rigidbody2D> wheels)
    {
        this.body = body;
        body.mass = BodyMass;
        for (int i = 0; i < wheels.Count; i++)
        {
            if (wheels[i] == body)
                continue;

            wheels[i].mass = WheelMass;
        }

        PhysicsMaterial2D material = new PhysicsMaterial2D();
        material.friction = WheelsFriction;
        foreach (CircleCollider2D wheel in GetComponentsInChildren<CircleCollider2D>())
        {
            if (!wheel.isTrigger)
                wheel.sharedMaterial = material;
        }
    }

    // turns the body by RotationAcceleration degrees per second squared in the direction
    public void Rotate(float direction)
    {
        if (!moduleEnabled || body == null)
            return;

        body.angularVelocity += direction * RotationAcceleration * Time.deltaTime;
    }
}
