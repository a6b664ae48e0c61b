/*
 * Fills one scoreboard row for a game index from Table's per-player scores, multipliers and burned
 * game ids, then moves the highlight indicator to this row. It reads sibling rows under the
 * scoreboard's itemsRoot, so it must be parented there with the rows in game order.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreboardItem : MonoBehaviour {

	public Text[] scoreTexts;
	public GameObject textEnd;

	public int gameNo;

	public Text gameNoText;
	public GameObject[] dieImages;

	public RectTransform indicator;

	public Text scoreMultiplierText;

	public void setTexts (int _gameNo) {
		int _topMultiplier = 1;
		gameNo = _gameNo;
		gameNoText.text = (gameNo + 1) + string.Empty;
		for (int i = 0; i < scoreTexts.Length; i++) {
			// The top multiplier starts at 1 and takes the highest player multiplier for this
			// game.
			_topMultiplier = Mathf.Max (_topMultiplier, Table.instance.players[i].multipliers[_gameNo]);
			scoreTexts[i].text = "" + Table.instance.players[i].scores[_gameNo];
			if (Table.instance.players[i].burnedGameIds.Contains (gameNo)) {
				scoreTexts[i].color = Color.red;
				dieImages[i].SetActive (true);
				scoreTexts[i].rectTransform.anchoredPosition += new Vector2 (50.0f, -15.0f);
			} else if (Table.instance.players[i].scores[_gameNo] > 100) {
				scoreTexts[i].color = new Color (1.0f, 0.0f, 0.0f, 0.9f);
				if (gameNo > 0) {
					if (GameMenu.instance.scoreboard.itemsRoot.transform.GetChild (_gameNo - 1).GetComponent <ScoreboardItem> ().scoreTexts[i].color.a == 0.9f) {
						scoreTexts[i].gameObject.SetActive (false);
						dieImages[i].gameObject.SetActive (false);
					}
				}
			}
		}
		// Only 4 and 2 have labels; any other value hides the multiplier text.
		if (_topMultiplier == 4) {
			scoreMultiplierText.text = "x4";
		} else if (_topMultiplier == 2) {
			scoreMultiplierText.text = "x2";
		} else {
			scoreMultiplierText.gameObject.SetActive (false);
		}
		// The container height is rebuilt at 66 per row, so 5 rows give 330. Every row's indicator
		// is switched off before this row's is switched on.
		GameMenu.instance.scoreboard.itemsRoot.GetComponent <RectTransform> ().sizeDelta = new Vector2 (832.0f, 0.0f);
		for (int i = 0; i < GameMenu.instance.scoreboard.itemsRoot.transform.childCount; i++) {
			GameMenu.instance.scoreboard.itemsRoot.transform.GetChild (i).GetComponent <ScoreboardItem> ().indicator.gameObject.SetActive (false);
			GameMenu.instance.scoreboard.itemsRoot.GetComponent <RectTransform> ().sizeDelta += new Vector2 (0.0f, 66.0f);
		}
		indicator.gameObject.SetActive (true);
	}
}
