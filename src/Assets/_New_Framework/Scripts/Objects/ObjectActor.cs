using System.Collections.Generic;
using UnityEngine;

// a dynamic level object: hurts what runs into it, takes rocket damage unless immortal,
// and when destroyed shows its particle, plays its sound, throws its scraps and pushes what is near
public class ObjectActor : MonoBehaviour
{
    public float Health;
    public bool immortal;
    public int Damage;
    public Audio.Action onDestroySound;
    public Pool.Particles _Particles;
    public float ExplosionForce;
    public float ExplosionRadius;
    public List<string> scraps = new List<string>();

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (Damage != 0 && (coll.gameObject.CompareTag("CarMain") || coll.gameObject.CompareTag("Player")))
            coll.gameObject.SendMessageUpwards("Wound", (float)-Damage, SendMessageOptions.DontRequireReceiver);
    }

    public void AddDamage(DamageInfo info)
    {
        if (immortal || !gameObject.activeSelf)
            return;

        Health -= info.dmg;
        if (Health <= 0)
            Explode();
    }

    void Explode()
    {
        Pool.Animate(_Particles, transform.position);
        Audio.PlayAction(onDestroySound);
        PoolScrapsDynamic.SpawnScrapsWithForce(transform.position, scraps.ToArray());

        gameObject.SetActive(false);

        foreach (Collider2D hit in Physics2D.OverlapCircleAll(transform.position, ExplosionRadius))
        {
            if (hit.attachedRigidbody != null)
                hit.attachedRigidbody.AddForce((hit.transform.position - transform.position).normalized * ExplosionForce * hit.attachedRigidbody.mass, ForceMode2D.Impulse);
        }
    }
}
