/*
 * Shows the end-of-game result panels (won, lost, congratulations, burned) and handles leaving or
 * returning to the table afterwards. show picks one root panel and fills its texts from GameMenu
 * and Table. It then pops the panel in with a DOTween scale and stores it in activeRootObject, so
 * hide can shrink and deactivate the same panel. While the burned panel is open, Update counts
 * down and leaves the table when the time runs out. Paying to return sends a Socket.IO request
 * online; offline it spends coins and, on the spendCoinResponse reply, resets the local player and
 * rebuilds the scoreboard.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using SocketIO;
using UnityEngine;
using UnityEngine.UI;

public class Results : MonoBehaviour {
	
	/// <summary>
	/// Awake sets this to the most recently awakened instance, and other code reaches the panel
	/// through it, such as the hide call in onSpendCoinResponse.
	/// </summary>
	public static Results instance;

	public GameObject youWonRoot, youLostRoot, congratsRoot, burnedRoot;
	/// <summary>
	/// Holds the panel most recently opened by show. hide and onHideComplete act on it, so hide
	/// must come after a show call.
	/// </summary>
	private GameObject activeRootObject;

	public Text youWonChipsValueText, youWonWinnerNameText;
	public Text youLostChipsValueText, youLostChipsInfoText, youLostWinnerNameText;
	public Text congratsXPValueText, congratsInARowValueText, congratsNextRewardText;
	public Text burnedChipsReturnValueText, burnedPointsReturnText, burnedTimeLeftText;
	public ScoreboardItem scoreboardItem;

	/// <summary>
	/// Seconds left on the burned panel's countdown. Awake resets it to 1000, replacing any value
	/// set in the Inspector.
	/// </summary>
	public float timeLeftForReturnGame = 1000.0f;
	private float tweenDuration = 0.5f;
	
	void Awake () {
		timeLeftForReturnGame = 1000.0f;
		instance = this;
	}

	void Update () {
		if (burnedRoot.activeSelf && timeLeftForReturnGame >= 0.0f) {
			// Shows whole seconds, so 12.7 seconds remaining displays as 12.
			burnedTimeLeftText.text = Mathf.FloorToInt (timeLeftForReturnGame) + string.Empty;
			timeLeftForReturnGame -= Time.deltaTime;
			// Once below zero the countdown stops, so the table is left once and the label keeps
			// its last value, 0.
			if (timeLeftForReturnGame < 0.0f) {
				onReturnToMenuClick ();
			}
		}
	}

	public void setUpYouWon () {
		youWonChipsValueText.text = GameMenu.instance.betChips.text;
		youWonChipsValueText.gameObject.SetActive (Common.onlineGame);
	}

	public void setUpYouLost () {
		youLostChipsValueText.text = GameMenu.instance.betChips.text;
		// The winner is the first player index whose burned flag is false. It stays -1 when every
		// player is burned, which leaves the winner name blank and the info text unchanged.
		int _winnerId = -1;
		for (int i = 0; i < Table.instance.players.Length; i++) {
			if (Table.instance.players[i].burned == false) {
				_winnerId = i;
				break;
			}
		}
		if (_winnerId > -1) {
			youLostWinnerNameText.text = GameMenu.instance.playerProfiles[_winnerId].getName () + "\n" + Lang.getText ("WON");
			youLostChipsInfoText.text = Lang.getText ("WON_AND_TAKES_ALL_CHIPS_ON_THE_TABLE_YOU_NEED_TO_TRY_AGAIN", GameMenu.instance.playerProfiles[_winnerId].getName ());
		} else {
			youLostWinnerNameText.text = string.Empty;
		}
		youLostChipsValueText.gameObject.SetActive (Common.onlineGame);
		youLostChipsInfoText.gameObject.SetActive (Common.onlineGame);
	}

	public void setUpCongrats () {
		congratsXPValueText.text = "150 XP";
		congratsInARowValueText.text = "3";
		congratsNextRewardText.text = "NEXT REWARD IS 5 GAME IN A ROW";
	}

	public void setUpBurned () {
		// Offline there is no paid return, so the lost panel's texts are filled instead.
		if (Common.onlineGame == false) {
			setUpYouLost ();
			return;
		}
		// The cost doubles with each burn. Past the early return the exponent is burnCount - 1, so
		// an entry fee of 100 with burnCount 3 shows 400. onReturnToGameAndPayChips later parses
		// this label back into an int.
		burnedChipsReturnValueText.text = (GameMenu.instance.tableEntryFee * Mathf.Pow (2.0f, Table.instance.players[0].burnCount - (Common.onlineGame == false ? 0 : 1))) + string.Empty;
		burnedPointsReturnText.text = Table.instance.getReturnToTableValue () + string.Empty;
		// Fills the embedded row for the most recent game, because scoreboard gameNo has already
		// moved past it.
		scoreboardItem.setTexts (GameMenu.instance.scoreboard.gameNo - 1);
	}

	public void show (resultType _type) {
		// Each branch sets the scale to zero before activating, so the OutBack tween grows the
		// panel from nothing.
		if (_type == resultType.YOU_WON) {
			youWonRoot.transform.localScale = Vector3.zero;
			youWonRoot.SetActive (true);
			setUpYouWon ();
			youWonRoot.transform.DOScale (1.0f, tweenDuration).SetEase (Ease.OutBack);
			activeRootObject = youWonRoot;
		} else if (_type == resultType.YOU_LOST) {
			youLostRoot.transform.localScale = Vector3.zero;
			youLostRoot.SetActive (true);
			setUpYouLost ();
			youLostRoot.transform.DOScale (1.0f, tweenDuration).SetEase (Ease.OutBack);
			activeRootObject = youLostRoot;
		} else if (_type ==  resultType.CONGRATS) {
			congratsRoot.transform.localScale = Vector3.zero;
			congratsRoot.SetActive (true);
			setUpCongrats ();
			congratsRoot.transform.DOScale (1.0f, tweenDuration).SetEase (Ease.OutBack);
			activeRootObject = congratsRoot;
		} else if (_type ==  resultType.BURNED) {
			// Offline, a burn is shown with the lost panel.
			if (Common.onlineGame) {
				burnedRoot.transform.localScale = Vector3.zero;
				burnedRoot.SetActive (true);
				setUpBurned ();
				burnedRoot.transform.DOScale (1.0f, tweenDuration).SetEase (Ease.OutBack);
				activeRootObject = burnedRoot;
			} else {
				youLostRoot.transform.localScale = Vector3.zero;
				youLostRoot.SetActive (true);
				setUpYouLost ();
				youLostRoot.transform.DOScale (1.0f, tweenDuration).SetEase (Ease.OutBack);
				activeRootObject = youLostRoot;
			}
		}
		// Runs after the texts are set, so the panel that is now active gets localised.
		Lang.executeHierarchy (transform);
	}

	public void hide () {
		// Shrinks the panel with InBack; onHideComplete then deactivates it at the end of the
		// tween.
		activeRootObject.transform.DOScale (0.0f, tweenDuration).SetEase (Ease.InBack).OnComplete (onHideComplete);
	}

	public void onHideComplete () {
		activeRootObject.SetActive (false);
	}

	public void onReturnToMenuClick () {
		if (Tutorial.isActive) {
			return;
		}
		// Online, the server is told the player leaves the table. Offline, an interstitial ad is
		// shown and its callback loads the menu scene.
		if (Common.onlineGame) {
			JSONObject _msg = new JSONObject (JSONObject.Type.OBJECT);
			_msg.AddField("tableId", TableNode.tableId);
			_msg.AddField("token", Common.userToken);
			SocketIOManager.instance.emit("leaveTable", _msg);

		} else {
			AdManager.showInterstitial(onAfterIntersititialShown);
		}
	}

	void onAfterIntersititialShown () {
		SceneTransitions.LoadScene ("MenuScene");
	}

	public void onReturnToGameAndPayChips () {
		if (Tutorial.isActive) {
			return;
		}
		// Compares the player's chips with the cost shown on the burned panel. The dialog receives
		// iterator objects whose bodies run only when iterated: Yes pays through
		// returnToGameAndPayChips and No returns to the menu.
		if (Common.chips < int.Parse(burnedChipsReturnValueText.text)) {
			MessageDialog.instance ()
				.setTexts (Lang.getText ("YOU_HAVE_NOT_ENOUGH_CHIPS_TO_RETRUN_THE_GAME"), Lang.getText ("YES"), Lang.getText ("NO"))
				.setOnOkEvent (useCreditConfirmed ())
				.setOnCancelEvent (dontUseCreditConfirmed ());
		} else {
			returnToGameAndPayChips ();
			return;
		}
	}

	void returnToGameAndPayChips () {
		if (Tutorial.isActive) {
			return;
		}
		if (Common.onlineGame) {
			JSONObject _msg = new JSONObject (JSONObject.Type.OBJECT);
			_msg.AddField("tableId", TableNode.tableId);
			_msg.AddField("token", Common.userToken);
			Debug.Log ("returnToTableFromBurned: " + TableNode.tableId);
			SocketIOManager.instance.emit("returnToTableFromBurned", _msg);

		} else {
			// burnCount goes up before the amount is computed, so the first return costs the entry
			// fee times 2^0 and the second costs twice the fee. The burned game number is recorded
			// so ScoreboardItem marks that row.
			Table.instance.players[0].burnCount++;
			Table.instance.players[0].burnedGameIds.Add (GameMenu.instance.scoreboard.gameNo - 1);
			// The reply is routed by method name to onSpendCoinResponse on this object, so that
			// method's name must not change.
			SocketIOManager.instance.addMessageListener ("spendCoinResponse", gameObject, "onSpendCoinResponse");
			JSONObject _msg = new JSONObject (JSONObject.Type.OBJECT);
			_msg.AddField ("token", Common.userToken);
			_msg.AddField ("ammount", GameMenu.instance.tableEntryFee * Mathf.Pow (2.0f, Table.instance.players[0].burnCount - 1));
			SocketIOManager.instance.emit ("spendCoin", _msg);
		}
	}

	IEnumerator useCreditConfirmed () {
		returnToGameAndPayChips ();
		yield return null;
	}

	IEnumerator dontUseCreditConfirmed () {
		onReturnToMenuClick ();
		yield return null;
	}

	public void onSpendCoinResponse (JSONObject _msg) {
		// A reply string of notEnoughChips only shows a dialog, and the player stays burned.
		if (_msg.str == "notEnoughChips") {
			MessageDialog.instance ()
				.setTexts (Lang.getText ("YOU_HAVE_NOT_ENOUGH_CHIPS_TO_RETRUN_THE_GAME"), Lang.getText ("OK"), string.Empty);
		} else {
			// Any other reply counts as paid: the same cost as the spendCoin amount is added to
			// the table total, rounded to an int.
			GameMenu.instance.tableTotalFee += GameMenu.instance.tableEntryFee * Mathf.RoundToInt (Mathf.Pow (2.0f, Table.instance.players[0].burnCount - 1));
			// The last round's score is replaced by the return-to-table value and the burned flag
			// is cleared before the next game is set up.
			Table.instance.players[0].scores[Table.instance.players[0].scores.Count - 1] = Table.instance.getReturnToTableValue ();
			Table.instance.players[0].burned = false;
			GameMenu.instance.playerProfiles[0].setScore (Table.instance.players[0].getCurrentScore ());
			Table.instance.setupNextOfflineGame ();
			Table.instance.OnPlayButtonClicked ();
			// removeAllItems resets gameNo to 0, so adding one item per stored score rebuilds the
			// rows with matching game numbers.
			GameMenu.instance.scoreboard.removeAllItems ();
			for (int i = 0; i < Table.instance.players[0].scores.Count; i++) {
				GameMenu.instance.scoreboard.addItem ();
			}
			for (int i = 0; i < Table.instance.players.Length; i++) {
				GameMenu.instance.playerProfiles[i].setScore (Table.instance.players[i].getCurrentScore ());
			}
			Results.instance.hide ();
		}
	}
}
