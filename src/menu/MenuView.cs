/*
 * Drives the main menu's UI on behalf of an IMenuController. Init stores the controller and wires
 * each button to a controller handler, and the controller calls the Set methods back to switch
 * panels, icons and labels. While credits are open the credits text scrolls up every frame, and
 * fifteen presses of CheatButton open the debug module. The menu Facebook button shows only while
 * no user is logged in. It is updated once Facebook finishes initializing and on each login event,
 * and each login result opens a dialog from a scene that is loaded additively on first use.
 */
using Lorvizo.DebugModule;
using Lorvizo.SettingsModule;
using Lorvizo.Social;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuView : MonoBehaviour, IMenuView {
    // CONSTS
    private const float CreditsTextPosY = 345f;

    // INSPECTOR
    [SerializeField]
    Button _settingsBtn;
    [SerializeField]
    Button _musicBtn;
    [SerializeField]
    Button _soundBtn;
    [SerializeField]
    Button _creditsBtn;
    [SerializeField]
    Button _resetBtn;
    [SerializeField]
    Button _resetBtnYes;
    [SerializeField]
    Button _resetBtnNo;
    [SerializeField]
    Button _restoreBtn;
    [SerializeField]
    Button _facebookBtn;
    [SerializeField]
    Button _closeBtn;
    [SerializeField]
    Button _playBtn;
    [SerializeField]
    Button _playEndlessBtn;
    [SerializeField]
    Button _menuFacebookBtn;
    [SerializeField]
    Button _achButton;
    [SerializeField]
    Button _scoreButton;
    [SerializeField]
    GameObject _mainSettingsPanel;
    [SerializeField]
    GameObject _settingsContent;
    [SerializeField]
    GameObject _creditsContent;
    [SerializeField]
    GameObject _controlsContent;
    [SerializeField]
    List<Animation> _resetAnimList = new List<Animation>();
    [SerializeField]
    List<Image> _musicIcons = new List<Image>();
    [SerializeField]
    List<Image> _soundIcons = new List<Image>();
    [SerializeField]
    Text _captionText;
    [SerializeField]
    Text _creditsText;
    [SerializeField]
    GameObject restoreWindow;
    [SerializeField]
    GameObject restoreWindowSuccess;
    [SerializeField]
    GameObject restoreWindowFailed;
    // VARIABLES
    private string TeamText {
        get {
            System.Text.StringBuilder result = new System.Text.StringBuilder();
            const string newLine = "\n";
            result.Append(newLine);
            result.Append("<color=#2472B6>COPYRIGHT 2015 BY LORVIZO S.A.</color>");
            result.Append(newLine);
            result.Append("<color=#2472B6>GAME DEVELOPED BY LORVIZO S.A.</color>");
            result.Append(newLine);
            result.Append("\n<color=#2472B6>PRODUCERS</color>\n");
            result.Append("ALEX BROOKS\n NINA HART\n PETER COLE\n SAM REED");
            result.Append(newLine);
            result.Append("\n<color=#2472B6>PROGRAMMING</color>\n");
            result.Append("DAVID LANE\n OSCAR PRICE\n LUKE FORD\n HENRY WELLS");
            result.Append(newLine);
            result.Append("\n<color=#2472B6>ART</color>\n");
            result.Append("LAURA STONE\n IVAN BELL\n CLARA DUNN");
            result.Append(newLine);
            result.Append("\n<color=#2472B6>LEVEL DESIGN</color>\n");
            result.Append("FELIX GRANT\n MARCUS HILL");
            result.Append(newLine);
            result.Append("\n<color=#2472B6>MUSIC & SOUND</color>\n");
            result.Append("RAY CARTER\n LORVIZO S.A.");
            result.Append(newLine);
            result.Append("\n<color=#2472B6>TESTERS</color>\n");
            result.Append("EMMA WEST\n TOM BAKER\n NOAH KING\n LEO WARD\n VINCENT SHAW\n ADAM FOX\n " +
                          "BEN MILLS\n KARL NASH\n" +
                          "SIMON PAGE\n PAUL YOUNG\n MIKE ROSS");
            result.Append(newLine);
            result.Append("<color=#2472B6>WWW.LORVIZO.EXAMPLE</color>");
            return result.ToString();
        }
    }

    IMenuController _controller;
    /// <summary>
    /// _creditsOpen gates both the scroll and the press counter, _isCreditsClicked pauses the
    /// scroll until credits are reopened, and _progressReseted keeps the reset button in its
    /// cleared state.
    /// </summary>
    bool _creditsOpen = false;
    bool _isCreditsClicked = false;
    bool _progressReseted = false;

    float _moveDelta = 0f;
    public float _speed = 0.5f;

    int cheatCounter = 0;

    [SerializeField]
    Button CheatButton;

    DialogWindowModel _dialogWindowModel;
    public Text fbLoginRewardText;

	// LOGIC

	#region MONO

    void OnEnable() {
        fbLoginRewardText.text = PriceConfig.instance.facebook.amountPrefix + PriceConfig.instance.facebook.FirstLoginReward.ToString();
        // Starts with the menu Facebook button hidden until waitInitFB learns the real login
        // state.
        SetMenuFacebookBtn(true);
        // Subscribed here and removed in OnDisable, so each enable adds only one handler.
        FBLeaderboard.OnUserLoggedIn += OnFBLoggedIn;
        StartCoroutine(waitInitFB());
        if (Progress.tutorial.isRaceShown) {
            AVManager.ShowAVad();
        }
    }

    void OnDisable() {
        FBLeaderboard.OnUserLoggedIn -= OnFBLoggedIn;
    }

    IEnumerator waitInitFB() {
        // Polls once per frame until Facebook is initialized, since only then is the login state
        // known.
        while(!FBLeaderboard.IsFBInited) {
            yield return null;
        }
        SetMenuFacebookBtn(FBLeaderboard.IsUserLoggedIn);
    }

    void OnFBLoggedIn(bool isLogged) {
        SetMenuFacebookBtn(isLogged);
        // Each login event also opens the connection dialog with the result.
        ShowConnectionWindow(isLogged);
    }

    void Update() {
        MoveCreditsScroll();
    }

    #endregion

    #region BUTTON LOGIC

    void CheackCheat() {
        if (_creditsOpen) {
            cheatCounter++;
            // Presses count only while credits are open. The fifteenth press opens the debug
            // module, and because the counter is never reset, every later press opens it again.
            if (cheatCounter >= 15) {

                OpenDebug();
            }
        }
    }

    void OpenDebug() {
        DebugFacade.Init();
        DebugFacade.CustomAction = MadDayCheats.CreateCheats;
        _controller.OnCloseClick();
        _controller.OnCloseClick();
    }

    void MoveCreditsScroll() {
        if (_creditsOpen && !_isCreditsClicked) {
            // The step grows by 0.0005 on each Update, so the scroll speeds up. After n frames the
            // text has moved 0.0005 × n(n+1)/2, about 2.5 units after 100 frames, and it stops
            // once y passes 345.
            if (_creditsText.transform.localPosition.y <= CreditsTextPosY) {
                _moveDelta += 0.0005f;
                _creditsText.transform.localPosition = new Vector3(_creditsText.transform.localPosition.x, _creditsText.transform.localPosition.y + _moveDelta);
            }
        }
    }

    void ResetCreditsScroll() {
        _moveDelta = 0f;
        _isCreditsClicked = false;
        // Puts the text back at -345, below the limit, and clears the speed and the pause flag so
        // the next scroll starts fresh.
        _creditsText.transform.localPosition = new Vector3(_creditsText.transform.localPosition.x, -CreditsTextPosY);
    }

    public void ShowConnectionWindow(bool isConnected) {
        StartCoroutine(InitDialogWindow(DialogWindowModel.DialogType.Connection, isConnected));
    }

    #endregion

    public void SetMenuFacebookBtn(bool isConnected) {
        // Passing true (connected) hides the button, so it is offered only while the user is
        // logged out.
        _menuFacebookBtn.gameObject.SetActive(!isConnected);
    }

    IEnumerator InitDialogWindow(DialogWindowModel.DialogType type, bool isConnected) {
        if(_dialogWindowModel == null) {
            // The dialog scene is loaded only on the first call; after that the cached model is
            // reused.
            Application.LoadLevelAdditive("DialogCanvas");
            // Waits one frame so the additively loaded scene's objects exist before
            // FindObjectOfType looks for the view.
            yield return 0;
            GameObject go = FindObjectOfType<DialogWindowView>().gameObject;
            IDialogWindowView view = (IDialogWindowView)go.GetComponent(typeof(IDialogWindowView));
            _dialogWindowModel = new DialogWindowModel(view, null);
        }
        _dialogWindowModel.SetPanel(type, true);
        _dialogWindowModel.SetConnectPanel(isConnected);
    }

	#region METHODS

    public void Init(IMenuController controller) {
        _controller = controller;
        AttachEvents();
    }

    public void SetSettingsPanel(bool enable) {
        _mainSettingsPanel.SetActive(enable);
        SetSettingsContent(enable);
    }

    public void SetMusicBtn(bool toggle) {
        if (toggle) {
            // Index 0 is the "on" icon and index 1 the "off" icon, so the list needs at least two
            // entries, and exactly one of them is visible.
            _musicIcons[0].gameObject.SetActive(true);
            _musicIcons[1].gameObject.SetActive(false);
        } else {
            _musicIcons[0].gameObject.SetActive(false);
            _musicIcons[1].gameObject.SetActive(true);
        }
    }

    public void SetSoundBtn(bool toggle) {
        if (toggle) {
            // Same layout as the music icons: index 0 for on, index 1 for off.
            _soundIcons[0].gameObject.SetActive(true);
            _soundIcons[1].gameObject.SetActive(false);
        } else {
            _soundIcons[0].gameObject.SetActive(false);
            _soundIcons[1].gameObject.SetActive(true);
        }
    }

    public void SetSettingsContent(bool enable) {
        _settingsContent.SetActive(enable);
        if (enable) {
            _captionText.text = "SETTINGS";
            // Once progress has been cleared, the reset button keeps its cleared look. Otherwise,
            // opening settings drops any pending yes/no confirmation.
            if (!_progressReseted)
                SetResetBtn(false);
        }
    }

    public void SetCredits(bool enable) {
        _creditsContent.SetActive(enable);
        _captionText.text = "CREDITS";
        // The text is set and the scroll reset on every call, so each opening starts from the
        // bottom.
        _creditsText.text = TeamText;
        _creditsOpen = enable;
        ResetCreditsScroll();
    }

    public void ShowResetConfirmBtns() {
        _resetBtn.gameObject.SetActive(false);
        _resetBtnYes.gameObject.SetActive(true);
        _resetBtnNo.gameObject.SetActive(true);
        foreach (Animation a in _resetAnimList) {
            a.Play();
        }
    }

    public void OnCreditsScrollClick() {
        // A click only pauses the scroll; it resumes the next time SetCredits runs.
        if (!_isCreditsClicked) {
            _isCreditsClicked = true;
        }
    }

    public void SetResetBtn(bool eneble) {
        // true shows a disabled, recolored CLEARED button and sets _progressReseted. false only
        // restores the plain reset button and does not undo that state.
        if (eneble) {
            _resetBtnYes.gameObject.SetActive(false);
            _resetBtnNo.gameObject.SetActive(false);
            _resetBtn.gameObject.SetActive(true);
            _resetBtn.transition = Selectable.Transition.None;
            _resetBtn.GetComponentInChildren<Image>().color = new Color32(9, 92, 185, 255);
            _resetBtn.interactable = false;
            _resetBtn.GetComponentInChildren<Text>().text = "CLEARED";
            _progressReseted = true;
        } else {
            _resetBtnYes.gameObject.SetActive(false);
            _resetBtnNo.gameObject.SetActive(false);
            _resetBtn.gameObject.SetActive(true);
        }
    }

    public void SetFacebookBtn(bool login) {
        _facebookBtn.GetComponentInChildren<Text>().text = login ? "LOG OUT" : "LOG IN";
    }

    public void SetRestoreWindow(bool isRestored) {
        // Exactly one of the success and failure panels is shown inside the restore window.
        restoreWindowFailed.SetActive(!isRestored);
        restoreWindowSuccess.SetActive(isRestored);
        restoreWindow.SetActive(true);
    }

    public void CloseRestoreWindow() {
        restoreWindow.SetActive(false);
    }

    /// <summary>
    /// Should run once, through Init: each call adds another listener to every button, so the
    /// handlers would fire repeatedly.
    /// </summary>
    void AttachEvents() {
        _settingsBtn.onClick.AddListener(_controller.OnSettingsClick);
        _closeBtn.onClick.AddListener(_controller.OnCloseClick);
        _musicBtn.onClick.AddListener(_controller.OnMusicClick);
        _soundBtn.onClick.AddListener(_controller.OnSoundClick);
        _creditsBtn.onClick.AddListener(_controller.OnCreditsClick);
        _resetBtn.onClick.AddListener(_controller.OnResetClick);
        _resetBtnYes.onClick.AddListener(_controller.OnResetYesClick);
        _resetBtnNo.onClick.AddListener(_controller.OnResetNoClick);
        _restoreBtn.onClick.AddListener(_controller.OnRestoreClick);
        _playBtn.onClick.AddListener(_controller.OnPlayClick);
        _facebookBtn.onClick.AddListener(_controller.OnFacebookClick);
        // The endless button is optional; every other button must be assigned in the Inspector,
        // because it is used without a null check.
        if (_playEndlessBtn != null) {
            _playEndlessBtn.onClick.AddListener(
                () => {
                    // Endless mode starts, and the click is logged, only when GetFuelForEndless
                    // returns true. Otherwise a popup reports that there is not enough fuel.
                    if (GameEnergy.GetFuelForEndless()) {
                        Game.LoadLevel(Game.Scene.TripEndless);
                        Lorvizo.Analytics.AnalyticsManager.LogEvent(Lorvizo.Analytics.AnalyticsEvent.menu_clicks.endless, string.Empty, -1);
                    } else {
                        PopUpWindow.instance.Show("Not enough fuel!", 3f);
                    }
                }
                );
        }
        _menuFacebookBtn.onClick.AddListener(_controller.OnMenuFacebookClick);
        _achButton.onClick.AddListener(_controller.OnAchClick);
        _scoreButton.onClick.AddListener(_controller.OnScoreClick);
        // This button goes to CheackCheat directly rather than to a controller handler.
        CheatButton.onClick.AddListener(CheackCheat);
    }

    #endregion
}
