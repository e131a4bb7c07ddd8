/*
 * Unity UI view for the upgrade screen and its super-car variant. `Init` stores the controller and
 * wires the buttons. The five upgrade buttons call per-type controller handlers, and the five
 * "show" buttons each pass their GameObject name to `OnShowUpgrade` or `OnShowSuperCarUpgrade`.
 * Opening a panel plays its `CustomPanelAnim` clip backward; closing plays it forward, then resets
 * the item clips and deactivates the panel. While clips play, the coroutines keep `_isAnimPlaying`
 * true so the controller can poll `IsAnimPlaying`. Upgrade levels are drawn as gold stars, and
 * `SetMaxPrice` replaces a price with "MAXIMUM".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpgradesView : MonoBehaviour, IUpgradesView
{
    /// <summary>
    /// Assigned by `Init` before `AttachEvents` runs; the five method-group listeners are bound to
    /// this instance at that moment.
    /// </summary>
    private IUpgradesController _controller;

    [SerializeField]
    private GameObject _upgPanel;
    [SerializeField]
    private Button _gunBtn;
    [SerializeField]
    private Button _armorBtn;
    [SerializeField]
    private Button _launcherBtn;
    [SerializeField]
    private Button _rechargerBtn;
    [SerializeField]
    private Button _ramBtn;

    [SerializeField]
    private Text _gunPriceText;
    [SerializeField]
    private Text _armorPriceText;
    [SerializeField]
    private Text _launcherPriceText;
    [SerializeField]
    private Text _rechargerPriceText;
    [SerializeField]
    private Text _ramPriceText;

    /// <summary>
    /// Star images for the gun upgrade, indexed by level; the other progress lists work the same
    /// way.
    /// </summary>
    [SerializeField]
    private List<Image> _gunProgressList = new List<Image>();
    public List<GameObject> _gunEffectList = new List<GameObject>();
    [SerializeField]
    private List<Image> _armorProgressList = new List<Image>();
    [SerializeField]
    public List<GameObject> _armorEffectList = new List<GameObject>();
    [SerializeField]
    private List<Image> _launcherProgressList = new List<Image>();
    [SerializeField]
    public List<GameObject> _launcherEffectList = new List<GameObject>();
    [SerializeField]
    private List<Image> _rechargerProgressList = new List<Image>();
    [SerializeField]
    public List<GameObject> _rechargerEffectList = new List<GameObject>();
    [SerializeField]
    private List<Image> _ramProgressList = new List<Image>();
    [SerializeField]
    public List<GameObject> _ramEffectList = new List<GameObject>();
    /// <summary>
    /// Coin icons beside each price, indexed as `SetMaxPrice` uses them: 0 gun, 1 launcher, 2
    /// armor, 3 recharger, 4 ram.
    /// </summary>
    [SerializeField]
    private List<Image> _coinsImagesList = new List<Image>();

    /// <summary>
    /// `AttachEvents` reads indices 0 to 4, so this list and `_showSuperCarUpgBtns` need at least
    /// five entries.
    /// </summary>
    [SerializeField]
    private List<Button> _showUpgradeBtns = new List<Button>(5);
    /// <summary>
    /// One `Animation` per upgrade item, each holding a "Move_out_panel" clip driven by `ShowItem`,
    /// `HideItem` and the close path.
    /// </summary>
    [SerializeField]
    private List<Animation> _showAnimList = new List<Animation>(5);

    [SerializeField]
    private Sprite _goldStarImage;

    [SerializeField]
    private Animation _upgPanelAnim;

    //supercar
    [SerializeField]
    private GameObject _superCarUpgPanel;
    [SerializeField]
    private Animation _superCarUpgPanelAnim;
    [SerializeField]
    private List<Button> _showSuperCarUpgBtns = new List<Button>(5);
    [SerializeField]
    private List<Animation> _showSuperCarAnimList = new List<Animation>(5);

    /// <summary>
    /// Set true every frame by the coroutines while a clip plays. It is reset to false only by the
    /// completion callbacks in the two panel setters.
    /// </summary>
    private bool _isAnimPlaying = false;



    public void Init(IUpgradesController controller)
    {
        _controller = controller;
        AttachEvents();
    }

    /// <summary>
    /// The panel is activated before its animation starts. Opening plays `CustomPanelAnim` backward
    /// from its end. Closing plays it forward, then pins each item's "Move_out_panel" clip at time
    /// 0 with speed 0, waits in `CheckAnim`, and deactivates the panel.
    /// </summary>
    public void SetUpgradesPanel(bool enable)
    {
        if (enable)
        {
            _upgPanel.SetActive(true);
            StartUpgPanelAnim(() => { _isAnimPlaying = false; }, true);
        }
        else
        {
            StartUpgPanelAnim(() =>
            {
                for (int i = 0; i < _showAnimList.Count; i++)
                {
                    // Time 0 with speed 0 holds the clip on its first frame, which returns items
                    // moved by `ShowItem` to their starting pose.
                    _showAnimList[i]["Move_out_panel"].time = 0f;
                    _showAnimList[i]["Move_out_panel"].speed = 0f;
                    _showAnimList[i].Play();
                }

               StartCoroutine(CheckAnim(_showAnimList,() =>
                    {
                        _upgPanel.SetActive(false);
                        _isAnimPlaying = false;
                    }));
                   

               
            }, false);        
        }
    }

    /// <summary>
    /// Same sequence as `SetUpgradesPanel`, applied to the super-car panel and its item animations.
    /// </summary>
    public void SetSuperCarUpgradesPanel(bool enable)
    {
        if (enable)
        {
            _superCarUpgPanel.SetActive(true);
            StartSuperCarUpgPanelAnim(() => { _isAnimPlaying = false; }, true);
        }
        else
        {
            StartSuperCarUpgPanelAnim(() =>
            {
                for (int i = 0; i < _showSuperCarAnimList.Count; i++)
                {
                    _showSuperCarAnimList[i]["Move_out_panel"].time = 0f;
                    _showSuperCarAnimList[i]["Move_out_panel"].speed = 0f;
                    _showSuperCarAnimList[i].Play();
                }

                StartCoroutine(CheckAnim(_showSuperCarAnimList, () =>
                {
                    _superCarUpgPanel.SetActive(false);
                    _isAnimPlaying = false;
                }));



            }, false);
        }
    }

    /// <summary>
    /// For each entry, waits one frame if that animation is playing, then invokes `callBack` inside
    /// the loop. With five entries the callback runs five times.
    /// </summary>
    private IEnumerator CheckAnim(List<Animation> animList,System.Action callBack)
    {
        for (int i = 0; i < animList.Count; i++)
        {
            if (animList[i].isPlaying)
            {
                _isAnimPlaying = true;
                yield return null;
            }

            callBack();
        }
    }

    public void SetGunPrice(int price)
    {
        _gunPriceText.text = price.ToString();
    }

    public void SetArmorPrice(int price)
    {
        _armorPriceText.text = price.ToString();
    }

    public void SetLauncherPrice(int price)
    {
        _launcherPriceText.text = price.ToString();
    }

    public void SetRechargerPrice(int price)
    {
        _rechargerPriceText.text = price.ToString();
    }

    public void SetRamPrice(int price)
    {
        _ramPriceText.text = price.ToString();
    }



    /// <summary>
    /// Hides the type's buy button and coin icon, and writes "MAXIMUM" in the RGBA color (255, 223,
    /// 0, 255). Unlisted types fall to `default` and change nothing.
    /// </summary>
    public void SetMaxPrice(UpgradesModel.UpgType type)
    {
        string maximumText = "MAXIMUM";
        Color32 TextColor = new Color32(255, 223, 0, 255);

        switch (type)
        {
            case UpgradesModel.UpgType.gun:
                _gunBtn.gameObject.SetActive(false);
                _coinsImagesList[0].gameObject.SetActive(false);
                _gunPriceText.text = maximumText;
                _gunPriceText.color = TextColor;
                break;
            case UpgradesModel.UpgType.armor:
                _armorBtn.gameObject.SetActive(false);
                _coinsImagesList[2].gameObject.SetActive(false);
                _armorPriceText.text = maximumText;
                _armorPriceText.color = TextColor;
                break;
            case UpgradesModel.UpgType.launcher:
                _launcherBtn.gameObject.SetActive(false);
                _coinsImagesList[1].gameObject.SetActive(false);
                _launcherPriceText.text = maximumText;
                _launcherPriceText.color = TextColor;
                break;
            case UpgradesModel.UpgType.recharger:
                _rechargerBtn.gameObject.SetActive(false);
                _coinsImagesList[3].gameObject.SetActive(false);
                _rechargerPriceText.text = maximumText;
                _rechargerPriceText.color = TextColor;
                break;
            case UpgradesModel.UpgType.ram:
                _ramBtn.gameObject.SetActive(false);
                _coinsImagesList[4].gameObject.SetActive(false);
                _ramPriceText.text = maximumText;
                _ramPriceText.color = TextColor;
                break;               
            default:
                break;
        }
    }

    /// <summary>
    /// Gives the first `level` images the gold star; images beyond `level` keep their current
    /// sprite. A level above the list count throws `ArgumentOutOfRangeException`, and 0 or a
    /// negative value changes nothing.
    /// </summary>
    public void SetGunProgress(int level)
    {
        for (int i = 0; i < level; i++)
        {
            _gunProgressList[i].sprite = _goldStarImage;
        }
    }

    public void SetArmorProgress(int level)
    {
        for (int i = 0; i < level; i++)
        {
            _armorProgressList[i].sprite = _goldStarImage;
        }
    }

    public void SetLauncherProgress(int level)
    {
        for (int i = 0; i < level; i++)
        {
            _launcherProgressList[i].sprite = _goldStarImage;
        }
    }

    public void SetRechargerProgress(int level)
    {
        for (int i = 0; i < level; i++)
        {
            _rechargerProgressList[i].sprite = _goldStarImage;
        }
    }

    public void SetRamProgress(int level)
    {
        for (int i = 0; i < level; i++)
        {
            _ramProgressList[i].sprite = _goldStarImage;
        }
    }

    /// <summary>
    /// Plays item `index` forward from time 0. When `disable` is 0 or more, that item plays the
    /// same clip backward from its end. The default -1 skips that step.
    /// </summary>
    public void ShowItem(int index, int disable = -1)
    {
        _showAnimList[index]["Move_out_panel"].speed = 1f;
        _showAnimList[index]["Move_out_panel"].time = 0f;
        _showAnimList[index].Play("Move_out_panel");

        if (disable >= 0)
        {
            _showAnimList[disable]["Move_out_panel"].speed = -1f;
            _showAnimList[disable]["Move_out_panel"].time = _showAnimList[disable]["Move_out_panel"].length;
            _showAnimList[disable].Play("Move_out_panel");
        }
    }

    /// <summary>
    /// Plays the clip backward from its full length, reversing the motion of `ShowItem`.
    /// </summary>
    public void HideItem(int current)
    {
        _showAnimList[current]["Move_out_panel"].speed = -1;
        _showAnimList[current]["Move_out_panel"].time = _showAnimList[current]["Move_out_panel"].length;
        _showAnimList[current].Play("Move_out_panel");
    }

    /// <summary>
    /// Same as `ShowItem`, using the super-car item animations.
    /// </summary>
    public void ShowSuperCarItem(int index, int disable = -1)
    {
        _showSuperCarAnimList[index]["Move_out_panel"].speed = 1f;
        _showSuperCarAnimList[index]["Move_out_panel"].time = 0f;
        _showSuperCarAnimList[index].Play("Move_out_panel");

        if (disable >= 0)
        {
            _showSuperCarAnimList[disable]["Move_out_panel"].speed = -1f;
            _showSuperCarAnimList[disable]["Move_out_panel"].time = _showSuperCarAnimList[disable]["Move_out_panel"].length;
            _showSuperCarAnimList[disable].Play("Move_out_panel");
        }
    }

    public bool IsAnimPlaying()
    {
        return _isAnimPlaying;
    }

    /// <summary>
    /// With `isReverse` true, the clip starts at its length with speed -1 and runs back to 0; this
    /// is the opening direction. `WaitForAnimation` then calls `callBack` when it stops.
    /// </summary>
    private void StartUpgPanelAnim(System.Action callBack, bool isReverse = false)
    {
        if (isReverse)
        {
            _upgPanelAnim["CustomPanelAnim"].time = _upgPanelAnim["CustomPanelAnim"].length;
            _upgPanelAnim["CustomPanelAnim"].speed = -1f;
        }
        else
        {
            _upgPanelAnim["CustomPanelAnim"].time = 0f;
            _upgPanelAnim["CustomPanelAnim"].speed = 1f;
        }        

        _upgPanelAnim.Play();
        StartCoroutine(WaitForAnimation(_upgPanelAnim,callBack));
    }

    private void StartSuperCarUpgPanelAnim(System.Action callBack, bool isReverse = false)
    {
        if (isReverse)
        {
            _superCarUpgPanelAnim["CustomPanelAnim"].time = _superCarUpgPanelAnim["CustomPanelAnim"].length;
            _superCarUpgPanelAnim["CustomPanelAnim"].speed = -1f;
        }
        else
        {
            _superCarUpgPanelAnim["CustomPanelAnim"].time = 0f;
            _superCarUpgPanelAnim["CustomPanelAnim"].speed = 1f;
        }

        _superCarUpgPanelAnim.Play();
        StartCoroutine(WaitForAnimation(_superCarUpgPanelAnim, callBack));
    }

    /// <summary>
    /// Polls once per frame while the clip plays. A null `callBack` is allowed and simply skipped.
    /// </summary>
    private IEnumerator WaitForAnimation(Animation anim, System.Action callBack)
    {
        while (anim.isPlaying)
        {
            _isAnimPlaying = true;
            yield return null;
        }

        if (!anim.isPlaying && callBack!=null)
            callBack();
    }

    /// <summary>
    /// The show-button lambdas read the button's `name` at click time, so renaming a button's
    /// GameObject changes the string the controller receives.
    /// </summary>
    private void AttachEvents()
    {
        _gunBtn.onClick.AddListener(_controller.OnGunClick);
        _armorBtn.onClick.AddListener(_controller.OnArmorClick);
        _launcherBtn.onClick.AddListener(_controller.OnLauncherClick);
        _rechargerBtn.onClick.AddListener(_controller.OnRechargerClick);
        _ramBtn.onClick.AddListener(_controller.OnRamClick);

        _showUpgradeBtns[0].onClick.AddListener(() => { _controller.OnShowUpgrade(_showUpgradeBtns[0].name); });
        _showUpgradeBtns[1].onClick.AddListener(() => { _controller.OnShowUpgrade(_showUpgradeBtns[1].name); });
        _showUpgradeBtns[2].onClick.AddListener(() => { _controller.OnShowUpgrade(_showUpgradeBtns[2].name); });
        _showUpgradeBtns[3].onClick.AddListener(() => { _controller.OnShowUpgrade(_showUpgradeBtns[3].name); });
        _showUpgradeBtns[4].onClick.AddListener(() => { _controller.OnShowUpgrade(_showUpgradeBtns[4].name); });

        _showSuperCarUpgBtns[0].onClick.AddListener(() => { _controller.OnShowSuperCarUpgrade(_showSuperCarUpgBtns[0].name); });
        _showSuperCarUpgBtns[1].onClick.AddListener(() => { _controller.OnShowSuperCarUpgrade(_showSuperCarUpgBtns[1].name); });
        _showSuperCarUpgBtns[2].onClick.AddListener(() => { _controller.OnShowSuperCarUpgrade(_showSuperCarUpgBtns[2].name); });
        _showSuperCarUpgBtns[3].onClick.AddListener(() => { _controller.OnShowSuperCarUpgrade(_showSuperCarUpgBtns[3].name); });
        _showSuperCarUpgBtns[4].onClick.AddListener(() => { _controller.OnShowSuperCarUpgrade(_showSuperCarUpgBtns[4].name); });
    }
}
