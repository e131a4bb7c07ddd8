using UnityEngine;

// a pooled scene object that a generator activates for a level node
public interface IANode
{
    GameObject gameObject { get; set; }
}
