using System.Collections.Generic;
using UnityEngine;

public class Car2DTurboModuleBase : Car2DModuleBase
{
    public float Power;
    public float Angle;
    public Car2DBarrel _barrel = new Car2DBarrel();

    public Car2DBarrel _Barrel
    {
        get { return _barrel; }
    }

    // nothing in the game fires the turbo: its bodies are not kept
    public void Init(List<Rigidbody2D> bodies)
    {
    }
}
