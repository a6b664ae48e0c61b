/*
 * Fills one rankings row: the rank and username are written as plain text, and XP and chips are
 * written through Common.addSeperator.
 */
using UnityEngine;
using UnityEngine.UI;


public class RankingsItem : MonoBehaviour 
{

	public Text rank;
	public Text username;
	public Text userRank;
	public Text userXP;
	public Text userChip;

	public RectTransform rect;

	public void init(int _rank, string _username, int _userRank, int _userXP, int _userChip)
	{
		rank.text = _rank+string.Empty;
		username.text = _username;
		userRank.text = _userRank+string.Empty;
		userXP.text = Common.addSeperator(_userXP);
		userChip.text = Common.addSeperator(_userChip);
	}
}
