/*
 * Shows a player's profile (name, XP, rank, avatar, favorite state) in one lazily created popup.
 * `initWithUserId` and `init` register socket listeners and request the data by user id or by
 * player token. The server's getFavUserDataResponse then fills the dialog and scales the panel in.
 * `initWithFakeUser` fills everything locally and sends no request. The favorites button emits
 * toggleFavorites with the stored userId and shows an activity indicator until
 * toggleFavoritesResponse updates the label. Closing fades and shrinks the dialog, then destroys
 * it, destroys any downloaded picture and clears the singleton, so the next `instance()` call
 * builds a new one.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class ProfileDialog : MonoBehaviour
{
    /// <summary>
    /// Holds the id from the server response, or -1 for a fake user; `onAddToFavClick` sends it.
    /// </summary>
    private int userId;

    public RectTransform pnInside;
    public RawImage profileImage;
    // The downloaded picture, which this dialog alone uses (the avatars are shared).
    private Texture2D profilePicture;

    public Text username;
    public Text xp;
    public Text rank;
    public Text rankName;

    /// <summary>
    /// Set only by `initWithFakeUser`; while true, the favorites toggle sends nothing.
    /// </summary>
    public bool isFake;

    public Text addFavButtonText;

    /// <summary>
    /// These tweeners are kept so `killAllTweeners` can stop running animations before new ones
    /// start on the same targets.
    /// </summary>
    private Tweener fadeColorTweener;
    private Tweener panelScaleTweener;
    private float tweenDuration = 0.3f;

    private static ProfileDialog m_instance;

    /// <summary>
    /// The dialog is built from the prefab under the foreground. Position, size delta and scale are
    /// reset after `SetParent` because `SetParent` keeps world-space values.
    /// </summary>
    public static ProfileDialog instance()
    {
        if(m_instance == null)
        {
            GameObject profDialog = GameObject.Instantiate(MenuPrefabs.instance.profileDialogPrefab);
            profDialog.name = "ProfileDialog";
            profDialog.GetComponent<RectTransform>().SetParent(MenuPrefabs.instance.getForegroud().GetComponent<RectTransform>());
            profDialog.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            profDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
            profDialog.transform.localScale = new Vector3(1, 1, 1);
            m_instance = profDialog.GetComponent<ProfileDialog>();
        }

        return m_instance;
    }

    /// <summary>
    /// `Kill(false)` stops a tween where it is, without jumping to its end values or firing its
    /// OnComplete.
    /// </summary>
    void killAllTweeners()
    {
		if (panelScaleTweener != null)
		{
			panelScaleTweener.Kill(false);
		}
		
		if (fadeColorTweener != null)
		{
			fadeColorTweener.Kill(false);
		}
    }
    
    public void initWithUserId(int _userId)
    {  
        Lang.executeHierarchy(this.transform);

        SocketIOManager.instance.addMessageListener("getFavUserDataResponse", this.gameObject, "onGetFavUserDataResponse");				  
		SocketIOManager.instance.addMessageListener("toggleFavoritesResponse", this.gameObject, "onToggleFavoritesResponse");	
        
        // Killing first stops a running close animation. The panel then stays at zero scale until
        // the response arrives, while the backdrop fades to 70% black.
        killAllTweeners();     
		
		pnInside.localScale = Vector3.zero;
		fadeColorTweener = GetComponent<Image>().DOColor(new Color (0, 0, 0, 0.7f), tweenDuration).SetEase (Ease.OutSine);
        
        // The request is keyed by numeric user id, and `onGetFavUserDataResponse` handles the
        // reply.
        JSONObject getFavWithIdHandShakeObject = new JSONObject(JSONObject.Type.OBJECT);
		getFavWithIdHandShakeObject.AddField("token", Common.userToken);
        getFavWithIdHandShakeObject.AddField("userid", _userId);
		SocketIOManager.instance.emit("getFavUserDataWithId", getFavWithIdHandShakeObject);
    }

    public void init(string _playerToken)
    {  
        Lang.executeHierarchy(this.transform);

        SocketIOManager.instance.addMessageListener("getFavUserDataResponse", this.gameObject, "onGetFavUserDataResponse");				  
		SocketIOManager.instance.addMessageListener("toggleFavoritesResponse", this.gameObject, "onToggleFavoritesResponse");	
        
        killAllTweeners();     
		
		pnInside.localScale = Vector3.zero;
		fadeColorTweener = GetComponent<Image>().DOColor(new Color (0, 0, 0, 0.7f), tweenDuration).SetEase (Ease.OutSine);
        
        // This is the same request as in `initWithUserId`, but keyed by the player's token.
        JSONObject getFavHandShakeObject = new JSONObject(JSONObject.Type.OBJECT);
		getFavHandShakeObject.AddField("token", Common.userToken);
        getFavHandShakeObject.AddField("favToken", _playerToken);
		SocketIOManager.instance.emit("getFavUserData", getFavHandShakeObject);
    }

    public void initWithFakeUser(string _name, int _xp, int _rank, int _avatarId)
    {
        isFake = true;
        Lang.executeHierarchy(this.transform);

        killAllTweeners();     
		
		pnInside.localScale = Vector3.zero;
		fadeColorTweener = GetComponent<Image>().DOColor(new Color (0, 0, 0, 0.7f), tweenDuration).SetEase (Ease.OutSine);

        setTexts(_name, _xp, _rank);
        
        // -1 stands for no server user, and `onAddToFavClick` returns early because `isFake` is
        // set.
        userId = -1; 
        addFavButtonText.text = Lang.getText("ADD_TO_FAVORITES");
        // `_avatarId` indexes the shared avatar array directly, so an out-of-range id throws.
        profileImage.texture = MenuPrefabs.instance.avatars[_avatarId];
        panelScaleTweener = pnInside.DOScale(new Vector3 (1f, 1f, 1f), tweenDuration).SetEase (Ease.OutBack);
    }
    
    public void onGetFavUserDataResponse(JSONObject _msg)
    {
        setTexts(_msg.GetField("userData").GetField("username").str, Mathf.RoundToInt(_msg.GetField("userData").GetField("xp").n), Mathf.RoundToInt(_msg.GetField("userData").GetField("rank").n));
        
        // Numeric fields arrive as floats and are rounded, for example 41.9999 gives 42.
        userId = Mathf.RoundToInt(_msg.GetField("userData").GetField("id").n);
        
        // `isFav` chooses the label: a user who is already a favorite is offered removal.
        if(_msg.GetField("isFav").b)
        {
            addFavButtonText.text = Lang.getText("REMOVE_FROM_FAVORITES");
        }
        else
        {
            addFavButtonText.text = Lang.getText("ADD_TO_FAVORITES");
        }
        
        // The avatar appears at once. If fbid is not empty, a coroutine replaces it with the
        // downloaded picture when the download finishes.
        profileImage.texture = MenuPrefabs.instance.avatars[Mathf.RoundToInt(_msg.GetField("userData").GetField("avatar").n)];
        
        if(_msg.GetField("userData").GetField("fbid").str != string.Empty)
        {
            StartCoroutine(getProfilePic(_msg.GetField("userData").GetField("fbid").str));
        }
        
        panelScaleTweener = pnInside.DOScale(new Vector3 (1f, 1f, 1f), tweenDuration).SetEase (Ease.OutBack);   
    }

    /// <summary>
    /// The coroutine waits for the download, loads it into a new texture and frees the request. It
    /// destroys any earlier downloaded texture before storing the new one, so repeated loads do not
    /// pile up textures.
    /// </summary>
    IEnumerator getProfilePic(string _fbid)
    {
        WWW url = new WWW("https://graph.facebook.com/" + _fbid + "/picture?type=square&height=256&width=256");
        Texture2D profileTexture = new Texture2D(256, 256, TextureFormat.DXT5, false);
        yield return url;
        url.LoadImageIntoTexture(profileTexture);
        url.Dispose();
        if (profilePicture != null) Destroy(profilePicture);
        profileImage.texture = profilePicture = profileTexture;
    }

    /// <summary>
    /// For example, rank 7 and xp 1200 show "7", "1200 XP" and the name that
    /// `Common.convertRankNoToName(7)` returns.
    /// </summary>
    public void setTexts(string _username, int _xp, int _rank)
    {
        username.text = _username;
        xp.text = _xp + " XP";
        rank.text = _rank + string.Empty;
        rankName.text = Common.convertRankNoToName(_rank);
    }
    
    public void onToggleFavoritesResponse(JSONObject _msg)
    {
        // The reply is a plain string: "inserted" means the user is now a favorite, and any other
        // value shows the add label.
        if(_msg.str == "inserted")
        {
            addFavButtonText.text = Lang.getText("REMOVE_FROM_FAVORITES");
        }
        else
        {
            addFavButtonText.text = Lang.getText("ADD_TO_FAVORITES");
        }
        
        // This hides the indicator that `onAddToFavClick` showed.
        ActivityIndicator.instance().disappear();
    }
    
    public void onAddToFavClick()
    {
        if(isFake)
        {
            return;
        }
    
        JSONObject addToFavHandShakeObject = new JSONObject(JSONObject.Type.OBJECT);
		addToFavHandShakeObject.AddField("token", Common.userToken);
        addToFavHandShakeObject.AddField("userId", userId);
		SocketIOManager.instance.emit("toggleFavorites", addToFavHandShakeObject);
        ActivityIndicator.instance().show();
    }
    
    public void onCloseClick()
    {
        disappear();
    }

    /// <summary>
    /// The fade and shrink run together with the same duration. Only the fade carries OnComplete,
    /// so destruction follows 0.3 s after the fade starts.
    /// </summary>
    public void disappear()
    {
        killAllTweeners(); 
        fadeColorTweener = GetComponent<Image>().DOColor( new Color (0, 0, 0, 0f), tweenDuration ).SetEase (Ease.OutSine).OnComplete(onDisappearComplete);
        panelScaleTweener = pnInside.DOScale(new Vector3 (0, 0, 0), tweenDuration).SetEase (Ease.InBack); 
    }

    public void onDisappearComplete()
    {
        selfDestroy();
    }
    
    /// <summary>
    /// `Destroy` takes effect at the end of the frame, so the lines after it still run. Clearing
    /// `m_instance` makes `instance()` build a fresh dialog.
    /// </summary>
    public void selfDestroy()
    {
        Destroy(gameObject);
        if (profilePicture != null) Destroy(profilePicture);
        m_instance = null;
    }
}
