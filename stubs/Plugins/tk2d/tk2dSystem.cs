// Stand-in for 2D Toolkit's tk2dSystem: LoadResourceByName gives the sprite collection of that name from Resources.
using UnityEngine;

public static class tk2dSystem
{
    public static T LoadResourceByName<T>(string resourceName) where T : Component
    {
        GameObject go = Resources.Load(resourceName) as GameObject;
        T resource = go.GetComponent<T>();
        if (resource == null)
            resource = go.AddComponent<T>();
        tk2dSpriteCollectionData data = resource as tk2dSpriteCollectionData;
        if (data != null)
            data.assetName = data.spriteCollectionName = resourceName;
        return resource;
    }
}
