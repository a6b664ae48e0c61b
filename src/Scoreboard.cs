/*
 * Runs the scoreboard overlay: a column of ScoreboardItem rows under itemsRoot, one per game, plus
 * the fade and scale animation that shows and hides it. gameNo counts the rows. addItem uses it
 * for the new row's game index and position and then increments it, and removeAllItems resets it.
 * showTween can schedule the next offline game to start automatically, after which the board hides
 * itself.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Scoreboard : MonoBehaviour {
	
	public static bool gameEnd;

	public Image imgInside;
	public GameObject indicator;
	public GameObject itemsRoot;
	public GameObject scoreboardItemPrefab;
	public Text[] usernameTexts;

	public int gameNo;
	public bool waitForAutoRestart;

	private float tweenDuration = 0.3f;

	public void onCloseClicked () {
		// Closes only on mouse release, and not while an automatic restart is pending.
		if (waitForAutoRestart == false && Input.GetMouseButtonUp (0)) {
			showTween (false);
		}
	}

	public void removeAllItems () {
		List<GameObject> _children = new List<GameObject>();
      	// Children are collected first and destroyed afterwards, rather than destroyed while the
      	// transform is being iterated.
      	foreach (Transform child in itemsRoot.transform){
        	_children.Add(child.gameObject);
      	}
      	_children.ForEach(child => Destroy(child));
		gameNo = 0;
	}

	public void addItem () {
		GameObject _go = Instantiate (scoreboardItemPrefab);
		_go.transform.SetParent (itemsRoot.transform);
		ScoreboardItem _si = _go.GetComponent <ScoreboardItem> ();
		// setTexts runs after parenting so the row can find the previous row and count its
		// siblings. At this point gameNo is still this row's index.
		_si.setTexts (gameNo);
		// Rows stack 66 units apart, so the third row (gameNo 2) sits at y = -132.
		_si.GetComponent <RectTransform> ().anchoredPosition = new Vector2 (0.0f, -66.0f * gameNo);
		_si.GetComponent <RectTransform> ().sizeDelta = new Vector2 (0.0f, 66.0f);
		_go.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
		gameNo++;
	}

	public void showTween (bool _state, float _autoRestartTime = -1.0f) {
		if (_state) {
			if (Common.onlineGame == false) {
				usernameTexts[0].text = Lang.getText ("YOU");
				usernameTexts[1].text = Lang.getText ("WEST");
				usernameTexts[2].text = Lang.getText ("NORTH");
				usernameTexts[3].text = Lang.getText ("EAST");
			} else {
				usernameTexts[0].text = Common.username;
				usernameTexts[1].text = GameMenu.instance.playerProfiles[1].nameText.text;
				usernameTexts[2].text = GameMenu.instance.playerProfiles[2].nameText.text;
				usernameTexts[3].text = GameMenu.instance.playerProfiles[3].nameText.text;
			}
			GetComponent <Image> ().color = new Color (0.0f, 0.0f, 0.0f, 0.0f);
			GetComponent <Image> ().DOColor (new Color (0.0f, 0.0f, 0.0f, 0.7f), tweenDuration).SetEase (Ease.Linear);
			imgInside.transform.localScale = Vector3.zero;
			imgInside.transform.DOScale (1.0f, tweenDuration).SetEase (Ease.OutBack);
			// The default of -1 means no auto restart; any time of 0 or more starts the countdown.
			if (_autoRestartTime > -1.0f) {
				StartCoroutine (autoRestart (_autoRestartTime));
			}
		} else {
			waitForAutoRestart = false;
			GetComponent <Image> ().DOColor (new Color (0.0f, 0.0f, 0.0f, 0.0f), tweenDuration).SetEase (Ease.Linear).OnComplete (onDisappearComplete);
			imgInside.transform.DOScale (0.0f, tweenDuration).SetEase (Ease.InBack);
		}
	}

	public void onDisappearComplete () {
		waitForAutoRestart = false;
		gameObject.SetActive (false);
	}

	public IEnumerator autoRestart (float _autoRestartTime) {
		// After the wait, the next offline game is set up and started before the board is hidden.
		yield return new WaitForSeconds (_autoRestartTime);
		Table.instance.setupNextOfflineGame ();
		Table.instance.OnPlayButtonClicked ();
		showTween (false);
	}
}
