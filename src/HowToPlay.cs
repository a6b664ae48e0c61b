/*
 * Shows the how-to-play screen as a popup that is created once and reused through instance(). On
 * Start it localizes every Text under the root and animates in. It then shows the Turkish or
 * English body text depending on Lang.suffix and rescales the positions of the marker items laid
 * over that text. After a short wait it scrolls to the top. Back closes the popup; startTutorial
 * sets the tutorial flags and loads the game scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class HowToPlay : MenuBase {
    public static HowToPlay m_instance = null;

    //Components
    public RectTransform pnInside;
    public ScrollRect containerScrollRect;
    public Text textTr, textEn;
    public RectTransform[] trItems, enItems;
    
    //Tweening    
    float tweenDuration = 0.3f;

    public static HowToPlay instance()
    {
        if (m_instance == null)
        {            
            GameObject gameObj = Instantiate(MenuPrefabs.instance.howToPlayPrefab);
            gameObj.name = "HowToPlay";
            gameObj.GetComponent<RectTransform>().SetParent(MenuPrefabs.instance.getForegroud().GetComponent<RectTransform>());
            gameObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            gameObj.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
            gameObj.transform.localScale = new Vector3(1, 1, 1);
            m_instance = gameObj.GetComponent<HowToPlay>();
		}
		return m_instance;
	}
    
    IEnumerator Start()
    {
        // executeHierarchy walks from the transform's root, so Text outside this popup in the same
        // hierarchy is relabelled too.
        Lang.executeHierarchy(this.transform);

        pnInside.localScale = Vector3.zero;
        GetComponent<Image>().DOColor(new Color(0, 0, 0, 0.7f), tweenDuration).SetEase(Ease.OutSine);
        pnInside.DOScale(new Vector3(1, 1, 1), tweenDuration).SetEase(Ease.OutBack);

        containerScrollRect.enabled = true;
        // Any suffix other than "tr" uses the English text and items.
        if (Lang.suffix == "tr"){
            textTr.gameObject.SetActive(true);
            containerScrollRect.content = textTr.rectTransform;
            for (int i=0; i<trItems.Length; i++){
                // Each item position is multiplied by the text's preferred size and divided by a
                // fixed divisor. For example, an item at y -3334.5 with a preferredHeight of 3000
                // moves to 3000 * -3334.5 / 6669 = -1500.
                trItems[i].anchoredPosition = new Vector2((textTr.preferredWidth*trItems[i].anchoredPosition.x/1498.391f), (textTr.preferredHeight*trItems[i].anchoredPosition.y/6669));
            }
        }else{
            textEn.gameObject.SetActive(true);
            containerScrollRect.content = textEn.rectTransform;
            for (int i=0; i<enItems.Length; i++){
                enItems[i].anchoredPosition = new Vector2((textEn.preferredWidth*enItems[i].anchoredPosition.x/1343.2f), (textEn.preferredHeight*enItems[i].anchoredPosition.y/6961));
            }
        }
        
        // The top position (normalized value 1) is set after a 0.05 s wait, one step after the
        // content switch above.
        yield return new WaitForSeconds(0.05f);
        containerScrollRect.verticalNormalizedPosition = 1;
    }

    public void startTutorial()
    {
        // The flags are set before the scene loads so the new scene can read them.
        Tutorial.isActive = true;
        Tutorial.gameNo = 0;
        SceneTransitions.LoadScene("Scene");
    }

    public void onBackClick()
    {
        disappear();
    }

    public void disappear()
    {
        GetComponent<Image>().DOColor(new Color(0, 0, 0, 0), tweenDuration).SetEase(Ease.OutSine).OnComplete(onDisappearComplete);
        pnInside.DOScale(new Vector3(0, 0, 0), tweenDuration).SetEase(Ease.InBack);
    }

    public void onDisappearComplete() { selfDestroy(); }

    public override void selfDestroy()
    {
       Destroy(gameObject);
       m_instance = null;
    }
}
