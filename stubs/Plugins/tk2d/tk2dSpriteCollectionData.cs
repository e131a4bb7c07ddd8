// Stand-in for 2D Toolkit's sprite collection: only its names.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
    public string assetName = string.Empty;
    public string spriteCollectionName = string.Empty;
}
