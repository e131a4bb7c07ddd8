// Stand-in for 2D Toolkit's tk2dSpriteAnimator: remembers the clip it plays.
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
    public string currentClip;

    public void Play(string name)
    {
        currentClip = name;
    }
}
