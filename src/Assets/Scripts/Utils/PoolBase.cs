using System;
using System.Collections.Generic;
using UnityEngine;

// keeps inactive copies of prefabs by name and activates a free one where it is asked for
public class PoolBase : MonoBehaviour
{
    [Serializable]
    public class PoolItem
    {
        public string name;
        public List<GameObject> objects = new List<GameObject>();
    }

    [SerializeField]
    List<PoolItem> serializedList = new List<PoolItem>();

    Dictionary<string, List<GameObject>> pool = new Dictionary<string, List<GameObject>>();
    Dictionary<string, int> next = new Dictionary<string, int>();
    Transform root;

    public void CreatePool(GameObject go)
    {
        root = go.transform;
    }

    Transform Root
    {
        get { return root != null ? root : transform; }
    }

    public void Add(string name, int count)
    {
        List<GameObject> list;
        if (!pool.TryGetValue(name, out list))
        {
            list = new List<GameObject>();
            pool.Add(name, list);
        }

        UnityEngine.Object prefab = Resources.Load(name);
        for (int i = 0; i < count; i++)
        {
            GameObject go = Instantiate(prefab) as GameObject;
            go.name = name;
            go.transform.parent = Root;
            go.SetActive(false);
            list.Add(go);
        }
    }

    // a free copy, else the one handed out the longest ago
    GameObject Take(string name)
    {
        List<GameObject> list;
        if (name == null || !pool.TryGetValue(name, out list) || list.Count == 0)
            return null;

        GameObject go = list.Find(g => g != null && !g.activeSelf);
        if (go == null)
        {
            int i;
            next.TryGetValue(name, out i);
            go = list[i % list.Count];
            next[name] = i + 1;
            go.SetActive(false);
        }
        return go;
    }

    public GameObject spawnAtPoint(string name, Vector3 position)
    {
        GameObject go = Take(name);
        if (go == null)
            return null;

        go.transform.position = position;
        go.SetActive(true);
        return go;
    }

    public GameObject spawnAtPoint(string name, Transform point)
    {
        GameObject go = Take(name);
        if (go == null)
            return null;

        go.transform.position = point.position;
        go.transform.rotation = point.rotation;
        go.SetActive(true);
        return go;
    }

    public void ReadFromSerializedList()
    {
        pool.Clear();
        foreach (PoolItem item in serializedList)
            pool[item.name] = new List<GameObject>(item.objects);
    }

    public void CopyToSerializedList()
    {
        serializedList.Clear();
        foreach (KeyValuePair<string, List<GameObject>> pair in pool)
        {
            PoolItem item = new PoolItem();
            item.name = pair.Key;
            item.objects.AddRange(pair.Value);
            serializedList.Add(item);
        }
    }
}
