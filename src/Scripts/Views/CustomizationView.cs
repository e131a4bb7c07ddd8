/*
 * Drives a Unity shop screen for outfit items in five categories (hats, jackets, belts/straps,
 * pants, shoes). The view passes button clicks to an ICustomizationController and gets calls back
 * from it. Those calls relabel and recolour item buttons, fill in prices, show one category panel
 * at a time and change the character's skin. Legacy Animation clips are played forwards or
 * backwards by setting time and speed, and coroutines wait for them to finish. While they wait
 * they keep a shared busy flag set, which IsAnimPlaying reports. Init must run before any click,
 * because every listener calls into the stored controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// MonoBehaviour view behind ICustomizationController. It holds no item data of its own: each state
/// it shows (bought flags, prices, active level) arrives as arguments from the controller.
/// </summary>
public class CustomizationView : MonoBehaviour, ICustomizationView
{
    /// <summary>
    /// Set only by Init. Every listener added in AttachEvents reads it when a click happens, so it
    /// must be non-null by then.
    /// </summary>
    private ICustomizationController _controller;

    /// <summary>
    /// Root of the whole customization screen. SetMainCustomPanel activates it before the open
    /// animation and deactivates it only after the reversed animation ends.
    /// </summary>
    [SerializeField]
    private GameObject _mainCustPanel;

    /// <summary>
    /// Target of SetBobSkin, which passes it a level shifted by one and a category name.
    /// </summary>
    [SerializeField]
    private PlayerShopSkiner Bob;

    /// <summary>
    /// Per-item action buttons for each category, indexed by item level. Each one's first child
    /// Text shows BUY, EQUIP or UNEQUIP, and its first child Image gets the matching colour.
    /// AttachEvents reads entries 0 to 4, so each list needs at least five.
    /// </summary>
    [SerializeField]
    private List<Button> _hatsBtns = new List<Button>();

    [SerializeField]
    private List<Button> _jacketsBtns = new List<Button>();

    [SerializeField]
    private List<Button> _strapsBtns = new List<Button>();

    [SerializeField]
    private List<Button> _pantsBtns = new List<Button>();

    [SerializeField]
    private List<Button> _shoesBtns = new List<Button>();

    /// <summary>
    /// Price labels by item level. SetPrices sets each one to the number or to BOUGHT.
    /// </summary>
    [SerializeField]
    private List<Text> _hatsPrices = new List<Text>();

    [SerializeField]
    private List<Text> _jacketsPrices = new List<Text>();

    [SerializeField]
    private List<Text> _strapsPrices = new List<Text>();

    [SerializeField]
    private List<Text> _pantsPrices = new List<Text>();

    [SerializeField]
    private List<Text> _shoesPrices = new List<Text>();

    /// <summary>
    /// One panel per category, indexed by the numeric value of CustomizationModel.CustomType.
    /// SetCurrentPanel and StartAnimPanel index it with (int)type and HideAllItems casts the index
    /// back, so the list order must match the enum order.
    /// </summary>
    [SerializeField]
    private List<GameObject> _itemsPanels;

    /// <summary>
    /// Not used by any code in this class.
    /// </summary>
    [SerializeField]
    private Button _custBtn;

    /// <summary>
    /// Category tab buttons. Each forwards its click straight to the matching controller handler
    /// with no argument.
    /// </summary>
    [SerializeField]
    private Button _hatsBtn;

    [SerializeField]
    private Button _jacketsBtn;

    [SerializeField]
    private Button _strapsBtn;

    [SerializeField]
    private Button _pantsBtn;

    [SerializeField]
    private Button _shoesBtn;

    /// <summary>
    /// Must hold a clip named "CustomPanelAnim", which StartCustomPanelAnim looks up by name.
    /// </summary>
    [SerializeField]
    private Animation _custPanelAnim;

    /// <summary>
    /// Busy flag shared by all coroutines. WaitForAnimation and CheckAnim set it each frame they
    /// wait, and their callbacks clear it. Overlapping animations can therefore clear it while
    /// another is still running.
    /// </summary>
    private bool _isAnimPlaying;

    #region For Item Animation
    /// <summary>
    /// Preview buttons per item. AttachEvents wires five of each to the controller with the
    /// button's name. The capacity of 5 is only the initial list size; the serialized Inspector
    /// contents decide the real entries.
    /// </summary>
    [SerializeField]
    private List<Button> _showHatsBtns = new List<Button>(5);

    [SerializeField]
    private List<Button> _showJacketsBtns = new List<Button>(5);

    [SerializeField]
    private List<Button> _showStrapsBtns = new List<Button>(5);

    [SerializeField]
    private List<Button> _showPantsBtns = new List<Button>(5);

    [SerializeField]
    private List<Button> _showShoesBtns = new List<Button>(5);

    /// <summary>
    /// Per-item Animation components, each expected to hold a clip named "Move_out_panel". The
    /// Show*Item methods, HideItem and StartAnimPanel drive that clip by index.
    /// </summary>
    [SerializeField]
    private List<Animation> _showHatsAnimList = new List<Animation>(5);

    [SerializeField]
    private List<Animation> _showJacketsAnimList = new List<Animation>(5);

    [SerializeField]
    private List<Animation> _showStrapsAnimList = new List<Animation>(5);

    [SerializeField]
    private List<Animation> _showPantsAnimList = new List<Animation>(5);

    [SerializeField]
    private List<Animation> _showShoesAnimList = new List<Animation>(5);

    /// <summary>
    /// Coin icons beside prices. SetPrices hides the icon for each item already bought.
    /// </summary>
    [SerializeField]
    private List<Image> _hatsCoinsList = new List<Image>();

    [SerializeField]
    private List<Image> _jacketsCoinsList = new List<Image>();

    [SerializeField]
    private List<Image> _strapsCoinsList = new List<Image>();

    [SerializeField]
    private List<Image> _pantsCoinsList = new List<Image>();

    [SerializeField]
    private List<Image> _shoesCoinsList = new List<Image>();
    #endregion 

    #region Implemented methods
    /// <summary>
    /// Stores the controller, then wires every button. The order matters because the listeners
    /// close over _controller. Calling this twice adds every listener a second time.
    /// </summary>
    public void Init(ICustomizationController controller)
    {
        _controller = controller;
        AttachEvents();
    }

    /// <summary>
    /// Opening activates the panel first so its animation can play visibly. Closing deactivates it
    /// only in the completion callback, so the reversed animation stays on screen until it ends.
    /// </summary>
    public void SetMainCustomPanel(bool enable)
    {
        if (enable)
        {
            _mainCustPanel.SetActive(true);
            // Passing enable as isReverse means true plays the clip backwards. The open and close
            // directions are decided by the clip's authored content.
            StartCustomPanelAnim(() => _isAnimPlaying = false, enable);
        }
        else
        {
            StartCustomPanelAnim(() =>
            {
                _mainCustPanel.SetActive(false);
                _isAnimPlaying = false;
            }, enable);
        }
    }

    /// <summary>
    /// Shows the panel for type, then relabels that category's buttons: bought items get blue
    /// EQUIP, unbought get green BUY, and the bought item at activeLevel gets red-orange UNEQUIP.
    /// Example: bouthItems {true,false,true} with activeLevel 2 gives EQUIP, BUY, UNEQUIP.
    /// bouthItems must not be longer than the category's button list.
    /// </summary>
    public void SetCustomItemsPanel (CustomizationModel.CustomType type, bool[] bouthItems, int activeLevel, bool playAnim = true)
    {
        SetCurrentPanel(type, playAnim);

        switch (type)
        {
            case CustomizationModel.CustomType.hats:
                // Resets every button first, so an UNEQUIP left from an earlier call is
                // overwritten before the active one is marked.
                for (int i = 0; i < bouthItems.Length; i++)
                {
                    if (bouthItems[i])
                    {
                        _hatsBtns[i].GetComponentInChildren<Text>().text = "EQUIP";
                        _hatsBtns[i].GetComponentInChildren<Image>().color = new Color32(64, 154, 255, 255);
                    }
                    else
                    {
                        _hatsBtns[i].GetComponentInChildren<Text>().text = "BUY";
                        _hatsBtns[i].GetComponentInChildren<Image>().color = new Color32(44, 188, 41, 255);
                    }
                }
                // -1 means nothing is equipped. Returning here leaves every button as EQUIP or
                // BUY. Any other value must be a valid index into bouthItems.
                if (activeLevel == -1)
                {
                    return;
                }

                // An activeLevel that is not bought keeps its BUY label rather than showing
                // UNEQUIP.
                if (bouthItems[activeLevel])
                {
                    _hatsBtns[activeLevel].GetComponentInChildren<Text>().text = "UNEQUIP";
                    _hatsBtns[activeLevel].GetComponentInChildren<Image>().color = new Color32(255, 85, 49, 255);
                }
                break;
            case CustomizationModel.CustomType.jackets:
                for (int i = 0; i < bouthItems.Length; i++)
                {
                    if (bouthItems[i])
                    {
                        _jacketsBtns[i].GetComponentInChildren<Text>().text = "EQUIP";
                        _jacketsBtns[i].GetComponentInChildren<Image>().color = new Color32(64, 154, 255, 255);
                    }
                    else
                    {
                        _jacketsBtns[i].GetComponentInChildren<Text>().text = "BUY";
                        _jacketsBtns[i].GetComponentInChildren<Image>().color = new Color32(44, 188, 41, 255);
                    }
                }
                if (activeLevel == -1)
                {
                    return;
                }

                if (bouthItems[activeLevel])
                {
                    _jacketsBtns[activeLevel].GetComponentInChildren<Text>().text = "UNEQUIP";
                    _jacketsBtns[activeLevel].GetComponentInChildren<Image>().color = new Color32(255, 85, 49, 255);
                }
                break;
            case CustomizationModel.CustomType.belts:
                for (int i = 0; i < bouthItems.Length; i++)
                {
                    if (bouthItems[i])
                    {
                        _strapsBtns[i].GetComponentInChildren<Text>().text = "EQUIP";
                        _strapsBtns[i].GetComponentInChildren<Image>().color = new Color32(64, 154, 255, 255);
                    }
                    else
                    {
                        _strapsBtns[i].GetComponentInChildren<Text>().text = "BUY";
                        _strapsBtns[i].GetComponentInChildren<Image>().color = new Color32(44, 188, 41, 255);
                    }
                }
                if (activeLevel == -1)
                {
                    return;
                }

                if (bouthItems[activeLevel])
                {
                    _strapsBtns[activeLevel].GetComponentInChildren<Text>().text = "UNEQUIP";
                    _strapsBtns[activeLevel].GetComponentInChildren<Image>().color = new Color32(255, 85, 49, 255);
                }
                break;
            case CustomizationModel.CustomType.pants:
                for (int i = 0; i < bouthItems.Length; i++)
                {
                    if (bouthItems[i])
                    {
                        _pantsBtns[i].GetComponentInChildren<Text>().text = "EQUIP";
                        _pantsBtns[i].GetComponentInChildren<Image>().color = new Color32(64, 154, 255, 255);
                    }
                    else
                    {
                        _pantsBtns[i].GetComponentInChildren<Text>().text = "BUY";
                        _pantsBtns[i].GetComponentInChildren<Image>().color = new Color32(44, 188, 41, 255);
                    }
                }
                if (activeLevel == -1)
                {
                    return;
                }

                if (bouthItems[activeLevel])
                {
                    _pantsBtns[activeLevel].GetComponentInChildren<Text>().text = "UNEQUIP";
                    _pantsBtns[activeLevel].GetComponentInChildren<Image>().color = new Color32(255, 85, 49, 255);
                }
                break;
            case CustomizationModel.CustomType.shoes:
                for (int i = 0; i < bouthItems.Length; i++)
                {
                    if (bouthItems[i])
                    {
                        _shoesBtns[i].GetComponentInChildren<Text>().text = "EQUIP";
                        _shoesBtns[i].GetComponentInChildren<Image>().color = new Color32(64, 154, 255, 255);
                    }
                    else
                    {
                        _shoesBtns[i].GetComponentInChildren<Text>().text = "BUY";
                        _shoesBtns[i].GetComponentInChildren<Image>().color = new Color32(44, 188, 41, 255);
                    }
                }
                if (activeLevel == -1)
                {
                    return;
                }

                if (bouthItems[activeLevel])
                {
                    _shoesBtns[activeLevel].GetComponentInChildren<Text>().text = "UNEQUIP";
                    _shoesBtns[activeLevel].GetComponentInChildren<Image>().color = new Color32(255, 85, 49, 255);
                }
                break;
        }
    }

    /// <summary>
    /// Fills the price labels for one category. Bought items show BOUGHT with the coin icon hidden,
    /// and the rest show prices[i]. prices must be at least as long as bouthItems, and both index
    /// the same item order as the label lists.
    /// </summary>
    public void SetPrices(CustomizationModel.CustomType type, bool[] bouthItems, int[] prices)
    {
        switch (type)
        {
            case CustomizationModel.CustomType.hats:
                for (int i = 0; i < bouthItems.Length; i++)
                {
                    // Bought items only ever hide the coin icon. The else branch never reactivates
                    // it, so the icon stays as last set.
                    if (bouthItems[i])
                    {
                        _hatsCoinsList[i].gameObject.SetActive(false);
                        _hatsPrices[i].text = "BOUGHT";
                    }
                    else
                    {
                        // ToString uses the current culture's integer format, e.g. 1500 becomes
                        // "1500".
                        _hatsPrices[i].text = prices[i].ToString();
                    }
                }
                break;
            case CustomizationModel.CustomType.jackets:
                for (int i = 0; i < bouthItems.Length; i++)
                {
                    if (bouthItems[i])
                    {
                        _jacketsCoinsList[i].gameObject.SetActive(false);
                        _jacketsPrices[i].text = "BOUGHT";
                    }
                    else
                    {
                        _jacketsPrices[i].text = prices[i].ToString();
                    }
                }
                break;
            case CustomizationModel.CustomType.belts:
                for (int i = 0; i < bouthItems.Length; i++)
                {
                    if (bouthItems[i])
                    {
                        _strapsCoinsList[i].gameObject.SetActive(false);
                        _strapsPrices[i].text = "BOUGHT";
                    }
                    else
                    {
                        _strapsPrices[i].text = prices[i].ToString();
                    }
                }
                break;
            case CustomizationModel.CustomType.pants:
                for (int i = 0; i < bouthItems.Length; i++)
                {
                    if (bouthItems[i])
                    {
                        _pantsCoinsList[i].gameObject.SetActive(false);
                        _pantsPrices[i].text = "BOUGHT";
                    }
                    else
                    {
                        _pantsPrices[i].text = prices[i].ToString();
                    }
                }
                break;
            case CustomizationModel.CustomType.shoes:
                for (int i = 0; i < bouthItems.Length; i++)
                {
                    if (bouthItems[i])
                    {
                        _shoesCoinsList[i].gameObject.SetActive(false);
                        _shoesPrices[i].text = "BOUGHT";
                    }
                    else
                    {
                        _shoesPrices[i].text = prices[i].ToString();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Runs StartAnimPanel on every category panel that is currently active. With playAnim false
    /// the panel clip runs backwards from its end; with true it runs forwards and goes on to the
    /// item clips. Inactive panels are skipped, and none are deactivated here.
    /// </summary>
    public void HideAllItems(bool playAnim = true)
    {
        for (int i = 0; i < _itemsPanels.Count; i++)
        {
            // The i to CustomType cast relies on _itemsPanels being in enum order.
            if (!playAnim)
            {
                if (_itemsPanels[i].gameObject.activeSelf)
                {
                    StartAnimPanel((CustomizationModel.CustomType)i, true);
                }
            }
            else
            {
                if (_itemsPanels[i].gameObject.activeSelf)
                {
                    StartAnimPanel((CustomizationModel.CustomType)i, false);
                }
            }
        }
    }

    /// <summary>
    /// Relabels one item button. unequip true shows red-orange UNEQUIP, meaning the item is now
    /// worn; false restores blue EQUIP. current must be a valid index into that category's button
    /// list.
    /// </summary>
    public void SetUnequipItem(CustomizationModel.CustomType type, int current, bool unequip)
    {
        switch (type)
        {
            case CustomizationModel.CustomType.hats:
                if (unequip)
                {
                    _hatsBtns[current].GetComponentInChildren<Text>().text = "UNEQUIP";
                    _hatsBtns[current].GetComponentInChildren<Image>().color = new Color32(255, 85, 49, 255);
                }
                else
                {
                    _hatsBtns[current].GetComponentInChildren<Text>().text = "EQUIP";
                    _hatsBtns[current].GetComponentInChildren<Image>().color = new Color32(64, 154, 255, 255);
                }
                break;
            case CustomizationModel.CustomType.jackets:
                if (unequip)
                {
                    _jacketsBtns[current].GetComponentInChildren<Text>().text = "UNEQUIP";
                    _jacketsBtns[current].GetComponentInChildren<Image>().color = new Color32(255, 85, 49, 255);
                }
                else
                {
                    _jacketsBtns[current].GetComponentInChildren<Text>().text = "EQUIP";
                    _jacketsBtns[current].GetComponentInChildren<Image>().color = new Color32(64, 154, 255, 255);
                }
                break;
            case CustomizationModel.CustomType.belts:
                if (unequip)
                {
                    _strapsBtns[current].GetComponentInChildren<Text>().text = "UNEQUIP";
                    _strapsBtns[current].GetComponentInChildren<Image>().color = new Color32(255, 85, 49, 255);
                }
                else
                {
                    _strapsBtns[current].GetComponentInChildren<Text>().text = "EQUIP";
                    _strapsBtns[current].GetComponentInChildren<Image>().color = new Color32(64, 154, 255, 255);
                }
                break;
            case CustomizationModel.CustomType.pants:
                if (unequip)
                {
                    _pantsBtns[current].GetComponentInChildren<Text>().text = "UNEQUIP";
                    _pantsBtns[current].GetComponentInChildren<Image>().color = new Color32(255, 85, 49, 255);
                }
                else
                {
                    _pantsBtns[current].GetComponentInChildren<Text>().text = "EQUIP";
                    _pantsBtns[current].GetComponentInChildren<Image>().color = new Color32(64, 154, 255, 255);
                }
                break;
            case CustomizationModel.CustomType.shoes:
                if (unequip)
                {
                    _shoesBtns[current].GetComponentInChildren<Text>().text = "UNEQUIP";
                    _shoesBtns[current].GetComponentInChildren<Image>().color = new Color32(255, 85, 49, 255);
                }
                else
                {
                    _shoesBtns[current].GetComponentInChildren<Text>().text = "EQUIP";
                    _shoesBtns[current].GetComponentInChildren<Image>().color = new Color32(64, 154, 255, 255);
                }
                break;
        }
    }

    /// <summary>
    /// Maps each category to the name ChangeSkin expects and shifts the level by one. Example: hats
    /// at level 2 calls ChangeSkin(3, "HatUpgrades"), and level -1 becomes 0.
    /// </summary>
    public void SetBobSkin(CustomizationModel.CustomType type, int level)
    {
        switch (type)
        {
            case CustomizationModel.CustomType.hats:
                Bob.ChangeSkin(level + 1, "HatUpgrades");
                break;
            case CustomizationModel.CustomType.jackets:
                Bob.ChangeSkin(level + 1, "BodyUpgrades");
                break;
            case CustomizationModel.CustomType.belts:
                Bob.ChangeSkin(level + 1, "BeltUpgrades");
                break;
            case CustomizationModel.CustomType.pants:
                Bob.ChangeSkin(level + 1, "PantsUpgrades");
                break;
            case CustomizationModel.CustomType.shoes:
                Bob.ChangeSkin(level + 1, "ShoesUpgrades");
                break;
        }
    }
    #endregion

    /// <summary>
    /// Deactivates every active category panel, then activates only the one for type. At most one
    /// panel is active afterwards. Activation comes before StartAnimPanel so its
    /// GetComponentInChildren lookup finds the Animation on an active hierarchy.
    /// </summary>
    private void SetCurrentPanel(CustomizationModel.CustomType type, bool playAnim = true)
    {
        for (int i = 0; i < _itemsPanels.Count; i++)
        {
            if (_itemsPanels[i].activeSelf)
            {
                _itemsPanels[i].SetActive(false);
            }
        }
        _itemsPanels[(int)type].SetActive(true);
        if (playAnim) StartAnimPanel(type, true);
    }

    /// <summary>
    /// Plays "CustomPanelAnim" on the main panel forwards, or backwards from its end when isReverse
    /// is set. WaitForAnimation then runs callBack once the Animation stops.
    /// </summary>
    public void StartCustomPanelAnim(Action callBack, bool isReverse = false)
    {
        if (isReverse)
        {
            // The clip's time is jumped to its length before the speed goes negative, so the
            // reverse run starts at the final frame and plays down to zero. Without it the reverse
            // would start wherever the clip last stopped.
            _custPanelAnim["CustomPanelAnim"].time = _custPanelAnim["CustomPanelAnim"].length;
            _custPanelAnim["CustomPanelAnim"].speed = -1;
        }
        else
        {
            // The forward branch does not reset time, so the clip starts from wherever its time
            // currently is.
            _custPanelAnim["CustomPanelAnim"].speed = 1;
        }
        _custPanelAnim.Play();
        // StartCoroutine runs the coroutine up to its first yield before returning. If the
        // Animation is already playing, the busy flag is therefore set by the time this method
        // returns.
        StartCoroutine(WaitForAnimation(_custPanelAnim, callBack));
    }

    #region Hats item methods
    /// <summary>
    /// Plays item index's "Move_out_panel" clip forwards. If disable is 0 or more, it also plays
    /// that item's clip backwards from its end. The default -1 leaves every other item alone. The
    /// other four Show*Item methods do the same on their own category's list.
    /// </summary>
    public void ShowHatItem(int index, int disable = -1)
    {
        _showHatsAnimList[index].Play();
        // Speed is set right after Play in the same frame, so the clip advances forwards from its
        // first update. Its time is not reset here.
        _showHatsAnimList[index]["Move_out_panel"].speed = 1;
        if (disable >= 0)
        {
            // Same reversal as in StartCustomPanelAnim: jump to the clip's end, then run at speed
            // -1 back towards zero.
            _showHatsAnimList[disable]["Move_out_panel"].time = _showHatsAnimList[disable]["Move_out_panel"].length;
            _showHatsAnimList[disable]["Move_out_panel"].speed = -1;
            _showHatsAnimList[disable].Play();
        }
    }
    #endregion

    #region Jackets item methods
    public void ShowJacketItem( int index, int disable = -1)
    {
        _showJacketsAnimList[index].Play();
        _showJacketsAnimList[index]["Move_out_panel"].speed = 1;
        if (disable >= 0)
        {
            _showJacketsAnimList[disable]["Move_out_panel"].time = _showJacketsAnimList[disable]["Move_out_panel"].length;
            _showJacketsAnimList[disable]["Move_out_panel"].speed = -1;
            _showJacketsAnimList[disable].Play();
        }
    }
    #endregion

    #region Straps item methods
    public void ShowStrapItem(int index, int disable = -1)
    {
        _showStrapsAnimList[index].Play();
        _showStrapsAnimList[index]["Move_out_panel"].speed = 1;
        if (disable >= 0)
        {
            _showStrapsAnimList[disable]["Move_out_panel"].time = _showStrapsAnimList[disable]["Move_out_panel"].length;
            _showStrapsAnimList[disable]["Move_out_panel"].speed = -1;
            _showStrapsAnimList[disable].Play();
        }
    }
    #endregion

    #region Pants item methods
    public void ShowPantsItem(int index, int disable = -1)
    {
        _showPantsAnimList[index].Play();
        _showPantsAnimList[index]["Move_out_panel"].speed = 1;
        if (disable >= 0)
        {
            _showPantsAnimList[disable]["Move_out_panel"].time = _showPantsAnimList[disable]["Move_out_panel"].length;
            _showPantsAnimList[disable]["Move_out_panel"].speed = -1;
            _showPantsAnimList[disable].Play();
        }
    }
    #endregion

    #region Shoes item methods
    public void ShowShoesItem(int index, int disable = -1)
    {
        _showShoesAnimList[index].Play();
        _showShoesAnimList[index]["Move_out_panel"].speed = 1;
        if (disable >= 0)
        {
            _showShoesAnimList[disable]["Move_out_panel"].time = _showShoesAnimList[disable]["Move_out_panel"].length;
            _showShoesAnimList[disable]["Move_out_panel"].speed = -1;
            _showShoesAnimList[disable].Play();
        }
    }

    /// <summary>
    /// Plays one item's "Move_out_panel" clip backwards from its end. This is the same as the
    /// disable branch of the Show*Item methods, but it picks the list by category.
    /// </summary>
    public void HideItem(CustomizationModel.CustomType type, int current)
    {
        // The new list is only a placeholder that each known category replaces. An unmatched type
        // would leave it empty and make the indexing below throw.
        List<Animation> list = new List<Animation>();
        switch (type)
        {
            case CustomizationModel.CustomType.hats:
                list = _showHatsAnimList;
                break;
            case CustomizationModel.CustomType.jackets:
                list = _showJacketsAnimList;
                break;
            case CustomizationModel.CustomType.belts:
                list = _showStrapsAnimList;
                break;
            case CustomizationModel.CustomType.pants:
                list = _showPantsAnimList;
                break;
            case CustomizationModel.CustomType.shoes:
                list = _showShoesAnimList;
                break;
        }
        // current must be a valid index into the chosen list. No bounds check is made.
        list[current]["Move_out_panel"].time = list[current]["Move_out_panel"].length;
        list[current]["Move_out_panel"].speed = -1;
        list[current].Play();
    }
    #endregion

    /// <summary>
    /// Plays the panel's "CustomPanelAnim" forwards from 0 or backwards from its end. On the
    /// forward path, once that clip stops, every item's "Move_out_panel" clip is set to time 0 and
    /// speed 0 and played, and then CheckAnim's callback deactivates the object holding the panel
    /// Animation.
    /// </summary>
    private void StartAnimPanel(CustomizationModel.CustomType type, bool isReverse = false)
    {
        // Picked only on the forward path. On the reverse path it stays empty and is never read.
        List<Animation> animList = new List<Animation>();
        if (!isReverse)
        {
            switch (type)
            {
                case CustomizationModel.CustomType.hats:
                    animList = _showHatsAnimList;
                    break;
                case CustomizationModel.CustomType.jackets:
                    animList = _showJacketsAnimList;
                    break;
                case CustomizationModel.CustomType.belts:
                    animList = _showStrapsAnimList;
                    break;
                case CustomizationModel.CustomType.pants:
                    animList = _showPantsAnimList;
                    break;
                case CustomizationModel.CustomType.shoes:
                    animList = _showShoesAnimList;
                    break;
            }
        }

        // GetComponentInChildren searches the panel and its children and returns the first active
        // Animation. The panel must contain one with a "CustomPanelAnim" clip.
        var anim = _itemsPanels[(int)type].GetComponentInChildren<Animation>();
        if (isReverse)
        {
            // Reverse run: start at the end and play down to 0, as in StartCustomPanelAnim.
            anim["CustomPanelAnim"].time = anim["CustomPanelAnim"].length;
            anim["CustomPanelAnim"].speed = -1;
        }
        else
        {
            // Forward runs reset time to 0 so they always play the clip from its start.
            anim["CustomPanelAnim"].time = 0;
            anim["CustomPanelAnim"].speed = 1;
        }
        anim.Play();

        // The outer wait ends when the panel clip stops. On the forward path a second
        // WaitForAnimation on the same, already stopped Animation calls its callback at once,
        // inside StartCoroutine.
        StartCoroutine(WaitForAnimation(anim, () =>
        {
            if (!isReverse)
            {
                StartCoroutine( WaitForAnimation(anim, () =>
                {
                    for (int i = 0; i < animList.Count; i++)
                    {
                        // Time 0 with speed 0 holds every item clip at its first frame while
                        // playing. Later Show*Item calls then start from that pose once they set
                        // speed 1.
                        animList[i]["Move_out_panel"].time = 0;
                        animList[i]["Move_out_panel"].speed = 0;
                        animList[i].Play();
                    }
                    // CheckAnim invokes this callback once for each entry in animList.
                    StartCoroutine(CheckAnim(animList, () =>
                    {
                        anim.gameObject.SetActive(false);
                        _isAnimPlaying = false;
                    }));
                }));
            }
            // Runs right after the inner coroutine is started, so the flag is false here even on
            // the forward path. Only later CheckAnim frames set it true again.
            _isAnimPlaying = false;
        }));
    }

    /// <summary>
    /// Walks the list once. For each Animation still playing it sets the busy flag and waits one
    /// frame, then calls callBack. With five entries the callback runs five times; with an empty
    /// list it never runs. It does not loop until an Animation stops.
    /// </summary>
    private IEnumerator CheckAnim(List<Animation> animList, Action callBack)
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

    /// <summary>
    /// Polls once per frame until the Animation stops, keeping the busy flag true meanwhile. It
    /// then calls callBack unless that is null. If the Animation is not playing when this starts,
    /// the callback runs immediately with no frame delay.
    /// </summary>
    private IEnumerator WaitForAnimation(Animation anim, Action callBack)
    {
        while (anim.isPlaying)
        {
            _isAnimPlaying = true;
            yield return null;
        }
        // The isPlaying check here is always true after the loop exits. Only the null check
        // decides whether the callback runs.
        if (!anim.isPlaying && callBack != null)
        {
            callBack();
        }
    }

    /// <summary>
    /// Returns the shared busy flag, so callers can tell whether a tracked animation wait is in
    /// progress.
    /// </summary>
    public bool IsAnimPlaying()
    {
        return _isAnimPlaying;
    }

    /// <summary>
    /// Adds every click listener. It needs _controller set and at least five buttons in each
    /// per-item and preview list, or the fixed indexes 0 to 4 throw.
    /// </summary>
    private void AttachEvents()
    {
        // Method-group listeners bind the controller instance held at this moment. A controller
        // replaced later would not receive these tab clicks.
        _hatsBtn.onClick.AddListener(_controller.OnHatsClick);
        _jacketsBtn.onClick.AddListener(_controller.OnJacketsClick);
        _strapsBtn.onClick.AddListener(_controller.OnStrapsClick);
        _pantsBtn.onClick.AddListener(_controller.OnPantsClick);
        _shoesBtn.onClick.AddListener(_controller.OnShoesClick);

        // Each lambda reads the list and the button's name when the click happens, not when it is
        // added. The controller receives the GameObject name, not the index, so button names must
        // be what the controller expects to parse.
        _hatsBtns[0].onClick.AddListener(() => _controller.OnHatItemClick(_hatsBtns[0].name));
        _hatsBtns[1].onClick.AddListener(() => _controller.OnHatItemClick(_hatsBtns[1].name));
        _hatsBtns[2].onClick.AddListener(() => _controller.OnHatItemClick(_hatsBtns[2].name));
        _hatsBtns[3].onClick.AddListener(() => _controller.OnHatItemClick(_hatsBtns[3].name));
        _hatsBtns[4].onClick.AddListener(() => _controller.OnHatItemClick(_hatsBtns[4].name));

        _jacketsBtns[0].onClick.AddListener(() => _controller.OnJacketItemClick(_jacketsBtns[0].name));
        _jacketsBtns[1].onClick.AddListener(() => _controller.OnJacketItemClick(_jacketsBtns[1].name));
        _jacketsBtns[2].onClick.AddListener(() => _controller.OnJacketItemClick(_jacketsBtns[2].name));
        _jacketsBtns[3].onClick.AddListener(() => _controller.OnJacketItemClick(_jacketsBtns[3].name));
        _jacketsBtns[4].onClick.AddListener(() => _controller.OnJacketItemClick(_jacketsBtns[4].name));

        _strapsBtns[0].onClick.AddListener(() => _controller.OnStrapItemClick(_strapsBtns[0].name));
        _strapsBtns[1].onClick.AddListener(() => _controller.OnStrapItemClick(_strapsBtns[1].name));
        _strapsBtns[2].onClick.AddListener(() => _controller.OnStrapItemClick(_strapsBtns[2].name));
        _strapsBtns[3].onClick.AddListener(() => _controller.OnStrapItemClick(_strapsBtns[3].name));
        _strapsBtns[4].onClick.AddListener(() => _controller.OnStrapItemClick(_strapsBtns[4].name));

        _pantsBtns[0].onClick.AddListener(() => _controller.OnPantsItemClick(_pantsBtns[0].name));
        _pantsBtns[1].onClick.AddListener(() => _controller.OnPantsItemClick(_pantsBtns[1].name));
        _pantsBtns[2].onClick.AddListener(() => _controller.OnPantsItemClick(_pantsBtns[2].name));
        _pantsBtns[3].onClick.AddListener(() => _controller.OnPantsItemClick(_pantsBtns[3].name));
        _pantsBtns[4].onClick.AddListener(() => _controller.OnPantsItemClick(_pantsBtns[4].name));

        _shoesBtns[0].onClick.AddListener(() => _controller.OnShoesItemClick(_shoesBtns[0].name));
        _shoesBtns[1].onClick.AddListener(() => _controller.OnShoesItemClick(_shoesBtns[1].name));
        _shoesBtns[2].onClick.AddListener(() => _controller.OnShoesItemClick(_shoesBtns[2].name));
        _shoesBtns[3].onClick.AddListener(() => _controller.OnShoesItemClick(_shoesBtns[3].name));
        _shoesBtns[4].onClick.AddListener(() => _controller.OnShoesItemClick(_shoesBtns[4].name));

        // Preview buttons follow the same pattern, passing their own GameObject name to the
        // category's OnShow handler.
        _showHatsBtns[0].onClick.AddListener(() => _controller.OnShowHatsClick(_showHatsBtns[0].name));
        _showHatsBtns[1].onClick.AddListener(() => _controller.OnShowHatsClick(_showHatsBtns[1].name));
        _showHatsBtns[2].onClick.AddListener(() => _controller.OnShowHatsClick(_showHatsBtns[2].name));
        _showHatsBtns[3].onClick.AddListener(() => _controller.OnShowHatsClick(_showHatsBtns[3].name));
        _showHatsBtns[4].onClick.AddListener(() => _controller.OnShowHatsClick(_showHatsBtns[4].name));

        _showJacketsBtns[0].onClick.AddListener(() => _controller.OnShowJacketClick(_showJacketsBtns[0].name));
        _showJacketsBtns[1].onClick.AddListener(() => _controller.OnShowJacketClick(_showJacketsBtns[1].name));
        _showJacketsBtns[2].onClick.AddListener(() => _controller.OnShowJacketClick(_showJacketsBtns[2].name));
        _showJacketsBtns[3].onClick.AddListener(() => _controller.OnShowJacketClick(_showJacketsBtns[3].name));
        _showJacketsBtns[4].onClick.AddListener(() => _controller.OnShowJacketClick(_showJacketsBtns[4].name));

        _showStrapsBtns[0].onClick.AddListener(() => _controller.OnShowStrapsClick(_showStrapsBtns[0].name));
        _showStrapsBtns[1].onClick.AddListener(() => _controller.OnShowStrapsClick(_showStrapsBtns[1].name));
        _showStrapsBtns[2].onClick.AddListener(() => _controller.OnShowStrapsClick(_showStrapsBtns[2].name));
        _showStrapsBtns[3].onClick.AddListener(() => _controller.OnShowStrapsClick(_showStrapsBtns[3].name));
        _showStrapsBtns[4].onClick.AddListener(() => _controller.OnShowStrapsClick(_showStrapsBtns[4].name));

        _showPantsBtns[0].onClick.AddListener(() => _controller.OnShowPantsClick(_showPantsBtns[0].name));
        _showPantsBtns[1].onClick.AddListener(() => _controller.OnShowPantsClick(_showPantsBtns[1].name));
        _showPantsBtns[2].onClick.AddListener(() => _controller.OnShowPantsClick(_showPantsBtns[2].name));
        _showPantsBtns[3].onClick.AddListener(() => _controller.OnShowPantsClick(_showPantsBtns[3].name));
        _showPantsBtns[4].onClick.AddListener(() => _controller.OnShowPantsClick(_showPantsBtns[4].name));

        _showShoesBtns[0].onClick.AddListener(() => _controller.OnShowShoesClick(_showShoesBtns[0].name));
        _showShoesBtns[1].onClick.AddListener(() => _controller.OnShowShoesClick(_showShoesBtns[1].name));
        _showShoesBtns[2].onClick.AddListener(() => _controller.OnShowShoesClick(_showShoesBtns[2].name));
        _showShoesBtns[3].onClick.AddListener(() => _controller.OnShowShoesClick(_showShoesBtns[3].name));
        _showShoesBtns[4].onClick.AddListener(() => _controller.OnShowShoesClick(_showShoesBtns[4].name));
    }
}
