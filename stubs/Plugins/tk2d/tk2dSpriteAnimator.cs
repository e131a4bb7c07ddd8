// Stand-in for 2D Toolkit's tk2dSpriteAnimator: plays nothing (no art).
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
    public void Play(string name)
    {
    }
}
