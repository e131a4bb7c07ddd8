/*
 * Controller between GUILogic and IGUIView: Set methods pass values on to the view, and On...Click
 * handlers answer view buttons by playing a sound, changing Game state or settings, and updating
 * the view. The constructor stores the shared settings and game objects and then registers itself
 * with the view. The music and sound toggles flip both the Progress.Settings flag and Audio's
 * flag.
 */
using UnityEngine;
using System;

public class GUIModel : IGUIController
{
    private IGUIView _view;
    private int _currency;
    private Progress.Settings _settings;
    /// <summary>
    /// Called with the settings after a music or sound toggle, if set.
    /// </summary>
    private System.Action<Progress.Settings> _callBack;
    private Progress.Game _pGame;
    /// <summary>
    /// Called with the game progress before going home, if set.
    /// </summary>
    private System.Action<Progress.Game> _gameCallback;
    private float _finishPosition;
    private Transform _playerPos;

    public GUIModel(IGUIView view, Progress.Settings settings, Transform playerPos, float finishPosition, Progress.Game pGame)
    {
        _view = view;
        _settings = settings;
        _pGame = pGame;
        _finishPosition = finishPosition;
        _playerPos = playerPos;
        // Called last so every field is assigned before the view can call back into this
        // controller.
        view.Init(this);
    }

    public void SetHealthValue(bool car = true)
    {
        _view.SetHealthBar(car);
    }

    public void SetRefreshBar(float f)
    {
        _view.SetRefreshBar(f);
    }

    public void SetBerserkerBar(float f)
    {
        _view.SetBerserkerBar(f);
    }

    public void SetTripleRocketsBar(float f)
    {
        _view.SetTripleRocketsBar(f);
    }

    public void SetBoosterMenu(bool show = true)
    {
        _view.SetBoosterPanel(show);
    }

    public void SetReviveMenu(bool show = true, int price = 0)
    {
        _view.SetRevivePanel(show, price);
    }

    public void SetHealthValue(float f, bool car = true)
    {
        _view.SetHealthBar(f, car);
    }

    public void SetCurrencyValue(int i)
    {
        _currency = i;
        _view.SetCurrencyText(_currency.ToString());
    }

    public void SetCandy(Vector2 pos)
    {
        _view.SetCandy(pos);
    }

    public void SetBerserk(Vector2 pos)
    {
        _view.SetBerserk(pos);
    }

    public void SetRefresh(Vector2 pos)
    {
        _view.SetRefresh(pos);
    }

    public void SetRockets(Vector2 pos)
    {
        _view.SetRockets(pos);
    }

    public void SetGameProgressBar(float position, float finishPosition)
    {
        _view.SetPlayerProgress(RawVal(position, finishPosition));
    }

    public void SetResultWindow(int enemy, int distance, int collected, bool isEndless = false, float timeToShow = -1)
    {
        // Payment and panel are always shown; normal levels add the distance slider, friend thumbs
        // and previous-versus-new best, while endless shows only the best distance.
        _view.SetResultPayment(enemy, distance, collected, Progress.statistics.days, timeToShow);
        _view.SetResultPanel(true, timeToShow);
        if (!isEndless)
        {
            _view.SetResultDistanceSlider(LevelGenerator.DistanceWithoutBonusAndLoop(_playerPos.position.x), _finishPosition);
            _view.SetFriendsThumb(_finishPosition);
            _view.SetPlayerThumb(Progress.statistics.distanceMaxReachedPrevious, Progress.statistics.distanceMaxReached, _finishPosition);
        }
        else
        {
            _view.SetEndlessResult(Progress.statistics.distanceMaxReached);
        }
    }

    public void SetPauseBtnDisable()
    {
        _view.SetPauseBtnDisable();
    }

    private float RawVal(float position, float finishPosition)
    {
        // Example: 300 / 1200 gives 0.25; 1500 / 1200 is clamped to 1.
        return Mathf.Clamp01(position / finishPosition);
    }

    /// <summary>
    /// Starts the race, lets the car check its boosters, then closes the booster panel.
    /// </summary>
    public void OnGoClick()
    {
        Audio.PlayAction(Audio.Action.OnClick);
        Game.OnStateChange(Game.gameState.Race);
        if (RaceLogic.instance.car != null)
            RaceLogic.instance.car.ChekcBoosters();
        _view.SetBoosterPanel(false);
    }

    /// <summary>
    /// Pauses the game and opens the pause panel showing the current music and sound settings.
    /// </summary>
    public void OnPauseClick()
    {
        Audio.PlayAction(Audio.Action.OnClick);
        Game.OnStateChange(Game.gameState.PausedRace);
        _view.SetPausePanel(true);
        _view.SetMusicBtn(_settings.isMusic);
        _view.SetSoundBtn(_settings.isSound);
    }

    public void OnMusicClick()
    {
        Audio.PlayAction(Audio.Action.OnClick);
        _settings.isMusic = !_settings.isMusic;
        // Audio's flag is flipped on its own, not copied from settings, so the two stay in step
        // only if they started equal.
        Audio.musicEnabled = !Audio.musicEnabled;
        _view.SetMusicBtn(_settings.isMusic);
        if (_callBack != null)
            _callBack(_settings);
    }

    public void OnSoundClick()
    {
        Audio.PlayAction(Audio.Action.OnClick);
        _settings.isSound = !_settings.isSound;
        Audio.soundEnabled = !Audio.soundEnabled;
        _view.SetSoundBtn(_settings.isSound);
        if (_callBack != null)
            _callBack(_settings);
    }

    public void OnHomeClick()
    {
        Audio.PlayAction(Audio.Action.OnClick);
        if (_gameCallback != null)
            _gameCallback(_pGame);
        Game.OnStateChange(Game.gameState.Garage);
        Game.LoadLevel(Game.Scene.Garage);
    }

    public void OnRestartClick()
    {
        // Restart goes ahead only if GetFuelForRace returns true; it counts a day and reloads
        // "Trip", otherwise it shows the NoFuel dialog.
        if (GameEnergy.GetFuelForRace())
        {
            Audio.PlayAction(Audio.Action.OnStartGame);
            Game.OnStateChange(Game.gameState.Race);
            Progress.statistics.days++;
            // restart level
            Application.LoadLevel("Trip");
        }
        else
        {
            Audio.PlayAction(Audio.Action.OnClick);
            _view.ShowDialogWindow(DialogWindowModel.DialogType.NoFuel);
        }
    }

    public void OnResumeClick()
    {
        Audio.PlayAction(Audio.Action.OnClickExit);
        // Resume returns to the state held as PrevState and closes the pause panel.
        Game.OnStateChange(Game.gameState.PrevState);
        _view.SetPausePanel(false);
    }

    public void OnFuelClick()
    {
        Audio.PlayAction(Audio.Action.OnClick);
        _view.ShowGetCoinsAndFuelWindow(false);
    }

    public void OnShareClick()
    {
        // Posts a share text built from the best distance reached.
        string text = string.Format("I've reached {0} meters of distance playing #MadDay", Progress.statistics.distanceMaxReached);
        Lorvizo.Social.FBLeaderboard.PostToFacebook(text);
    }

    public void SetEndlessProgress(int currentScore, int bestScore)
    {
        _view.SetEndlessProgress(currentScore, bestScore);
    }
}
