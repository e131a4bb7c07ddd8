// Stand-in for the Unity scene Trip (the race): the main camera (tagged MainCamera) with CarFollow; Entrance with its preloader and the
// preloader's Text; LevelGenerator with the camera, the level read from the game's level data (Levels/Trip.xml)
// and the EnemyHolder (a static, a flying and a moving enemy, each with its EnemyGun, and the main boss with its
// four steps and its shield, all inactive until the generator places them); RaceLogic (off until the race
// starts, as in the scene) with its GUILogic; QuitGame (Escape). The level starts a little under the car so that the car drops onto it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using GameNode;
using UnityEngine;
using UnityEngine.UI;

namespace MadDay.Host
{
    /// <summary>The form of Levels/Trip.xml: LevelGenerator's level data as the scene holds it.</summary>
    public class TripLevel
    {
        public LevelNode levelNode;
        public LevelNode endlessLevelNode;
        public List<PatternNode> allPatterns;
    }

    static class TripScene
    {
        [Scene("Trip")]
        static void Build()
        {
            GameObject cam = new GameObject("Main Camera");
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(30, 10, -10);
            Camera camera = cam.AddComponent<Camera>();
            camera.orthographicSize = 40;
            cam.AddComponent<CarFollow>();

            GameObject canvas = new GameObject("TripCanvas", typeof(Canvas));
            GameObject preloader = Wiring.Child(canvas.transform, "Preloader");
            preloader.AddComponent<Image>();
            Wiring.Child(preloader.transform, "Text").AddComponent<Text>();

            LevelGenerator generator = new GameObject("LevelGenerator").AddComponent<LevelGenerator>();
            generator.followCamera = camera;
            generator.startDX = new Vector2(-80, -2);
            TripLevel level = Read();
            generator.levelNode = level.levelNode;
            generator.endlessLevelNode = level.endlessLevelNode;
            generator.allPatterns = level.allPatterns;
            generator.enemyHolder = Wiring.Child(generator.transform, "EnemyHolder").AddComponent<EnemyHolder>();
            Enemies(generator.enemyHolder);

            Entrance entrance = new GameObject("Entrance").AddComponent<Entrance>();
            entrance.preloader = preloader;
            entrance.generator = generator;

            GameObject logic = new GameObject("RaceLogic");
            RaceLogic race = logic.AddComponent<RaceLogic>();
            race.guiLogic = logic.AddComponent<GUILogic>();
            race.enabled = false;
            Wiring.Object<QuitGame>("QuitGame");
        }

        static TripLevel Read()
        {
            using (StreamReader reader = new StreamReader(Path.Combine(AppContext.BaseDirectory, "Levels", "Trip.xml")))
                return (TripLevel)new XmlSerializer(typeof(TripLevel)).Deserialize(reader);
        }

        static void Enemies(EnemyHolder holder)
        {
            GameObject bullet = Resources.Load("Bullet_Laser") as GameObject;
            holder.allEnemies.Add(Enemy<EnemyController>(holder.transform, "Dcr_Enemy_01", EnemyController.enemyType.staticEnemy, 0, 1, bullet));
            holder.allEnemies.Add(Enemy<EnemyController>(holder.transform, "Dcr_Enemy_02", EnemyController.enemyType.flyEnemy, -2, 0, bullet));
            holder.allEnemies.Add(Enemy<EnemyController>(holder.transform, "Dcr_Enemy_03", EnemyController.enemyType.moveEnemy, -4, 1, bullet));

            // the boss's body takes rockets only at the last step; the steps stand in front of it
            BossController boss = Enemy<BossController>(holder.transform, "Dcr_MainBoss", EnemyController.enemyType.bossEnemy, 0, 0, null);
            boss.GetComponent<Rigidbody2D>().isKinematic = true;
            BoxCollider2D body = boss.GetComponent<BoxCollider2D>();
            body.size = new Vector2(4, 4);
            body.offset = new Vector2(2, 0);
            boss.maxHealth = 300;
            boss.Price = 100;
            boss.BossLevel = 4;
            boss.Anim = boss.gameObject.AddComponent<Animation>();
            boss.Shield = Wiring.Child(boss.transform, "Shield");
            boss.Shield.SetActive(false);
            for (int i = 0; i < 4; i++)
            {
                GameObject step = Wiring.Child(boss.transform, "Step_" + i);
                step.layer = boss.gameObject.layer;
                step.transform.localPosition = new Vector3(-2, -2);
                step.AddComponent<SpriteRenderer>();
                if (i < 3)
                    step.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
                EnemyController c = step.AddComponent<EnemyController>();
                c.maxHealth = 100 + 50 * i;
                c.Price = 25;
                c.Damage = 30;
                Gun(step.transform, bullet);
                boss.Steps.Add(c);
                step.SetActive(false);
            }
            holder.allEnemies.Add(boss);
        }

        static T Enemy<T>(Transform holder, string name, EnemyController.enemyType type, float speed, float gravity, GameObject bullet) where T : EnemyController
        {
            GameObject go = new GameObject(name, typeof(SpriteRenderer));
            go.layer = LayerMask.NameToLayer("Enemy");
            go.transform.SetParent(holder, false);
            go.AddComponent<Rigidbody2D>().gravityScale = gravity;
            go.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
            T enemy = go.AddComponent<T>();
            enemy.Type = type;
            enemy.maxHealth = 100;
            enemy.Speed = speed;
            enemy.Price = 10;
            enemy.Damage = 30;
            enemy.DestroySound = Audio.Action.OnRocketExplosion;
            if (bullet != null)
                Gun(go.transform, bullet);
            go.SetActive(false);
            return enemy;
        }

        static void Gun(Transform owner, GameObject bullet)
        {
            GameObject go = Wiring.Child(owner, "EnemyGun");
            go.transform.localPosition = new Vector3(0, 0.5f);
            EnemyGun gun = go.AddComponent<EnemyGun>();
            gun.bullet = bullet;
            gun.shootPoint = Wiring.Child(go.transform, "shootPoint").transform;
            gun.shootPoint.localPosition = new Vector3(1, 0);
            gun.Frequency = 1;
            gun.Damage = 15;
            gun.Ammo = 3;
            gun.ReloadTime = 2;
            gun.Radius = 45;
            gun.FlyTime = 3;
            gun.BulletSpeed = 30;
            gun.ExplosionRadius = 1;
            gun.ShootSound = Audio.Action.OnShootEnemyGun1;
        }
    }
}
