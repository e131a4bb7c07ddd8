using System.Collections.Generic;
using UnityEngine;

public class Car2DTurboModuleBase : Car2DModuleBase
{
    public float Power;
    public float Angle;
    public Car2DBarrel _barrel = new Car2DBarrel();

    private List<Rigidbody2D> bodies = new List<Rigidbody2D>();

    public Car2DBarrel _Barrel
    {
        get { return _barrel; }
    }

    public void Init(List<Rigidbody2D> bodies)
    {
        this.bodies = bodies;
    }
}
