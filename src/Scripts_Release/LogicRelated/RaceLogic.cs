/*
 * Runs a single race. Init either builds the car from a Resources prefab or makes a bare object
 * with touch movement and a collider, then wires the GUI input callbacks and points the camera.
 * OnEnable subscribes to car and player events that pass health, booster and death state to
 * GUILogic. Three coin counters raise allCoins through their setters, and Update derives distance
 * coins from how far the player has moved since startPos. A car death can offer one revive. A
 * player death or EndGame banks coins and candy into Progress, updates distance statistics and
 * records, and submits scores. The static Collect reads p_instance directly, so it needs an
 * enabled instance.
 */
using UnityEngine;
using System.Collections;
using Lorvizo.Analytics;

public class RaceLogic : MonoBehaviour
{
    private static RaceLogic p_instance = null;

    /// <summary>
    /// Finds the scene's RaceLogic lazily the first time it is read. OnEnable later overwrites
    /// p_instance with the enabled component.
    /// </summary>
    public static RaceLogic instance
    {
        get
        {
            if (p_instance == null)
                p_instance = GameObject.FindObjectOfType<RaceLogic>();
            return p_instance;
        }
    }

    public GUILogic guiLogic;
    public CarController car;
    public PlayerController player;
    /// <summary>
    /// Set by SetRevive so that CheckRevive never offers a second revive in the same race.
    /// </summary>
    private bool isRevived;
    public bool carDead;
    public bool playerDead;
    public bool reviveShowed;
    private int _collectedCoins;
    private int _enemmyKilledCoins;
    private int _distanceCoins;
    private int _allCoins;
    /// <summary>
    /// Counts candy pickups in this race. The count is added to Progress.game.candy on death or at
    /// the end of the game.
    /// </summary>
    int candyOnLevel;
    /// <summary>
    /// Set by Init. It is passed to the GUI and used as the divisor for the progress percentage
    /// logged on death.
    /// </summary>
    float _finishPosition;
    /// <summary>
    /// The player's x position at the last moment they got into or out of the car. The distance
    /// since then is added to ride or run statistics.
    /// </summary>
    float previousInOutPlayerPosition;
    bool playerInHouse;
    public bool isMainBoss;
    public bool canRevive = true;
    public delegate void OnRevive();
    public event OnRevive reviveEvent = null;

    /// <summary>
    /// Only increases reach allCoins. For example, 10 → 15 triggers the recount, but 15 → 0 does
    /// not, so the displayed total stays stale until a later increase. The same holds for the other
    /// two counters.
    /// </summary>
    public int collectedCoins
    {
        get
        {
            return _collectedCoins;
        }
        set
        {
            int previous = _collectedCoins;
            _collectedCoins = value;

            if (value > previous)
                allCoins += value - previous;
        }
    }

    public int enemyKilledCoins
    {
        get
        {
            return _enemmyKilledCoins;
        }
        set
        {
            int previous = _enemmyKilledCoins;
            _enemmyKilledCoins = value;

            if (value > previous)
                allCoins += value - previous;
        }
    }

    public int distanceCoins
    {
        get
        {
            return _distanceCoins;
        }
        set
        {
            int previous = _distanceCoins;
            _distanceCoins = value;

            if (value > previous)
                allCoins += value - previous;
        }
    }

    /// <summary>
    /// The setter ignores the assigned value and recomputes the sum of the three counters, then
    /// pushes it to the GUI. For example, 30 distance + 12 kill + 8 collected coins gives 50,
    /// whatever value was assigned.
    /// </summary>
    public int allCoins
    {
        get
        {
            return _allCoins;
        }
        set
        {
            _allCoins = distanceCoins + enemyKilledCoins + collectedCoins;

            p_instance.guiLogic.SetCurrencyValue(_allCoins);
        }
    }

    public bool IsPlayerInHouse
    {
        get
        {
            return playerInHouse;
        }
    }

    /// <summary>
    /// Must run after the scene's RaceLogic exists. It sets the Trip state, builds the car, sets up
    /// the GUI and starts the camera, then enables the component so Update starts counting distance
    /// coins.
    /// </summary>
    public static void Init(float x, bool useCar = true, bool useGUI = true)
    {
        Game.OnStateChange(Game.gameState.Trip);

        instance._finishPosition = x;

        Transform carTransform = null;
        if (useCar)
        {
            instance.InitCar();
        }
        else
        {
            // Without a real car, a bare object on the "Car" layer is moved by touch, and the
            // camera follows it if no player is set.
            GameObject obj = new GameObject("Car (Empty)");
            obj.AddComponent<InputTouchMoveFromCenter>().speed = 100;
            obj.AddComponent<BoxCollider2D>();
            obj.layer = LayerMask.NameToLayer("Car");
            carTransform = obj.transform;
        }

        if (useGUI)
        {
            instance.InitGUI();
        }
        else
        {
            // Without a GUI, nothing else moves the game into the Race state, so it is done here.
            Game.OnStateChange(Game.gameState.Race);
        }

        if (instance.player != null)
        {
            CarFollow.instance.StartFollow(instance.player.transform);
        }
        else
        {
            CarFollow.instance.StartFollow(carTransform);
        }

        instance.enabled = true;
    }

    Transform carTransform;
    System.Action onFire;
    System.Action onJump;
    System.Action offFire;
    float finishPosition = 1000f;
    /// <summary>
    /// Starts with no-op callbacks, no follow target and a finish of 1000. Real fire and jump
    /// actions and the real finish are wired only when both player and car exist, so the GUI can
    /// start in either case.
    /// </summary>
    private void InitGUI()
    {
        carTransform = null;
        finishPosition = 1000;

        onFire = () => { };
        offFire = () => { };
        onJump = () => { };

        if (player != null && car != null)
        {
            carTransform = player.transform;
            finishPosition = instance._finishPosition;

            onFire = () =>
            {
                car.Fire();

                // Outside the car the player shoots as well, and offFire clears that flag again.
                // Inside the car only the car fires.
                if (!player.IsInCar)
                    player.isShooting = true;
            };

            offFire = () =>
            {
                if (!player.IsInCar)
                    player.isShooting = false;
            };

            onJump = () =>
            {
                car.Jump(true);
                player.Jump();
            };
        }

        StartCoroutine(guiLogic.Init(carTransform, finishPosition, onFire, offFire, onJump));
    }

    Vector2 startPos = Vector2.zero;
    private void InitCar()
    {
        if (car == null)
        {
            // Loads a prefab named "Car_" plus the active car id and takes the PlayerController
            // from its children. The player must exist, because startPos reads it below.
            car = (Instantiate(Resources.Load("Car_" + Progress.game.activeCar.ToString()) as GameObject)).GetComponent<CarController>();
            player = car.GetComponentInChildren<PlayerController>();

            // In the endless trip scene the car starts at x = 15000 instead of the origin.
            car.transform.position = Game.CurrentScene == Game.Scene.TripEndless ? Vector2.right * 15000 : Vector2.zero;
        }

        car.Init(Progress.game.activeCar);

        // startPos is the zero point for distance coins. BuyRevive resets it, so coins after a
        // revive count from the revive spot.
        startPos = player.transform.position;
        previousInOutPlayerPosition = startPos.x;
    }

    public void OnPlayerHouseState(bool RunIn)
    {
        playerInHouse = RunIn;
    }

    bool playerIsInCar = true;
    /// <summary>
    /// Handlers are attached only to the player and car present at enable time. A car built later
    /// by InitCar is not subscribed by this call.
    /// </summary>
    private void OnEnable()
    {
        p_instance = this;

        if (player != null)
        {
            player.OnHeathChanged += player_OnHeathChanged;
            player.OnInCar += car_In;
            player.OnOutCar += car_Out;
            player.OnDie += player_OnDie;
        }

        if (car != null)
        {
            car.OnDie += car_OnDie;
            car.OnShoot += car_OnShoot;
            car.OnHeathChanged += car_OnHeathChanged;
            car.OnRefreshChanged += car_OnRefreshChanged;
            car.OnBerserkerChanged += car_OnBerserkerChanged;
            car.OnTripleRocketsChange += car_OnTripleRocketsChange;
        }
    }

    private void OnDisable()
    {
        if (player != null)
        {
            player.OnHeathChanged -= player_OnHeathChanged;
            player.OnInCar -= car_In;
            player.OnOutCar -= car_Out;
            player.OnDie -= player_OnDie;
        }

        if (car != null)
        {
            car.OnDie -= car_OnDie;
            car.OnShoot -= car_OnShoot;
            car.OnHeathChanged -= car_OnHeathChanged;
            car.OnRefreshChanged -= car_OnRefreshChanged;
            car.OnBerserkerChanged -= car_OnBerserkerChanged;
            car.OnTripleRocketsChange -= car_OnTripleRocketsChange;

            p_instance = null;
        }
    }

    public void CheckRevive()
    {
        // Revives are never offered during the first day.
        if (Progress.statistics.days < 2)
            return;

        // The offer needs a dead car, a living player, revive still allowed, and no earlier revive
        // in this race.
        if (!isRevived && canRevive && carDead && !playerDead)
        {
            guiLogic.SetReviveMenu(allCoins);
            reviveShowed = true;
        }

        // Withdraws an open revive offer once revive has been disallowed.
        if (!canRevive && reviveShowed)
        {
            guiLogic.SetReviveMenu(false);
            reviveShowed = false;
        }
    }

    public void SetRevive()
    {
        if (reviveEvent != null)
            reviveEvent.Invoke();

        Audio.Stop();

        // Spawns the pooled helicopter effect at the player before the player is reactivated and
        // revived.
        Pool.Animate(Pool.Name(Pool.Objects.helicopter), player.transform.position);

        player.gameObject.SetActive(true);

        player.Revive();
        guiLogic.SetReviveMenu(false);

        Audio.PlayAction(Audio.Action.OnUseRevive);

        carDead = false;
        // Clearing carDead and setting isRevived stops CheckRevive from showing the menu again.
        isRevived = true;
    }

    /// <summary>
    /// Moves the distance origin to the current position and zeroes all counters. Only the final
    /// allCoins assignment updates the GUI, because decreases in the other counters do not reach
    /// its setter.
    /// </summary>
    public void BuyRevive()
    {
        startPos = player.transform.position;

        enemyKilledCoins = 0;
        collectedCoins = 0;
        distanceCoins = 0;
        allCoins = 0;
    }

    void car_OnDie()
    {
        // After the car dies, the health bar switches to the player's health at 100.
        guiLogic.SetHealthValue(100, false);
        carDead = true;

        // In a main-boss race there is no revive, and the player dies with the car.
        if (!isMainBoss)
            CheckRevive();
        else
            player.Death();

        Debug.Log("car_OnDie");
    }

    public void Update()
    {
        // Divides the distance returned by LevelGenerator.DistanceWithoutBonusAndLoop by 20. For
        // example, 1000 units past startPos give 50 distance coins.
        if (player != null)
            distanceCoins = (int)(LevelGenerator.DistanceWithoutBonusAndLoop(player.transform.position.x - startPos.x) / 20f);
    }

    void player_OnDie()
    {
        guiLogic.SetPauseBtnDisable();
        guiLogic.SetReviveMenu(false);

        guiLogic.IsPlayerDie = true;

        // Banks the race coins and candy into the saved totals.
        Progress.game.currency += enemyKilledCoins + distanceCoins + collectedCoins;
        Progress.game.candy += candyOnLevel;

        // Adds the stretch since the last car entry or exit to ride or run distance, depending on
        // where the player died.
        if (playerIsInCar)
        {
            Progress.statistics.distanceRide += (int)(player.transform.position.x - previousInOutPlayerPosition);
            GameCenter.Instance.CheckDriver(Progress.statistics.distanceRide);
        }
        else
        {
            Progress.statistics.distanceRun += (int)(player.transform.position.x - previousInOutPlayerPosition);
        }

        // Keeps the old record before it may be raised, so the result screen can compare the two.
        Progress.statistics.distanceMaxReachedPrevious = Progress.statistics.distanceMaxReached;

        int distance = (int)LevelGenerator.DistanceWithoutBonusAndLoop(player.transform.position.x);


        // Reaching or tying the record plays the death animation with 1, otherwise with 0.
        if (distance >= Progress.statistics.distanceMaxReached)
        {
            Progress.statistics.distanceMaxReached = distance;
            player.DeathAnim(1.0f);
        }        
        else
            player.DeathAnim(0.0f);

        this.guiLogic.SetGameResultWindow(enemyKilledCoins, distanceCoins, collectedCoins,Game.CurrentScene == Game.Scene.TripEndless);

        Progress.statistics.deathsCount++;

        GameCenter.Instance.CheckImpregnable(Progress.statistics.deathsCount);

        playerDead = true;

        // Logs which quarter of the level was reached. For example, 1500 of 4000 gives 0.375,
        // which falls in the 25–50 bucket. Values above 1 log nothing.
        float perc = distance / _finishPosition;
        if (perc <= 0.25f) AnalyticsManager.LogEvent(AnalyticsEvent.progress.getPercent(AnalyticsEvent.progress.percent.p_0_25));
        else if (perc <= 0.50f) AnalyticsManager.LogEvent(AnalyticsEvent.progress.getPercent(AnalyticsEvent.progress.percent.p_25_50));
        else if (perc <= 0.75f) AnalyticsManager.LogEvent(AnalyticsEvent.progress.getPercent(AnalyticsEvent.progress.percent.p_50_75));
        else if (perc <= 1.00f) AnalyticsManager.LogEvent(AnalyticsEvent.progress.getPercent(AnalyticsEvent.progress.percent.p_75_100));

		// The leaderboard score is cumulative across runs, not a best single run.
		Progress.statistics.highscoreLeaderboard += enemyKilledCoins + distanceCoins + collectedCoins;

        GameCenter.Instance.SubmitScore(Progress.statistics.highscoreLeaderboard);
        GameCenter.Instance.SubmitDistance((int)LevelGenerator.DistanceWithoutBonusAndLoop(player.transform.position.x));

        // Integer division rounds the distance down to whole thousands. For example, 2730 is
        // logged as "2000".
        int tripDistance = (int)(distance / 1000f);
        tripDistance = tripDistance * 1000;
        AnalyticsManagerTorriRo.LogEvent("Level Played", "Distance", tripDistance.ToString());
    }

    void car_OnShoot()
    {

    }

    public void car_In()
    {
        car.HealthChanged();
        playerIsInCar = true;
        // Entering the car ends a run segment, so the distance covered on foot since the last
        // switch goes to distanceRun.
        Progress.statistics.distanceRun += (int)(player.transform.position.x - previousInOutPlayerPosition);

        previousInOutPlayerPosition = player.transform.position.x;

        // car_Out divides by the same 1.25, so an entry followed by an exit restores the zoom
        // factor.
        CarFollow.instance.zoom.ZoomOnSpeed *= 1.25f;

        player.GetComponent<Shadow>().ForceHideShadow();
    }

    void car_OnHeathChanged(float value)
    {
        guiLogic.SetHealthValue(value, true);
    }

    void car_OnRefreshChanged(float value)
    {
        guiLogic.SetRefreshValue(value);
    }

    void car_OnTripleRocketsChange(float value)
    {
        guiLogic.SetTripleRocketsValue(value);
    }

    void car_OnBerserkerChanged(float value)
    {
        guiLogic.SetBerserkerValue(value);
    }

    void car_Out()
    {
        player.HealthChanged();
        playerIsInCar = false;
        // Leaving the car ends a ride segment, so the distance driven since the last switch goes
        // to distanceRide.
        Progress.statistics.distanceRide += (int)(player.transform.position.x - previousInOutPlayerPosition);
        GameCenter.Instance.CheckDriver(Progress.statistics.distanceRide);

        previousInOutPlayerPosition = player.transform.position.x;

        CarFollow.instance.zoom.ZoomOnSpeed /= 1.25f;

        player.GetComponent<Shadow>().ForceShowShadow();
    }

    void player_OnHeathChanged(float value)
    {
        guiLogic.SetHealthValue(value, false);
    }

    /// <summary>
    /// Called when the trip is finished rather than lost. It banks the same coins and statistics as
    /// player_OnDie, then marks the trip as ended, saves Progress and plays the ending sequence.
    /// </summary>
    public void EndGame()
    {
        guiLogic.SetReviveMenu(false);

        guiLogic.IsPlayerDie = true;

        Progress.game.currency += enemyKilledCoins + distanceCoins + collectedCoins;
        Progress.game.candy += candyOnLevel;

        if (playerIsInCar)
        {
            Progress.statistics.distanceRide += (int)(player.transform.position.x - previousInOutPlayerPosition);
            GameCenter.Instance.CheckDriver(Progress.statistics.distanceRide);
        }
        else
        {
            Progress.statistics.distanceRun += (int)(player.transform.position.x - previousInOutPlayerPosition);
        }

        Progress.statistics.distanceMaxReachedPrevious = Progress.statistics.distanceMaxReached;

        int distance = (int)LevelGenerator.DistanceWithoutBonusAndLoop(player.transform.position.x);

        // Unlike player_OnDie, only a strictly greater distance raises the record.
        if (distance > Progress.statistics.distanceMaxReached)
            Progress.statistics.distanceMaxReached = distance;

        StartCoroutine(EndEvents());

        playerDead = true;

        Progress.statistics.highscoreLeaderboard += enemyKilledCoins + distanceCoins + collectedCoins;

        GameCenter.Instance.SubmitScore(Progress.statistics.highscoreLeaderboard);
        GameCenter.Instance.SubmitDistance((int)LevelGenerator.DistanceWithoutBonusAndLoop(player.transform.position.x));

        Progress.game.tripIsEnded = true;
        ProgressBase<Progress>.Save();

        AnalyticsManager.LogEvent(AnalyticsEvent.progress.getPercent(AnalyticsEvent.progress.percent.p_100));
        AnalyticsManager.LogEvent(AnalyticsEvent.days_to_win.days(Progress.statistics.days));
    }

    public void ShowEndGame()
    {
        // Shows the result window for a finished game, passing an extra 0 that player_OnDie does
        // not pass.
        guiLogic.SetGameResultWindow(enemyKilledCoins, distanceCoins, collectedCoins, Game.CurrentScene == Game.Scene.TripEndless, 0);
    }

    IEnumerator EndEvents()
    {
        CarFollow.instance.Stop();
        player.Enabled = false;
        // Waits 3 seconds after stopping the camera and player, then adds the FinalComics scene on
        // top of the current one.
        yield return new WaitForSeconds(3.0f);
        Game.OnStateChange(Game.gameState.FinalComics);
        
        Application.LoadLevelAdditive("FinalComics");
    }

    /// <summary>
    /// Static entry point for pickups, which goes through p_instance. Coin amounts pass through the
    /// counter setters, so they raise allCoins and the GUI total.
    /// </summary>
    public static void Collect(CollectibleItem.Type cType, int cAmount)
    {
        switch (cType)
        {
            case CollectibleItem.Type.Coins:
                p_instance.collectedCoins += cAmount;
                Audio.PlayAction(Audio.Action.OnCollectCoin);
                Progress.statistics.coinsCollected += cAmount;
                GameCenter.Instance.CheckMagnat(Progress.statistics.coinsCollected);
                break;

            case CollectibleItem.Type.EnemyCoins:
                p_instance.enemyKilledCoins += cAmount;
                // Kills made while the player is inside a house are also counted toward a Game
                // Center check.
                if (p_instance.IsPlayerInHouse)
                {
                    Progress.statistics.killsInHouse++;
                    GameCenter.Instance.CheckExplorer(Progress.statistics.killsInHouse);
                }
                break;

            case CollectibleItem.Type.RefreshHealth:
                p_instance.guiLogic.SetRefresh(p_instance.player.transform.position);
                // Adds a restore charge and restores the car's health at once.
                p_instance.car.BestoreCharge++;
                p_instance.car.RestoreHealth();
                break;

            case CollectibleItem.Type.Berserker:
                p_instance.guiLogic.SetBerserk(p_instance.player.transform.position);
                p_instance.car.BerserkerCharge++;
                p_instance.car.Berserker();
                break;


            case CollectibleItem.Type.Candy:
                p_instance.guiLogic.SetCoin(p_instance.player.transform.position);
                Audio.PlayAction(Audio.Action.OnCandy_Pickup);
                p_instance.candyOnLevel++;
                break;
            case CollectibleItem.Type.TripleRocket:
                p_instance.guiLogic.SetRockets(p_instance.player.transform.position);
                p_instance.car.TripleRockets();
                break;
            case CollectibleItem.Type.Flaffy:
                // This pickup calls the car's Break with true.
                p_instance.car.Break(true);
                break;
        }

    }
}
