using System.Collections.Generic;
using UnityEngine;

// hands out pooled projectiles (rockets, bullets, mines) with the settings of their owner's key
public class RocketsPool : MonoBehaviour
{
    class Settings
    {
        public float FlyTime;
        public float AngularSpeed;
        public float Speed;
        public float Damage;
        public float Force;
        public float Radius;
        public string PrefabName;

        public Settings Clone() { return (Settings)MemberwiseClone(); }
    }

    static RocketsPool p_instance = null;

    public static RocketsPool instance
    {
        get
        {
            if (p_instance == null)
            {
                p_instance = FindObjectOfType<RocketsPool>();
                if (p_instance == null)
                    p_instance = new GameObject("RocketsPool").AddComponent<RocketsPool>();
            }
            return p_instance;
        }
    }

    const int StartCount = 3;

    Dictionary<string, Settings> settings = new Dictionary<string, Settings>();
    Dictionary<string, List<IItemBase>> items = new Dictionary<string, List<IItemBase>>();

    void OnDestroy()
    {
        p_instance = null;
    }

    // fills the pool of every key set so far
    public void Init()
    {
        foreach (string key in settings.Keys)
        {
            List<IItemBase> list = Items(key);
            IItemBase item;
            while (list.Count < StartCount && (item = Create(settings[key])) != null)
                list.Add(item);
        }
    }

    public void Init(float flyTime, float angularSpeed, float speed, float dmg, float force, float radius, string prefabName, string key)
    {
        Settings s = new Settings();
        s.FlyTime = flyTime;
        s.AngularSpeed = angularSpeed;
        s.Speed = speed;
        s.Damage = dmg;
        s.Force = force;
        s.Radius = radius;
        s.PrefabName = prefabName;
        settings[key] = s;
    }

    public void UpdateModuleValues(float dmg, string key)
    {
        Settings s = Find(key);
        if (s != null)
            s.Damage = dmg;
    }

    public IItemBase GetRocket(GameObject owner)
    {
        return GetRocket(owner.name);
    }

    public IItemBase GetRocket(string key)
    {
        Settings s = Find(key);
        if (s == null)
            return null;

        List<IItemBase> list = Items(key);
        IItemBase item = list.Find(i => i.transform != null && !i.transform.gameObject.activeSelf);
        if (item == null)
        {
            item = Create(s);
            if (item == null)
                return null;
            list.Add(item);
        }

        item.FlyTime = s.FlyTime;
        item.AngularSpeed = s.AngularSpeed;
        item.Speed = s.Speed;
        item.Damage = s.Damage;
        item.Force = s.Force;
        item.Radius = s.Radius;
        return item;
    }

    // a key of its own ("Player_6") takes the settings of the key it extends ("Player")
    Settings Find(string key)
    {
        Settings s;
        if (settings.TryGetValue(key, out s))
            return s;

        int i = key.LastIndexOf('_');
        if (i <= 0 || !settings.TryGetValue(key.Substring(0, i), out s))
            return null;

        s = s.Clone();
        settings[key] = s;
        return s;
    }

    List<IItemBase> Items(string key)
    {
        List<IItemBase> list;
        if (!items.TryGetValue(key, out list))
        {
            list = new List<IItemBase>();
            items[key] = list;
        }
        return list;
    }

    IItemBase Create(Settings s)
    {
        GameObject prefab = Resources.Load(s.PrefabName) as GameObject;
        if (prefab == null)
            return null;

        GameObject go = Instantiate(prefab);
        go.name = s.PrefabName;
        go.transform.parent = transform;
        go.SetActive(false);
        return go.GetComponent(typeof(IItemBase)) as IItemBase;
    }
}
