using System.Collections.Generic;
using UnityEngine;

// scraps thrown up from a destroyed car, enemy or object; each falls for a while and goes back to the pool
public class PoolScrapsDynamic : MonoBehaviour
{
    static PoolScrapsDynamic instance = null;

    public float Force = 30f;
    public float LifeTime = 3f;

    List<Rigidbody2D> scraps = new List<Rigidbody2D>();
    List<float> times = new List<float>();

    public static void Init(int count)
    {
        if (instance == null)
            instance = new GameObject("PoolScrapsDynamic").AddComponent<PoolScrapsDynamic>();

        for (int i = instance.scraps.Count; i < count; i++)
        {
            GameObject go = new GameObject("Scrap");
            go.transform.parent = instance.transform;
            go.AddComponent<SpriteRenderer>();
            instance.scraps.Add(go.AddComponent<Rigidbody2D>());
            instance.times.Add(0);
            go.SetActive(false);
        }
    }

    public static void SpawnScrapsWithForce(Vector3 position, params string[] names)
    {
        if (instance == null)
            return;

        foreach (string name in names)
        {
            int i = instance.scraps.FindIndex(s => !s.gameObject.activeSelf);
            if (i < 0)
                return;

            Rigidbody2D scrap = instance.scraps[i];
            scrap.name = name;
            scrap.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(name);
            scrap.transform.position = position;
            scrap.gameObject.SetActive(true);
            scrap.velocity = Vector2.zero;
            scrap.AddForce(new Vector2(Random.Range(-1f, 1f), 1f) * instance.Force * scrap.mass, ForceMode2D.Impulse);
            instance.times[i] = instance.LifeTime;
        }
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    void Update()
    {
        for (int i = 0; i < scraps.Count; i++)
        {
            if (!scraps[i].gameObject.activeSelf)
                continue;

            times[i] -= Time.deltaTime;
            if (times[i] <= 0)
                scraps[i].gameObject.SetActive(false);
        }
    }
}
