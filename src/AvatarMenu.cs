/*
 * Lets the player pick an avatar from a popup that is created once and reused through instance().
 * init() animates the popup in and places the selector over the current avatar's button. A button
 * click stores the id in Common.avatar, updates the toolbar picture and sends a changeAvatar
 * message carrying the token. It then animates out, and the fade completion destroys the object
 * and clears the static. The tweens here are not stored, so nothing kills them if init() and
 * disappear() overlap.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class AvatarMenu : MonoBehaviour {
    public static AvatarMenu m_instance = null;
    
    //Components
	public RectTransform pnInside;
    public Image selector;
    public RectTransform[] buttons;

	//Tweening    
    float tweenDuration = 0.3f;

    public static AvatarMenu instance()
    {
        if (m_instance == null)
        {            
            GameObject gameObj = Instantiate(MenuPrefabs.instance.avatarMenuPrefab);
            gameObj.name = "AvatarMenu";
            gameObj.GetComponent<RectTransform>().SetParent(MenuPrefabs.instance.getForegroud().GetComponent<RectTransform>());
            gameObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            gameObj.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
            gameObj.transform.localScale = new Vector3(1, 1, 1);
            m_instance = gameObj.GetComponent<AvatarMenu>();
		}
		return m_instance;
	}

    public static bool isRivalMenu = true;
	
	public void init() {
        pnInside.localScale = Vector3.zero;
        GetComponent<Image>().DOColor(new Color(0, 0, 0, 0.7f), tweenDuration).SetEase(Ease.OutSine);
        pnInside.DOScale(new Vector3(1, 1, 1), tweenDuration).SetEase(Ease.OutBack);

        // The selector is shown only for an avatar id above 0. The id indexes buttons directly, so
        // avatar 3 moves the selector onto buttons[3], and buttons needs an entry at every id in
        // use.
        if (Common.avatar > 0) {
            selector.gameObject.SetActive(true);
            selector.rectTransform.anchoredPosition = buttons[Common.avatar].anchoredPosition;
        }
    }

    public void onAvatarSelectClick(int _avatarId) {
        Common.avatar = _avatarId;
        Toolbar.instance.userProfileImage.texture = MenuPrefabs.instance.avatars[Common.avatar];

        JSONObject rdata = new JSONObject(JSONObject.Type.OBJECT);
        rdata.AddField("token", Common.userToken);
        rdata.AddField("avatar", Common.avatar);

        // No response listener is registered for this message, and the menu closes right after
        // sending it.
        SocketIOManager.instance.emit("changeAvatar", rdata);

        this.disappear();
    }

    public void disappear() {
        GetComponent<Image>().DOColor(new Color(0, 0, 0, 0), tweenDuration).SetEase(Ease.OutSine).OnComplete(onDisappearComplete);
        pnInside.DOScale(new Vector3(0, 0, 0), tweenDuration).SetEase(Ease.InBack);
    }

    public void onDisappearComplete() {        
        Destroy(gameObject);
        m_instance = null;
    }
}
