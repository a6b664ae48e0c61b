/*
 * Plays a two-stage splash. First the evderel background fades in and the evderel image pops in,
 * then slowly grows. Next the beldavik background and image do the same, and finally everything
 * fades out and MenuScene loads. Each step's OnComplete starts the next one, with `mainTweener`
 * holding the current step. A click skips ahead, from stage one to stage two or from stage two to
 * the final fade.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Splash : MonoBehaviour {

	public RectTransform evderelBgr;
	public RectTransform evderel;
	public Image beldavikBgr;
	public RectTransform beldavikImage;

	private Tweener mainTweener;
	private float tweenDuration = 0.5f;
	private float tweenStayDuration = 3f;
	
	/// <summary>
	/// 0 means the evderel stage, 1 the beldavik stage and 2 the final fade; in phase 2, clicks do
	/// nothing.
	/// </summary>
	private int phase = 0;
	// Use this for initialization
	void Start () {
	
		// On first run only, a Turkish system language stores "tr" and any other stores "en".
		if(!PlayerPrefs.HasKey("selectedLanguage"))
		{ 
			if(Application.systemLanguage == SystemLanguage.Turkish)
			{
				Lang.suffix = "tr";
				PlayerPrefs.SetString("selectedLanguage", "tr");
			}
			else
			{
				Lang.suffix = "en";
				PlayerPrefs.SetString("selectedLanguage", "en");
			}
		}

		evderel.localScale = Vector3.zero;
		mainTweener = evderelBgr.GetComponent<Image>().DOFade (1f, tweenDuration).SetEase (Ease.Linear).OnComplete(onEvderelBgrStartComplete);
	}
	
	void onEvderelBgrStartComplete()
	{
		mainTweener = evderel.DOScale(1f, tweenDuration).SetEase (Ease.OutBack).OnComplete(onEvderelStartComplete);
	}
	
	void onEvderelStartComplete()
	{
		// The hold step grows the image linearly from 1 to 1.05 over 3 s.
		mainTweener = evderel.DOScale(1.05f, tweenStayDuration).SetEase (Ease.Linear).OnComplete(onEvderelEndComplete);
	}
	
	void onEvderelEndComplete()
	{
		phase = 1;
		
		// These fades are not stored in `mainTweener`, so a skip click cannot kill them.
		evderel.GetComponent<Image>().DOFade (0, tweenDuration).SetEase (Ease.Linear);
		evderelBgr.GetComponent<Image>().DOFade (0, tweenDuration).SetEase (Ease.Linear);
		
		beldavikBgr.gameObject.SetActive(true);
		mainTweener = beldavikBgr.DOFade (1f, tweenDuration).SetEase (Ease.Linear).OnComplete(onBeldavikColorComplete);
	}
	
	void onBeldavikColorComplete()
	{
		beldavikImage.gameObject.SetActive(true);
		beldavikImage.localScale = Vector3.zero;
		mainTweener = beldavikImage.DOScale(1f, tweenDuration).SetEase (Ease.OutBack).OnComplete(onBeldavikComplete);
	}
	
	void onBeldavikComplete()
	{
		mainTweener = beldavikImage.DOScale(1.05f, tweenStayDuration).SetEase (Ease.Linear).OnComplete(onBeldavikEndComplete);
	}
	
	void onBeldavikEndComplete()
	{
		phase = 2;
		
		evderel.GetComponent<Image>().DOFade (0, tweenDuration).SetEase (Ease.Linear);
		evderelBgr.GetComponent<Image>().DOFade (0, tweenDuration).SetEase (Ease.Linear);
		beldavikImage.GetComponent<Image>().DOFade (0, tweenDuration).SetEase (Ease.Linear);
		
		// The final fade is not stored in `mainTweener` either; `onCompleteAll` fires after 0.5 s.
		beldavikBgr.DOFade (0f, tweenDuration).SetEase (Ease.Linear).OnComplete(onCompleteAll);
	}
	
	void onCompleteAll()
	{
		SceneManager.LoadScene("MenuScene");
	}
	
	void Update()
	{
		if(Input.GetMouseButtonDown(0))
		{
			if(phase == 0)
			{
				phase = 1;
				// Killing without completion keeps the stopped chain from also calling its next
				// step before the skip target runs directly.
				if(mainTweener != null)
				{
					mainTweener.Kill(false);
				}
				onEvderelEndComplete();
			}
			else if(phase == 1)
			{
				phase = 2;
				if(mainTweener != null)
				{
					mainTweener.Kill(false);
				}
				onBeldavikEndComplete();
			}
		}
	}
	
}
