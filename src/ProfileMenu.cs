using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ProfileMenu : MonoBehaviour
{
	public GameObject btProfileClose;
	public InputField profileName;
	public Text editNameText, xp, rank, rankName;
	public RectTransform circleLeft, circleRight;
	private Vector2 btEditnamePos;
	public RectTransform btEditName, btChangeAvatar;

	private float tweenDuration = 0.4f;

	public static ProfileMenu instance;
	private void Awake()
	{
		instance = this;
		btProfileClose.SetActive(false);
		btEditnamePos = btEditName.anchoredPosition;
	}

	public void show(bool _state)
	{
		//if user don't login check and change position
		if (Common.fbUserId != "")  // move edit button to default if user logined
		{
			// Signed-in users get the edit button in the avatar button's place and a shorter
			// panel, 540 tall instead of 620.
			btEditName.anchoredPosition = btChangeAvatar.anchoredPosition;
			btChangeAvatar.gameObject.SetActive(false);
			instance.GetComponent<RectTransform>().sizeDelta = new Vector2(422, 540);
		}
		else //move back
		{
			btEditName.anchoredPosition = btEditnamePos;
			btChangeAvatar.gameObject.SetActive(true);
			instance.GetComponent<RectTransform>().sizeDelta = new Vector2(422, 620);
		}

		if (_state == true)
		{
			btProfileClose.SetActive(true);
			GetComponent<RectTransform>().DOAnchorPos (new Vector2 (0, -70), tweenDuration);
		}
		else
		{
			GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 700), tweenDuration).OnComplete(onHideComplete);
		}

		//show xpCircle state
		showXpCircle();
	}

	public void onHideComplete()
	{
		btProfileClose.SetActive(false);
	}

	public void onCloseClicked()
	{
		show(false);
	}

	public void onEditNameClicked()
	{
		if (Common.fbUserId == "")
		{
			MessageDialog.instance().setTexts(Lang.getText("YOU_NEED_TO_LOGIN_WITH_FACEBOOK_TO_CHANGE_NAME"), Lang.getText("OK"), "");
		}
		else
		{
			profileName.text = Common.username;
			profileName.gameObject.SetActive(true);
			editNameText.gameObject.SetActive(false);
		}
	}

	public void setXpState(float _percent)
	{
		Debug.Log(_percent);
		_percent = Mathf.Min(100, _percent);

		if (_percent < 50)
		{
			circleRight.gameObject.SetActive(false);
			// Below 50 only the left half turns, from 180 down to 0 degrees; at 25 it sits at 90.
			circleLeft.transform.localEulerAngles = new Vector3(0, 0, 180 - (180 * _percent / 50));
		}
		else
		{
			circleRight.gameObject.SetActive(true);
			// From 50 the right half is shown and turns from -90 to -270; the left half stays full.
			circleLeft.transform.localEulerAngles = new Vector3(0, 0, 0);
			circleRight.transform.localEulerAngles = new Vector3(0, 0, -90 - (180 * (_percent - 50) / 50));
		}
	}

	public void onEditNameChanged(string value)
	{
		// Commits the new name on the client and toolbar before the server is told, and nothing
		// here waits for a reply.
		Common.username = value;
		//update name top strip
		Toolbar.instance.username.text = Common.username;

		//make readonly
		profileName.gameObject.SetActive(false);
		// Changes back to the read-only label once editing ends.
		editNameText.gameObject.SetActive(true);

		//send request to change in DB
		JSONObject data = new JSONObject(JSONObject.Type.OBJECT);
		data.AddField("token", Common.userToken);
		data.AddField("username", Common.username);

		SocketIOManager.instance.emit("changeUsername", data);
	}

	public void onAvatarClicked()
	{
		AvatarMenu.instance().init();
	}

	public void onFavoritesClicked()
	{
		if (Common.fbUserId == "")
		{
			MessageDialog.instance().setTexts(Lang.getText("YOU_NEED_TO_LOGIN_WITH_FACEBOOK_TO_USE_FAVORITES"), Lang.getText("OK"), "");
		}
		else
		{
			SelectRivalMenu.instance(false);
		}
	}

	public void onLogoutClicked()
	{
		Toolbar.instance.show (false);
		show(false);
		//remember me false for next run
		PlayerPrefs.SetInt("rememberMe", 0);
		//reset all global common vars
		Common.userLoggedIn = false;
		// Clears every session value before the socket closes, so the start menu begins with no
		// leftover user or chips.
		Common.username = "";
		Common.userToken = "";
		Common.chips = 0;
		Common.xp = 0;
		Common.fbUserId = "";
		Common.fbProfileImage = null;
		//fb logout
		FBUtils.instance.logout();
		//close connection
		SocketIOManager.instance.close();
		//goto login screen
		MenuChanger.instance.change("StartMenu");

	}

	//get an run method to change 2 circle indicators
	public void showXpCircle()
	{
		// Past 5,000,000 XP the ring stays full, because setXpState caps input at 100.
		if (Common.xp > 5000000) setXpState(100);
		else if (Common.xp > 2000000) setXpState((Common.xp - 2000000) * 100 / 3000000);
		else if (Common.xp > 1000000) setXpState((Common.xp - 1000000) * 100 / 1000000);
		else if (Common.xp > 500000) setXpState((Common.xp - 500000) * 100 / 500000);
		else if (Common.xp > 250000) setXpState((Common.xp - 250000) * 100 / 250000);
		else if (Common.xp > 100000) setXpState((Common.xp - 100000) * 100 / 150000);
		//from 50.000 - 100.000 = +200p - 500p
		else if (Common.xp > 50000) setXpState((Common.xp - 50000) * 100 / 50000);
		//from 20.000 - 50.000 = +100p - 200p
		else if (Common.xp > 20000) setXpState((Common.xp - 20000) * 100 / 30000);
		//from 10.000 - 20.000 = +50p - 100p
		else if (Common.xp > 10000) setXpState((Common.xp - 10000) * 100 / 10000);
		//from 5.000 - 10.000 = von +40p - 50p
		else if (Common.xp > 5000) setXpState((Common.xp - 5000) * 100 / 5000);
		//from 2.500 - 5.000 = von +30p - 40p
		else if (Common.xp > 2500) setXpState((Common.xp - 2500) * 100 / 2500);
		//from 1.000 - 2.500 = von +20p - 30p
		else if (Common.xp > 1000) setXpState((Common.xp - 1000) * 100 / 1500);
		//from 500 - 1.000 = von +15p - 20p
		else if (Common.xp > 500) setXpState((Common.xp - 500) * 100 / 500);
		//from 250 - 500 = von +10p - 15p
		else if (Common.xp > 250) setXpState((Common.xp - 250) * 100 / 250);
		//from 100 - 250 = von +5p - 10p
		else if (Common.xp > 100) setXpState((Common.xp - 100) * 100 / 150);
		else setXpState((100 * Common.xp) / 100);
	}


}
