/*
 * Shows a modal busy overlay that darkens its own background Image and pops in a spinning child
 * element, then fades both out and destroys itself. Callers get the single copy through
 * instance(), call show() to animate it in, and later call disappear(). When the fade-out
 * finishes, the static reference is cleared, so the next instance() call builds a fresh overlay
 * from the prefab.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ActivityIndicator : MonoBehaviour
{
    public static ActivityIndicator m_instance = null;
    
    //Components
	public RectTransform indicator;

	//Tweening    
    Tweener colorTweener;
    Tweener scaleTweener;
    float tweenDuration = 0.5f;

    /// <summary>
    /// Builds the overlay from the prefab only when none exists. It parents the overlay under the
    /// foreground object and resets position, size and scale so it fills that parent at unit scale.
    /// </summary>
    public static ActivityIndicator instance() {
        if (m_instance == null) {            
            GameObject gameObj = Instantiate(MenuPrefabs.instance.activityIndicatorPrefab);
            gameObj.name = "ActivityIndicator";
            gameObj.GetComponent<RectTransform>().SetParent(MenuPrefabs.instance.getForegroud().GetComponent<RectTransform>());
            gameObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            gameObj.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
            gameObj.transform.localScale = new Vector3(1, 1, 1);
            m_instance = gameObj.GetComponent<ActivityIndicator>();
		}
		return m_instance;
	}	

	public void show() {
        // Running tweens are killed first, so a show() that interrupts a pending disappear() stops
        // the old fade before its destroy callback can fire.
        if(colorTweener!=null) colorTweener.Kill();
        if(scaleTweener!=null) scaleTweener.Kill();
        indicator.localScale = Vector3.zero;
        colorTweener = GetComponent<Image>().DOColor(new Color(0, 0, 0, 0.7f), tweenDuration).SetEase(Ease.OutSine);
        scaleTweener = indicator.DOScale(1, tweenDuration).SetEase(Ease.OutBack);
    }
    
    void Update() {
        // Spins clockwise at 100 degrees per second whatever the frame rate; a 0.02 s frame turns
        // it 2 degrees.
        indicator.Rotate(0, 0, -Time.deltaTime * 100);
    }

    public void disappear()
    {
        if(colorTweener!=null) colorTweener.Kill();
        if(scaleTweener!=null) scaleTweener.Kill();
        // Only the colour tween carries the completion callback, so destruction waits for the
        // fade. Both tweens last tweenDuration and end together.
        colorTweener = GetComponent<Image>().DOColor(new Color(0, 0, 0, 0), tweenDuration).SetEase(Ease.OutSine).OnComplete(onDisappearComplete);
        scaleTweener = indicator.DOScale(0, tweenDuration).SetEase(Ease.InBack);
    }

    public void onDisappearComplete() {        
        Destroy(gameObject);
        m_instance = null;
    }
}
