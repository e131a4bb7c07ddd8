using UnityEngine;

// a projectile handed out by RocketsPool
public interface IItemBase
{
    Transform transform { get; set; }
    float FlyTime { get; set; }
    float AngularSpeed { get; set; }
    float BodySpeed { get; set; }
    float Speed { get; set; }
    float Damage { get; set; }
    float Force { get; set; }
    float Radius { get; set; }

    void Go(Transform dir);
}
