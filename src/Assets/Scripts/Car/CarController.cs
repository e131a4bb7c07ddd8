/*
 * Drives a player vehicle built on Car2DController. Init loads per-car start values into the
 * health, engine, suspension, turbo, jump and weapon modules, then applies purchased upgrades over
 * them. Each frame, Update levels the body and keeps the car accelerating, while Jump, Fire and
 * the booster methods react to input and pickups. Damage goes through Wound, which first drains a
 * healing buffer and then applies the ram coefficient; the health module reports back through
 * HealthChanged, which raises OnDie and calls Death at zero. Berserk and triple-rocket boosts run
 * as coroutines that change shared flags and module values for a while and then restore them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarController : Car2DController
{
    public delegate void CarDelegate();
    public event CarDelegate OnDie;
    public event CarDelegate OnShoot;

    public delegate void ValueChangedDelegate(float value);
    public event ValueChangedDelegate OnHeathChanged;
    public event ValueChangedDelegate OnWeaponChanged;
    public event ValueChangedDelegate OnRefreshChanged;
    public event ValueChangedDelegate OnBerserkerChanged;
    public event ValueChangedDelegate OnTripleRocketsChange;

    private Bar rechargerBar;

    private float  RamCoefficient;
    private PlayerController _player;

    [HideInInspector]
    public bool EnableControlls = true;
    [HideInInspector]
    public bool CanShoot = true;
    [HideInInspector]
    public bool IsBerserker;
    [HideInInspector]
    public bool IsTripleRokcets;
    [HideInInspector]
    public Transform ShootPoint;


    [HideInInspector]
    public float RestoreHealthVelue = 100;



    private Audio.Action startAction;
    private Audio.Action jumpAction;

    
    [HideInInspector]
    public int BestoreCharge; // количество бустеров востановления hp 
    [HideInInspector]
    public int BerserkerCharge;  // количество бустеров берсерка
    [HideInInspector]
    public float RestoredValue; // значение на которое нужно востановить хп; если 0 , то просто получаем урон

    private List<Rigidbody2D> wheelsrigitbodyes;
    private Rigidbody2D body;
    [HideInInspector]
    public bool isFalling;
    private int jumpNum;
    private IItemBase it;
    private Collider2D[] hitColliders;
    AudioAction snd_onBerzerk;
    private int thisCar;



    /// <summary>
    /// Creates the "Bar" resource on first access and parents it to the car. For car index 3 the
    /// bar sits at a fixed local offset three units up; for every other car it follows ShootPoint
    /// two units above it.
    /// </summary>
    private Bar RechargerBar
    {
        get
        {
            if (rechargerBar == null)
            {
                rechargerBar = Instantiate(Resources.Load("Bar") as GameObject).GetComponent<Bar>();
                rechargerBar._Color = new Color32(29, 82, 131, 255);
                if (thisCar != 3)
                {
                    rechargerBar.MovePoint = ShootPoint;
                    rechargerBar.Distance = new Vector2(0, 2);
                }
                rechargerBar.transform.parent = transform;
                if (thisCar == 3)
                    rechargerBar.transform.localPosition = new Vector2(0, 3);
            }
            return rechargerBar;
        }
    }
    public PlayerController Player
    {
        get {
            if (_player == null)
            {
                _player = gameObject.GetComponentInChildren<PlayerController>();
            }
            return _player;
        }
    }

    /// <summary>
    /// Setting the value also plays the car's start sound when enabling, holds the brake while
    /// disabled, and switches the weapon module on or off with the car.
    /// </summary>
    public override bool Enabled
    {
        get
        {
            return base.Enabled;
        }

        set
        {
            base.Enabled = value;
            if (value) Audio.PlayAction(startAction);
            Break(!Enabled);
            WeaponModule.moduleEnabled = value;
        }
    }

    /// <summary>
    /// On the first call, collects the parent rigidbodies of circle colliders that are not
    /// triggers, have a rigidbody in their parents and are not tagged "Player", and treats them as
    /// wheels; later calls return the cached list.
    /// </summary>
    public List<Rigidbody2D> WheelsRigitbodies()
    {
        if (wheelsrigitbodyes == null)
        {
            CircleCollider2D[] wheels = GetComponentsInChildren<CircleCollider2D>();
            List<Rigidbody2D> wheelsPharVisual = new List<Rigidbody2D>();
            for (int i = 0; i < wheels.Length; i++)
            {
                if (!wheels[i].isTrigger)
                {
                    if (wheels[i].GetComponentInParent<Rigidbody2D>() != null)
                    {
                        if (wheels[i].tag != "Player")
                        {
                            wheelsPharVisual.Add(wheels[i].GetComponentInParent<Rigidbody2D>());
                        }
                    }
                }
                wheelsrigitbodyes = wheelsPharVisual;
            }
        }
        return wheelsrigitbodyes;
    }
    public Rigidbody2D Body
    {
        get
        {
            if (body == null)
            {
                body = GetComponent<Rigidbody2D>();
            }
            return body;
        }
    }

    [HideInInspector]
    public List<Rigidbody2D> _bodyRegitBodyes = new List<Rigidbody2D>(); 

    /// <summary>
    /// Caches every Rigidbody2D in the car's hierarchy, including the root's own. The list is
    /// rebuilt only while it is empty, so jump and turbo forces reach each body part.
    /// </summary>
    public List<Rigidbody2D> BodyRegitBodyes
    {
        get
        {
            if (_bodyRegitBodyes.Count == 0)
            {
                Rigidbody2D[] bodies = GetComponentsInChildren<Rigidbody2D>();
                List<Rigidbody2D> bodyList = new List<Rigidbody2D>();
                for (int i = 0; i < bodies.Length; i++)
                {
                    bodyList.Add(bodies[i]);
                }
                _bodyRegitBodyes = bodyList;
            }
            return _bodyRegitBodyes;
        }
    }
    

    /// <summary>
    /// The value -1 marks the mask as not yet computed, so the getter looks up the "Collectible"
    /// mask only once.
    /// </summary>
    private int _layerCast = -1;

    private int layerCast
    {
        get
        {
            if (_layerCast == -1)
            {
                _layerCast = LayerMask.GetMask("Collectible");

            }
            return _layerCast;
        }
    }

    /// <summary>
    /// Reused buffer for Magnet's non-allocating overlap query, so at most 20 collectibles are
    /// pulled per frame.
    /// </summary>
    Collider2D[] colliders = new Collider2D[20];
    /// <summary>
    /// Internal shot lock, cleared only while berserk runs. It is separate from the public CanShoot
    /// and from the weapon module's own flag, and Fire needs all three open.
    /// </summary>
    private bool canShoot = true;

    /// <summary>
    /// Called from OnDestroy so that no subscriber stays attached to a destroyed car.
    /// </summary>
    private void ClearEventListeners()
    {
        OnTripleRocketsChange = null;
        OnBerserkerChanged = null;
        OnHeathChanged = null;
        OnWeaponChanged = null;
        OnDie = null;
        OnShoot = null;
    }

    private void OnDestroy()
    {
        if (snd_onBerzerk != null)
            snd_onBerzerk.Stop();
        ClearEventListeners();
    }

    /// <summary>
    /// Order matters here. CarSettings fills the module values before the Init calls connect the
    /// modules to the rigidbodies, and UpdateCarSettings runs last so upgrade values overwrite the
    /// base ones. If no ShootPoint is set, the car's own transform is assigned and used.
    /// </summary>
    public void Init(int activeCar)
    {
        thisCar = activeCar;
        CarSettings(activeCar);

        InitSuspension(Body, WheelsRigitbodies());
        InitEngine(WheelsRigitbodies());
        InitHealth(DamageHull, HealthChanged);
        InitJump(BodyRegitBodyes);
        InitTurbo(BodyRegitBodyes);
        InitWeapon(ShootPoint == null ? (ShootPoint = transform) : ShootPoint, WeaponChanged, OnShootCallback);
        InitSkiner();
        UpdateCarSettings(activeCar, Progress.cars[activeCar]);
    }

    public void CarSettings(int activeCar)
    {
       
        
        // Base stats come from a config entry keyed by car index; for example, car 2 reads
        // "CarStartValue_2".
        SerializableClasses.CarsValues.StartData car = Config.Load<SerializableClasses.CarsValues.StartData>("CarStartValue_" + activeCar);

      
        // Only indexes 0 to 4 set sounds; any other index leaves startAction and jumpAction
        // unchanged.
        switch (activeCar)
        {
            case 0:
                startAction = Audio.Action.OnStartRace;
                jumpAction = Audio.Action.OnCarJump;
                break;
            case 1:
                startAction = Audio.Action.OnStartRace;
                jumpAction = Audio.Action.OnCarJump;
                break;
            case 2:
                startAction = Audio.Action.OnBikeStart;
                jumpAction = Audio.Action.OnCarJump;
                break;
            case 3:
                startAction = Audio.Action.OnJetStart;
                jumpAction = Audio.Action.OnJetJump;
                break;
            case 4:
                startAction = Audio.Action.OnStartRace;
                jumpAction = Audio.Action.OnCarJump;
                break;
        }


        // The car starts with full health, equal to the configured base value.
        HealthModule._Barrel.MaxValue = HealthModule._Barrel.Value = car._health.BaseValue;
        RamCoefficient = car._health.RamCoefficient;

        EngineModule.MaxSpeed = car._engine.MaxSpeed;
        EngineModule.Torque = car._engine.Torque;

        SuspensionModule.BodyMass = car._suspansion.BodyMass;

        SuspensionModule.WheelMass = car._suspansion.WheelMass;

        SuspensionModule.SpringMass = car._suspansion.SpringMass;

        SuspensionModule.Distance = car._suspansion.Distance;
        SuspensionModule.Frequency = car._suspansion.Frequency;
        SuspensionModule.Damping = car._suspansion.Damping;
        SuspensionModule.WheelsFriction = car._suspansion.WheelsFriction;
        SuspensionModule.RotationAcceleration = car._suspansion.RotationAcceleration;

        
        TurboModule.Power = car._turbo.Power;
        TurboModule.Angle = car._turbo.Angle;
        TurboModule._Barrel.MaxValue = car._turbo.MaxValue;
        TurboModule._Barrel.Value = car._turbo.Value;
        TurboModule._Barrel.UsageValue = car._turbo.UsageValue;
        TurboModule._Barrel.RestoreTime = car._turbo.RestoreTime;

        JumpModule._forceMode = ForceMode2D.Impulse;
        JumpModule.Power = car._jump.Power;
        JumpModule.Angle = car._jump.Angle;

        WeaponModule._Barrel.Restore = true;
        WeaponModule.Distance = car._rockets.Distance;
        WeaponModule._Barrel.MaxValue = car._rockets.MaxValue;
        WeaponModule._Barrel.Value = car._rockets.Value;
        WeaponModule.StartPower = car._rockets.StartPower;
        WeaponModule.PauseTime = car._rockets.PauseTime;
        WeaponModule._Barrel.RestoreTime = car._rockets.PauseTime;

        // The rocket pool is configured per car under gameObject.name. UpdateModuleValues then
        // sets the base damage, which a launcher upgrade may later replace.
        RocketsPool.instance.Init(
            car._rockets._Rocket.FlyTime,
           car._rockets._Rocket.AngularSpeed,
           car._rockets._Rocket.Speed,
            car._rockets._Rocket.dmg,
            car._rockets._Rocket.force,
            car._rockets._Rocket.radius,
           car._rockets._Rocket.Name,
            gameObject.name);

        RocketsPool.instance.UpdateModuleValues(car._rockets._Rocket.dmg, gameObject.name);

        RestoreHealthVelue = car._boosters.RestoreHealthValue;
        berserkerTimeValue = car._boosters.BerserkerTimeValue;
    }

    /// <summary>
    /// Upgrade levels count from 1, and 0 means the upgrade was not bought, so level n reads entry
    /// n-1 of the matching config array. For example, armorActLev 2 applies car.Health[1] and
    /// switches the hull and wheel skins to stage 2.
    /// </summary>
    public void UpdateCarSettings(int activeCar, Progress.CarUpgrades _Car)
    {
        SerializableClasses.CarData car = Config.Load<SerializableClasses.CarData>("CarSettings_" + activeCar);
        

        if (_Car.armorActLev != 0)
        {
            HealthModule.UpdateModuleValue(car.Health[_Car.armorActLev - 1]);
            ChangeSkin(_Car.armorActLev, "HullUpgrades");
            ChangeSkin(_Car.armorActLev, "WheelsUpgrades");
        }

        if (_Car.rechargerActLev != 0)
        {
            // The reload upgrade sets both the pause between shots and the barrel's restore time
            // to the same value.
            WeaponModule.PauseTime = car.Reloader[_Car.rechargerActLev - 1];
            WeaponModule._Barrel.RestoreTime = car.Reloader[_Car.rechargerActLev - 1];
            ChangeSkin(_Car.rechargerActLev, "RechargerUpgrades");
        }

        if (_Car.ramActLev != 0)
        {
            RamCoefficient = car.Ram[_Car.ramActLev - 1];
            ChangeSkin(_Car.ramActLev, "RamUpgrades");
        }

        if (_Car.launcherActLev != 0)
        {
            RocketsPool.instance.UpdateModuleValues(car.Launcher[_Car.launcherActLev - 1],gameObject.name);
            ChangeSkin(_Car.launcherActLev, "LauncherUpgrades");
        }
    }

    /// <summary>
    /// Reactivates the object, refills health to its maximum and resets the hull damage skin to
    /// stage 0; it does not change Enabled.
    /// </summary>
    public void Revive()
    {
        gameObject.SetActive(true);
        HealthModule._Barrel.Value = HealthModule._Barrel.MaxValue;
        SkinerModule.ChangeProgres(0, "HullDamage");       
    }

    /// <summary>
    /// Ignored while the health module is disabled. A positive RestoredValue works as a buffer in
    /// front of health: the value is added to it, and only an overflow below zero continues on. For
    /// example, a buffer of 100 and a value of -150 give -50, so the buffer empties and -50 is
    /// passed on. A positive result returns early, because the buffer is still healing. The refresh
    /// event reports the buffer as a fraction of 600.
    /// </summary>
    public void Wound(float value)
    { 
        if (!HealthModule.moduleEnabled)
            return;

       
        if (RestoredValue > 0)
        {
            RestoredValue += value;

            if (OnRefreshChanged != null)
                OnRefreshChanged(Mathf.Max(RestoredValue, 0) / 600f);

            if (RestoredValue < 0)
            {
                value = RestoredValue;
                RestoredValue = 0;
            }
            else
            {
                return;  // Если положительное значение, то видно, что хп просто востанавливается 
            }
        }

       
      
        // Removes RamCoefficient percent of the value: value × (1 − RamCoefficient/100). With a
        // coefficient of 20, -50 becomes -40.
        ChangeHealth(value-((value/100)*RamCoefficient));

    }

    /// <summary>
    /// While the health module is disabled, as during berserk, the enemy is killed and the car
    /// survives. Otherwise the player handles the collision and the car dies.
    /// </summary>
    public void BossCollision(EnemyController c)
    {
        if (!HealthModule.moduleEnabled)
        {
            c.Death();
            return;
        }

        
        Player.BossCollision(c);
        
        

        if (OnDie != null)
            OnDie();

        Death();
    }

    /// <summary>
    /// Ignored while the car is inactive; otherwise maps the value it receives to a hull damage
    /// skin stage.
    /// </summary>
    public void DamageHull(float damage)
    {
        if (!gameObject.activeSelf)
            return;
        int state = GetDegreeDamage(damage);
        SkinerModule.ChangeProgres(state, "HullDamage");
    }

    /// <summary>
    /// Below 30 gives stage 2, below 60 gives stage 1, and anything else gives stage 0; for
    /// example, 45 gives 1.
    /// </summary>
    private int GetDegreeDamage(float p)
    {
        if (p < 30) return 2;
        if (p < 60) return 1;

        return 0;
    }

    /// <summary>
    /// Deactivating the object stops its coroutines, so the triple-rocket state is reset here by
    /// hand and listeners get 0 for both boost timers.
    /// </summary>
    public void Death()
    {
        Enabled = false;
        gameObject.SetActive(false);
        Audio.PlayAction(Audio.Action.OnDestroyCar);
        if (OnTripleRocketsChange != null)
            OnTripleRocketsChange(0);
        if (OnBerserkerChanged != null)
            OnBerserkerChanged(0);
        rocketsNumber = 1;
        tripleRocketsTime = 0;
        IsTripleRokcets = false;
    }    

    /// <summary>
    /// Reports health as a ratio, so 25 of 100 gives 0.25; at zero or below the car raises OnDie
    /// and dies.
    /// </summary>
    public void HealthChanged()
    {
        float healthVelue = HealthModule._Barrel.Value / HealthModule._Barrel.MaxValue;

        if (OnHeathChanged != null)
            OnHeathChanged(healthVelue);


        if (healthVelue <= 0)
        {

            if (OnDie != null)
                OnDie();

            Death();
        }
    }

    private void OnShootCallback()
    {
        if (OnShoot != null)
            OnShoot();
    }

    /// <summary>
    /// The recharger bar shows the barrel's fill ratio and is only touched while enabled, because
    /// reading RechargerBar creates the bar on first access. Listeners get the raw barrel value,
    /// not the ratio.
    /// </summary>
    private void WeaponChanged()
    {
        if (Enabled)
            RechargerBar.Value = WeaponModule._Barrel.Value / WeaponModule._Barrel.MaxValue;

        if (OnWeaponChanged != null)
            OnWeaponChanged(WeaponModule._Barrel.Value);
    }
  
    /// <summary>
    /// Called by child CollisionEvent components on contact. It ends a jump by unlocking rotation,
    /// clearing isFalling and resetting the jump counter, so both jumps are available again.
    /// </summary>
    public void OnCollisionStay2DChild()
    {

        if (isFalling)
        {
            Body.fixedAngle = false;
            isFalling = false;
            jumpNum = 0;

            Audio.PlayAction(Audio.Action.OnCarLanding);

        }


    }

    public void Update()
    {
        
        // rotation.z is the quaternion component, not an angle: 0.3 is about 35 degrees one way
        // and -0.25 about 29 degrees the other. Beyond either limit the car rotates back toward
        // level.
        if (Body.transform.rotation.z > 0.3f)
        {
            Rotate(-1);
        }else if (Body.transform.rotation.z < -0.25f)
        {
            Rotate(1);
        }
        else 
        {
            Rotate(0);
        }

        // Time.deltaTime is zero while the time scale is zero, so the car accelerates on its own
        // every frame except while paused.
        if (Time.deltaTime != 0)
        {
            Accelerate(1);
        }
        
    }

    /// <summary>
    /// Allows at most two jumps per airborne phase: the first from the ground, and a second while
    /// isFalling is set and jumpNum is still below 2.
    /// </summary>
    public void Jump(bool Use)
    {
        if (!EnableControlls || !Enabled)
            return;


        if (!isFalling && jumpNum < 1)
        {
            if (JumpModule.moduleEnabled)
            {
                // Locking rotation and zeroing vertical speed gives the same lift whatever the
                // current fall speed. Scaling the impulse by each body's mass gives every part the
                // same upward speed change of Power, so the car rises without twisting.
                Body.fixedAngle = true;
                Body.velocity = new Vector2(Body.velocity.x, 0);
                for (int i = 0; i < BodyRegitBodyes.Count; i++)
                {
                    BodyRegitBodyes[i].AddForce(Vector2.up * JumpModule.Power * BodyRegitBodyes[i].mass, ForceMode2D.Impulse);
                }
                jumpNum++;
                Audio.PlayAction(jumpAction);
            }
            // isFalling is set even when the jump module is off, so the next call goes to the
            // double-jump check and the next contact ends the jump.
            isFalling = true;
            return;
        }

        if (isFalling && jumpNum < 2 && JumpModule.moduleEnabled)
        {
            Body.fixedAngle = true;
            Body.velocity = new Vector2(Body.velocity.x, 0);
            for (int i = 0; i < BodyRegitBodyes.Count; i++)
            {
                BodyRegitBodyes[i].AddForce(Vector2.up * JumpModule.Power * BodyRegitBodyes[i].mass, ForceMode2D.Impulse);
            }
            jumpNum++;
            Audio.PlayAction(jumpAction);
        }


    }

    
    public void Fire()
    {
             

        // Fires rocketsNumber rockets, 1 normally or 3 under triple rockets. Each rocket is turned
        // a further 55 degrees past the shoot point's parent angle, giving 0, 55 and 110 degrees.
        // A slot is skipped if the pool returns no rocket. The weapon lock is set once per volley,
        // and the statistics count a volley as one shot.
        if (!WeaponModule.canShoot || !CanShoot || !canShoot || !Enabled)
            return;

       
        CheckTargets();
        for (int i = 0; i < rocketsNumber; i++)
        {
            it = RocketsPool.instance.GetRocket(gameObject);
            if (it == null)
                continue;
            it.BodySpeed = Body.velocity.x;
            it.transform.position = ShootPoint.position;
            it.Go(WeaponModule.Target);
            it.transform.localRotation = Quaternion.Euler(0, 0, ShootPoint.parent.eulerAngles.z + i * 55);
            Fire(it.transform, ShootPoint.position, Vector2.zero);
            it.transform.gameObject.SetActive(true);

            Pool.Animate(Pool.Particles.rocketSmoke, it.transform);
            Audio.PlayAction(Audio.Action.OnLaunchRocket);
        }
        WeaponModule.canShoot = false;
        Progress.statistics.rocketsShot++;
    }


    public void AddTarget(Transform enemy)
    {
        

        if (!WeaponModule.Targets.Contains(enemy))
            WeaponModule.AddTarget(enemy);
    }

    /// <summary>
    /// Rebuilds the target list from colliders within weapon range to the right of the car,
    /// checking the enemy layers first and searching the "Object" layer only when none are found.
    /// The second loop walks whichever array was filled last, so when enemies are present it
    /// revisits them, and AddTarget's Contains check keeps them from being added twice.
    /// </summary>
    private void CheckTargets()
    {
        WeaponModule.Targets.Clear();
        hitColliders = Physics2D.OverlapCircleAll(ShootPoint.position, WeaponModule.Distance, 1 << LayerMask.NameToLayer("Enemy") | 1<< LayerMask.NameToLayer("OnlyWheezbangs"));
        
        for (int i = 0; i < hitColliders.Length; i++)
        {
            if (hitColliders[i].transform.position.x > transform.position.x)
            {
                AddTarget(hitColliders[i].transform);
            }
        }
        
        if (WeaponModule.Targets.Count == 0)
        {
            hitColliders = Physics2D.OverlapCircleAll(ShootPoint.position, WeaponModule.Distance, 1 << LayerMask.NameToLayer("Object"));
        }
        for (int i = 0; i < hitColliders.Length; i++)
        {
            if (hitColliders[i].transform.position.x > transform.position.x)
            {
                AddTarget(hitColliders[i].transform);
            }
        }


    }

    public void Break(bool isBreak)
    {
        EngineModule.Break(isBreak);
    }



    /// <summary>
    /// Applies the pending restore charges and then the berserk charges.
    /// </summary>
    public void ChekcBoosters()
    {
        RestoreHealth();
        Berserker();
    }

    /// <summary>
    /// Adds RestoreHealthVelue per charge to the buffer, capped at 600, then uses up the charges;
    /// for example, 3 charges at 100 give 300.
    /// </summary>
    public void RestoreHealth()
    {
        if (BestoreCharge == 0)
            return;

        RestoredValue = Mathf.Clamp(RestoredValue + RestoreHealthVelue * BestoreCharge, 0, 600);

        if (OnRefreshChanged != null)
            OnRefreshChanged(RestoredValue / 600);

        BestoreCharge = 0;
    }

    /// <summary>
    /// Does not start while triple rockets are running. All charges are used up in one berserk run
    /// whose length grows with the charge count.
    /// </summary>
    public void Berserker()
    {
        if (BerserkerCharge == 0 || IsTripleRokcets)
            return;
        StartCoroutine(_berserker(BerserkerCharge));
        BerserkerCharge = 0;
    }
    float berserkerTimeValue = 0;
    float tripleRocketsTime = 0;
    /// <summary>
    /// Runs for charge × berserkerTimeValue seconds, for example 2 × 5 = 10. During that time,
    /// controls and the car's own shooting are off, max speed is multiplied by 2.2 and rotation
    /// acceleration by 2, and collectibles are pulled in. Afterwards the same factors are divided
    /// back out.
    /// </summary>
    IEnumerator _berserker(int charge)
    {
        IsBerserker = true;
        canShoot = false;

        snd_onBerzerk = Audio.GetAction(Audio.Action.OnStartBerzerk);
        snd_onBerzerk.clips[0].loop = true;
        snd_onBerzerk.InvokeAction();

        GameObject effect = Pool.Animate(Pool.Name(Pool.Objects.BerzerkEffect), transform.position);
        if (effect)
        {
            effect.transform.parent = transform;
            effect.GetComponent<BerserkerEffect>().Effect(berserkerTimeValue * charge);
        }

        EnableControlls = false;

        EngineModule.MaxSpeed *= 2.2f;
        SuspensionModule.RotationAcceleration *= 2;

        if (effect)
            effect.transform.eulerAngles = transform.eulerAngles;

        float timeVelue = berserkerTimeValue * charge;


        while (timeVelue > 0)
        {
            timeVelue -= Time.deltaTime;

            // The health module is disabled again on every frame, so damage stays ignored even if
            // something re-enables the module during berserk. Listeners get the remaining
            // fraction, falling from 1 to 0.
            HealthModule.moduleEnabled = false;
            if (OnBerserkerChanged != null)
                OnBerserkerChanged(timeVelue / (berserkerTimeValue * charge));
            Magnet();
            yield return null;
        }
        
        
            
        canShoot = true;
        IsBerserker = false;

        snd_onBerzerk.Stop();
        HealthModule.moduleEnabled = true;
        SuspensionModule.RotationAcceleration /= 2;
        EngineModule.MaxSpeed /= 2.2f;
        BerserkerCharge = 0;

        EnableControlls = true;

        if (effect)
        {
            effect.transform.parent = null;
            effect.SetActive(false);
        }
        
    }
     
    private void Magnet()
    {
        int found = Physics2D.OverlapCircleNonAlloc(transform.position, radius, colliders, layerCast);
        if (found == 0)
            return;

        for (int i = 0; i < found; i++)
        {
            if (colliders[i] == null)
                continue;

            // The blend factor dt·60/distance moves each item about 60 units per second toward the
            // car, whatever its distance. For example, at distance 30 and dt 0.02 the factor is
            // 0.04, a 1.2-unit step; once the factor reaches 1, the item snaps to the car.
            colliders[i].transform.position = Vector2.Lerp(colliders[i].transform.position, transform.position, Time.deltaTime * 60 / Vector2.Distance(colliders[i].transform.position, transform.position));
        }
    }

    

    private float radius = 30f;

    private float rocketsNumber = 1;


    /// <summary>
    /// Ignored during berserk. Starts a 15-second timer, or, if one is already running, sets it
    /// back to 15 to extend it.
    /// </summary>
    public void TripleRockets()
    {

      

        if (IsBerserker)
            return;

        if (tripleRocketsTime <= 0)
            StartCoroutine(TripleRocketsTime());
        else
            tripleRocketsTime = 15;

      
    }



    /// <summary>
    /// Each volley has three rockets until the timer drops below zero, and listeners get the
    /// remaining time as a fraction of 15.
    /// </summary>
    IEnumerator TripleRocketsTime()
    {
        
        IsTripleRokcets = true;
        rocketsNumber = 3;
        tripleRocketsTime = 15;

        while (tripleRocketsTime >= 0)
        {
            tripleRocketsTime -= Time.deltaTime;
            if (OnTripleRocketsChange != null)
                OnTripleRocketsChange(tripleRocketsTime / 15f);
            yield return null;
        }

        rocketsNumber = 1;
        IsTripleRokcets = false;
    }

    public void EnableSuspension(bool enable)
    {
        SuspensionModule.moduleEnabled = enable;
    }
}
