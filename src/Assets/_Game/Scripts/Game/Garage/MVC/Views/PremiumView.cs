/*
 * Unity view for the premium panel. It wires button clicks to the controller, sets button labels
 * and colours by item state, shows prices and plays panel animations. Item buttons pass their
 * GameObject names to the controller, which parses them as 1-based indices. Opening and closing
 * the panel play the "CustomPanelAnim" clip through coroutines that keep _isAnimPlaying true while
 * clips run. Item panels share a "Move_out_panel" clip played forward to show and backward to
 * hide. Init must run before any click, since it sets the controller the listeners call.
 */
using Lorvizo.InAppPurchases;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PremiumView : MonoBehaviour, IPremiumView {

    #region Vars

    [SerializeField]
    private GameObject _premiumPanel;
    [SerializeField]
    private Animation _premiumPanelAnim;
    [SerializeField]
    private GameObject _loadingTextObj;

    private IPremiumController _controller;
    /// <summary>
    /// Set true by the wait coroutines on each frame a watched clip plays, and cleared only in the
    /// callbacks passed to them.
    /// </summary>
    private bool _isAnimPlaying;

    /// <summary>
    /// Indexed by item: 0 to 2 are vehicles and 3 is the super gun. AttachEvents also reads index 4
    /// of both button lists.
    /// </summary>
    [SerializeField]
    private List<Button> _showItemsBtns = new List<Button>();
    [SerializeField]
    private List<Button> _buyItemsBtns = new List<Button>();
    [SerializeField]
    private List<Animation> _itemsAnimList = new List<Animation>();

    /// <summary>
    /// One label for each of items 0 to 3, filled by SetPrices.
    /// </summary>
    [SerializeField]
    private List<Text> _prices = new List<Text>();

    #endregion

    public void Init(IPremiumController controller) {
        _controller = controller;

        AttachEvents();
    }

    /// <summary>
    /// Opening activates the panel, fills prices and buttons, then plays the panel clip in reverse
    /// from its end. Closing plays the clip forward, then runs ResetItemsAnim, which deactivates
    /// the panel once the item clips finish.
    /// </summary>
    public void SetPremiumPanel(bool enable) {
        if(enable) {
            _premiumPanel.SetActive(true);

            //get prices
            SetPrices();
            SetPremiumItems(Progress.premium.boughtItems, Progress.game.activeCar - 1);

            StartPremiumPanelAnim(() => {
                _isAnimPlaying = false;
            }, true);
        } else {
            StartPremiumPanelAnim(ResetItemsAnim, false);
        }
    }

    /// <summary>
    /// Rewinds the item's clip and plays it forward; a non-negative disable plays that item's clip
    /// backward, so one call swaps the open panel.
    /// </summary>
    public void ShowPremiumItem(int index, int disable = -1) {
        _itemsAnimList[index]["Move_out_panel"].speed = 1;
        _itemsAnimList[index]["Move_out_panel"].time = 0;
        _itemsAnimList[index].Play("Move_out_panel");

        if(disable >= 0) {
            // Time is set to the clip length before reversing; at time 0 a negative speed would
            // end the clip at once.
            _itemsAnimList[disable]["Move_out_panel"].time = _itemsAnimList[disable]["Move_out_panel"].length;
            _itemsAnimList[disable]["Move_out_panel"].speed = -1;
            _itemsAnimList[disable].Play();
        }
    }

    /// <summary>
    /// Plays every item clip forward from the start, then CheckAnim waits for each clip and
    /// deactivates the panel.
    /// </summary>
    public void ResetItemsAnim() {
        for(int i = 0; i < _itemsAnimList.Count; i++) {
            _itemsAnimList[i]["Move_out_panel"].time = 0;
            _itemsAnimList[i]["Move_out_panel"].speed = 1;
            _itemsAnimList[i].Play("Move_out_panel");
        }

        StartCoroutine(CheckAnim(_itemsAnimList, () => {
            _premiumPanel.SetActive(false);
            _isAnimPlaying = false;
        }));
    }

    public bool IsAnimPlaying() { return _isAnimPlaying; }

    public void SetLoadingGOActive(bool b) { _loadingTextObj.SetActive(b); }

    /// <summary>
    /// Sets items 0 to 3 to BUY or EQUIP from bought, then marks the active car and, if equipped,
    /// the super gun as UNEQUIP; bought needs at least four entries. Example: bought
    /// {true,false,false,true}, activeItem 0 and the gun not equipped give UNEQUIP, BUY, BUY,
    /// EQUIP.
    /// </summary>
    public void SetPremiumItems(bool[] bought, int activeItem) {
        for(int i = 0; i < 4; i++) {
            if(bought[i])
                SetBtnEquip(i);
            else
                SetBtnBuy(i);
        }

        SetBtnUnequip(activeItem);

        if(Progress.premium.superGunEquiped)
            SetBtnUnequip(3);

        SetPrices();
    }

    public void SetBtnBuy(int current) {
        _buyItemsBtns[current].GetComponentInChildren<Text>().text = "BUY";
        _buyItemsBtns[current].GetComponentInChildren<Image>().color = new Color32(44, 188, 41, 255);
    }

    public void SetBtnEquip(int current) {
        _buyItemsBtns[current].GetComponentInChildren<Text>().text = "EQUIP";
        _buyItemsBtns[current].GetComponentInChildren<Image>().color = new Color32(64, 154, 255, 255);
    }

    /// <summary>
    /// A negative index, as passed when activeCar is 0, leaves every button unchanged.
    /// </summary>
    public void SetBtnUnequip(int current) {
        if(current < 0)
            return;

        _buyItemsBtns[current].GetComponentInChildren<Text>().text = "UNEQUIP";
        _buyItemsBtns[current].GetComponentInChildren<Image>().color = new Color32(255, 85, 49, 255);
    }

    public void HideItem(int current) {
        _itemsAnimList[current]["Move_out_panel"].speed = -1;
        _itemsAnimList[current]["Move_out_panel"].time = _itemsAnimList[current]["Move_out_panel"].length;
        _itemsAnimList[current].Play("Move_out_panel");
    }

    #region UIAnimations

    /// <summary>
    /// Only the reverse branch rewinds to the end; the forward branch keeps the clip's current
    /// time. WaitForAnimation runs the callback after playback stops.
    /// </summary>
    private void StartPremiumPanelAnim(Action callBack, bool isReverse = false) {
        if(isReverse) {
            _premiumPanelAnim["CustomPanelAnim"].time = _premiumPanelAnim["CustomPanelAnim"].length;
            _premiumPanelAnim["CustomPanelAnim"].speed = -1f;
        } else
            _premiumPanelAnim["CustomPanelAnim"].speed = 1f;

        _premiumPanelAnim.Play();

        StartCoroutine(WaitForAnimation(_premiumPanelAnim, callBack));
    }

    /// <summary>
    /// Checks isPlaying once per frame. If the clip is already stopped at the first check, the
    /// callback runs inside StartCoroutine in the same frame.
    /// </summary>
    private IEnumerator WaitForAnimation(Animation anim, Action callBack) {
        while(anim.isPlaying) {
            _isAnimPlaying = true;
            yield return null;
        }

        if(!anim.isPlaying)
            if(callBack != null)
                callBack();
    }

    /// <summary>
    /// Waits for the clips one after another; a clip that finished while an earlier one played is
    /// passed at once, so the callback runs after all have stopped.
    /// </summary>
    private IEnumerator CheckAnim(List<Animation> animList, Action callBack) {
        for(int i = 0; i < animList.Count; i++) {
            while(animList[i].isPlaying) {
                _isAnimPlaying = true;
                yield return null;
            }
        }

        callBack();
    }

    #endregion

    /// <summary>
    /// Owned items show BOUGHT, and the rest get their price from SetPrice.
    /// </summary>
    private void SetPrices() {
        for(int i = 0; i < 4; i++) {
            if(Progress.premium.boughtItems[i])
                _prices[i].text = "BOUGHT";
            else
                SetPrice(i);
        }
    }

    /// <summary>
    /// A null or empty store price falls back to the matching default string in PriceConfig.
    /// </summary>
    private void SetPrice(int current) {
        switch(current) {
            case 0: //Buggy
                string priceBug = InAppManager.instance.GetPrice(Purchase.Buggy);
                _prices[0].text = String.IsNullOrEmpty(priceBug) ? PriceConfig.instance.carPrices.buggyDefaultPrice : priceBug;
                break;
            case 1: //Bike
                string priceBike = InAppManager.instance.GetPrice(Purchase.Bike);
                _prices[1].text = String.IsNullOrEmpty(priceBike) ? PriceConfig.instance.carPrices.bikeDefaultPrice : priceBike;
                break;
            case 2: //Jetpack
                string priceJetpack = InAppManager.instance.GetPrice(Purchase.Jetpack);
                _prices[2].text = String.IsNullOrEmpty(priceJetpack) ? PriceConfig.instance.carPrices.jetcarDefaultPrice : priceJetpack;
                break;
            case 3: //SuperGun
                string priceGun = InAppManager.instance.GetPrice(Purchase.SuperGun);
                _prices[3].text = String.IsNullOrEmpty(priceGun) ? PriceConfig.instance.carPrices.blasterDefaultPrice : priceGun;
                break;
            default:
                break;
        }
    }

    #region Controller

    /// <summary>
    /// Each listener reads its button's name at click time and passes it as the index string, while
    /// buy button 3 calls OnSuperGunClick with no index. Both lists need at least five buttons, or
    /// the indexing throws.
    /// </summary>
    private void AttachEvents() {
        _showItemsBtns[0].onClick.AddListener(() => { _controller.OnShowItemClick(_showItemsBtns[0].name); });
        _showItemsBtns[1].onClick.AddListener(() => { _controller.OnShowItemClick(_showItemsBtns[1].name); });
        _showItemsBtns[2].onClick.AddListener(() => { _controller.OnShowItemClick(_showItemsBtns[2].name); });
        _showItemsBtns[3].onClick.AddListener(() => { _controller.OnShowItemClick(_showItemsBtns[3].name); });
        _showItemsBtns[4].onClick.AddListener(() => { _controller.OnShowItemClick(_showItemsBtns[4].name); });

        _buyItemsBtns[0].onClick.AddListener(() => { _controller.OnPremiumClick(_buyItemsBtns[0].name); });
        _buyItemsBtns[1].onClick.AddListener(() => { _controller.OnPremiumClick(_buyItemsBtns[1].name); });
        _buyItemsBtns[2].onClick.AddListener(() => { _controller.OnPremiumClick(_buyItemsBtns[2].name); });
        _buyItemsBtns[3].onClick.AddListener(_controller.OnSuperGunClick);
        _buyItemsBtns[4].onClick.AddListener(() => { _controller.OnPremiumClick(_buyItemsBtns[4].name); });
    }

    #endregion
}
