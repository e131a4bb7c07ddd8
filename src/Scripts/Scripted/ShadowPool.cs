using System.Collections.Generic;
using UnityEngine;

// the shadow sprites that Shadow components lay on the ground
public class ShadowPool : MonoBehaviour
{
    static ShadowPool instance = null;

    Stack<GameObject> free = new Stack<GameObject>();

    public static void Init(int count)
    {
        if (instance == null)
            instance = new GameObject("ShadowPool").AddComponent<ShadowPool>();

        for (int i = instance.free.Count; i < count; i++)
        {
            GameObject go = new GameObject("Shadow");
            go.transform.parent = instance.transform;
            go.AddComponent<SpriteRenderer>();
            go.SetActive(false);
            instance.free.Push(go);
        }
    }

    public static GameObject Take()
    {
        if (instance == null || instance.free.Count == 0)
            return null;
        return instance.free.Pop();
    }

    public static void Put(GameObject shadow)
    {
        if (instance == null)
            return;
        shadow.SetActive(false);
        instance.free.Push(shadow);
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }
}
