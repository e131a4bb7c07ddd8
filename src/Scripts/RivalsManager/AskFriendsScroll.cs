/*
 * Lists the leaderboard's users other than the player as checkable rows and sends a gift request
 * to the checked ones. Awake wires the Check All and Send buttons, opens a connection dialog when
 * offline, and otherwise logs in if needed. OnEnable subscribes to leaderboard events and builds
 * the rows; OnDisable unsubscribes and destroys them. allUsers ties each row to its user and check
 * state, and Update enables Send while any row is checked. A completed request marks the returned
 * users' rows as sent. Dragging shows the scroll handle, which fades out after the drag ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Lorvizo.Social;
using System.Collections;
using System.Collections.Generic;

public class AskFriendsScroll : MonoBehaviour, IEndDragHandler, IDragHandler
{
	public GameObject content;
	public GameObject friendPrefab;
	public Image scrollHandle;

	float _prefabPosX = 25f;

	[SerializeField]
	private Button _btnChekAll;
	[SerializeField]
	private Button _btnSend;

	DialogWindowModel _dialogWindowModel;
	IEnumerator _hideScroll;

	private class UserGOCheck
	{
		public GameObject gameObject;
		public FBUser user;
		/// <summary>
		/// Mirrors the row's Toggle, set in OnMessageClick.
		/// </summary>
		public bool isChecked;
	}

	List<UserGOCheck> allUsers = new List<UserGOCheck>();

	private void Awake()
	{
		_btnChekAll.onClick.AddListener(ClickCheckAll);
		_btnSend.onClick.AddListener(ClickSend);

		// When offline, only the connection dialog opens and login is skipped.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			ShowConnectionWindow(false);

			return;
		}

		if (!FBLeaderboard.IsUserLoggedIn)
		{
			FBLeaderboard.LogIn();
		}
	   	else
		{
	   		_btnSend.interactable = false;
	   	}
	}

	void Update()
	{
		_btnSend.interactable = allUsers.Find((UserGOCheck u) => u.isChecked) != null;
	}

	public void ShowConnectionWindow(bool isConnected)
	{
		StartCoroutine(InitDialogWindow(DialogWindowModel.DialogType.Connection, isConnected));
	}

	IEnumerator InitDialogWindow(DialogWindowModel.DialogType type, bool isConnected)
	{
		if (_dialogWindowModel == null)
		{
			// The dialog scene is loaded only once. Waiting a frame lets its objects exist before
			// FindObjectOfType looks for the view, and later calls reuse the model.
			Application.LoadLevelAdditive("DialogCanvas");

			yield return 0;

			var go = FindObjectOfType<DialogWindowView>().gameObject;
			IDialogWindowView view = (IDialogWindowView)go.GetComponent(typeof(IDialogWindowView));
			_dialogWindowModel = new DialogWindowModel(view, null);
		}

		_dialogWindowModel.SetPanel(type, true);
		_dialogWindowModel.SetConnectPanel(isConnected);
	}

	void OnEnable()
	{
		FBLeaderboard.OnRequestComplete += OnRequestComplete;
		FBLeaderboard.OnScoresLoaded += OnScoresLoaded;

		UpdateScroll(GetUsersToAsk());
	}

	void OnDisable()
	{		
		FBLeaderboard.OnRequestComplete -= OnRequestComplete;
		FBLeaderboard.OnScoresLoaded -= OnScoresLoaded;

		ClearUsers();
	}

	void OnLogin(bool isLogged)
	{
		if (isLogged)
		{
			ShowConnectionWindow(true);

			FBLeaderboard.LoadAppRequests();
		}
	}

	void OnScoresLoaded(List<FBUser> users)
	{
		UpdateScroll(GetUsersToAsk());
	}

	void OnImageUpdated(FBUser user)
	{
	}
	
	void ClickCheckAll()
	{
		// Toggles only the unchecked rows when there are any, so all end checked; if every row is
		// already checked, all are toggled off. For example, with 1 of 3 checked, one click checks
		// all three and the next clears them.
		var checkUsers = allUsers.FindAll(r => !r.isChecked);

		if (checkUsers.Count > 0)
		{
			checkUsers.ForEach(r =>OnMessageClick(r.gameObject));
		}
		else
		{
			allUsers.ForEach(r =>OnMessageClick(r.gameObject));
		}
	}

	void ClickSend()
	{	
		List<string> ids = new List<string>();

		allUsers.ForEach(u => 
		{
			if (u.isChecked)
			{
				ids.Add(u.user.userID);
			}
		});

		// Nothing is sent when no row is checked.
		if (ids.Count < 1) return;

		FBLeaderboard.AskGift(FBMail.TitleAsk, FBMail.MessageAsk, "YOUR_FACEBOOK_OBJECT_ID", string.Empty, ids.ToArray());
	}

	void OnRequestComplete(List<string> ids)
	{
		if (ids == null) return;

		allUsers.ForEach(u =>
		{
			// Sent rows lose their button and Toggle and show the Check mark, so they can no
			// longer be toggled.
			if (ids.Contains(u.user.userID))
			{
    			u.gameObject.GetComponent<Button>().enabled = false;
				u.gameObject.transform.FindChild("Check").gameObject.SetActive(true);
    			u.gameObject.transform.FindChild("Toggle").gameObject.SetActive(false);
			}
		});

		var dial = FindObjectOfType<DialogWindowView>();

		if (dial != null) dial.SetPanel(DialogWindowModel.DialogType.AskFoeFuel, false);
	}

	List<FBUser> GetUsersToAsk()
	{
		List<FBUser> users = new List<FBUser>();

		FBLeaderboard.users.ForEach(u =>
		{
			// Leaves out the player's own entry.
			if (!u.userIsPlayer) users.Add(u);
		});

		return users;
	}

	void ClearUsers()
	{
		allUsers.ForEach(u =>
		{
			// Unsubscribed before destroying, so image updates no longer reach removed rows.
			u.user.OnImageUpdated -= OnImageUpdated;
			Destroy(u.gameObject);
		});

		allUsers.Clear();
	}
	
	void UpdateScroll(List<FBUser> list)
	{
	    ClearUsers();
		
		float additionalY = 0f;

		for (int i = 0; i < list.Count; i++)
		{
			var go = Instantiate(friendPrefab);
			go.transform.SetParent(content.transform);
			// go is declared inside the loop, so each listener captures its own row.
			go.GetComponent<Button>().onClick.AddListener(() => OnMessageClick(go));

        	// SetParent keeps the world transform, so the scale is reset to 1 under the content.
        	go.transform.localScale = new Vector3(1, 1, 1);

        	var rect = go.GetComponent<RectTransform>();

        	float sizeY = rect.sizeDelta.y;
        	additionalY = sizeY + 5f;

        	// Rows stack downward at row height plus 5: with rows 100 high they sit at 0, -105 and
        	// -210.
        	rect.localPosition = new Vector2(_prefabPosX, -additionalY * i);

			go.transform.FindChild("mask").FindChild("Avatar").GetComponent<RawImage>().texture = list[i].image;
			go.transform.FindChild("Name").GetComponent<Text>().text = list[i].username;

			list[i].OnImageUpdated += OnImageUpdated;
			
			allUsers.Add( new UserGOCheck(){ user = list[i], gameObject = go } );
		}

		var contentRect = this.content.GetComponent<RectTransform>();
		// Content height is the row spacing times the row count, which is 0 for an empty list; the
		// width follows this object's RectTransform.
		contentRect.sizeDelta = new Vector2(this.GetComponent<RectTransform>().sizeDelta.x, additionalY * list.Count);
	}   
	
	void OnMessageClick(GameObject go)
	{
		var check = allUsers.Find(r => go == r.gameObject);

		if (check != null)
		{
			Toggle toogle = check.gameObject.GetComponentInChildren<Toggle>();
			toogle.isOn = !toogle.isOn;
			check.isChecked = toogle.isOn;
		}
	}
	
	public void OnEndDrag(PointerEventData eventData)
	{		
		// Stops any fade already running, so only one fade restarts.
		if (_hideScroll != null)
		{
			StopCoroutine(_hideScroll);
			_hideScroll = null;
		}
		_hideScroll = HideScrollHandle();
		StartCoroutine(_hideScroll);
	}
	
	IEnumerator HideScrollHandle()
	{
		Color temp = scrollHandle.color;
		
		// After the wait, alpha drops by 0.05 per frame, about 20 frames from fully opaque, and
		// _hideScroll is cleared when done.
		yield return Utilities.WaitForRealSeconds(1f);
		
		while(scrollHandle.color.a > 0)
		{
			temp.a -= 0.05f;
			scrollHandle.color = temp;
			
			yield return null;
		}
		
		_hideScroll = null;
		
		yield break;
	}
	
	public void OnDrag(PointerEventData eventData)
	{
		if (!scrollHandle.enabled)
		{
			scrollHandle.enabled = true;
		}
		
		// Dragging shows the handle at full opacity again.
		scrollHandle.color = new Color(1f, 1f, 1f, 1f);
	}
}
