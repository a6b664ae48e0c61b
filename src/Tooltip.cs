/*
 * Timed tooltip popup, built on demand from a prefab under the foreground canvas. setTexts fills
 * the title and description and restarts the auto-close coroutine. That coroutine scales the panel
 * in, waits the given number of seconds, then scales it out. Closing by click stops the timer
 * first.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Tooltip : MonoBehaviour {

	private static Tooltip m_instance;

	public RectTransform pnInside;

	public Text title, desc;

	private Tweener panelScaleTweener;

	private float tweenDuration = 0.3f;
	private Coroutine autoCloseCoroutine;

	public static Tooltip instance () {
		if (!m_instance) {
			GameObject _go = Instantiate (MenuPrefabs.instance.tooltipDialogPrefab);
			_go.name = "TooltipDialog";
			_go.GetComponent <RectTransform> ().SetParent (MenuPrefabs.instance.getForegroud ().GetComponent <RectTransform> ());
			_go.GetComponent <RectTransform> ().anchoredPosition = new Vector2 (0.0f, 0.0f);
			_go.GetComponent <RectTransform> ().sizeDelta = new Vector2 (0.0f, 0.0f);
			_go.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
			m_instance = _go.GetComponent <Tooltip> ();
		}
		return m_instance;
	}

	void killAllTweeners () {
		if (panelScaleTweener != null) {
			panelScaleTweener.Kill (false);
		}
	}

	public void setTexts (string _title, string _desc, float _duration = 4.0f) {
		killAllTweeners ();
		pnInside.localScale = Vector3.zero;
		title.text = _title;
		desc.text = _desc;
		// Any previous timer is stopped, so a repeated call restarts the display time instead of
		// closing the tooltip early.
		if (autoCloseCoroutine != null) {
			StopCoroutine (autoCloseCoroutine);
		}
		autoCloseCoroutine = StartCoroutine (autoClose (_duration));
	}

	IEnumerator autoClose (float _duration = 4.0f) {
		// The panel grows from the zero scale set in setTexts before the wait begins.
		panelScaleTweener = pnInside.DOScale (1.0f, tweenDuration).SetEase (Ease.OutBack);
		yield return new WaitForSeconds (_duration);
		disappear ();
	}

	public void onCloseClick () {
		// Relies on setTexts having already started the coroutine.
		StopCoroutine (autoCloseCoroutine);
		disappear ();
	}

	public void disappear () {
		killAllTweeners ();
		// Only scales the panel to zero; the object is destroyed through onDisappearComplete or
		// selfDestroy.
		panelScaleTweener = pnInside.DOScale (0.0f, tweenDuration).SetEase (Ease.InBack);
	}

	public void onDisappearComplete () {
		selfDestroy ();
	}

	public void selfDestroy () {
		Destroy (gameObject);
		m_instance = null;
	}
}
