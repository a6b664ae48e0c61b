/*
 * Runs the start screen. It writes default PlayerPrefs, applies the saved language, and then
 * either starts login or, if already logged in, asks the server for fresh user data. Login is a
 * chain of callbacks. connectToServer starts Facebook init, and onInitResponseFB stores guest or
 * Facebook mode in "rememberMe" and opens the socket. onStartOpenSocketIO then emits "login", and
 * onLoginResponse fills Common's static user fields, checks the required version, and offers to
 * resume or join a reserved table. Common, TableNode and PlayerPrefs carry the shared state across
 * these steps and into the game scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class StartMenu : MenuBase 
{
	public static StartMenu instance;
	/// <summary>
	/// Set true when login starts from the play-online button, so that a successful onLoginResponse
	/// opens "CreateOrJoin" straight away.
	/// </summary>
	bool isPlayButtonSender;
    void Awake()
    {
        instance=this;
    }

    // Use this for initialization
    void Start ()
    {
		AdManager.destroyBanner();
        // Each default is written only when its key is absent, so values the user has already
        // changed stay as they are.
        if(!PlayerPrefs.HasKey("defaultEntryFee"))
        {
			PlayerPrefs.SetInt("defaultEntryFee", 50);
        }
        if (!PlayerPrefs.HasKey("soundEffects"))
        {
            PlayerPrefs.SetInt("soundEffects", 1);
        }
        if (!PlayerPrefs.HasKey("gameSpeed"))
        {
            PlayerPrefs.SetFloat("gameSpeed", 0.5f);
        }
        if (!PlayerPrefs.HasKey("askEntryFeeForEachTable"))
        {
            PlayerPrefs.SetInt("askEntryFeeForEachTable", 0);
        }

		Lang.suffix=PlayerPrefs.GetString("selectedLanguage");
     	Lang.executeHierarchy(transform);

        if (!Common.userLoggedIn)
        {
            if (Common.tryToConnectOnStartup)
            {
                // The flag is cleared before connecting, so only the first Start with the flag set
                // auto-connects.
                Common.tryToConnectOnStartup=false;
                connectToServer();
            }
        }
        else
        {
            ActivityIndicator.instance().show();
            // The offer handler is registered on the MenuChanger object, so the named method must
            // exist there, not here.
            SocketIOManager.instance.addMessageListener("offerGameResponse", MenuChanger.instance.gameObject, "onOfferGameResponse");
            SocketIOManager.instance.addMessageListener("getUserDataResponse", gameObject, "onGetUserDataResponse");
            JSONObject _json = new JSONObject(JSONObject.Type.OBJECT);
            _json.AddField("token", Common.userToken);
            SocketIOManager.instance.emit("getUserData", _json);
        }

        // Store setup runs only while no product list has been loaded.
        if (IAPUtil.instance.products == null)
        {
            IAPUtil.instance.setup();
        }
    }

    public void onGetUserDataResponse(JSONObject _msg)
    {
        ActivityIndicator.instance().disappear();

        // Server numbers are floored to ints before they are stored.
        Common.chips = Mathf.FloorToInt(_msg.GetField("chips").f);
        Common.rank = Mathf.FloorToInt(_msg.GetField("rank").f);
        Common.xp = Mathf.FloorToInt(_msg.GetField("xp").f);
		Common.avatar = Mathf.FloorToInt(_msg.GetField("avatar").f);

        Toolbar.instance.setup().show(true);
    }

    public void connectToServer()
    {
        FBUtils.instance.init(gameObject, "onInitResponseFB");

        ActivityIndicator.instance().show();
    }

    public void onInitResponseFB(JSONObject msg)
    {
        // An "error" result forgets the saved Facebook id but leaves "rememberMe" unchanged, so
        // onStartOpenSocketIO uses the mode stored earlier. Any result other than "error" or
        // "guest" is treated as a Facebook login.
        if (msg.GetField("result").str == "error")
        {
            Debug.Log("error döneri");
            PlayerPrefs.DeleteKey("lastFBid");
            SocketIOManager.instance.init(gameObject, "onStartOpenSocketIO", string.Empty, string.Empty);
        }
        else if (msg.GetField("result").str == "guest")
        {
            PlayerPrefs.SetInt("rememberMe", 1);
            SocketIOManager.instance.init(gameObject, "onStartOpenSocketIO", string.Empty, string.Empty);
            ActivityIndicator.instance().show();
        }
        else
        {
            PlayerPrefs.SetInt("rememberMe", 2);
            Common.fbUserId = msg.GetField("id").str;
            Common.username = msg.GetField("name").str;
            SocketIOManager.instance.init(gameObject, "onStartOpenSocketIO", string.Empty, string.Empty);
        }
    }

    public void onStartOpenSocketIO()
    {
		SocketIOManager.instance.addMessageListener("offerGameResponse", MenuChanger.instance.gameObject, "onOfferGameResponse");
        SocketIOManager.instance.addMessageListener("loginResponse", gameObject, "onLoginResponse");
        // Mode 1 logs in as a guest by device id and mode 2 logs in with the Facebook name and id.
        // Any other value, including a missing key (0), emits nothing and only hides the
        // indicator.
        if(PlayerPrefs.GetInt("rememberMe")==1)
        {           
            JSONObject _json = new JSONObject(JSONObject.Type.OBJECT);
            _json.AddField("type", "guest");
            _json.AddField("langGuest", "Guest"  );
            _json.AddField("device_id",YetiSystemInfo.getDeviceUniqueIdentifier());

            SocketIOManager .instance .emit ("login",_json);
        }
        else if(PlayerPrefs.GetInt("rememberMe")==2)
        {
            JSONObject _json = new JSONObject(JSONObject.Type.OBJECT);
            _json.AddField("type", "fb");
            _json.AddField("username", Common.username);
            _json.AddField("fbid",Common.fbUserId);
            _json.AddField("device_id",YetiSystemInfo.getDeviceUniqueIdentifier());
            SocketIOManager .instance .emit ("login",_json);//login with FB object
        }
        else
        {
			ActivityIndicator.instance().disappear();
		}
    }

    public void onLoginResponse(JSONObject _msg)
    {
        ActivityIndicator.instance().disappear();
        // A "null" result means login failed. Resetting the mode to 0 sends the next play-online
        // click down the login-menu path, unless a Facebook id is still saved.
        if (_msg.GetField("result").str == "null")
        {
            PlayerPrefs.SetInt("rememberMe", 0);
        }
        else {
            Common.appSettings =_msg.GetField("appSettings");
            // A server-required version above the app's shows the update message and returns. That
            // return also skips the push-notification setup at the end.
            if (Common.appSettings.GetField("requiredVersion").i > Common.requiredVersion)
            {
				MessageDialog.instance().setTexts(Lang.getText ("YOU_NEED_TO_UPDATE"), Lang.getText ("OK"), string.Empty);
                return;
            }
			else
            {
				ChipPanel.instance.setFreeChipValues();
                Common.userLoggedIn =true;
                Common.username = _msg.GetField("user").GetField("username").str;
                Common.userToken = _msg.GetField("user").GetField("token").str;
                Common.chips = Mathf.FloorToInt(_msg.GetField("user").GetField("chips").f);
                Common.rank = Mathf.FloorToInt(_msg.GetField("user").GetField("rank").f);
                Common.xp = Mathf.FloorToInt(_msg.GetField("user").GetField("xp").f);
                Common.fbUserId = _msg.GetField("user").GetField("fbid").str;
				Common.avatar = Mathf.FloorToInt(_msg.GetField("user").GetField("avatar").f);

                Toolbar.instance.setup().show(true);
                // An empty fbid means the account has no Facebook link, so the Facebook-login chip
                // reward is shown.
                if (Common.fbUserId == "")
                {
                    ChipPanel.instance.chipsForFacebookLoginText.transform.parent.gameObject.SetActive(true);
                }
                else
                {
                    ChipPanel.instance.chipsForFacebookLoginText.transform.parent.gameObject.SetActive(false);
                }
                if (isPlayButtonSender)
                {
                    MenuChanger.instance.change("CreateOrJoin");
                }

                // A reserved value above -1 names a held table. If its game has started, the id is
                // stored for resuming; otherwise the user is asked to join the friend's table.
                if (_msg.GetField("reserved").n > -1)
                {
                    if (_msg.GetField("hasStarted").b)
                    {
                        TableNode.tableId= Mathf.RoundToInt(_msg.GetField("reserved").n);
                        // Calling an iterator method only builds the enumerator, and none of its
                        // body runs until it is iterated.
                        MessageDialog.instance().setTexts(Lang.getText ("DO_YOU_WANT_TO_CONTINUE_YOUR_UNFINISIHED_GAME"), Lang.getText ("YES"), Lang.getText ("NO")).setOnOkEvent(onContinueGameSelected());
                    }
                    else
                    {
                        MessageDialog.instance().setTexts(Lang.getText ("DO_YOU_WANT_TO_JOIN_YOUR_FRIEND_RESERVED_FOR_YOU",_msg.GetField("ownerName").str), Lang.getText ("YES"), Lang.getText ("NO")).setOnOkEvent(onJoinToReservedTable(Mathf.RoundToInt(_msg.GetField("reserved").n)));
					}

				}
			}
        }

        // Runs after both failed and successful logins. The callback sends the id only when the
        // user is logged in.
        PushNotifUtils.init(new OneSignal.IdsAvailableCallback(oneSignalIdsCallBack));
    }

    public void oneSignalIdsCallBack(string playerID, string pushToken)
    {
        Common.oneSignalId = playerID;
        if (Common.userLoggedIn)
        {
            JSONObject _json = new JSONObject(JSONObject.Type.OBJECT);
            _json.AddField("token", Common.userToken);
            _json.AddField("oneSignalId", Common.oneSignalId);
            SocketIOManager.instance.emit("setOneSignalId", _json);

        }
    }

    IEnumerator onJoinToReservedTable(int _reservedTableId)
    {
        MenuChanger.instance.change("JoinTable");
        // Waits out the menu transition before asking to join, so the join menu is showing when
        // the reply arrives.
        yield return new WaitForSeconds(MenuChanger.instance.tweenDuration);
        JSONObject _json = new JSONObject(JSONObject.Type.OBJECT);
		// Here the table id is sent as a string, while reJoinToReservedTable sends it as a number.
		_json.AddField("tableId", _reservedTableId+"");
        _json.AddField("token", Common.userToken);
        Debug.Log("join table clicked: " + _json);
        SocketIOManager.instance.emit("joinTable", _json);
    }

    IEnumerator onContinueGameSelected()
    {
        SocketIOManager.instance.addMessageListener("reJoinToReservedTableResponse", gameObject, "onReJoinToReservedTableResponse");
        JSONObject _json = new JSONObject(JSONObject.Type.OBJECT);
        _json.AddField("tableId", TableNode.tableId);
        _json.AddField("token", Common.userToken);
        SocketIOManager.instance.emit("reJoinToReservedTable", _json);
        // The yield makes this an iterator, so the listener and emit all run on its first step.
        yield return null;
    }

    public void onReJoinToReservedTableResponse(JSONObject _msg)
    {
        // A bare "closed" string means the table no longer exists, and the scene is not loaded.
        if(_msg.str == "closed")
        {
			MessageDialog.instance().setTexts(Lang.getText ("TABLE_CLOSED"), Lang.getText ("OK"), string.Empty);
        }
        else
        {
            TableNode.tableId = Mathf.RoundToInt(_msg.GetField("id").n);
            TableNode.turn = Mathf.RoundToInt(_msg.GetField("turn").n);
            TableNode.aiPlayer = Mathf.RoundToInt(_msg.GetField("aiPlayer").n);
            // The first pass finds the user's own chair. It must finish before the second pass,
            // because the seat rotation depends on userChairId.
            foreach (JSONObject _player in _msg.GetField("players").list)
            {
                if(_player.GetField("token").str==Common.userToken)
                {
                    TableNode.userChairId = Mathf.RoundToInt(_player.GetField("chairId").n);
                }
            }

            foreach (JSONObject _player in _msg.GetField("players").list)
            {
                // Example: with userChairId 2, chair 0 maps to (100 + 0 - 2) % 4 = 2, and the
                // user's own chair maps to 0.
                int chairId = (100 + Mathf.RoundToInt(_player.GetField("chairId").n) - TableNode.userChairId) % 4;
                TableNode.playerTypes[chairId] = _player.GetField("username").str;
            }

            Common.onlineGame =true;
			Tutorial.isActive=false;
			SceneTransitions.LoadScene("Scene");
        }

    }

	public void onPlayOfflineClicked()
	{
        TableNode.showChatMenu = false;
		Common.onlineGame =false;
		Tutorial.isActive=false;
		SceneTransitions.LoadScene("Scene");
	}

	public void onSpendCoinResponse(JSONObject _msg)
	{
		// "notEnoughChips" stops the scene load. Any other reply starts an offline game.
		if(_msg.str == "notEnoughChips")
		{
			MessageDialog.instance().setTexts(Lang.getText ("YOU_HAVE_ENOUGH_CHIPS_TO_OPEN_A_TABLE"),Lang.getText ("OK"), string.Empty);
        }
        else
        {
			Tutorial.isActive=false;
			Common.onlineGame =false;
			SceneTransitions.LoadScene("Scene");
        }
	}
		
	public void onPlayOnlineClicked()
    {
        if (Common.userLoggedIn)
        {
            MenuChanger.instance.change("CreateOrJoin");
        }
        else
        {
            // A saved Facebook id forces mode 2, and any other saved mode reconnects the same way.
            // Otherwise the socket is opened and onOpenSocketIO shows the login menu.
            if (PlayerPrefs.HasKey("lastFBid"))
            {
                PlayerPrefs.SetInt("rememberMe", 2);
                isPlayButtonSender = true;
                connectToServer();
            }
            else if (PlayerPrefs.GetInt("rememberMe") > 0)
            {
                isPlayButtonSender = true;
                connectToServer();
            }
            else {
                ActivityIndicator.instance().show();
                SocketIOManager.instance.init(gameObject, "onOpenSocketIO", string.Empty, string.Empty);
            }
        }
    }

    public void onOpenSocketIO()
    {
        // userLoggedIn becomes true here on socket open alone, so later play-online clicks go
        // straight to "CreateOrJoin".
        Common.userLoggedIn = true;
        MenuChanger.instance.change("LoginMenu");
        ActivityIndicator.instance().disappear();
    }
}
