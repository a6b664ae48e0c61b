/*
 * Runs the chip panel in the menu. The chip store and the free-chip overlay open only for a
 * logged-in user. Every free-chip reward is credited by sending a buyCoin request, and the chip
 * total is then taken from the server's reply. The reward amounts come from Common.appSettings,
 * and a Facebook login through this panel replaces those settings before the texts are refreshed.
 * State is shared through static Common fields and the static instance, which other menus use to
 * show or hide the panels.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ChipPanel : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. If several panels exist, the last one to wake is the one other menus reach.
    /// </summary>
    public static ChipPanel instance;

    public GameObject freeChipsCircle;
    public GameObject freeChipsButtons;
    public Image blurImage;
    public RectTransform rectFreeChips;
    public RectTransform rectStoreChips;
    public Text chipsForRateAppText;
    public Text chipsForWatchVideoText;
    public Text chipsForFacebookLoginText;
    public Text chipsForFacebookInviteText;

    void Awake()
    {
        instance = this;
    }


    public void onChipStoreClicked()
    {
        if (Common.userLoggedIn)
        {
            ChipStore.instance().show();
        }
        else
        {
            MessageDialog.instance().setTexts(Lang.getText("YOU_NEED_TO_LOGIN_TO_BUY_CHIPS"), Lang.getText("OK"), string.Empty);
        }
    }

    public void onFreeChipClicked()
    {
        if (Common.userLoggedIn)
        {
            // The texts are refreshed on every opening so they match the current appSettings. Over
            // 0.5 s the circle grows to 1500x1500, the buttons slide to the anchor origin and the
            // blur fades to 80% black.
            setFreeChipValues();
            freeChipsCircle.GetComponent<RectTransform>().DOSizeDelta(new Vector2(1500f, 1500f), 0.5f).SetEase(Ease.OutSine);
            freeChipsButtons.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0f, 0f), 0.5f).SetEase(Ease.OutSine);
            blurImage.gameObject.SetActive(true);
            blurImage.DOColor(new Color(0, 0, 0, 0.8f), 0.5f);
        }
        else
        {
            MessageDialog.instance().setTexts(Lang.getText("YOU_NEED_TO_LOGIN_TO_BUY_CHIPS"), Lang.getText("OK"), string.Empty);
        }
    }

    public void onFreeChipCloseClicked()
    {
        // Reverses the opening tweens. The blur object is deactivated only from the circle's
        // OnComplete, so it stays active while it fades out.
        freeChipsCircle.GetComponent<RectTransform>().DOSizeDelta(new Vector2(0f, 0f), 0.5f).SetEase(Ease.OutSine).OnComplete(onFreeChipCloseComplete);
        freeChipsButtons.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-500f, -500f), 0.5f).SetEase(Ease.OutSine);
        blurImage.DOColor(new Color(0, 0, 0, 0f), 0.5f);
    }
    public void onFreeChipCloseComplete()
    {
        blurImage.gameObject.SetActive(false);
    }

    public void showPanels(bool _state)
    {
        if (_state)
        {
            rectFreeChips.DOScale(1f, 0.5f).SetEase(Ease.OutSine);
            rectStoreChips.DOScale(1f, 0.5f).SetEase(Ease.OutSine);
        }
        else
        {
            rectFreeChips.DOScale(0, 0.5f).SetEase(Ease.OutSine);
            rectStoreChips.DOScale(0, 0.5f).SetEase(Ease.OutSine);
        }
    }

    public void setFreeChipValues()
    {
        // Each reward is the integer value of its appSettings key, turned into text by
        // concatenation. All four keys must be present in Common.appSettings.
        chipsForRateAppText.text = Common.appSettings["chipsForRateApp"].i + string.Empty;
        chipsForWatchVideoText.text = Common.appSettings["chipsForWatchVideo"].i + string.Empty;
        chipsForFacebookLoginText.text = Common.appSettings["chipsForFacebookLogin"].i + string.Empty;
        chipsForFacebookInviteText.text = Common.appSettings["chipsForFacebookInvite"].i + string.Empty;
    }





    public void onBuyCoinResponse(JSONObject _msg)
    {
        // The listener is one-shot: it is removed here and added again by the next buyCoin call.
        SocketIOManager.instance.removeMessageListener("buyCoinResponse");
        // The reply number replaces the chip total rather than being added to it, rounded to an
        // int, e.g. 1250.0 becomes 1250.
        Common.chips = Mathf.RoundToInt(_msg.n);
        Toolbar.instance.setup();   
        ActivityIndicator.instance().disappear();
    }
    public void buyCoin(int _ammount)
    {
        // The listener is registered before the emit so the reply cannot arrive unhandled. The
        // activity indicator stays up until onBuyCoinResponse hides it.
        SocketIOManager.instance.addMessageListener("buyCoinResponse", gameObject, "onBuyCoinResponse");
        JSONObject _json = new JSONObject(JSONObject.Type.OBJECT);
        _json.AddField("token", Common.userToken);
        _json.AddField("ammount", _ammount);
        SocketIOManager.instance.emit("buyCoin", _json);
        ActivityIndicator.instance().show();
    }

    public void onFreeChipsRateClicked()
    {
        buyCoin(Common.appSettings["chipsForRateApp"].i);
    }
    public void onFreeChipsWatchVideo()
    {
        // The indicator is shown before the ad. onShowRewardedVideoComplete then either leaves it
        // for buyCoin's reply to hide or hides it at once.
        ActivityIndicator.instance().show();
        AdManager.showRewardedVideo(onShowRewardedVideoComplete);
    }

    void onShowRewardedVideoComplete(bool _result)
    {
        if (_result)
        {
            buyCoin(Common.appSettings["chipsForWatchVideo"].i);
        }
        else
        {
            ActivityIndicator.instance().disappear();
        }
    }

    public void onFreeChipsFacebook()
    {
        // Registered before the login flow starts so the server's loginResponse reaches
        // onLoginResponse.
        SocketIOManager.instance.addMessageListener("loginResponse", gameObject, "onLoginResponse");
        FBUtils.instance.loginWithFB(gameObject, "onInitResponseFB");
        ActivityIndicator.instance().show();
    }

    public void onInitResponseFB(JSONObject msg)
    {
        print("msg FB: " + msg);
        // Only a result of "ok" sends the login. In every case the indicator is hidden straight
        // after, without waiting for loginResponse.
        if (msg.GetField("result").str == "ok")
        {
            JSONObject _json = new JSONObject(JSONObject.Type.OBJECT);
            _json.AddField("type", "fb");
            _json.AddField("username", msg.GetField("name").str);
            _json.AddField("fbid", msg.GetField("id").str);
            _json.AddField("device_id", YetiSystemInfo.getDeviceUniqueIdentifier());

            SocketIOManager.instance.emit("login", _json);
        }
        ActivityIndicator.instance().disappear();
    }
    public void onLoginResponse(JSONObject _msg)
    {
        // A result of the string "null" leaves all session state unchanged.
        if (_msg.GetField("result").str == "null")
        {
            return;
        }

        // appSettings is replaced first so that setFreeChipValues shows the amounts sent with this
        // login.
        Common.appSettings = _msg.GetField("appSettings");
        instance.setFreeChipValues();


        Common.userLoggedIn = true;
        Common.username = _msg.GetField("user").GetField("username").str;
        Common.userToken = _msg.GetField("user").GetField("token").str;
        // Numeric user fields are floored, e.g. 1999.7 chips becomes 1999.
        Common.chips = Mathf.FloorToInt(_msg.GetField("user").GetField("chips").f);
        Common.xp = Mathf.FloorToInt(_msg.GetField("user").GetField("xp").f);
        Common.rank = Mathf.FloorToInt(_msg.GetField("user").GetField("rank").f);
        Common.fbUserId = _msg.GetField("user").GetField("fbid").str;
        Common.avatar = Mathf.FloorToInt(_msg.GetField("user").GetField("avatar").f);

        //hide fb chip button?
        if (Common.fbUserId == string.Empty)
        {
            // The login-reward button, which is the parent of its text, is shown only while the
            // account has no fbid.
            instance.chipsForFacebookLoginText.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            instance.chipsForFacebookLoginText.transform.parent.gameObject.SetActive(false);
        }

        Toolbar.instance.setup().show(true);

        //set "rememberMe"
        if (Common.fbUserId == string.Empty)
        {
            // rememberMe stores 1 for an account without an fbid and 2 for one with an fbid.
            PlayerPrefs.SetInt("rememberMe", 1);
        }
        else
        {
            PlayerPrefs.SetInt("rememberMe", 2);
        }
    }

    public void onFreeChipsInvite()
    {
        if (PlayerPrefs.HasKey("canInvite"))
        {
            // A stored canInvite equal to today's day-of-year number shows the limit message and
            // stops. A missing key or any other value lets the invite go ahead.
            if (PlayerPrefs.GetInt("canInvite") == System.DateTime.Now.DayOfYear)
            {
                MessageDialog.instance().setTexts(Lang.getText("INVITATION_LIMIT_MESSAGE"), Lang.getText("OK"), string.Empty);
                return;
            }
        }
        FBUtils.instance.fbInvite();
    }


}
