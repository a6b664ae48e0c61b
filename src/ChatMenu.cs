/*
 * Runs an in-game chat panel. It listens on the socket for new messages and typing status, stacks
 * message items down a scrollable root, and counts unseen messages while the panel is closed.
 * DOTween slides the panel in and out. Server seat numbers become local seats through the rotation
 * (100 + id - userChairId) % 4, the same one ChatMessageItem uses, so local seat 0 is always this
 * user. Typing state is sent to the server only when the input changes between empty and
 * non-empty.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class ChatMenu : MonoBehaviour
{
    public static ChatMenu instance;
    public RectTransform chatAreaRect;
	public RectTransform keyboardPanel;
    /// <summary>
    /// -1 means nobody is typing. Otherwise it holds a local seat from 0 to 3, and
    /// ChatMessageItem.init resets it when a message arrives from that seat.
    /// </summary>
    public int writingUserId=-1;
    int unseenMessageCount;
    public Text unseenMessageCountText;
    public Text unseenMessageBadgeCountText;
    float tweenDuration = 0.3f;
    bool chatPanelShown;
	public Text whoisWritingText;
    bool isWriting = false;
	public Text[] playerNames;

    List<ChatMessageItem> items=new List<ChatMessageItem>();
    /// <summary>
    /// Running sum of all item heights. It gives the next item's top offset and the root's height.
    /// </summary>
    float itemsHeight;
    public ChatMessageItem chatMessageItemPrefab;
    public RectTransform messageItemsRoot;
    public InputField ifMessage;
    public ScrollRect scrollRect;

    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        unseenMessageCountText.text = "0";
        unseenMessageBadgeCountText.text = "0";
        unseenMessageBadgeCountText.transform.parent.gameObject.SetActive(false);
        // Handlers are registered by method-name strings, so these strings must match the public
        // method names below.
        SocketIOManager.instance.addMessageListener("sendChatResponse", gameObject, "onSendChatResponse");
        SocketIOManager.instance.addMessageListener("isChatWritingResponse", gameObject, "onIsChatWritingResponse");
    }

    public void onIsChatWritingResponse(JSONObject _msg)
    {
        if(Mathf.RoundToInt( _msg.GetField("userId").n)==-1)
        {
            whoisWritingText.text = "";
            writingUserId=-1;
        }
        else
        {
            // Adding 100 keeps the dividend positive, because C# % keeps the sign of the left
            // operand. Example: userId 1 and userChairId 3 give (100 + 1 - 3) % 4 = 98 % 4 = 2.
            writingUserId = (100 + (Mathf.RoundToInt(_msg.GetField("userId").n) - TableNode.userChairId)) % 4;
			whoisWritingText.text = GameMenu.instance.playerProfiles[writingUserId].getName()+Lang.getText("IS_WRITING");
        }
    }

    /// <summary>
    /// Every item is placed below the items before it, and the root is as high as all of them.
    /// </summary>
    public void onSendChatResponse(JSONObject _msg)
    {
        ChatMessageItem _chatItem = Instantiate(chatMessageItemPrefab);
        _chatItem.init(_msg.GetField("message").str, Mathf.RoundToInt(_msg.GetField("userId").n), _msg.GetField("time").str,this);
		_chatItem.transform.SetParent(messageItemsRoot);
        _chatItem.rect.sizeDelta = new Vector2(0,_chatItem.rootPrefferedHeight);
        // Each item's top sits at minus the height already used. Items of 200 and 250 put the
        // third item at y = -450.
        _chatItem.rect.anchoredPosition = new Vector2(0, -itemsHeight);
        // Starts at zero scale and pops to full size, with OutBack giving a slight overshoot.
        _chatItem.transform.localScale = Vector3.zero;
		_chatItem.transform.DOScale(1, tweenDuration).SetEase(Ease.OutBack);

        items.Add(_chatItem);
        itemsHeight += _chatItem.rootPrefferedHeight;
        messageItemsRoot.sizeDelta = new Vector2(0, itemsHeight);
        // A normalizedPosition of (0,0) is the bottom of the ScrollRect, so the tween scrolls to
        // the newest message.
        DOTween.To(()=> scrollRect.normalizedPosition , y=> scrollRect.normalizedPosition = y , new Vector2(0,0) , tweenDuration);

        // The counter grows only while the panel is hidden, and onOpenChatMenu resets it to 0.
        if (!chatPanelShown)
        {
            unseenMessageCount++;
            unseenMessageCountText.text = unseenMessageCount + "";
            unseenMessageBadgeCountText.transform.parent.gameObject.SetActive(true);
            unseenMessageBadgeCountText.text = unseenMessageCount + "";
        }

        int chairId = (100 + (Mathf.RoundToInt(_msg.GetField("userId").n) - TableNode.userChairId)) % 4;

        // Seat 0 is the local user, so the user's own messages get no speech bubble.
        if (chairId > 0)
        {
            GameMenu.instance.playerProfiles[chairId].showBubble(_msg.GetField("message").str);
        }
        
    }

    public void onSendMessageClick()
    {
        if(ifMessage.text == "")
        {
            return;
        }
        // isWriting is cleared so that the next non-empty text reports typing again.
        isWriting=false;
        JSONObject _json = new JSONObject(JSONObject.Type.OBJECT);
        _json.AddField("token",Common.userToken);
        _json.AddField("tableId",TableNode.tableId);
        _json.AddField("message",ifMessage.text);
        SocketIOManager.instance.emit("sendChat", _json);
        ifMessage.text="";
    }

    public void onOpenChatMenu()
    {
        unseenMessageCount=0;
        unseenMessageCountText.text=unseenMessageCount+"";
		unseenMessageBadgeCountText.text = "0";
		unseenMessageBadgeCountText.transform.parent.gameObject.SetActive(false);
        chatPanelShown=true;
        GetComponent<RectTransform>().DOAnchorPos(new Vector2( 0, 0), tweenDuration);
        // Width is Screen.width * 1080 / Screen.height in integers, which keeps a 1080-high
        // reference. For example, 1280x720 gives 1920 and 2400x1080 gives 2400.
        GetComponent<RectTransform>().DOSizeDelta(new Vector2(Screen.width * 1080 / Screen.height, 1080), tweenDuration);
        keyboardPanel.DOAnchorPos(new Vector2(0, 0), tweenDuration);
		DOTween.To(()=> scrollRect.normalizedPosition , y=> scrollRect.normalizedPosition = y , new Vector2(0,0) , tweenDuration);
    }


    public void onCloseChatMenu()
    {
        chatPanelShown=false;
        // The closed state moves the panel right by one reference screen width, which places it
        // beside the visible area.
        GetComponent<RectTransform>().DOAnchorPos(new Vector2((Screen.width) * 1080 / Screen.height, 0), tweenDuration);
         GetComponent<RectTransform>().DOSizeDelta(new Vector2(Screen.width * 1080 / Screen.height, 1080), tweenDuration);
        keyboardPanel.DOAnchorPos(new Vector2( 0, 0), tweenDuration);
    }


    /// <summary>
    /// The event goes out only on transitions. Typing "hi" sends true once at "h", and deleting
    /// back to empty sends false once.
    /// </summary>
    public void onChatFieldChange()
    {
        if(isWriting)
        {
            if(ifMessage.text=="")
            {
                isWriting=false;
                JSONObject _json = new JSONObject(JSONObject.Type.OBJECT);
                _json.AddField("token",Common.userToken);
                _json.AddField("tableId",TableNode.tableId);
                _json.AddField("isWriting",false);
                SocketIOManager.instance.emit("sendisWritingChat", _json);
            }
        }
        else
        {
            if(ifMessage.text!="")
            {
                isWriting=true;
                JSONObject _json = new JSONObject(JSONObject.Type.OBJECT);
                _json.AddField("token",Common.userToken);
                _json.AddField("tableId",TableNode.tableId);
                _json.AddField("isWriting",true);
                SocketIOManager.instance.emit("sendisWritingChat", _json);
            }
        }
    }

	public void onPlayerButtonClick(int _value)
	{
		// Profiles open only in online games, and never for seats whose token is "Bot".
		if(Common.onlineGame)
		{
			if(TableNode.instance.playerTokens[_value]!="Bot")
			{
	            ProfileDialog.instance().init(TableNode.instance.playerTokens[_value]);
			}
		}
	}
}
