/*
 * Modal popup that lists friends matching a search so the player can pick a rival for a table; in
 * favorites mode it is only for browsing them. It is kept as a single, lazily created instance.
 * Start animates it in and sends the first getFriendsList request, each search change sends
 * another, and onGetFriendsListResponse rebuilds the grid of RivalItem cells. A caller registers a
 * target and method with setSelectionEvent. Every exit path stores a result object in selectedJson
 * and calls disappear, whose finished fade sends that object to the target and destroys the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;

public class SelectRivalMenu : MenuBase
{
    public static SelectRivalMenu m_instance;

    public InputField ifSearchPlayer;
    
    public GameObject rivalItemPrefab;
    public GameObject rivalItemsRoot;
    public RectTransform pnInside;

    private GameObject listenerObject;
    private string functionName;

    private JSONObject selectedJson;

    public Text titleText;

    public GameObject btAddBot;
    public GameObject btOpenForEveryOne;

    /// <summary>
    /// Mode flag shared with RivalItem. It is only written when a new instance is built, so later
    /// instance() calls ignore their argument while one exists.
    /// </summary>
    public static bool isRivalMenu = true;

    private float tweenDuration = 0.3f;

    /// <summary>
    /// On the first call, builds the popup under the foreground canvas, stretched to fill it.
    /// Returns the same object until selfDestroy clears it.
    /// </summary>
    public static SelectRivalMenu instance(bool _isRivalMenu = true)
    {
        if (!m_instance)
        {
            isRivalMenu = _isRivalMenu;

            GameObject go = Instantiate(MenuPrefabs.instance.selectRivalMenuPrefab);
            go.name = "SelectRival";
            go.GetComponent<RectTransform>().SetParent(MenuPrefabs.instance.getForegroud().GetComponent<RectTransform>());
            go.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 0f);
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            m_instance = go.GetComponent<SelectRivalMenu>();
        }

        return m_instance;
    }

    void Start()
    {
        Lang.executeHierarchy(transform);

        if(!isRivalMenu)
        {
            btAddBot.SetActive(false);
            btOpenForEveryOne.SetActive(false);

            titleText.text = "Favorites";
        }

        SocketIOManager.instance.addMessageListener("getFriendsListResponse", this.gameObject, "onGetFriendsListResponse");

        // The panel starts at zero scale and grows to full size while the background darkens to
        // 70% black.
        pnInside.localScale = Vector3.zero;

        GetComponent<Image>().DOColor(new Color(0f, 0f, 0f, 0.7f), tweenDuration).SetEase(Ease.OutSine);
        pnInside.DOScale(new Vector3(1f, 1f, 1f), tweenDuration).SetEase(Ease.OutBack);

        ifSearchPlayer.text = string.Empty;

        // Sends the first query with an empty search.
        onSearchTextChanged();
    }

    public void onSearchTextChanged()
    {
        // In rival mode, players already placed in the table's rival slots are left out. Their
        // Facebook IDs are removed from the friend ID list and their user IDs are sent as
        // selectedIds; favorites mode sends a single 0 instead.
        List<string> excludedFBIds = new List<string>();
	
        if(isRivalMenu)
        {
            for (int i = 0; i < CreateTable.instance.rivalUserFBids.Length; i++)
            {
                excludedFBIds.Add(CreateTable.instance.rivalUserFBids[i]);
            }
        }

        JSONObject rivalIds = new JSONObject(JSONObject.Type.OBJECT);

        if(isRivalMenu)
        {
            for (int i = 0; i < CreateTable.instance.rivalUserIds.Length; i++)
            {
                rivalIds.Add(CreateTable.instance.rivalUserIds[i]);
            }
        }
        else
        {
            rivalIds.Add(0);
        }

        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);

        json.AddField("token", Common.userToken);
        json.AddField("fbFriendIds", FBUtils.instance.friends.getIdListAsJson(excludedFBIds));
        json.AddField("search", ifSearchPlayer.text);
        json.AddField("selectedIds", rivalIds);
        json.AddField("tableId", TableNode.tableId);

        SocketIOManager.instance.emit("getFriendsList", json);
    }

    public void onGetFriendsListResponse(JSONObject _msg)
    {
        // A response whose string is "null" is ignored and leaves the current grid as it is.
        if(_msg.str == "null")
        {
            return;
        }

        for(int i=0; i<rivalItemsRoot.transform.childCount; i++)
        {
            Destroy(rivalItemsRoot.transform.GetChild(i).gameObject);
        }
        // Detached as well as destroyed, because Destroy is deferred to the end of the frame.
        rivalItemsRoot.transform.DetachChildren();

        for(int i=0; i<_msg.list.Count; i++)
        {
            GameObject go = Instantiate(rivalItemPrefab);
            go.transform.SetParent(rivalItemsRoot.transform);

            go.transform.localScale = new Vector3(1f, 1f, 1f);

            RivalItem rivalItem = go.GetComponent<RivalItem>();

            // Cells form a 4-column grid of 325x150 cells. Cell i goes to column i % 4 and row i /
            // 4, so i = 5 lands at (325, -150).
            rivalItem.GetComponent<RectTransform>().anchoredPosition = new Vector2((325) * (i % 4), -Mathf.FloorToInt(i / 4) * 150);
            rivalItem.GetComponent<RectTransform>().sizeDelta = new Vector2(325, 150);

            rivalItem.userId = Mathf.RoundToInt(_msg.list[i]["id"].n);
            rivalItem.fbid = _msg.list[i]["fbid"].str;
            rivalItem.avatar = Mathf.RoundToInt(_msg.list[i]["avatar"].n);
            // Without a Facebook ID, the numbered built-in avatar is shown. Otherwise the image
            // stays hidden until RivalItem's download shows it.
            if (_msg.list[i]["fbid"].str == string.Empty)
            {
                rivalItem.userImage.texture = MenuPrefabs.instance.avatars[Mathf.RoundToInt(_msg.list[i]["avatar"].n)];
            }
            else
            {
                rivalItem.userImage.gameObject.SetActive(false);
            }

            rivalItem.username.text = _msg.list[i]["gamename"].str;
            rivalItem.rank.text = _msg.list[i]["rank"].n + string.Empty;
            rivalItem.xp.text = _msg.list[i]["xp"].n + string.Empty;
            rivalItem.oneSignalId = _msg.list[i]["one_signal_id"].str;

            
            // Content height is recomputed for each cell and ends as the number of rows times 150,
            // never below three rows. For example, 9 entries give 3 rows and 450, and 13 entries
            // give 4 rows and 600; an empty list leaves the height unchanged.
            rivalItemsRoot.GetComponent<RectTransform>().sizeDelta = new Vector2(rivalItemsRoot.GetComponent<RectTransform>().sizeDelta.x, Mathf.Max(150 * 3, (Mathf.FloorToInt(1 + (i / 4))) * 150));
        }
    }

    /// <summary>
    /// Stores the object and method name that receive the result when the popup closes. Returns
    /// this so the call can be chained after instance().
    /// </summary>
    public SelectRivalMenu setSelectionEvent(GameObject _listernerObject, string _functionName)
    {
        listenerObject = _listernerObject;
        functionName = _functionName;

        return this;
    }

    public void onOpenForEveryoneClick()
    {
        selectedJson = new JSONObject(JSONObject.Type.OBJECT);
        selectedJson.AddField("result", "openForEveryOne");

        disappear();
    }

    public void onAddaBotClick()
    {
        int botCount = 0;

        // Counts the rival slots whose name reads "Bot". If two are already present, the popup
        // shows a message and stays open, so at most two bots can be added.
        for (int i = 0; i < CreateTable.instance.rivalUsernames.Length; i++)
        {
            if (CreateTable.instance.rivalUsernames[i].text == "Bot")
            {
                botCount++;
            }
        }

        if (botCount > 1)
        {
            MessageDialog.instance().setTexts(Lang.getText("YOU_CAN_SELECT_MAX_2_BOTS_FOR_TABLE"), Lang.getText("OK"));
            return;
        }

        selectedJson = new JSONObject(JSONObject.Type.OBJECT);
        selectedJson.AddField("result", "addaBot");

        disappear();
    }

    public void onBackClick()
    {
        selectedJson = new JSONObject(JSONObject.Type.OBJECT);
        selectedJson.AddField("result", "cancel");

        disappear();
    }

    public void onRivalItemClick(JSONObject _json)
    {
        // In favorites mode, item clicks open a profile instead, so this method ignores them.
        if (isRivalMenu)
        {
            selectedJson = _json;
            disappear();
        }
    }

    public void disappear()
    {
        // Only the background fade carries the completion callback. Both tweens use the same
        // duration, so the panel has finished shrinking too when the callback fires.
        GetComponent<Image>().DOColor(new Color(0f, 0f, 0f, 0f), tweenDuration).SetEase(Ease.OutSine).OnComplete(() => onDisappearComplete());
        pnInside.DOScale(new Vector3(0f, 0f, 0f), tweenDuration).SetEase(Ease.InBack);
    }

    public void onDisappearComplete()
    {
        // The result is delivered by SendMessage to the method named in setSelectionEvent. Without
        // a listener, the popup just closes.
        if (listenerObject)
        {
            listenerObject.SendMessage(functionName, selectedJson);
        }

        selfDestroy();
    }

    public override void selfDestroy()
    {
        Destroy(this.gameObject);
        // Clearing the static reference lets the next instance() call build a fresh popup and read
        // the mode again.
        m_instance = null;
    }
}
