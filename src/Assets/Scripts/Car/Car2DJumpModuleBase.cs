using System.Collections.Generic;
using UnityEngine;

public class Car2DJumpModuleBase : Car2DModuleBase
{
    public float Power;
    public float Angle;
    public ForceMode2D _forceMode = ForceMode2D.Force;

    // the car pushes its own bodies when it jumps (CarController.Jump)
    public void Init(List<Rigidbody2D> bodies)
    {
    }
}
