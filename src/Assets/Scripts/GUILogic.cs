/*
 * Links the race scene to the GUI scene: Init loads "GUI" additively, waits a frame, finds the
 * view and container, wires controls and boosters, and creates the GUIModel that the Set methods
 * forward to. Most forwarders do nothing until Init has created the model. Update pushes level
 * progress each frame, or endless distance against the best in the endless scene, and stops once
 * IsPlayerDie is set. LevelGenerator pause and resume events freeze the progress bar during looped
 * patterns and store an offset that is subtracted afterwards.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class GUILogic : MonoBehaviour {

    private GUIModel _model;
    [HideInInspector]
    public IGUIContainer _igui_container;

    private Transform _playerTransform;
    private float _finishPosition;
    public bool IsPlayerDie;
    private bool _isEndlees;
    /// <summary>
    /// True between OnDistancePaused and OnDistanceResumed; while set, the level progress bar is
    /// not updated.
    /// </summary>
    private bool _isLoopedPattern;
    /// <summary>
    /// Offset subtracted from the player's x so progress leaves out the distance LevelGenerator
    /// does not count.
    /// </summary>
    private float _delDistance;

    void Update()
    {
        if (IsPlayerDie) return;
        if (_playerTransform == null) return;
        // Normal levels show offset-corrected x over the finish position; endless mode shows
        // integer x against the best distance.
        if (!_isEndlees)
        {
            if (!_isLoopedPattern)
                SetGameProgressValue(_playerTransform.position.x - _delDistance, _finishPosition);
        }
        else
            _model.SetEndlessProgress((int)_playerTransform.position.x, Progress.statistics.distanceMaxReached);
    }

    GameObject go;
    IGUIView view;

    /// <summary>
    /// Coroutine that must be run with StartCoroutine; the one-frame yield lets the additively
    /// loaded GUI objects become findable before FindObjectOfType runs.
    /// </summary>
    public IEnumerator Init(Transform carTransform, float finishPosition, Action onFire, Action offFire, Action onJump)
    {
        Application.LoadLevelAdditive("GUI");
        yield return 0;
        go = FindObjectOfType<GUIView>().gameObject;
        view = (IGUIView)go.GetComponent(typeof(IGUIView));
        _playerTransform = carTransform;
        _finishPosition = finishPosition;
        _igui_container = FindObjectOfType<IGUIContainer>();
        _igui_container.interface_Controls.InitControlls(onFire, offFire, onJump);
        // Booster callbacks are wired only when a car exists; they raise the car's charges or call
        // SetRevive.
        if (RaceLogic.instance.car != null)
        {
            _igui_container.interface_Boosters.Init(Progress.game.boostRepair, Progress.game.boostBerserk, Progress.game.boostRevive,
                () => { RaceLogic.instance.car.BestoreCharge++; },
                () => { RaceLogic.instance.car.BerserkerCharge++; },
                () => { RaceLogic.instance.SetRevive(); });
        }
        // The GUIModel constructor calls view.Init, so the view receives its controller here.
        _model = new GUIModel(view, Progress.settings, _playerTransform, _finishPosition, Progress.game);
        Game.OnStateChange(Game.gameState.PreRace);
        // _isEndlees is only ever set to true, here.
        if (Game.CurrentScene == Game.Scene.TripEndless) _isEndlees = true;
        if (Progress.statistics.distanceMaxReached > 0)
            view.SetBestThumb(Progress.statistics.distanceMaxReached, finishPosition);

        // From day 2 the booster menu is shown; before that SetBoosterMenu(false) calls OnGoClick,
        // which starts the race at once.
        if (Progress.statistics.days >= 2)
        {
            SetBoosterMenu();
        }
        else
        {
            SetBoosterMenu(false);
        }
    }

    void OnEnable()
    {
        LevelGenerator.OnDistancePaused += OnDistancePaused;
        LevelGenerator.OnDistanceResumed += OnDistanceResumed;
    }

    void OnDisable()
    {
        LevelGenerator.OnDistancePaused -= OnDistancePaused;
        LevelGenerator.OnDistanceResumed -= OnDistanceResumed;
    }

    void OnDistancePaused()
    {
        _isLoopedPattern = true;
    }

    void OnDistanceResumed()
    {
        _isLoopedPattern = false;
        // Example: x = 500 and DistanceWithoutBonusAndLoop returns 420 give an offset of 80, so
        // Update then reports x minus 80.
        _delDistance = _playerTransform.position.x - LevelGenerator.DistanceWithoutBonusAndLoop(_playerTransform.position.x);
    }

    public void SetHealthValue(bool car = true)
    {
        if (_model != null)
            _model.SetHealthValue(car);
    }

    public void SetHealthValue(float value, bool car = true)
    {
        if (_model != null)
            _model.SetHealthValue(value, car);
    }

    public void SetRefreshValue(float f)
    {
        if (_model != null) _model.SetRefreshBar(f);
    }

    public void SetBerserkerValue(float f)
    {
        if (_model != null) _model.SetBerserkerBar(f);
    }

    public void SetTripleRocketsValue(float f)
    {
        if (_model != null)
            _model.SetTripleRocketsBar(f);
    }

    public void SetCurrencyValue(int value)
    {
        if (_model != null)
            _model.SetCurrencyValue(value);
    }

    public void SetGameProgressValue(float currentPosition, float finishPosition)
    {
        if (_model != null)
            _model.SetGameProgressBar(currentPosition, finishPosition);
    }

    public void SetGameResultWindow(int enemy, int distance, int collected, bool isEndless = false, float timeToShow = -1)
    {
        if (_model != null)
            _model.SetResultWindow(enemy, distance, collected, isEndless, timeToShow);
        // Ads appear on the result screen only after the first day.
        if (Progress.statistics.days > 1)
            ShowAds();
    }

    public void ShowAds()
    {
        // The banner is shown only if nothing was ever bought; OnDestroy hides it.
        if (!Progress.game.atLeastOnePurchase)
            Lorvizo.Ads.AdsManager.AdMobBannerShow(TextAnchor.LowerCenter);
    }

    void OnDestroy()
    {
        Lorvizo.Ads.AdsManager.AdMobBannerHide();
    }

    public void SetBoosterMenu()
    {
        if (_model != null)
            _model.SetBoosterMenu();
    }

    public void SetReviveMenu(int price)
    {
        // Revive is offered when a revive booster is owned or any coins were collected.
        bool show = Progress.game.boostRevive > 0 || RaceLogic.instance.allCoins > 0;
        SetReviveMenu(show, price);
    }

    public void SetReviveMenu(bool show, int price = 0)
    {
        if (_model != null)
            _model.SetReviveMenu(show, price);
    }

    /// <summary>
    /// false does not just hide the panel: OnGoClick switches to Race and then closes it.
    /// </summary>
    public void SetBoosterMenu(bool show)
    {
        if (_model != null)
        {
            if (show)
                SetBoosterMenu();
            else
                _model.OnGoClick();
        }
    }

    void OnApplicationPause(bool paused)
    {
        // The paused argument is not checked; the GUI pause happens only while racing or in
        // PrevState.
        if (Game.currentState != Game.gameState.Race && Game.currentState != Game.gameState.PrevState) return;
        _model.OnPauseClick();
    }

    public void SetPauseBtnDisable()
    {
        _model.SetPauseBtnDisable();
    }

    public void SetCoin(Vector2 pos)
    {
        if (_model != null)
            _model.SetCandy(pos);
    }

    public void SetBerserk(Vector2 pos)
    {
        if (_model != null)
            _model.SetBerserk(pos);
    }

    public void SetRefresh(Vector2 pos)
    {
        if (_model != null)
            _model.SetRefresh(pos);
    }

    public void SetRockets(Vector2 pos)
    {
        if (_model != null)
            _model.SetRockets(pos);
    }

}
