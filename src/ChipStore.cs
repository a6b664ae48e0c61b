/*
 * Sells chips through an in-app purchase and then tells the server. show() animates the popup in
 * and fills each price label by asking IAPUtil for the localized price whose key is the label's
 * object name. A buy click remembers the amount and starts the store purchase. On success, buyCoin
 * registers a one-shot listener and emits buyCoin with the token and amount. The reply sets
 * Common.chips, refreshes the toolbar and dismisses the activity indicator.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ChipStore : MenuBase {
    private static ChipStore m_instance = null;

    //Components
    public RectTransform pnInside;
    public Text[] priceTexts;
    /// <summary>
    /// Carries the amount from onBuyClick to the asynchronous purchase callback; a second click
    /// before that callback overwrites it.
    /// </summary>
    int selectedItemValue;

    //Tweening
    Tweener fadeColorTweener;
    Tweener panelScaleTweener;
    float tweenDuration = 0.3f;

    public static ChipStore instance() {
        if (m_instance == null) {
            GameObject gameObj = Instantiate(MenuPrefabs.instance.chipStorePrefab);
            gameObj.name = "ChipStore";
            gameObj.GetComponent<RectTransform>().SetParent(MenuPrefabs.instance.getForegroud().GetComponent<RectTransform>());
            gameObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            gameObj.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
            gameObj.transform.localScale = new Vector3(1, 1, 1);
            m_instance = gameObj.GetComponent<ChipStore>();
        }
        return m_instance;
    }

    void killAllTweeners()
    {
        if (panelScaleTweener != null) panelScaleTweener.Kill();
        if (fadeColorTweener != null) fadeColorTweener.Kill();
    }

    public ChipStore show()
    {
        killAllTweeners();
        pnInside.localScale = Vector3.zero;
        fadeColorTweener = GetComponent<Image>().DOColor(new Color(0, 0, 0, 0.7f), tweenDuration).SetEase(Ease.OutSine);
        panelScaleTweener = pnInside.DOScale(new Vector3(1, 1, 1), tweenDuration).SetEase(Ease.OutBack);

        // Text object names double as product keys, so renaming a label in the prefab changes
        // which price it shows.
        foreach(Text txt in priceTexts)
        {
            txt.text = IAPUtil.instance.getProductLocalizedString(txt.name);
        }

        return this;
    }

    public void onBuyClick(int _value)
    {
        selectedItemValue = _value;
        // The product id is the amount followed by "chips"; 500 becomes "500chips".
        IAPUtil.instance.purchaseItem(_value.ToString() + "chips", new IAPUtil.OkResultAction(onBuyCompleted));
    }

    void onBuyCompleted(bool _result)
    {
        // A purchase that reports false sends nothing to the server.
        if (_result){
            buyCoin(selectedItemValue);
        }
    }

    public void buyCoin(int _ammount) {

        // The handler is named by string, so onBuyCoinResponse must keep this exact name.
        SocketIOManager.instance.addMessageListener("buyCoinResponse", gameObject, "onBuyCoinResponse");

        JSONObject rdata = new JSONObject(JSONObject.Type.OBJECT);
        rdata.AddField("token", Common.userToken);
        rdata.AddField("ammount", _ammount);

        SocketIOManager.instance.emit("buyCoin", rdata);
    }

    public void onBuyCoinResponse(JSONObject _msg)
    {
        // The listener is removed first, so each buyCoin request has exactly one response handled.
        SocketIOManager.instance.removeMessageListener("buyCoinResponse");
        // The reply's numeric value becomes the new chip total, rounded to an int; 1499.6 becomes
        // 1500.
        Common.chips = Mathf.RoundToInt(_msg.n);
        Toolbar.instance.setup();
        ActivityIndicator.instance().disappear();
    }

    public void onCloseButtonClick()
    {
        disappear();
    }

    public void disappear() {
        killAllTweeners();
        fadeColorTweener = GetComponent<Image>().DOColor(new Color(0, 0, 0, 0), tweenDuration).SetEase(Ease.OutSine).OnComplete(onDisappearComplete);
        panelScaleTweener = pnInside.DOScale(new Vector3(0, 0, 0), tweenDuration).SetEase(Ease.InBack);
    }

    public void onDisappearComplete() {        
        selfDestroy();
    }

    public override void selfDestroy()
    {
       Destroy(gameObject);
       m_instance = null;
    }
}
