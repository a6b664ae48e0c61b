/*
 * Lets the host fill three rival chairs, set an entry fee and a chat option, then create, close
 * and start an online table through socket messages. Slot choices live in parallel arrays indexed
 * 0 to 2, which map to server chairs 1 to 3 because chair 0 is the host. Before creation the
 * choices are only stored and sent together with createTable. Afterwards, an active imgCreatedBgr
 * marks the table as open, and each change is sent at once as sendChairStates. Join and user-data
 * replies refresh the slots, and a successful start passes the names to TableNode and loads the
 * game scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class CreateTable : MenuBase
{
    public static CreateTable instance;
    //create
    public Image imgCreatedBgr;
    public GameObject waitForOtherPlayersText;
    public Button btStartGame;
    /// <summary>
    /// Per-slot type sent to the server: "Empty", "Bot" or a selected user's id as text.
    /// </summary>
    public string[] rivalTypes;
    public Text[] rivalUsernames;
    public Image[] rivalUserImages;
    public string[] rivalUserFBids;
    public int[] rivalUserIds;
    public RawImage[] rivalUserRawImages;
    public List<string> selectedUserFBids;
    public Text entryFee;

    public Text btChatOnText;
    public Text btChatOffText;

    /// <summary>
    /// The slot being edited by the rival selection menu. It is set in onRivalSelectClicked before
    /// the menu can call back.
    /// </summary>
    int selectedRivalId;
    /// <summary>
    /// Duration in seconds shared by the create and close tweens.
    /// </summary>
    float tweenDuration = 0.3f;

    void Awake()
    {
        instance = this;
    }
    public override void initListeners()
    {
        // The arrays always hold three slots. The loop runs over rivalUserImages, so that array
        // and rivalUsernames must have at most three entries. Every slot starts as waiting and
        // empty.
        rivalTypes = new string[3];
        rivalUserFBids = new string[3];
        rivalUserIds = new int[3];
        for (int i = 0; i < rivalUserImages.Length; i++)
        {
            rivalUserImages[i].gameObject.SetActive(false);
            rivalUsernames[i].text = Lang.getText("WAITING");
            rivalTypes[i] = "Empty";
            rivalUserFBids[i] = string.Empty;
            rivalUserIds[i] = 0;
        }
        // PlayerPrefs.GetInt returns 0 when defaultEntryFee was never saved, so the fee label then
        // shows 0.
        entryFee.text = PlayerPrefs.GetInt("defaultEntryFee").ToString();

        // Each listener registered here is removed in removeListeners under the same message name.
        SocketIOManager.instance.addMessageListener("createTableResponse", gameObject, "onCreateTableResponse");
        SocketIOManager.instance.addMessageListener("closeTableResponse", gameObject, "onCloseTableResponse");
        SocketIOManager.instance.addMessageListener("startTableResponse", gameObject, "onStartTableResponse");
        SocketIOManager.instance.addMessageListener("joinTableResponse", gameObject, "onJoinTableResponse");
        SocketIOManager.instance.addMessageListener("getUserDataResponseFromId", gameObject, "onGetUserDataResponseFromId");
    }

    public override void removeListeners()
    {
        SocketIOManager.instance.removeMessageListener("createTableResponse");
        SocketIOManager.instance.removeMessageListener("closeTableResponse");
        SocketIOManager.instance.removeMessageListener("startTableResponse");
        SocketIOManager.instance.removeMessageListener("joinTableResponse");
        SocketIOManager.instance.removeMessageListener("getUserDataResponseFromId");
    }

    public void onCreateGameClicked()
    {
        JSONObject _json = new JSONObject(JSONObject.Type.OBJECT);
        _json.AddField("token", Common.userToken);
        // Chairs 2 to 4 get the type and shown name of slots 0 to 2. The entry fee is parsed from
        // its label, so that text must stay numeric.
        _json.AddField("user2", rivalTypes[0]);
        _json.AddField("user2Name", rivalUsernames[0].text);
        _json.AddField("user3", rivalTypes[1]);
        _json.AddField("user3Name", rivalUsernames[1].text);
        _json.AddField("user4", rivalTypes[2]);
        _json.AddField("user4Name", rivalUsernames[2].text);
        _json.AddField("entryFee", int.Parse(entryFee.text));
        _json.AddField("chat", TableNode.showChatMenu);
        SocketIOManager.instance.emit("createTable", _json);
    }


    public void onCreateTableResponse(JSONObject _msg)
    {
        // The reply is either an error string or, on success, the new table's id as a number.
        if (_msg.str == "notEnoughChips")
        {
            MessageDialog.instance().setTexts(Lang.getText("YOU_HAVE_ENOUGH_CHIPS_TO_CREATE_TABLE"), Lang.getText("OK"), string.Empty);
            return;
        }

        if (_msg.str == "allreadyInTable")
        {
            MessageDialog.instance().setTexts(Lang.getText("YOU_HAVE_ALREADY_OPENED_A_TABLE"), Lang.getText("OK"), string.Empty);
            return;
        }

        // The background is activated first because its active state is what onBackClicked and
        // onRivalSelectEvent read as the table being created. The text and button start at scale 0
        // so they pop in with OutBack, while the background fades from transparent to opaque
        // black.
        imgCreatedBgr.gameObject.SetActive(true);
        btStartGame.transform.localScale = Vector3.zero;
        waitForOtherPlayersText.transform.localScale = Vector3.zero;
        imgCreatedBgr.color = new Color(0, 0, 0, 0);
        imgCreatedBgr.DOColor(new Color(0, 0, 0, 1), tweenDuration).SetEase(Ease.OutSine).OnComplete(onCreateTableTweenComplete);

        // The chip and bottom panels shrink away while the table is open; onCloseTableConfirmed
        // scales them back.
        ChipPanel.instance.showPanels(false);
        BottomBar.instance.showPanels(false);

        // The table id is kept for the closeTable, startTable and sendChairStates messages.
        TableNode.tableId = Mathf.RoundToInt(_msg.n);
        waitForOtherPlayersText.transform.DOScale(1f, tweenDuration).SetEase(Ease.OutBack);
        btStartGame.transform.DOScale(1f, tweenDuration).SetEase(Ease.OutBack);

        AdManager.showBanner();
    }
    public void onCreateTableTweenComplete()
    {

    }
    public void onCloseTableResponse(JSONObject _msg)
    {
        if (Mathf.RoundToInt(_msg.GetField("id").n) == TableNode.tableId)
        {

        }
    }
    public void onJoinTableResponse(JSONObject _msg)
    {
        // Player 0 is the host and is skipped. Player i fills slot i-1, e.g. the third player in
        // the list updates slot 1.
        ActivityIndicator.instance().disappear();
        TableNode.turn = Mathf.RoundToInt(_msg.GetField("turn").n);
        TableNode.aiPlayer = Mathf.RoundToInt(_msg.GetField("aiPlayer").n);
        int i = 0;

        foreach (JSONObject player in _msg.GetField("players").list)
        {
            if (i > 0)
            {
                // The colour is reset to white on every update and turns red only for a player
                // with a reserved id.
                rivalUsernames[i - 1].color = Color.white;
                if (player.GetField("username").str == "Empty")
                {
                    rivalUsernames[i - 1].text = Lang.getText("WAITING");
                    rivalUserImages[i - 1].gameObject.SetActive(false);
                }
                else
                {
                    rivalUserImages[i - 1].gameObject.SetActive(true);
                    rivalUsernames[i - 1].text = player.GetField("playerUsername").str;
                    if (player.GetField("username").str == "Bot")
                    {
                        rivalUserRawImages[i - 1].texture = MenuPrefabs.instance.avatars[0];
                    }
                    else if (player.GetField("fbid").str == string.Empty)
                    {
                        // A player with no fbid but a reserved id of 0 or more has their data
                        // requested. slotId is echoed back so the reply lands in the right slot. A
                        // negative id means the avatar index is used directly.
                        if (player.GetField("playerReservedId").n > -1)
                        {
                            rivalUsernames[i - 1].color = Color.red;
                            JSONObject _json = new JSONObject(JSONObject.Type.OBJECT);
                            _json.AddField("id", Mathf.RoundToInt(player.GetField("playerReservedId").n));
                            _json.AddField("slotId", i - 1);
                            SocketIOManager.instance.emit("getUserDataFromId", _json);
                        }
                        else
                        {
                            rivalUserImages[i - 1].gameObject.SetActive(true);
                            rivalUserRawImages[i - 1].texture = MenuPrefabs.instance.avatars[Mathf.RoundToInt(player.GetField("avatar").n)];
                        }
                    }
                    else
                    {
                        // A player with an fbid gets their profile picture downloaded in the
                        // background.
                        StartCoroutine(getProfilePicFromJoin(player.GetField("fbid").str, i - 1));
                    }
                }
            }

            i++;
        }
    }

    public void onGetUserDataResponseFromId(JSONObject _msg)
    {
        // The slotId in the reply picks the slot. With an ok result the avatar or picture is
        // applied depending on fbid; otherwise the avatar index from the reply is shown.
        if (_msg.GetField("result").str == "ok")
        {
            if (_msg.GetField("fbid").str == string.Empty)
            {
                rivalUserRawImages[Mathf.RoundToInt(_msg.GetField("slotId").n)].transform.parent.gameObject.SetActive(true);
                rivalUserRawImages[Mathf.RoundToInt(_msg.GetField("slotId").n)].texture = MenuPrefabs.instance.avatars[Mathf.RoundToInt(_msg.GetField("avatar").n)];
            }
            else
            {
                StartCoroutine(getProfilePicFromJoin(_msg.GetField("fbid").str, Mathf.RoundToInt(_msg.GetField("slotId").n)));
            }
        }
        else
        {
            rivalUserImages[Mathf.RoundToInt(_msg.GetField("slotId").n)].gameObject.SetActive(true);
            rivalUserRawImages[Mathf.RoundToInt(_msg.GetField("slotId").n)].texture = MenuPrefabs.instance.avatars[Mathf.RoundToInt(_msg.GetField("avatar").n)];
        }
    }

    IEnumerator getProfilePicFromJoin(string _fbid, int _slot)
    {
        // Downloads the 256x256 square profile picture for the fbid. The coroutine resumes once
        // the download is done.
        WWW url = new WWW("https://graph.facebook.com/" + _fbid + "/picture?type=square&height=256&width=256");
        Texture2D profileTexture = new Texture2D(256, 256, TextureFormat.DXT5, false);

        // wait for download to complete
        yield return url;

        // The downloaded image replaces the placeholder texture's contents, and the request is
        // disposed after the pixels are copied. This version also activates the picture's parent,
        // which getProfilePic does not.
        url.LoadImageIntoTexture(profileTexture);
        url.Dispose();
        rivalUserRawImages[_slot].texture = profileTexture;
        rivalUserRawImages[_slot].transform.parent.gameObject.SetActive(true);
    }

    public void onBackClicked()
    {
        // An active background means a table is open, so leaving needs confirmation. Calling
        // onCloseTableConfirmed() here only builds its iterator; none of its body runs until the
        // dialog runs it.
        if (imgCreatedBgr.gameObject.activeSelf)
        {
            MessageDialog.instance().setTexts(Lang.getText("ALL_TABLE_DATA_WILL_BE_LOST"), Lang.getText("YES"), Lang.getText("NO")).setOnOkEvent(onCloseTableConfirmed());
        }
        else
        {
            // With no open table, back simply returns to CreateOrJoin and removes the banner.
            MenuChanger.instance.change("CreateOrJoin");
            AdManager.destroyBanner();
        }
    }

    public void onCreateTableBackTweenComplete()
    {
        imgCreatedBgr.gameObject.SetActive(false);
    }

    public IEnumerator onCloseTableConfirmed()
    {
        // Undoes onCreateTableResponse. The background fades out and is deactivated in
        // onCreateTableBackTweenComplete, so the table-open state clears only after the fade.
        AdManager.destroyBanner();
        ChipPanel.instance.showPanels(true);
        BottomBar.instance.showPanels(true);
        imgCreatedBgr.DOColor(new Color(0, 0, 0, 0), tweenDuration).SetEase(Ease.OutSine).OnComplete(onCreateTableBackTweenComplete);
        waitForOtherPlayersText.transform.DOScale(0, tweenDuration).SetEase(Ease.InBack);
        btStartGame.transform.DOScale(0, tweenDuration).SetEase(Ease.InBack);

        JSONObject _json = new JSONObject(JSONObject.Type.OBJECT);
        _json.AddField("tableId", TableNode.tableId);
        _json.AddField("token", Common.userToken);
        SocketIOManager.instance.emit("closeTable", _json);

        yield return null;
    }

    public void onStartGameClicked()
    {
        JSONObject _json = new JSONObject(JSONObject.Type.OBJECT);
        _json.AddField("tableId", TableNode.tableId);
        _json.AddField("token", Common.userToken);
        SocketIOManager.instance.emit("startTable", _json);
    }
    public void onStartTableResponse(JSONObject _msg)
    {
        // Any reply other than these three strings is treated as success.
        if (_msg.str == "emptyChairs")
        {
            Debug.Log("there are empty chairs");
            MessageDialog.instance().setTexts(Lang.getText("THERE_ARE_STILL_EMPTY_CHAIRS"), Lang.getText("OK"), string.Empty);
            return;
        }
        else if (_msg.str == "allreadyInTable")
        {
            Debug.Log("You already opened a table");
            MessageDialog.instance().setTexts(Lang.getText("YOU_HAVE_ALREADY_OPENED_A_TABLE"), Lang.getText("OK"), string.Empty);
            return;
        }
        else if (_msg.str == "null")
        {
            Debug.Log("table does not response");
            MessageDialog.instance().setTexts(Lang.getText("TABLE_CLOSED"), Lang.getText("OK"), string.Empty);
            return;
        }
        // The host always sits at chair 0, and chairs 1 to 3 take the names shown in the slots.
        TableNode.userChairId = 0;
        TableNode.playerTypes[0] = Common.username;
        TableNode.playerTypes[1] = rivalUsernames[0].text;
        TableNode.playerTypes[2] = rivalUsernames[1].text;
        TableNode.playerTypes[3] = rivalUsernames[2].text;
        Common.onlineGame = true;
        Tutorial.isActive = false;
        // The banner is kept across the scene load on tablets and removed otherwise.
        if (!Common.isTablet())
        {
            AdManager.destroyBanner();
        }
        SceneTransitions.LoadScene("Scene");

    }

    public void onChatOnClicked()
    {
        // The chosen button's text gets the highlight colour and the other turns black. The flag
        // is read when createTable is sent.
        btChatOnText.color = new Color(0.64f, 0.76f, 0.13f, 1);
        btChatOffText.color = new Color(0, 0, 0, 1);
        TableNode.showChatMenu = true;
    }

    public void onChatOffClicked()
    {
        btChatOnText.color = new Color(0, 0, 0, 1);
        btChatOffText.color = new Color(0.64f, 0.76f, 0.13f, 1);
        TableNode.showChatMenu = false;
    }

    public void onBtIncEntryFeeClicked()
    {
        // The fee moves in steps of 50. It rises only while below 9950 and falls only while above
        // 50, e.g. 9900 rises to 9950 and stops there, and 100 falls to 50 and stops there.
        if (int.Parse(entryFee.text) < 9950)
        {
            entryFee.text = (int.Parse(entryFee.text) + 50).ToString();
        }
    }

    public void onBtDecEntryFeeClicked()
    {
        if (int.Parse(entryFee.text) > 50)
        {
            entryFee.text = (int.Parse(entryFee.text) - 50).ToString();
        }
    }

    public void onRivalSelectClicked(int _value)
    {
        // The slot is stored before the menu opens because onRivalSelectEvent reads it when the
        // selection returns.
        selectedRivalId = _value;

        SelectRivalMenu.instance(true).setSelectionEvent(gameObject, "onRivalSelectEvent");
    }

    public void onRivalSelectEvent(JSONObject _json)
    {
        // The slot's id, fbid and colour are cleared first so a previous user selection does not
        // linger. An unknown result leaves _state empty, which keeps the slot type and sends
        // nothing.
        rivalUserIds[selectedRivalId] = 0;
        rivalUserFBids[selectedRivalId] = string.Empty;
        rivalUsernames[selectedRivalId].color = Color.white;
        string _state = string.Empty;

        if (_json["result"].str == "openForEveryOne")
        {
            rivalUserImages[selectedRivalId].gameObject.SetActive(false);
            rivalUsernames[selectedRivalId].text = Lang.getText("WAITING");
            _state = "Empty";
        }

        if (_json["result"].str == "addaBot")
        {
            rivalUserImages[selectedRivalId].gameObject.SetActive(true);
            rivalUsernames[selectedRivalId].text = "Bot";
            rivalUserRawImages[selectedRivalId].texture = MenuPrefabs.instance.avatars[0];
            _state = "Bot";
        }

        if (_json["result"].str == "userSelected")
        {
            rivalUsernames[selectedRivalId].color = Color.red;
            rivalUserImages[selectedRivalId].gameObject.SetActive(true);
            rivalUsernames[selectedRivalId].text = _json["name"].str;
            // A selected user's type is their id as text, e.g. 42 becomes "42".
            _state = _json["id"].n + string.Empty;
            rivalUserIds[selectedRivalId] = Mathf.RoundToInt(_json["id"].n);

            if (_json["fbid"].str != string.Empty)
            {
                rivalUserFBids[selectedRivalId] = _json["fbid"].str;
                //texture from fbid
                StartCoroutine(getProfilePic(_json["fbid"].str, selectedRivalId));
            }
            else
            {
                rivalUserRawImages[selectedRivalId].texture = MenuPrefabs.instance.avatars[Mathf.RoundToInt(_json["avatar"].n)];
            }
        }

        if (_state != string.Empty)
        {
            rivalTypes[selectedRivalId] = _state;
            //if created, then send an update to the server. Otherwise just save variables for creation
        }

        // The change is sent only once the table exists. chairId is the slot plus 1 because chair
        // 0 is the host, e.g. slot 2 updates chair 3.
        if (imgCreatedBgr.gameObject.activeSelf && _state != string.Empty)
        {
            JSONObject chairStatesJSON = new JSONObject(JSONObject.Type.OBJECT);
            chairStatesJSON.AddField("tableId", TableNode.tableId);
            chairStatesJSON.AddField("token", Common.userToken);
            chairStatesJSON.AddField("chairId", selectedRivalId + 1);
            chairStatesJSON.AddField("state", _state);

            if (_json.HasField("oneSignalId"))
            {
                chairStatesJSON.AddField("oneSignalId", _json["oneSignalId"].str);
            }
            if (_json.HasField("name"))
            {
                chairStatesJSON.AddField("username", _json["name"].str);
            }
            else
            {
                // Without a name, the username is sent as the string "null".
                chairStatesJSON.AddField("username", "null");
            }


            SocketIOManager.instance.emit("sendChairStates", chairStatesJSON);
            Debug.Log("bot sent: " + chairStatesJSON);
        }
    }


    /// <summary>
    /// Same download as getProfilePicFromJoin, but the picture's parent is left unchanged.
    /// </summary>
    IEnumerator getProfilePic(string _fbid, int _slot)
    {
        WWW url = new WWW("https://graph.facebook.com/" + _fbid + "/picture?type=square&height=256&width=256");
        Texture2D profileTexture = new Texture2D(256, 256, TextureFormat.DXT5, false);

        // wait for download to complete
        yield return url;

        url.LoadImageIntoTexture(profileTexture);
        url.Dispose();
        rivalUserRawImages[_slot].texture = profileTexture;
    }


}
