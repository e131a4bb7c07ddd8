using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lorvizo.Social;

public class GUIView : MonoBehaviour, IGUIView
{
    #region Var

    private const float ResultDelay = 2f;
    private const int CountFrames = 30;

    [SerializeField]
    private Image _healthFill;
    [SerializeField]
    private GameObject _carIcon;
    [SerializeField]
    private GameObject _playerIcon;
    [SerializeField]
    private Image _refreshFill;
    [SerializeField]
    private Image _berserkerFill;
    [SerializeField]
    private Image _tripleRocketsFill;
    [SerializeField]
    private Text _currencyText;

    [SerializeField]
    private GameObject _progressPanel;
    [SerializeField]
    private Image _progressFill;
    [SerializeField]
    private RectTransform _bestThumb;
    [SerializeField]
    private GameObject _endlessPanel;
    [SerializeField]
    private Text _endlessDistanceText;
    [SerializeField]
    private Text _endlessBestText;

    [SerializeField]
    private Animation _candyMark;
    [SerializeField]
    private Animation _berserkMark;
    [SerializeField]
    private Animation _refreshMark;
    [SerializeField]
    private Animation _rocketsMark;

    [SerializeField]
    private GameObject _boosterPanel;
    [SerializeField]
    private Button _goBtn;

    [SerializeField]
    private GameObject _revivePanel;
    [SerializeField]
    private Text _revivePriceText;
    [SerializeField]
    private Button _reviveBuyBtn;

    [SerializeField]
    private Button _pauseBtn;
    [SerializeField]
    private GameObject _pausePanel;
    [SerializeField]
    private Button _resumeBtn;
    [SerializeField]
    private Button _musicBtn;
    [SerializeField]
    private Button _soundBtn;
    [SerializeField]
    private Button _homeBtn;
    [SerializeField]
    private Button _restartBtn;
    [SerializeField]
    private List<Image> _musicIcons = new List<Image>();
    [SerializeField]
    private List<Image> _soundIcons = new List<Image>();

    [SerializeField]
    private GameObject _resultPanel;
    [SerializeField]
    private Text _enemyText;
    [SerializeField]
    private Text _distanceText;
    [SerializeField]
    private Text _collectedText;
    [SerializeField]
    private Text _totalText;
    [SerializeField]
    private Text _dayText;
    [SerializeField]
    private GameObject _tripResult;
    [SerializeField]
    private Image _distanceFill;
    [SerializeField]
    private RectTransform _playerThumb;
    [SerializeField]
    private List<RawImage> _friendsThumbs = new List<RawImage>();
    [SerializeField]
    private GameObject _endlessResult;
    [SerializeField]
    private Text _endlessResultText;
    [SerializeField]
    private Button _shareBtn;
    [SerializeField]
    private Button _fuelBtn;
    [SerializeField]
    private Button _resultHomeBtn;
    [SerializeField]
    private Button _resultRestartBtn;

    public event Action OnCountingEnded;

    private IGUIController _controller;
    private DialogWindowModel _dialogWindowModel;
    private GetCoinsAndFuelModel _getCoinsAndFuelModel;
    private int _enemy;
    private int _distance;
    private int _collected;
    private IEnumerator _result;

    #endregion

    #region Public

    public void Init(IGUIController controller)
    {
        _controller = controller;

        AttachEvents();
    }

    public void SetHealthBar(bool car)
    {
        _carIcon.SetActive(car);
        _playerIcon.SetActive(!car);
    }

    public void SetHealthBar(float value, bool car)
    {
        SetHealthBar(car);
        _healthFill.fillAmount = Mathf.Clamp01(value);
    }

    public void SetRefreshBar(float value)
    {
        _refreshFill.fillAmount = Mathf.Clamp01(value);
    }

    public void SetBerserkerBar(float value)
    {
        _berserkerFill.fillAmount = Mathf.Clamp01(value);
    }

    public void SetTripleRocketsBar(float value)
    {
        _tripleRocketsFill.fillAmount = Mathf.Clamp01(value);
    }

    public void SetCurrencyText(string text)
    {
        _currencyText.text = text;
    }

    public void SetPlayerProgress(float value)
    {
        _progressFill.fillAmount = value;
    }

    public void SetBestThumb(float bestDistance, float finishPosition)
    {
        SetThumb(_bestThumb, _progressFill, bestDistance, finishPosition);
        _bestThumb.gameObject.SetActive(true);
    }

    public void SetEndlessProgress(int currentScore, int bestScore)
    {
        _progressPanel.SetActive(false);
        _endlessPanel.SetActive(true);
        _endlessDistanceText.text = currentScore.ToString();
        _endlessBestText.text = bestScore.ToString();
    }

    public void SetCandy(Vector2 pos)
    {
        ShowMark(_candyMark, pos);
    }

    public void SetBerserk(Vector2 pos)
    {
        ShowMark(_berserkMark, pos);
    }

    public void SetRefresh(Vector2 pos)
    {
        ShowMark(_refreshMark, pos);
    }

    public void SetRockets(Vector2 pos)
    {
        ShowMark(_rocketsMark, pos);
    }

    public void SetBoosterPanel(bool show)
    {
        _boosterPanel.SetActive(show);
    }

    public void SetRevivePanel(bool show, int price)
    {
        _revivePanel.SetActive(show);
        _revivePriceText.text = price.ToString();
        _reviveBuyBtn.gameObject.SetActive(price > 0);
    }

    public void SetPausePanel(bool show)
    {
        _pausePanel.SetActive(show);
    }

    public void SetMusicBtn(bool toggle)
    {
        _musicIcons[0].gameObject.SetActive(toggle);
        _musicIcons[1].gameObject.SetActive(!toggle);
    }

    public void SetSoundBtn(bool toggle)
    {
        _soundIcons[0].gameObject.SetActive(toggle);
        _soundIcons[1].gameObject.SetActive(!toggle);
    }

    public void SetPauseBtnDisable()
    {
        _pauseBtn.interactable = false;
    }

    public void SetResultPayment(int enemy, int distance, int collected, int days, float timeToShow)
    {
        _enemy = enemy;
        _distance = distance;
        _collected = collected;
        _dayText.text = "DAY " + days;
    }

    public void SetResultPanel(bool show, float timeToShow)
    {
        if (_result != null)
            StopCoroutine(_result);
        _result = null;

        if (!show)
        {
            _resultPanel.SetActive(false);
            return;
        }

        _result = ShowResult(timeToShow < 0 ? ResultDelay : timeToShow);
        StartCoroutine(_result);
    }

    public void SetResultDistanceSlider(float distance, float finishPosition)
    {
        _tripResult.SetActive(true);
        _endlessResult.SetActive(false);
        _distanceFill.fillAmount = Mathf.Clamp01(distance / finishPosition);
    }

    public void SetFriendsThumb(float finishPosition)
    {
        int n = 0;
        if (FBLeaderboard.IsUserLoggedIn && FBLeaderboard.users != null)
        {
            foreach (FBUser user in FBLeaderboard.users)
            {
                if (user.userIsPlayer || n >= _friendsThumbs.Count) continue;
                _friendsThumbs[n].texture = user.imageSquare;
                SetThumb(_friendsThumbs[n].GetComponent<RectTransform>(), _distanceFill, user.score, finishPosition);
                _friendsThumbs[n].gameObject.SetActive(true);
                n++;
            }
        }
        for (; n < _friendsThumbs.Count; n++)
            _friendsThumbs[n].gameObject.SetActive(false);
    }

    public void SetPlayerThumb(float previousDistance, float bestDistance, float finishPosition)
    {
        StartCoroutine(MoveThumb(previousDistance, bestDistance, finishPosition));
    }

    public void SetEndlessResult(int bestDistance)
    {
        _tripResult.SetActive(false);
        _endlessResult.SetActive(true);
        _endlessResultText.text = bestDistance.ToString();
    }

    public void ShowDialogWindow(DialogWindowModel.DialogType type)
    {
        StartCoroutine(InitDialogWindow(type));
    }

    public void ShowGetCoinsAndFuelWindow(bool isShowCurrency)
    {
        StartCoroutine(InitGetCoinsAndFuel(isShowCurrency));
    }

    #endregion

    #region Private

    private void AttachEvents()
    {
        _goBtn.onClick.AddListener(_controller.OnGoClick);
        _pauseBtn.onClick.AddListener(_controller.OnPauseClick);
        _resumeBtn.onClick.AddListener(_controller.OnResumeClick);
        _musicBtn.onClick.AddListener(_controller.OnMusicClick);
        _soundBtn.onClick.AddListener(_controller.OnSoundClick);
        _homeBtn.onClick.AddListener(_controller.OnHomeClick);
        _restartBtn.onClick.AddListener(_controller.OnRestartClick);
        _resultHomeBtn.onClick.AddListener(_controller.OnHomeClick);
        _resultRestartBtn.onClick.AddListener(_controller.OnRestartClick);
        _fuelBtn.onClick.AddListener(_controller.OnFuelClick);
        _shareBtn.onClick.AddListener(_controller.OnShareClick);
        _reviveBuyBtn.onClick.AddListener(() =>
        {
            RaceLogic.instance.BuyRevive();
            RaceLogic.instance.SetRevive();
        });
    }

    private void SetThumb(RectTransform thumb, Image bar, float distance, float finishPosition)
    {
        float width = bar.GetComponent<RectTransform>().sizeDelta.x;
        thumb.anchoredPosition = new Vector2(width * Mathf.Clamp01(distance / finishPosition), thumb.anchoredPosition.y);
    }

    private void ShowMark(Animation mark, Vector2 pos)
    {
        mark.transform.position = Camera.main.WorldToScreenPoint(pos);
        mark.gameObject.SetActive(true);
        mark.Play();
        StartCoroutine(HideMark(mark));
    }

    private IEnumerator HideMark(Animation mark)
    {
        while (mark.isPlaying)
            yield return null;
        mark.gameObject.SetActive(false);
    }

    private IEnumerator MoveThumb(float from, float to, float finishPosition)
    {
        for (int i = 1; i <= CountFrames; i++)
        {
            SetThumb(_playerThumb, _distanceFill, Mathf.Lerp(from, to, (float)i / CountFrames), finishPosition);
            yield return null;
        }
    }

    private IEnumerator ShowResult(float delay)
    {
        yield return Utilities.WaitForRealSeconds(delay);

        _resultPanel.SetActive(true);
        Game.OnStateChange(Game.gameState.Finish);

        yield return StartCoroutine(Count(_enemyText, _enemy));
        yield return StartCoroutine(Count(_distanceText, _distance));
        yield return StartCoroutine(Count(_collectedText, _collected));
        yield return StartCoroutine(Count(_totalText, _enemy + _distance + _collected));

        _result = null;
        if (OnCountingEnded != null)
            OnCountingEnded();
    }

    private IEnumerator Count(Text text, int value)
    {
        int step = Mathf.Max(1, value / CountFrames);
        int shown = 0;
        text.text = shown.ToString();
        while (shown < value)
        {
            shown = Mathf.Min(value, shown + step);
            yield return null;
            text.text = shown.ToString();
        }
    }

    private IEnumerator InitDialogWindow(DialogWindowModel.DialogType type)
    {
        if (_dialogWindowModel == null)
        {
            Application.LoadLevelAdditive("DialogCanvas");
            yield return 0;

            GameObject go = FindObjectOfType<DialogWindowView>().gameObject;
            IDialogWindowView view = (IDialogWindowView)go.GetComponent(typeof(IDialogWindowView));
            _dialogWindowModel = new DialogWindowModel(view, null);
        }
        _dialogWindowModel.SetPanel(type, true);
    }

    private IEnumerator InitGetCoinsAndFuel(bool isShowCurrency)
    {
        if (_getCoinsAndFuelModel == null)
        {
            Application.LoadLevelAdditive("GetCoinsAndFuel");
            yield return 0;

            GameObject go = FindObjectOfType<GetCoinsAndFuelView>().gameObject;
            IGetCoinsAndFuelView view = (IGetCoinsAndFuelView)go.GetComponent(typeof(IGetCoinsAndFuelView));

            _getCoinsAndFuelModel = new GetCoinsAndFuelModel(view, delegate
            {
                GameObject destroyObj = GameObject.Find("GetCoinsAndFuelCanvas");
                if (destroyObj != null) Destroy(destroyObj);
                _getCoinsAndFuelModel = null;
            });
        }
        if (isShowCurrency) _getCoinsAndFuelModel.ShowCurrency();
        else _getCoinsAndFuelModel.ShowFuel();
    }

    #endregion
}
