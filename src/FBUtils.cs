/*
 * Handles Facebook SDK login and Graph requests for the first FBUtils instance and reports results
 * to a listener GameObject. The listener is reached by SendMessage with a JSONObject whose
 * "result" field holds the outcome. init continues either directly or through FB.Init and
 * SetInitFB, and loginWithFB continues in AuthCallBack. Both paths end in getUserDataFB, whose
 * three requests separately report the user name, set the profile image and refill the friends
 * store. AllFBFRiendsData keeps FBFriendData entries, and their textures are destroyed on each
 * refill.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Friends are kept in response order, and duplicates are not filtered.
/// </summary>
public class AllFBFRiendsData {
	public List<FBFriendData> container;

	public AllFBFRiendsData() {
		container = new List<FBFriendData>();
	}

	public void addFriend(FBFriendData _friend) {
		container.Add(_friend);
	}

	/// <summary>
	/// Returns the first entry with a matching id that has a picture, or null if none does.
	/// </summary>
	public Texture2D getPictureByFBid(string _fbid) {
		for(int i=0; i<container.Count; i++) {
			if(container[i].fbid == _fbid && container[i].profilePicture != null) {
				return container[i].profilePicture;
			}
		}
		return null;
	}

	/// <summary>
	/// Adds each friend id in list order, skipping ids in _excludeIds; a null list excludes
	/// nothing.
	/// </summary>
	public JSONObject getIdListAsJson(List<string> _excludeIds = null) {
		JSONObject ret = new JSONObject(JSONObject.Type.OBJECT);
		for(int i=0; i<container.Count; i++) {
			if(_excludeIds != null) {
				if(_excludeIds.Contains(container[i].fbid) == false) {
					ret.Add(container[i].fbid);
				}
			} else {
				ret.Add(container[i].fbid);
			}
		}
		return ret;
	}

	/// <summary>
	/// Each entry is freed, which destroys its texture, and then destroyed before the list is
	/// cleared.
	/// </summary>
	public void removeAll() {
		for(int i=0; i<container.Count; i++) {
			container[i].free();
			GameObject.Destroy(container[i]);
		}
		container.Clear();
	}
}

/// <summary>
/// Derives from UnityEngine.Object so that removeAll can pass it to Destroy.
/// </summary>
public class FBFriendData : UnityEngine.Object {
	public string fbid = string.Empty;
	public string username = string.Empty;
	public Texture2D profilePicture = null;
	/// <summary>
	/// Set by free so that a picture callback arriving afterwards stores nothing.
	/// </summary>
	private bool destroyed = false;

	public FBFriendData(string _fbid, string _username) {
		fbid = _fbid;
		username = _username;
	}

	 void onGetProfilePic(IGraphResult result) {
		if(destroyed == false) {
			if(result.Texture != null) {
				profilePicture = result.Texture;
				Debug.Log(fbid + " added picture");
			}
			else
			{
				Debug.Log(result.Error);
			}
		}
	}

	public void free() {
		destroyed = true;
		fbid = string.Empty;
		username = string.Empty;
		if(profilePicture != null) {
			GameObject.Destroy(profilePicture);
		}
		profilePicture = null;
	}
}


public class FBUtils : MonoBehaviour {
	public static FBUtils instance;
	private GameObject listenerGameObject = null;
	private string listenerFunctionName;

	public AllFBFRiendsData friends;

	void Awake() {
		// Only the first instance registers itself and gets a friends store; a later one keeps a
		// null friends field.
		if(instance == null) {
			instance = this;
			friends = new AllFBFRiendsData();
		}
	}

	//listens to objname / funcname
	//-> recieves JSONObject withg field "result": "ok" / "guest"
	public void init(GameObject _listenerGameObject = null, string _listenerFunctionName = "") {
		// The listener is replaced only when a non-null object is passed; otherwise the earlier
		// listener keeps receiving results.
		if(_listenerGameObject != null) {
			listenerGameObject = _listenerGameObject;
			listenerFunctionName = _listenerFunctionName;
		}

		// When Common.userLoggedIn is already true, nothing happens and the listener is not
		// notified.
		if(Common.userLoggedIn == false) {
			if(FB.IsInitialized) {
				Debug.Log("FB.IsInitialized : yes start");
				FB.ActivateApp();
				getUserDataFB();
			} else {
				Debug.Log("FB.IsInitialized: no start");
				// Initialization is asynchronous and continues in SetInitFB; OnHideUnity pauses
				// the game while the SDK hides it.
				FB.Init(this.SetInitFB, this.OnHideUnity);
			}
		}
	}
	private void SetInitFB()
	{
		if(FB.IsInitialized) {
			Debug.Log("FB.IsInitialized: yes end");
			FB.ActivateApp();
			getUserDataFB();
		} else {
			Debug.Log("FB.IsInitialized: no end");
			JSONObject ret = new JSONObject(JSONObject.Type.OBJECT);
			// A failed initialization is reported as "guest" rather than "error".
			ret.AddField("result", "guest");
			if(listenerGameObject != null) {
				listenerGameObject.SendMessage(listenerFunctionName, ret);
			}
			ActivityIndicator.instance().disappear();
		}
	}


	//listens to objname / funcname
	//-> recieves JSONObject withg field "result": "ok" / "error"
	public void loginWithFB(GameObject _listenerGameObject = null, string _listenerFunctionName = "") {
		if(_listenerGameObject != null) {
			listenerGameObject = _listenerGameObject;
			listenerFunctionName = _listenerFunctionName;
		}
		List<string> permissions = new List<string>();
		permissions.Add("public_profile");
		permissions.Add("email");
		permissions.Add("user_friends");

		FB.LogInWithReadPermissions(permissions, this.AuthCallBack);
	}

	private void getUserDataFB() {
		// The three requests complete independently, so their callbacks may arrive in any order.
		FB.API("/me?fields=name", HttpMethod.GET, this.onGetUsername);
		FB.API("/me/picture?type=square&height=256&width=256", HttpMethod.GET, this.onGetProfilePic);
		// Cleared before the friends request so that the store holds only this fetch's results.
		friends.removeAll();
		FB.API("/me?fields=friends.limit(100).fields(name,id)", HttpMethod.GET, onGetFriends);
	}


	/// <summary>
	/// An error, and a non-error result without a login, are both reported as "error"; success
	/// sends nothing here, because "ok" comes from onGetUsername.
	/// </summary>
	private void AuthCallBack(IResult result) {
		if (result.Error != null) {

			JSONObject ret = new JSONObject(JSONObject.Type.OBJECT);
			ret.AddField("result", "error");

			if(listenerGameObject != null) {
				listenerGameObject.SendMessage(listenerFunctionName, ret);
			}
		}
		else if (FB.IsLoggedIn) {
			getUserDataFB();
		}
		else
		{
			Debug.Log("can not log in");

			JSONObject ret = new JSONObject(JSONObject.Type.OBJECT);
			ret.AddField("result", "error");

			if(listenerGameObject != null) {
				listenerGameObject.SendMessage(listenerFunctionName, ret);
			}
		}
	}

	void onGetProfilePic(IGraphResult result) {
		if(result.Texture != null) {
			Common.fbProfileImage = result.Texture;
			Toolbar.instance.userProfileImage.texture = result.Texture;
		}
		else
		{
			Debug.Log(result.Error);
		}
	}

	void onGetUsername(IResult result) {
		JSONObject ret = new JSONObject(JSONObject.Type.OBJECT);
		if (result.Error == null)
		{
			ret.AddField("result", "ok");
			// The request asks only for name, but id is read too, because the Graph API includes
			// id in /me responses.
			ret.AddField("name", result.ResultDictionary["name"].ToString());
			ret.AddField("id", result.ResultDictionary["id"].ToString());

			PlayerPrefs.SetString("lastFBid", result.ResultDictionary["id"].ToString());

			if(listenerGameObject != null) {
				listenerGameObject.SendMessage(listenerFunctionName, ret);
			}
		}
		else
		{
			ret.AddField("result", "error");
			if(listenerGameObject != null) {
				listenerGameObject.SendMessage(listenerFunctionName, ret);
			}
			Debug.Log(result.Error);
		}
	}


	void onGetFriends(IResult result) {
		if (result.Error == null)
		{
			List<object> friendList = new List<object>();
			// A response without a "friends" object, for example when user_friends was not granted,
			// leaves the list empty.
			if(result.ResultDictionary.ContainsKey("friends")) {
				// The casts assume the SDK's parsed JSON shape: "friends" is a dictionary holding
				// a "data" list of dictionaries.
				friendList= (List< object > )(result.ResultDictionary["friends"] as IDictionary)["data"];
			}

			for (int i=0; i<friendList.Count; i++)
			{
				FBFriendData tmpFriend = new FBFriendData(getDataValueForKey((Dictionary<string,object>)friendList[i],"id"),
				                                          getDataValueForKey((Dictionary<string,object>)friendList[i],"name"));
				friends.addFriend(tmpFriend);
			}
		}
		else
		{
			Debug.Log(result.Error);
		}
	}

	/// <summary>
	/// A missing key yields an empty string, and a present value is cast to string.
	/// </summary>
	string getDataValueForKey(Dictionary<string, object> dict, string key) {
		object retVal;
		if(dict.TryGetValue(key, out retVal)) {
			return (string)retVal;
		} else {
			return string.Empty;
		}
	}



	public void logout() {
		// The stored user id is cleared even when the SDK was never initialized.
		Common.fbUserId = string.Empty;
		if(FB.IsInitialized) {
			FB.LogOut();
		}
	}

	void OnHideUnity(bool isGameShown) {
		if(isGameShown) {
			// A timeScale of 0 halts time-scaled gameplay while the SDK overlay hides the game.
			Time.timeScale = 1;
		} else {
			Time.timeScale = 0;
		}
	}


	public void fbInvite() {
		FB.Mobile.AppInvite(
			new Uri("https://fb.me/YOUR_APP_LINK_ID"),
			new Uri(Common.siteRoot + "yanik_icon_512.png"),
			AppInviteCallback
		);
	}

	void AppInviteCallback(IAppInviteResult result) {
		// On an invite that is neither failed nor cancelled, the day of the year is saved under
		// "canInvite" and chips are granted by the amount in the "chipsForFacebookInvite" setting.
		if(result.Error == null && result.Cancelled == false) {
			PlayerPrefs.SetInt("canInvite", System.DateTime.Now.DayOfYear);
			ChipPanel.instance.buyCoin(Common.appSettings["chipsForFacebookInvite"].i);
		}
	}
}
