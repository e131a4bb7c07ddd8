using System.Collections.Generic;
using UnityEngine;

public class Car2DJumpModuleBase : Car2DModuleBase
{
    public float Power;
    public float Angle;
    public ForceMode2D _forceMode = ForceMode2D.Force;

    private List<Rigidbody2D> bodies = new List<Rigidbody2D>();

    public void Init(List<Rigidbody2D> bodies)
    {
        this.bodies = bodies;
    }
}
