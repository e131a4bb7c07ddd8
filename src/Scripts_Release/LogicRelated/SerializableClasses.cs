/*
 * Plain data classes with public fields that describe levels, packs, player and car stats, energy
 * and shop prices. Nested classes such as Health, Jump, Engine and Bullet repeat their names under
 * different outer classes, so they must be reached through the outer type. Arrays start at a fixed
 * length filled with zeros, and the GameEnergy fields start with their declared defaults.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace SerializableClasses
{
    /// <summary>
    /// Describes one level in a pack: its base level, difficulty, mission type, target and reward,
    /// and an optional enemies string with a delta.
    /// </summary>
    public class LevelData
    {
        public int baseLevel;
        public int difficulty;
        public Mission mission;
        public float target;
        public float reward;
        public string enemies;
        public float enemies_delta;

       
        /// <summary>
        /// Members take the numbers 0 to 6 in order. Adding new members at the end keeps the
        /// existing numbers.
        /// </summary>
        public enum Mission
        {
            Coins, 
            Kills, 
            Flips, 
            Time, 
            KillBoss, 
            Demolisher, 
            Place,
        }
        
        /// <summary>
        /// Declaring the other constructor removes the implicit parameterless one. This one keeps
        /// the type constructible without arguments, as XmlSerializer requires.
        /// </summary>
        public LevelData() { }
        
        /// <summary>
        /// enemies defaults to null and enemies_delta to 0 when omitted.
        /// </summary>
        public LevelData(int _baseLevel, int _difficulty, Mission _mission, float _tagret, float _reward, string _enemies = null, float _enemies_delta = 0)
        {
            baseLevel = _baseLevel;
            difficulty = _difficulty;
            mission = _mission;
            target = _tagret;
            reward = _reward;
            enemies = _enemies;
            enemies_delta = _enemies_delta;
        }
    }

    public class PackData
    {
        public List<LevelData> levels = new List<LevelData>();
    }

    /// <summary>
    /// Holds packs, which in turn hold levels in list order.
    /// </summary>
    public class GameData
    {
        public List<PackData> packs = new List<PackData>();
    }

    public class PlayerValues
    {
        /// <summary>
        /// Groups the player's starting health, jump, engine and bullet values, each created empty
        /// so its fields start at zero.
        /// </summary>
        public class PlayerStartData
        {
            public Health _health = new Health();
            public Jump _jump = new Jump();
            public Engine _engine = new Engine();
            public Bullets _bullets = new Bullets();
        }

        public class Health
        {
            public float BaseValue;
        }

        public class Engine
        {
            public float MaxSpeed;
        }

        public class Jump
        {
            public float Power;
        }

        public class Bullets
        {
            public float Distance;
            public float MaxValue;
            public float Value;
            public float StartPower;
            public float PauseTime;
            public float RestoreTime;
            /// <summary>
            /// Stays null until it is assigned, unlike the other groups, which are created on
            /// declaration.
            /// </summary>
            public Bullet _Bullet;
        }

        public class Bullet
        {
            public float FlyTime;
            public float AngularSpeed;
            public float Speed;

            public string Name;
            public float magazineCapacity;
            public float number;
            public float dmg;
            public float force;
            public float radius;
        }
    }

    public class PlayerData
    {
        public float Hat;
        public float Jacket;
        public float Strap;
        public float Pants;
        public float Footwear;
        /// <summary>
        /// Holds five Bullet entries that all start as null references, not objects.
        /// </summary>
        public Bullet[] Bullets = new Bullet[5];

        public class Bullet
        {
            public float magazineCapacity;
            public float number;
            public float dmg;
            public float delay;
        }
    }

    public class CarsValues
    {
        /// <summary>
        /// Holds one instance of each car stat group, so none of them is null on a new StartData.
        /// </summary>
        public class StartData
        {
            public Health _health = new Health();
            public Turbo _turbo = new Turbo();
            public Jump _jump = new Jump();
            public Engine _engine = new Engine();
            public Suspansion _suspansion = new Suspansion();
            public Rockets _rockets = new Rockets();
            public Boosters _boosters = new Boosters();
        }

        public class Health
        {
            public float BaseValue;
            public float RamCoefficient;
        }

        public class Turbo
        {
            public float Power;
            public float Angle;
            public float MaxValue;
            public float Value;
            public float UsageValue;
            public float RestoreTime;
        }

        public class Jump
        {
            public float Power;
            public float Angle;
        }

        public class Engine
        {
            public float MaxSpeed;
            public float Torque;
        }

        public class Suspansion
        {
            public float BodyMass;
            public float WheelMass;
            public float SpringMass;
            public float Distance;
            public float Frequency;
            public float Damping;
            public float WheelsFriction;
            public float RotationAcceleration;
        }

        public class Rockets
        {
            public float Distance;
            public float MaxValue;
            public float Value;
            public float StartPower;
            public float PauseTime;
            /// <summary>
            /// Stays null until it is assigned.
            /// </summary>
            public Rocket _Rocket;
        }

        public class Rocket
        {
            public float FlyTime;
            public float AngularSpeed;
            public float Speed;
            public string Name;
            public float number;
            public float dmg;
            public float force;
            public float radius;
        }

        public class Boosters
        {
            public float RestoreHealthValue;
            public float BerserkerTimeValue;
        }

    }

    public class CarData
    {
        /// <summary>
        /// Each array starts as five zeros.
        /// </summary>
        public float[] Health = new float[5];
        public float[] Launcher = new float[5];
        public float[] Reloader = new float[5];
        public float[] Ram = new float[5];
    }

    public class GameEnergy
    {
        /// <summary>
        /// maximum 50, 5 for eachStart and 3 for restoreTime hold only until other values are
        /// assigned.
        /// </summary>
        public int maximum = 50;
        public int eachStart = 5;
        public int restoreTime = 3;

        public int[] values = new int[5];
        public int[] prices = new int[5];
    }

    public class ShopData
    {
        public int CarPrice;
        /// <summary>
        /// Armor, Engine and Nitro hold six prices, Colors eight, and the rest four, all zero at
        /// first.
        /// </summary>
        public int[] Armor = new int[6];
        public int[] Engine = new int[6];
        public int[] Nitro = new int[6];
        public int[] Wheels = new int[4];
        public int[] Absorbers = new int[4];
        public int[] Weapons = new int[4];
        public int[] Colors = new int[8];
        public int[] Decals = new int[4];
        public int[] Ram1 = new int[4];
        public int[] Ram2 = new int[4];
    }
}
