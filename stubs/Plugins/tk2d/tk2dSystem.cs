// Stand-in for 2D Toolkit's tk2dSystem: LoadResourceByName gives a sprite collection of that name.
using UnityEngine;

public static class tk2dSystem
{
    public static T LoadResourceByName<T>(string resourceName) where T : Component
    {
        GameObject go = new GameObject(resourceName);
        go.SetActive(false);
        T resource = go.AddComponent<T>();
        tk2dSpriteCollectionData data = resource as tk2dSpriteCollectionData;
        if (data != null)
            data.assetName = data.spriteCollectionName = resourceName;
        return resource;
    }
}
