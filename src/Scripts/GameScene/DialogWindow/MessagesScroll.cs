/*
 * Builds and runs a scrolling list of social gift messages. On enable it subscribes to request
 * completion, builds one row for each non-deleted ask or send from FBMail, and wires the check-all
 * and accept buttons; on disable it undoes each of these. Rows and their checked state are tracked
 * in allRequests. Accepting replies with gifts to asks and grants fuel for sends. Handled rows
 * stay on screen with a check mark until disable destroys them. Dragging shows the scroll handle,
 * and ending a drag fades it out.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Lorvizo.Social;
using System.Collections.Generic;
using System.Collections;

public class MessagesScroll : MonoBehaviour, IEventSystemHandler, IEndDragHandler, IDragHandler
{
	#region Fields

	public GameObject content;
	public GameObject messagePrefab;
	public Image scrollHandle;

	[SerializeField]
	private Button _pMessageBtnCheckAll;

	[SerializeField]
	private Button _pMessageBtnAccept;

	/// <summary>
	/// One entry per displayed row, in the same order as the rows appear on screen, which
	/// UpdateScroll relies on for positioning.
	/// </summary>
	private List<ReqGOCheck> allRequests = new List<ReqGOCheck>();
	/// <summary>
	/// Rows already handled but left visible with a check mark; OnDisable destroys them.
	/// </summary>
	private List<GameObject> destroyOnDisable = new List<GameObject>();

	#endregion

	#region MonoBehaviour

	private void OnEnable()
	{
        snd_click = Audio.GetAction(Audio.Action.OnChooseLetter);
        FBLeaderboard.OnRequestComplete += this.OnRequestComplete;
		ClearRequests();
		UpdateScroll(GetUniqueRequests());
		if (_pMessageBtnCheckAll != null)
		    _pMessageBtnCheckAll.onClick.AddListener(() => ClickCheckAll());
		if (_pMessageBtnAccept != null)
		    _pMessageBtnAccept.onClick.AddListener(() => ClickAccept());
	}

	private void OnDisable()
	{
		FBLeaderboard.OnRequestComplete -= this.OnRequestComplete;
		ClearRequests();
		while(destroyOnDisable.Count > 0)
		{
			Destroy(destroyOnDisable[0]);
			destroyOnDisable.RemoveAt(0);
		}
		if (_pMessageBtnCheckAll != null)
		    _pMessageBtnCheckAll.onClick.RemoveAllListeners();
		if (_pMessageBtnAccept != null)
		    _pMessageBtnAccept.onClick.RemoveAllListeners();
	}

	private void Update()
	{
        // Accept is clickable only while at least one row is checked.
        _pMessageBtnAccept.interactable = allRequests.FindAll(r => r.isChecked).Count > 0;
	}

	#endregion

	#region Helpers

	List<FBRequest> GetUniqueRequests()
	{
		List<FBRequest> list = new List<FBRequest>();
		list.AddRange(FBMail.GetUniqueAsks());
		list.AddRange(FBMail.GetUniqueSends());
		return list;
	}

    AudioAction snd_click;

	void ClickCheckAll()
	{
		// If any row is unchecked, only those rows are toggled, so every row ends up checked; if
		// all rows are checked, every row is toggled off. For example, with A checked and B
		// unchecked, one click checks B and a second click unchecks both.
		List<ReqGOCheck> requests = allRequests.FindAll(r => !r.isChecked);
		if(requests.Count > 0)
		{
			requests.ForEach(r => OnMessageClick(r.gameObject));
		}
		else
		{
			allRequests.ForEach(r => OnMessageClick(r.gameObject));
		}
	}

	void ClickAccept()
	{
		Audio.PlayAction(Audio.Action.OnClick);
		List<string> ids = new List<string>();
		bool isSend = false;
		foreach(var r in allRequests)
		{
			if(r.isChecked)
			{
				// Asks collect the sender's id for one combined gift reply; sends grant 5 fuel
				// each and are marked done at once.
				switch(r.request.ActionType)
				{
                    case FBRequest.FBRequestActionType.AskFor:
					{
						ids.Add(r.request.FromId);
						FBMail.RemoveRequest(r.request);
						break;
					}

                    case FBRequest.FBRequestActionType.Send:
					{
						isSend = true;
						FBMail.RemoveRequest(r.request);
						GameEnergy.AddFuel(5);
						r.gameObject.transform.FindChild("Check").gameObject.SetActive(true);
						r.gameObject.transform.FindChild("Toggle").gameObject.SetActive(false);
						break;
					}
				}
			}
		}
		if(isSend)
		{
			Audio.PlayAction(Audio.Action.OnFuelPurchase);
		}
		if(ids.Count > 0)
		{
			FBLeaderboard.SendGift(FBMail.TitleSend, FBMail.MessageSend, "YOUR_FACEBOOK_APP_ID", null, ids.ToArray());
		}
		
		allRequests.ForEach(r => 
		{
            if (r.isChecked)
			{
				destroyOnDisable.Add(r.gameObject);
			}
		});


        // Only sends leave the list here; checked asks stay until OnRequestComplete reports their
        // sender ids.
        allRequests.RemoveAll(r => r.isChecked && r.request.ActionType == FBRequest.FBRequestActionType.Send);
		
		
		// When no rows are left, the messages panel closes and the garage refreshes its mail.
		if(allRequests.Count == 0)
		{
			DialogWindowView dw = GameObject.FindObjectOfType<DialogWindowView>();
			if(dw != null)
			{
				dw.SetPanel(DialogWindowModel.DialogType.Messages, false);
			}
			GarageView view = GameObject.FindObjectOfType<GarageView>();
			if(view != null)
			{
				view.UpdateMail();
			}
		}
	}

	void OnRequestComplete(List<string> ids)
	{
		// A null id list is ignored and leaves every row as it was.
		if(ids == null)return;

        // Only asks whose sender is among the reported ids are marked done; sends from the same
        // sender are untouched.
        List<ReqGOCheck> reqs = allRequests.FindAll(r => ids.Contains(r.request.FromId) && r.request.ActionType == FBRequest.FBRequestActionType.AskFor);
		foreach(var req in reqs)
		{
			req.gameObject.transform.FindChild("Check").gameObject.SetActive(true);
			req.gameObject.transform.FindChild("Toggle").gameObject.SetActive(false);
		}

		allRequests.ForEach(r =>
        {
            if (reqs.Contains(r))
            {

                destroyOnDisable.Add(r.gameObject);
            }
        });

        allRequests.RemoveAll(r => reqs.Contains(r));
		
		if(allRequests.Count == 0)
		{
			DialogWindowView dw = GameObject.FindObjectOfType<DialogWindowView>();
			if(dw != null)
			{
				dw.SetPanel(DialogWindowModel.DialogType.Messages, false);
			}
			GarageView view = GameObject.FindObjectOfType<GarageView>();
			if(view != null)
			{
				view.UpdateMail();
			}
		}
	}

	#endregion

	private void ClearRequests()
	{
		foreach(var r in allRequests)
		{
			Destroy(r.gameObject);
		}
		allRequests.Clear();
	}

	void UpdateScroll(List<FBRequest> list)
	{
		ClearRequests();

		float posY = 0f;
		for (int i = 0; i < list.Count; i++)
		{
            if (list[i].State == FBRequest.FBRequestState.Deleted)
            {
				continue;
			}

            GameObject go = Object.Instantiate(messagePrefab);
			go.transform.SetParent(content.transform);
			go.GetComponent<Button>().onClick.AddListener(() => OnMessageClick(go));
			MarkAs(go, list[i]);
			go.transform.localScale = new Vector3(1f, 1f, 1f);
			var myRectTransform = go.GetComponent<RectTransform>();
			float height = myRectTransform.sizeDelta.y;
			// Each row's step is its own height plus a 5 unit gap, and its offset is that step
			// times the number of rows already placed. With 100 unit rows, rows sit at 0, -105 and
			// -210, and the content is 315 tall. The content height uses the last row's step, and
			// an empty or all-deleted list gives height 0.
			posY = height + 5;
			myRectTransform.localPosition = new Vector2(0f, -posY * allRequests.Count);
			allRequests.Add(new ReqGOCheck()
				{
					gameObject = go,
					request = list[i]
				}
			);
		}

		RectTransform rt = content.GetComponent<RectTransform>();
		rt.sizeDelta = new Vector2(GetComponent<RectTransform>().sizeDelta.x, posY * allRequests.Count);
	}

	void MarkAs(GameObject go, FBRequest req)
	{
	    switch(req.ActionType)
	    {
            case FBRequest.FBRequestActionType.AskFor:
			{
				go.GetComponent<Image>().color = new Color32(255, 85, 49, 120);
                var title = go.transform.FindChild("Title").GetComponent<Text>();
                title.text = "YOUR FRIEND ASKS A GIFT";
				break;
			}

            case FBRequest.FBRequestActionType.Send:
			{
				go.GetComponent<Image>().color = new Color32(44, 188, 41, 120);
                var title = go.transform.FindChild("Title").GetComponent<Text>();
                title.text = "YOU GOT A GIFT";
				break;
			}
		}

        go.transform.FindChild("Text").GetComponent<Text>().text = req.FromName;

        var usr = FBLeaderboard.users.Find(fbu => fbu.userID.Equals(req.FromId));
		if(usr != null)
		{
			go.transform.FindChild("mask").FindChild("Avatar").GetComponent<RawImage>().texture = usr.image;
		}
	}

	void OnMessageClick(GameObject go)
	{
		snd_click.StopAndPlay();
		// Rows are matched by GameObject; a click on an object not in allRequests only plays the
		// sound.
		ReqGOCheck req = allRequests.Find(r => go == r.gameObject);
		if(req != null)
		{
			var toggle = req.gameObject.GetComponentInChildren<Toggle>();
			// The toggle's new state is copied to the check mark and to isChecked, which Update
			// and ClickAccept read.
			toggle.isOn = !toggle.isOn;
			SetChekMark(req.gameObject, toggle.isOn);
			req.isChecked = toggle.isOn;
		}
	}

	void SetChekMark(GameObject go, bool enable)
	{
		go.transform.FindChild("Toggle").FindChild("Check").gameObject.SetActive(enable);
	}

	#region IEndDragHandler implementation

	public void OnEndDrag(PointerEventData eventData)
	{
		if(_hideScroll != null)
		{
            // Any fade already running is stopped, so two fades never overlap.
            this.StopCoroutine(_hideScroll);
            this._hideScroll = null;
		}

        this._hideScroll = HideScrollHandle();
        this.StartCoroutine(_hideScroll);
	}


    private IEnumerator _hideScroll;
    IEnumerator HideScrollHandle()
    {
        var temp = scrollHandle.color;
        yield return Utilities.WaitForRealSeconds(1f);
        // After the wait, alpha drops by 0.05 per frame from the colour read before the wait, so a
        // full fade takes about 20 frames.
        while(scrollHandle.color.a > 0f)
        {
            temp.a -= 0.05f;
            scrollHandle.color = temp;
            yield return null;
        }
        this._hideScroll = null;
        yield break;
    }

	#endregion

    #region IDragHandler implementation

    public void OnDrag(PointerEventData eventData)
    {
        if (this.scrollHandle.enabled == false)
        {
            this.scrollHandle.enabled = true;
        }
        // Dragging shows the handle at full opacity.
        this.scrollHandle.color= new Color(1, 1, 1, 1);
    }

	#endregion

	private class ReqGOCheck
	{
		public GameObject gameObject;
		public FBRequest request;
		public bool isChecked;
	}
}
