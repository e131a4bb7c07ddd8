using UnityEngine;

namespace Lorvizo.Utilities
{
    // a level node read from the level data, placed by its position
    public interface IXNode
    {
        Vector3 Position { get; set; }
    }
}
