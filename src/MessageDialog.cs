/*
 * Generic message popup with up to two buttons, created once and reused through instance().
 * Callers chain setTexts, setOnOkEvent and setOnCancelEvent on it. A button click starts that
 * button's stored coroutine on this component and fades the popup out. The fade completion
 * destroys the object and clears the static reference and both coroutines.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class MessageDialog : MenuBase {
    private static MessageDialog m_instance = null;

    //Components
    public RectTransform pnInside;
    public Text textMessage, btCancel, btOk;
    /// <summary>
    /// These coroutines run on this component, which is destroyed when the 0.3 s fade ends, so any
    /// coroutine still running then stops with it.
    /// </summary>
    IEnumerator onOkCoroutine, onCancelCoroutine;

    //Tweening    
    Tweener fadeColorTweener;
    Tweener panelScaleTweener;
    float tweenDuration = 0.3f;

    public static MessageDialog instance() {
        if (m_instance == null) {
            GameObject gameObj = Instantiate(MenuPrefabs.instance.messageDialogPrefab);
            gameObj.name = "MessageDialog";
            gameObj.GetComponent<RectTransform>().SetParent(MenuPrefabs.instance.getForegroud().GetComponent<RectTransform>());
            gameObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            gameObj.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
            gameObj.transform.localScale = new Vector3(1, 1, 1);
            m_instance = gameObj.GetComponent<MessageDialog>();
        }
        return m_instance;
    }

    void Start() {
    }

    void killAllTweeners()
    {
        if (panelScaleTweener != null) panelScaleTweener.Kill();
        if (fadeColorTweener != null) fadeColorTweener.Kill();
    }

    /// <summary>
    /// Calling this again on an open dialog kills its tweens and restarts the opening animation
    /// from scale zero.
    /// </summary>
    public MessageDialog setTexts(string _message, string _btOk = "Ok", string _btCancel = "Cancel") {

        killAllTweeners();
        pnInside.localScale = Vector3.zero;
        // Unscaled, so the dialog also opens while the game is paused (GameMenu.onPauseClicked).
        fadeColorTweener = GetComponent<Image>().DOColor(new Color(0, 0, 0, 0.7f), tweenDuration).SetEase(Ease.OutSine).SetUpdate(true);
        panelScaleTweener = pnInside.DOScale(new Vector3(1, 1, 1), tweenDuration).SetEase(Ease.OutBack).SetUpdate(true);

        textMessage.text = _message;
        btOk.text = _btOk;
        btCancel.text = _btCancel;
        // An empty label hides that button's parent object. A later non-empty label does not show
        // it again, but a closed dialog comes back as a fresh prefab copy.
        if (_btOk == string.Empty) btOk.transform.parent.gameObject.SetActive(false);
        if (_btCancel == string.Empty) btCancel.transform.parent.gameObject.SetActive(false);

        return this;
    }

    public MessageDialog setOnOkEvent(IEnumerator _coroutine)
    {
        onOkCoroutine = _coroutine;
        return this;
    }

    public void onOkClicked()
    {
        // The coroutine starts before the fade-out, so it runs while the dialog is closing.
        if (onOkCoroutine != null) StartCoroutine(onOkCoroutine);
        disappear();
    }

    public MessageDialog setOnCancelEvent(IEnumerator _coroutine)
    {
        onCancelCoroutine = _coroutine;
        return this;
    }

    public void onCancelClicked()
    {
        if (onCancelCoroutine != null) StartCoroutine(onCancelCoroutine);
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
       onOkCoroutine = null;
       onCancelCoroutine = null;
    }
}
