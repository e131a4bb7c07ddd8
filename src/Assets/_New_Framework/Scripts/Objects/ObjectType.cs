/*
 * Tags an object with a category and, for cars and enemies, spawns scraps named in scrapList at
 * its position when it dies. OnEnable subscribes to the death event of a CarController, or of an
 * EnemyController, or failing that a BossController. OnDisable removes the same handler, so
 * subscriptions follow the object's enabled state.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectType : MonoBehaviour
{
    [HideInInspector]
    public List<string> scrapList = new List<string>();

    public enum Type
    {
        Default,
        Sprite,
        Object,
        Collectible,
        Enemy,
        Trigger,
        Car,
        OtherPrefab
    }

    public Type objectType;

    void OnEnable()
    {
        if (objectType == Type.Car)
        {
            CarController cc = gameObject.GetComponent<CarController>();
            if (cc != null)
            {
                cc.OnDie += cc_OnDie;
            }
        }
        else if (objectType == Type.Enemy)
        {
            EnemyController ec = gameObject.GetComponent<EnemyController>();
            if (ec != null)
            {
                ec.OnDeath += ec_OnDeath;
            }
            else
            {
                BossController boss = gameObject.GetComponent<BossController>();
                if (boss != null)
                {
                    boss.OnDeath += ec_OnDeath;
                }
            }
        }
    }

    void OnDisable()
    {
        if (objectType == Type.Car)
        {
            CarController cc = gameObject.GetComponent<CarController>();
            if (cc != null)
            {
                cc.OnDie -= cc_OnDie;
            }
        }
        else if (objectType == Type.Enemy)
        {
            EnemyController ec = gameObject.GetComponent<EnemyController>();
            if (ec != null)
            {
                ec.OnDeath -= ec_OnDeath;
            }
            else
            {
                BossController boss = gameObject.GetComponent<BossController>();
                if (boss != null)
                {
                    boss.OnDeath -= ec_OnDeath;
                }
            }
        }
    }

    /// <summary>
    /// A car's death also plays the red explosion animation at its position, while enemies only
    /// drop scraps.
    /// </summary>
    private void cc_OnDie()
    {
        PoolScrapsDynamic.SpawnScrapsWithForce(transform.position, scrapList.ToArray());
        Pool.Animate(Pool.Particles.explosionRed, transform.position, null);
    }

    private void ec_OnDeath()
    {
        PoolScrapsDynamic.SpawnScrapsWithForce(transform.position, scrapList.ToArray());
    }
}
