/*
 * Drives the table lobby: it lists the server's open tables as cards, eight to a page, lets the
 * player join one, and then shows a waiting panel with up to three rivals until the game starts.
 * initListeners registers the socket handlers and asks for the table list. Each
 * availableTablesResponse stores the list in TableNode.tables, and refreshTables matches the card
 * children to it by table id, creating, moving or shrinking away cards. A joinTableResponse either
 * reports a refusal, or fills TableNode with seat data and loads rival avatars, some through a
 * follow-up getUserDataFromId request. startTableResponse loads the game scene, and the leave and
 * close responses lead back to the list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using DG.Tweening;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine.UI;
using DG.Tweening.Core;
using DG.Tweening.Plugins;

public class JoinTable : MenuBase 
{

	/// <summary>
	/// Assigned in Awake, so the last JoinTable to wake is the one reachable through it.
	/// </summary>
	public static JoinTable instance;

	public GameObject tableItemPrefab;
	public GameObject tableItemsRoot;

	public Image imgCreatedBgr;
	public GameObject waitForOtherPlayersText;
	/// <summary>
	/// rivalImageRoot, rivalUsernames, rivalUserImages and rivalUserRawImages are all indexed by
	/// the same rival slot, which onJoinTableResponse fills from 0 to 2.
	/// </summary>
	public Image[] rivalImageRoot;
	public Text[] rivalUsernames;


	public Image[] rivalUserImages;
	public RawImage[] rivalUserRawImages;

	private int totalPages;
	private int activePage;

	private float tweenDuration = 0.3f;


	/// <summary>
	/// True while the table list is shown. Only the first successful join response in this mode
	/// plays the waiting-panel animations and hides the chip and bottom bars. Later join responses
	/// for the same table, such as players arriving, only update the seat data.
	/// </summary>
	private bool tableSelectionMode = true;

	/// <summary>
	/// Caps the number of cards built to 24, which is at most three pages of eight.
	/// </summary>
	private int maxItemCount = 24;

	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start () 
	{
		// The loop bound comes from rivalUserImages, so rivalUsernames must have at least as many
		// entries.
		for(int i=0; i<rivalUserImages.Length; i++) 
		{
			rivalUserImages[i].gameObject.SetActive(false);
			rivalUsernames[i].text = Lang.getText("WAITING");
		}

	}
		

	public override void initListeners()
	{
		SocketIOManager.instance.addMessageListener("joinTableResponse", this.gameObject, "onJoinTableResponse");

		SocketIOManager.instance.addMessageListener("leaveTableResponse", this.gameObject, "onLeaveTableResponse");

		SocketIOManager.instance.addMessageListener("availableTablesResponse", this.gameObject, "onAvailableTablesResponse");

		SocketIOManager.instance.addMessageListener("closeTableResponse", this.gameObject, "onCloseTableResponse");

		SocketIOManager.instance.addMessageListener("startTableResponse", this.gameObject, "onStartTableResponse");

		SocketIOManager.instance.addMessageListener("getUserDataResponseFromId", this.gameObject, "onGetUserDataResponseFromId");


		// MenuChanger calls initListeners each time this menu becomes active, so the mode is reset
		// and a fresh table list is requested on every visit.
		tableSelectionMode = true;
		onRefreshTablesClicked();
	}

	public void onStartTableResponse(JSONObject _msg)
	{
		// When the shared socket error flag is set, the game scene is not loaded.
		if(Common.hasSocketError) return;
		Common.onlineGame = true;
		Tutorial.isActive = false;
		if(!Common.isTablet()) AdManager.destroyBanner();
		SceneTransitions.LoadScene("Scene");
	}

	public void onCloseTableResponse(JSONObject _msg)
	{
		// Only the closing of the table this client sits at raises the dialog. The id arrives as a
		// JSON float and is rounded before the comparison.
		if(Mathf.RoundToInt(_msg.GetField("id").n) == TableNode.tableId)
		{
			// The coroutine object is handed to the dialog as its OK action, so the return to the
			// list runs only after the player confirms.
			MessageDialog.instance().setTexts(Lang.getText("TABLE_CLOSED"), Lang.getText("OK"), string.Empty).setOnOkEvent(onBackClosedTableConfirmed());
		}
	}

	public IEnumerator onBackClosedTableConfirmed()
	{
		// Fades out the waiting panel, restores the chip and bottom bars, requests the list again
		// and returns to selection mode. The yield is only there so the method can be passed as an
		// IEnumerator.
		returnFromActiveTable();

		ChipPanel.instance.showPanels(true);
		BottomBar.instance.showPanels(true);
		onRefreshTablesClicked();
		tableSelectionMode = true;


		yield return null;
	}

	public void onRefreshTablesClicked()
	{
		JSONObject requestJSON = new JSONObject(JSONObject.Type.OBJECT);
		requestJSON.AddField("token", Common.userToken);

		SocketIOManager.instance.emit("requestAvailableTables", requestJSON);
		Debug.Log("requestAvailableTables");

	}

	public void onAvailableTablesResponse(JSONObject _msg)
	{
		Debug.Log("AvailableTables: "+_msg);

		TableNode.tables = _msg;

		refreshTables();

	}

	public void refreshTables()
	{
		// At most 24 tables count, eight per page. For example, 10 tables give ceil(10 / 8) = 2
		// pages, and 30 tables give ceil(24 / 8) = 3.
		totalPages = Mathf.CeilToInt(Mathf.Min(maxItemCount, TableNode.tables.GetField("availableTables").Count) / 8.0f);

		// With no tables, totalPages is 0, so activePage is first clamped to -1 and then raised
		// back to 0 by the next line.
		if(activePage > totalPages-1) activePage = totalPages-1;
		if(activePage < 0) activePage = 0;

		
		// Starts as every existing card. Each card matched to a listed table is removed from it,
		// and the cards left over belong to tables no longer listed; they are shrunk and destroyed
		// at the end.
		List<GameObject> tempTableList = new List<GameObject>();
		for (int j=0; j<tableItemsRoot.transform.childCount; j++)
		{
			tempTableList.Add(tableItemsRoot.transform.GetChild(j).gameObject);
		}

		for(int i=0; i<Mathf.Min(maxItemCount, TableNode.tables.GetField("availableTables").Count); i++)
		{
			GameObject tableItemObject;
			// Cards are named after their table id, so a lookup by id tells whether the table
			// already has a card.
			if(tableItemsRoot.transform.FindChild(TableNode.tables.GetField("availableTables")[i].GetField("id").n.ToString()) == null)
			{
				tableItemObject = Instantiate(tableItemPrefab);
				tableItemObject.transform.SetParent(tableItemsRoot.transform);
				// A new card starts at zero scale and grows over 0.3 to 0.8 seconds, the extra
				// time chosen at random per card.
				tableItemObject.transform.localScale = new Vector3(0,0,0);
				tableItemObject.transform.DOScale(1, tweenDuration + UnityEngine.Random.Range(0f,0.5f)).SetEase(Ease.OutBack);
				tableItemObject.name = TableNode.tables.GetField("availableTables")[i].GetField("id").n.ToString();

				// Column i % 4 steps 270 units from -405, the row is +160 for the first four cards
				// of a page and -160 for the rest, and each page is offset 1250 units per page
				// away from activePage. For example, with activePage 0, i = 5 lands at (-135,
				// -160) and i = 9 at (1115, 160).
				tableItemObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(-405+1250*((Mathf.FloorToInt(i / 8))-activePage)+270*(i%4),
					                                       (i%8>=4?-160:+160));
			
				tableItemObject.GetComponent<RectTransform>().sizeDelta = new Vector2(260, 300);
				tableItemObject.GetComponent<TableItem>().tableNameText.text = TableNode.tables.GetField("availableTables")[i].GetField("id").n.ToString();
			}
			else
			{
				tableItemObject = tableItemsRoot.transform.FindChild(TableNode.tables.GetField("availableTables")[i].GetField("id").n.ToString()).gameObject;

				// An existing card slides to its new slot, which changes when tables ahead of it
				// vanish or the page changes.
				tableItemObject.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-405+1250*((Mathf.FloorToInt(i / 8))-activePage)+270*(i%4),
					(i%8>=4?-160:+160)),tweenDuration);

				tempTableList.Remove(tableItemObject);
			}

			// Up to three name fields are filled in list order. Seats whose username is "Empty"
			// show "Empty", other seats show playerUsername, and entries past the third are
			// ignored.
			int playerCountInTable = 0;

			tableItemObject.GetComponent<TableItem>().tableChipsText.text = TableNode.tables.GetField("availableTables")[i]["entryFee"].n + string.Empty;
			tableItemObject.GetComponent<TableItem>().tableRankText.text = TableNode.tables.GetField("availableTables")[i]["rank"].n + string.Empty;

			foreach(JSONObject playerJSON in TableNode.tables.GetField("availableTables")[i]["players"].list)
			{
				if(playerCountInTable <3 && playerJSON.GetField("username").str != "Empty")
				{
					tableItemObject.GetComponent<TableItem>().playerNames[playerCountInTable].text = playerJSON.GetField("playerUsername").str;
					playerCountInTable++;
				}
				else if(playerCountInTable <3)
				{
					tableItemObject.GetComponent<TableItem>().playerNames[playerCountInTable].text = "Empty";
					playerCountInTable++;	
				}
			}
		}

		for(int i=0; i<tempTableList.Count; i++)
		{
			tempTableList[i].transform.DOScale(0, tweenDuration).SetEase(Ease.OutBack);
			// The Destroy is delayed by tweenDuration so the shrink animation plays out first.
			Destroy(tempTableList[i], tweenDuration);
		}
		tempTableList.Clear();
	}

	public void onLeaveTableResponse(JSONObject _msg)
	{
		// Leaving resets the table id to -1 and the chair to 0 before the list is requested again.
		TableNode.tableId = -1;
		TableNode.userChairId = 0;
		onRefreshTablesClicked();
	}

	public void onJoinTableResponse(JSONObject _msg)
	{
		// A refusal arrives as a plain string payload, and a granted seat arrives as an object
		// with table and player fields.
		ActivityIndicator.instance().disappear();

		// The full-table and not-enough-chips refusals keep the current view. Any other string is
		// treated as a closed table and restores the chip and bottom bars. In every string case
		// the list is requested again.
		if(_msg.str != null)
		{
			if(_msg.str == "noFreeChair")
			{
				MessageDialog.instance().setTexts(Lang.getText("TABLE_IS_FULL"), Lang.getText("OK"), string.Empty);
			}
			else if(_msg.str == "notEnoughChips")
			{
				MessageDialog.instance().setTexts(Lang.getText("YOU_HAVE_NOT_ENOUGH_CHIPS_TO_JOIN_TO_TABLE"), Lang.getText("OK"), string.Empty);
			}
			else
			{
				ChipPanel.instance.showPanels(true);
				BottomBar.instance.showPanels(true);
				MessageDialog.instance().setTexts(Lang.getText("TABLE_CLOSED"), Lang.getText("OK"), string.Empty);
			}
			onRefreshTablesClicked();
			return;
		}

		// The waiting background fades from transparent to black while the text and rival frames
		// pop in from zero scale.
		if(tableSelectionMode)
		{
			imgCreatedBgr.gameObject.SetActive(true);
			waitForOtherPlayersText.transform.localScale = Vector3.zero;
			waitForOtherPlayersText.transform.DOScale(1, tweenDuration).SetEase(Ease.OutBack);

			//initially make transparent
			imgCreatedBgr.color = new Color(0,0,0,0);
			imgCreatedBgr.DOColor(new Color(0,0,0,1), tweenDuration).SetEase(Ease.OutSine);

			for(int i=0; i<rivalImageRoot.Length; i++) 
			{
				rivalImageRoot[i].transform.localScale = Vector3.zero;
				rivalImageRoot[i].transform.DOScale(1, tweenDuration + UnityEngine.Random.Range(0f,0.5f)).SetEase(Ease.OutBack);
			}

			ChipPanel.instance.showPanels(false);
			BottomBar.instance.showPanels(false);

			tableSelectionMode = false;
		}


		// The seat data is kept in TableNode, where the game scene can read it after
		// startTableResponse.
		TableNode.tableId = Mathf.RoundToInt(_msg.GetField("id").n);
		TableNode.turn = Mathf.RoundToInt(_msg.GetField("turn").n);
		TableNode.aiPlayer = Mathf.RoundToInt(_msg.GetField("aiPlayer").n);
		TableNode.showChatMenu = _msg.GetField("chat").b;

		// Counts the other players in list order and uses the count as their slot. A fourth other
		// player brings up the closed-table dialog, and the method returns before playerTypes is
		// set.
		int rivalId = 0;
		foreach(JSONObject playerJSON in _msg.GetField("players").list)
		{
			if(playerJSON.GetField("token").str == Common.userToken)
			{
				TableNode.userChairId = Mathf.RoundToInt(playerJSON.GetField("chairId").n);
			}
			else
			{

				if(rivalId>2) {
					
					MessageDialog.instance().setTexts(Lang.getText("TABLE_CLOSED"), Lang.getText("OK"), string.Empty).setOnOkEvent(onBackClosedTableConfirmed());
					return;
				}
				// The avatar rules follow. An "Empty" seat hides the picture. A Bot shows avatar 0
				// when its playerUsername is also "Bot", and otherwise its avatar index. Any other
				// player with an empty fbid either gets a server lookup by reserved id or shows
				// the avatar index, and a player with an fbid has their picture downloaded.
				rivalUsernames[rivalId].text = playerJSON.GetField("playerUsername").str;

				// show profile pics of rivals
				if(playerJSON.GetField("username").str == "Empty")
				{
					rivalUserImages[rivalId].gameObject.SetActive(false);
				}
				else if(playerJSON.GetField("username").str == "Bot")
				{
					 rivalUserImages[rivalId].gameObject.SetActive(true);	
					 if(playerJSON.GetField("playerUsername").str == "Bot")
					 {
					 	rivalUserRawImages [rivalId].texture = MenuPrefabs.instance.avatars [0];
					 }
					 else
					 {
						 rivalUserRawImages [rivalId].texture = MenuPrefabs.instance.avatars [Mathf.RoundToInt(playerJSON.GetField("avatar").n)];
					 }
				}
				else
				{
					if(playerJSON.GetField("fbid").str == string.Empty)
					{
						// The rival slot is sent along as slotId, so that
						// onGetUserDataResponseFromId can put the reply into the same slot.
						if(playerJSON.GetField("playerReservedId").n > -1)
						{
							JSONObject profileJSON = new JSONObject(JSONObject.Type.OBJECT);
							profileJSON.AddField("id", Mathf.RoundToInt(playerJSON.GetField("playerReservedId").n));
							profileJSON.AddField("slotId", rivalId);
							SocketIOManager.instance.emit("getUserDataFromId", profileJSON);
						}else
						{
							rivalUserImages [rivalId].gameObject.SetActive(true);	
							rivalUserRawImages[rivalId].texture = MenuPrefabs.instance.avatars [Mathf.RoundToInt(playerJSON.GetField("avatar").n)];
						}
					}
					else
					{
						StartCoroutine(getProfilePicFromJoin(playerJSON.GetField("fbid").str, rivalId));
					}
				}


				rivalId++;
			}
		}
		//player types definition for player positions, and AI situations
		foreach(JSONObject playerJSON in _msg.GetField("players").list)
		{
				// Seats are rotated so that the local player becomes 0. For example, with
				// userChairId 2, chair 1 gives (100 + 1 - 2) % 4 = 3. The added 100 keeps the sum
				// non-negative before the modulo.
				int playerId = (100+Mathf.RoundToInt(playerJSON.GetField("chairId").n) - TableNode.userChairId)%4;
				TableNode.playerTypes[playerId] = playerJSON.GetField("username").str;
		}

	}

	/// <summary>
	/// Places the reply in the slot given by the echoed slotId. With result "ok", an empty fbid
	/// shows the avatar index and a present fbid starts a picture download. Any other result shows
	/// the avatar index.
	/// </summary>
	public void onGetUserDataResponseFromId(JSONObject _msg)
	{
		if(_msg.GetField("result").str == "ok")
		{
			if(_msg.GetField("fbid").str == string.Empty)
			{
				rivalUserRawImages [Mathf.RoundToInt(_msg.GetField("slotId").n)].transform.parent.gameObject.SetActive(true);	
				rivalUserRawImages[Mathf.RoundToInt(_msg.GetField("slotId").n)].texture = MenuPrefabs.instance.avatars [Mathf.RoundToInt(_msg.GetField("avatar").n)];
			}
			else
			{
				StartCoroutine(getProfilePicFromJoin(_msg.GetField("fbid").str, Mathf.RoundToInt(_msg.GetField("slotId").n)));
			}
		}
		else
		{
			rivalUserImages [Mathf.RoundToInt(_msg.GetField("slotId").n)].gameObject.SetActive(true);
			rivalUserRawImages[Mathf.RoundToInt(_msg.GetField("slotId").n)].texture = MenuPrefabs.instance.avatars [Mathf.RoundToInt(_msg.GetField("avatar").n)];
		}
	}

	/// <summary>
	/// Creates a 256x256 texture, waits for the picture request to finish, loads the image into the
	/// texture, disposes the request, then assigns the texture to the slot and shows the slot's
	/// parent.
	/// </summary>
	private IEnumerator getProfilePicFromJoin(String _fbid, int _slot)
	{
		WWW url = new WWW("https://graph.facebook.com/" + _fbid + "/picture?type=square&height=256&width=256");
		Texture2D profileTexture = new Texture2D (256, 256, TextureFormat.DXT5, false);
		yield return url;
		url.LoadImageIntoTexture (profileTexture);
		url.Dispose ();

		rivalUserRawImages[_slot].texture = profileTexture;
		rivalUserRawImages[_slot].transform.parent.gameObject.SetActive(true);
	}
		

	public void onLeftSlideClicked()
	{
		Debug.Log(activePage+" "+totalPages);

		// Paging stops at the first page; the right arrow stops at totalPages - 1.
		if(activePage >0)
		{
			activePage--;

			refreshPage();
		}
	}

	public void onRightSlideClicked()
	{
		Debug.Log(activePage+" "+totalPages);

		if(activePage < totalPages-1)
		{
			activePage++;

			refreshPage();
		}
	}

	public void refreshPage()
	{
		// Every listed table has a card named by its id after refreshTables, so the lookup below
		// finds one. Cards glide at twice the normal tween duration.
		for(int i=0; i<Mathf.Min(maxItemCount, TableNode.tables.GetField("availableTables").Count); i++)
		{
			GameObject tableItemObject = tableItemsRoot.transform.FindChild(TableNode.tables.GetField("availableTables")[i].GetField("id").n.ToString()).gameObject;

			RectTransform tableTransform = tableItemObject.GetComponent<RectTransform>();
			tableTransform.DOAnchorPos(new Vector2(-405+1250*((Mathf.FloorToInt(i / 8))-activePage)+270*(i%4),
				(i%8>=4?-160:+160)),tweenDuration*2);
			
		}
	}

	public void onBackClicked()
	{
		// A visible waiting background means the player is seated, so a leaveTable request is sent
		// and the panel is animated away. Otherwise the view goes back to the CreateOrJoin menu.
		if(imgCreatedBgr.gameObject.activeSelf)
		{
			JSONObject requestJSON = new JSONObject(JSONObject.Type.OBJECT);
			requestJSON.AddField("tableId", TableNode.tableId);
			requestJSON.AddField("token", Common.userToken);

			SocketIOManager.instance.emit("leaveTable", requestJSON);

			ChipPanel.instance.showPanels(true);
			BottomBar.instance.showPanels(true);

			returnFromActiveTable();
		}
		else
		{
			MenuChanger.instance.change("CreateOrJoin");	
		}
		tableSelectionMode = true;

		AdManager.destroyBanner();

	}
	private void returnFromActiveTable()
	{
		// The background stays active until its fade ends and onCreateTableBackTweenComplete
		// deactivates it, so during the fade onBackClicked still sees the player as seated.
		imgCreatedBgr.DOColor(new Color(0,0,0,0), tweenDuration).SetEase(Ease.OutSine).OnComplete(onCreateTableBackTweenComplete);
		waitForOtherPlayersText.transform.DOScale(0, tweenDuration).SetEase(Ease.InBack);

		for(int i=0; i<rivalImageRoot.Length; i++)
		{
			rivalImageRoot[i].transform.DOScale(0, tweenDuration).SetEase(Ease.InBack);
		}
	}

	public void onCreateTableBackTweenComplete()
	{
		imgCreatedBgr.gameObject.SetActive(false);
	}

}
