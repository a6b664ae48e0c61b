/*
 * Logs the player in over the socket, either as a guest keyed by the device id or through the FB
 * login callback. A loginResponse copies the user profile and app settings into Common, shows the
 * chip panel's FB-login reward only to users without an fbid, stores rememberMe and switches to
 * the CreateOrJoin menu.
 */
using UnityEngine;
using System;
using UnityEngine.Events;
using UnityEngine.UI;


public class LoginMenu : MenuBase {

	public override void initListeners()
	{
		SocketIOManager.instance.addMessageListener("loginResponse", this.gameObject, "onLoginResponse");
	}

	public void onPlayAsGuestClicked()
	{
		JSONObject loginJSON = new JSONObject(JSONObject.Type.OBJECT);

		loginJSON.AddField("type", "guest");
		loginJSON.AddField("langGuest", Lang.getText("GUEST"));
		loginJSON.AddField("device_id",  YetiSystemInfo.getDeviceUniqueIdentifier());
		SocketIOManager.instance.emit("login", loginJSON);
	}

	public void onLoginResponse(JSONObject _msg)
	{
		Debug.Log(@"haydaaa: " + _msg.GetField("result"));

		// A result equal to the string "null" ends handling, and the player stays on this menu.
		if(_msg.GetField("result").str == "null")
		{
			return;
		}

		Common.appSettings = _msg.GetField("appSettings");

		ChipPanel.instance.setFreeChipValues();

		Common.userLoggedIn = true;
		Common.username = _msg.GetField("user").GetField("username").str;
		Common.userToken = _msg.GetField("user").GetField("token").str;
		// Chips, xp, rank and avatar arrive as JSON numbers and are floored to ints.
		Common.chips = Mathf.FloorToInt(_msg.GetField("user").GetField("chips").f);
		Common.xp = Mathf.FloorToInt(_msg.GetField("user").GetField("xp").f);
		Common.rank = Mathf.FloorToInt(_msg.GetField("user").GetField("rank").f);
		Common.fbUserId = _msg.GetField("user").GetField("fbid").str;
		Common.avatar = Mathf.FloorToInt(_msg.GetField("user").GetField("avatar").f);
		
		
		if(Common.fbUserId == string.Empty)
		{
			ChipPanel.instance.chipsForFacebookLoginText.transform.parent.gameObject.SetActive(true);
		}
		else
		{
			ChipPanel.instance.chipsForFacebookLoginText.transform.parent.gameObject.SetActive(false);
		}

		Toolbar.instance.setup().show(true);
		
		// rememberMe is 1 after a guest login and 2 after an FB login.
		if (Common.fbUserId == string.Empty) 
			PlayerPrefs.SetInt("rememberMe", 1);
		else
			PlayerPrefs.SetInt("rememberMe", 2);

		MenuChanger.instance.change("CreateOrJoin");

	}

	public void onLoginClicked()
	{
	}
	public void onSignUpNewUserClicked()
	{
		

	}

	public void onSignUpFacebookClicked()
	{
		// The FB result is delivered later, by method name, to onInitResponseFB. The activity
		// indicator stays up until then.
		FBUtils.instance.loginWithFB(this.gameObject, "onInitResponseFB");
		ActivityIndicator.instance().show();
	}

	public void onInitResponseFB(JSONObject msg)
	{
		Debug.Log("msg FB: " + msg);
		if(msg.GetField("result").str == "ok")
		{
			JSONObject loginJSON = new JSONObject(JSONObject.Type.OBJECT);

			loginJSON.AddField("type", "fb");
			loginJSON.AddField("username", msg.GetField("name").str);
			loginJSON.AddField("fbid", msg.GetField("id").str);
			loginJSON.AddField("device_id", YetiSystemInfo.getDeviceUniqueIdentifier());

			SocketIOManager.instance.emit("login", loginJSON);
		}
		// The indicator is hidden whatever the result, but the login request goes out only when
		// the result is "ok".
		ActivityIndicator.instance().disappear();
	}

	public void onBackClicked()
	{
		Common.userLoggedIn = false;

		// Going back closes the socket as well as clearing the login flag.
		SocketIOManager.instance.close();

		MenuChanger.instance.change("StartMenu");
	}
}
