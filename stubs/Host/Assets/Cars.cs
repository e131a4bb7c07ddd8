// Stand-in for the Unity prefabs Car_0..Car_4 (the garage and the race load them by name): the car body (Rigidbody2D, BoxCollider2D,
// CarController, Animator; tag CarMain, layer Car) with two wheels (CircleCollider2D + Rigidbody2D, and the race's
// CollisionEvent that tells the car it has landed), a turret
// (TurelScript, Animation) with its ShootPoint, the car's skin layers (one child per level), and the player child
// (PlayerController, Animator, Rigidbody2D, BoxCollider2D; tag and layer Player) with its PlayerGun and ShootPoint
// and the player's skin layers and the Shadow the race shows when he is out of the car.
using UnityEngine;

namespace MadDay.Host
{
    static class CarAssets
    {
        [Asset("Car_0", "Car_1", "Car_2", "Car_3", "Car_4")]
        static Object Build(string name)
        {
            GameObject car = new GameObject(name, typeof(Rigidbody2D), typeof(Animator));
            car.tag = "CarMain";
            car.layer = LayerMask.NameToLayer("Car");
            car.AddComponent<BoxCollider2D>().size = new Vector2(4f, 1.5f);
            Wheel(car.transform, "WheelBack", -1.4f);
            Wheel(car.transform, "WheelFront", 1.4f);

            GameObject turel = new GameObject("Turel", typeof(Animation));
            turel.transform.SetParent(car.transform, false);
            turel.transform.localPosition = new Vector3(0f, 1f);
            Wiring.Add<TurelScript>(turel).ShootPoint.localPosition = new Vector3(1f, 0.3f);

            foreach (string layer in new[] { "HullUpgrades", "WheelsUpgrades", "LauncherUpgrades", "RechargerUpgrades", "RamUpgrades" })
                GarageScene.Skins(car.transform, layer, 0, 5);
            GarageScene.Skins(car.transform, "HullDamage", 0, 2);

            GameObject player = new GameObject("Player", typeof(Animator), typeof(Rigidbody2D));
            player.tag = "Player";
            player.layer = LayerMask.NameToLayer("Player");
            player.transform.SetParent(car.transform, false);
            player.transform.localPosition = new Vector3(-0.5f, 1.2f);
            player.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 1.6f);
            player.AddComponent<Shadow>();
            GameObject gun = new GameObject("PlayerGun", typeof(Animation));
            gun.transform.SetParent(player.transform, false);
            gun.transform.localPosition = new Vector3(0.3f, 0.2f);
            Wiring.Add<PlayerGun>(gun).ShootPoint.localPosition = new Vector3(0.6f, 0f);
            foreach (string layer in new[] { "HatUpgrades", "BodyUpgrades", "BeltUpgrades", "PantsUpgrades", "ShoesUpgrades" })
                GarageScene.Skins(player.transform, layer, 1, 5);
            GarageScene.Skins(player.transform, "GunUpgrades", 0, 6);
            Wiring.Add<PlayerController>(player);

            Wiring.Add<CarController>(car);
            return car;
        }

        static void Wheel(Transform car, string name, float x)
        {
            GameObject wheel = new GameObject(name, typeof(Rigidbody2D));
            wheel.layer = LayerMask.NameToLayer("Car");
            wheel.transform.SetParent(car, false);
            wheel.transform.localPosition = new Vector3(x, -0.9f);
            wheel.AddComponent<CircleCollider2D>().radius = 0.6f;
            wheel.AddComponent<CollisionEvent>();
        }
    }
}
