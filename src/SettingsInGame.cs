/*
 * In-game settings dialog, built on demand from a prefab under the foreground canvas and destroyed
 * when closed. init fades in the backdrop, scales in the panel and loads sound, language and game
 * speed from PlayerPrefs into the controls. Each click handler writes its change back to
 * PlayerPrefs and applies it straight away to Lang, Bgr or Table. disappear runs the reverse
 * animation and then destroys the object, clearing the static reference so the next instance call
 * builds a fresh dialog.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SettingsInGame : MonoBehaviour {

	private static SettingsInGame m_instance;

	public RectTransform pnInside;

	private Tweener fadeColorTweener;
	private Tweener panelScaleTweener;

	public Text soundEffectsText;
	public Slider gameSpeedSlider;
	public Text[] langButtonsTexts;

	private float tweenDuration = 0.3f;

	/// <summary>
	/// Builds the dialog on the first call, or on any call after selfDestroy, by instantiating the
	/// prefab and sizing it to 1600 by 480.
	/// </summary>
	public static SettingsInGame instance () {
		if (!m_instance) {
			GameObject _go = Instantiate (MenuPrefabs.instance.settingsInGamePrefab);
			_go.name = "SettingsInGame";
			_go.GetComponent <RectTransform> ().SetParent (MenuPrefabs.instance.getForegroud ().GetComponent <RectTransform> ());
			_go.GetComponent <RectTransform> ().anchoredPosition = new Vector2 (0.0f, 0.0f);
			_go.GetComponent <RectTransform> ().sizeDelta = new Vector2 (1600.0f, 480.0f);
			_go.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
			m_instance = _go.GetComponent <SettingsInGame> ();
		}
		return m_instance;
	}

	/// <summary>
	/// Kills running tweens without completing them, so a new open or close does not fight an older
	/// animation or trigger its completion callback.
	/// </summary>
	void killAllTweeners () {
		if (panelScaleTweener != null) {
			panelScaleTweener.Kill (false);
		}
		if (fadeColorTweener != null) {
			fadeColorTweener.Kill (false);
		}
	}

	public void init () {
		Lang.executeHierarchy (transform);
		killAllTweeners ();
		pnInside.localScale = Vector3.zero;
		GetComponent <Image> ().color = new Color (0.0f, 0.0f, 0.0f, 0.0f);
		fadeColorTweener = GetComponent <Image> ().DOColor (new Color (0.0f, 0.0f, 0.0f, 0.7f), tweenDuration).SetEase (Ease.Linear);
		panelScaleTweener = pnInside.DOScale (new Vector3 (1.0f, 1.0f, 1.0f), tweenDuration).SetEase (Ease.OutBack);
		// Sound counts as on only when the stored value is exactly 1.
		if (PlayerPrefs.GetInt ("soundEffects") == 1) {
			soundEffectsText.text = "ON";
			soundEffectsText.color = new Color (0.64f, 0.76f, 0.13f, 1.0f);
		} else {
			soundEffectsText.text = "OFF";
			soundEffectsText.color = new Color (0.0f, 0.0f, 0.0f, 1.0f);
		}
		// Any stored language other than tr, including no stored value, selects English.
		if (PlayerPrefs.GetString ("selectedLanguage") == "tr") {
			langButtonsTexts[1].color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
			langButtonsTexts[0].color = new Color (0.0f, 0.0f, 0.0f, 1.0f);
			Lang.suffix = "tr";
		} else {
			langButtonsTexts[0].color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
			langButtonsTexts[1].color = new Color (0.0f, 0.0f, 0.0f, 1.0f);
			Lang.suffix = "en";
		}
		gameSpeedSlider.value = PlayerPrefs.GetFloat ("gameSpeed");
	}

	public void onEnglishClicked () {
		langButtonsTexts[0].color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		langButtonsTexts[1].color = new Color (0.0f, 0.0f, 0.0f, 1.0f);
		PlayerPrefs.SetString ("selectedLanguage", "en");
		Lang.suffix = "en";
		Lang.executeHierarchy (transform);
	}

	public void onTurkishClicked () {
		langButtonsTexts[1].color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		langButtonsTexts[0].color = new Color (0.0f, 0.0f, 0.0f, 1.0f);
		PlayerPrefs.SetString ("selectedLanguage", "tr");
		Lang.suffix = "tr";
		Lang.executeHierarchy (transform);
	}

	public void onClothChangeLeftClicked () {
		// Background ids cycle through 0 to 4 and wrap around at both ends.
		if (Bgr.bgrId > 0) {
			Bgr.bgrId--;
		} else {
			Bgr.bgrId = 4;
		}
		Bgr.setBgrTexture (Bgr.bgrId);
	}

	public void onClothChangeRightClicked () {
		if (Bgr.bgrId < 4) {
			Bgr.bgrId++;
		} else {
			Bgr.bgrId = 0;
		}
		Bgr.setBgrTexture (Bgr.bgrId);
	}

	public void onSoundEffectsClicked () {
		// The toggle reads the label text, so it relies on init having set it to ON or OFF.
		if (soundEffectsText.text == "ON") {
			soundEffectsText.text = "OFF";
			PlayerPrefs.SetInt ("soundEffects", 0);
			soundEffectsText.color = new Color (0.0f, 0.0f, 0.0f, 1.0f);
		} else {
			soundEffectsText.text = "ON";
			PlayerPrefs.SetInt ("soundEffects", 1);
			soundEffectsText.color = new Color (0.64f, 0.76f, 0.13f, 1.0f);
		}
	}

	public void onGameSpeedChanged (float value) {
		PlayerPrefs.SetFloat ("gameSpeed", value);
		// Maps the slider value linearly: 0.5 gives a card speed of 0.2 + 0.35 = 0.55.
		Table.instance.CARD_SPEED = 0.2f + PlayerPrefs.GetFloat ("gameSpeed") * 0.7f;
	}

	public void onCloseClick () {
		disappear ();
	}

	public void disappear () {
		killAllTweeners ();
		// When the fade completes, the dialog is destroyed.
		fadeColorTweener = GetComponent <Image> ().DOColor (new Color (0.0f, 0.0f, 0.0f, 0.0f), tweenDuration).SetEase (Ease.Linear).OnComplete (onDisappearComplete);
		panelScaleTweener = pnInside.DOScale (new Vector3 (0.0f, 0.0f, 0.0f), tweenDuration).SetEase (Ease.InBack);
	}

	public void onDisappearComplete () {
		selfDestroy ();
	}

	public void selfDestroy () {
		Destroy (gameObject);
		m_instance = null;
	}
}
