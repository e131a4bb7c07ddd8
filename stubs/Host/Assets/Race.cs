// Stand-in for the race prefabs that the level generators and pools load by name: Ground (EasyHill2D node with its edge collider
// and top layer), Object_Decor, Object_Collectible, Object_Dynamic, Object_Trigger (each with the four disabled
// colliders the generators pick from), the Dcr_Bonus_* pick-ups, the berserk effect, Bar, WheelsSmoke and the
// projectiles named by the car, player and enemy settings (rockets and bullets move themselves; no body).
using UnityEngine;

namespace MadDay.Host
{
    static class RaceAssets
    {
        [Asset("Ground")]
        static Object Ground(string name)
        {
            GameObject go = new GameObject(name, typeof(MeshFilter), typeof(MeshRenderer), typeof(EdgeCollider2D));
            go.layer = LayerMask.NameToLayer("Ground");
            go.AddComponent<EasyHill2DNode>();
            GameObject top = Wiring.Child(go.transform, "Top");
            top.AddComponent<MeshFilter>();
            top.AddComponent<MeshRenderer>();
            top.AddComponent<EasyHill2DNode>();
            return go;
        }

        [Asset("Object_Decor")]
        static Object Decor(string name)
        {
            return new GameObject(name, typeof(MeshRenderer), typeof(tk2dSprite));
        }

        [Asset("Object_Collectible")]
        static Object Collectible(string name)
        {
            GameObject go = new GameObject(name, typeof(MeshRenderer), typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
            go.layer = LayerMask.NameToLayer("Collectible");
            Colliders(go, true);
            go.AddComponent<CollectibleItem>();
            return go;
        }

        [Asset("Object_Dynamic")]
        static Object Dynamic(string name)
        {
            GameObject go = new GameObject(name, typeof(Rigidbody2D));
            Colliders(go, false);
            go.AddComponent<ObjectActor>();
            return go;
        }

        [Asset("Object_Trigger")]
        static Object Trigger(string name)
        {
            GameObject go = new GameObject(name);
            Colliders(go, true);
            go.AddComponent<GameTrigger>();
            return go;
        }

        static void Colliders(GameObject go, bool trigger)
        {
            foreach (Collider2D c in new Collider2D[] { go.AddComponent<CircleCollider2D>(), go.AddComponent<BoxCollider2D>(),
                go.AddComponent<EdgeCollider2D>(), go.AddComponent<PolygonCollider2D>() })
            {
                c.isTrigger = trigger;
                c.enabled = false;
            }
        }

        // the candy stands where the level puts it; the boosters drop from where they appear onto the ground
        [Asset("Dcr_Bonus_Candy", "Dcr_Bonus_Refresh", "Dcr_Bonus_Berzerk", "Dcr_Bonus_TripleRocket", "Dcr_Bonus_Fluffy")]
        static Object Bonus(string name)
        {
            GameObject go = new GameObject(name, typeof(SpriteRenderer));
            go.layer = LayerMask.NameToLayer("Collectible");
            CircleCollider2D pick = go.AddComponent<CircleCollider2D>();
            pick.isTrigger = true;
            pick.radius = 1f;
            CollectibleItem item = go.AddComponent<CollectibleItem>();
            item.objectType = name.EndsWith("Candy") ? CollectibleItem.Type.Candy : name.EndsWith("Refresh") ? CollectibleItem.Type.RefreshHealth
                : name.EndsWith("Berzerk") ? CollectibleItem.Type.Berserker : name.EndsWith("TripleRocket") ? CollectibleItem.Type.TripleRocket
                : CollectibleItem.Type.Flaffy;
            if (item.objectType != CollectibleItem.Type.Candy)
            {
                go.AddComponent<Rigidbody2D>();
                GameObject foot = Wiring.Child(go.transform, "Foot");
                foot.layer = go.layer;
                foot.AddComponent<CircleCollider2D>().radius = 0.5f;
            }
            return go;
        }

        [Asset("Dcr_Effect_Berzerk")]
        static Object Berzerk(string name)
        {
            GameObject go = new GameObject(name);
            CircleCollider2D area = go.AddComponent<CircleCollider2D>();
            area.isTrigger = true;
            area.radius = 3f;
            BerserkerEffect effect = go.AddComponent<BerserkerEffect>();
            effect.EffectSprites.Add(Wiring.Child(go.transform, "Glow").AddComponent<SpriteRenderer>());
            return go;
        }

        [Asset("Bar")]
        static Object Bar(string name)
        {
            GameObject go = new GameObject(name);
            Wiring.Add<Bar>(go);
            return go;
        }

        [Asset("WheelsSmoke")]
        static Object WheelsSmoke(string name)
        {
            return new GameObject(name, typeof(ParticleSystem), typeof(MeshRenderer));
        }

        [Asset("Rocket_Car", "Bullet_Bob")]
        static Object Rocket(string name)
        {
            GameObject go = new GameObject(name, typeof(SpriteRenderer));
            Wiring.Add<RocketScript>(go);
            return go;
        }

        [Asset("Bullet_Laser")]
        static Object Laser(string name)
        {
            GameObject go = new GameObject(name, typeof(SpriteRenderer));
            go.AddComponent<LaserBullet>();
            return go;
        }
    }
}
