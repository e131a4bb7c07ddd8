// Stand-in for Unity engine members that the race's car modules call (the wheels' friction material).
namespace UnityEngine
{
    public sealed partial class PhysicsMaterial2D : Object
    {
        public float friction = 0.4f;
    }

    public abstract partial class Collider2D
    {
        public PhysicsMaterial2D sharedMaterial;
    }
}
