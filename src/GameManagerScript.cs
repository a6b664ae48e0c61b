/*
 * Shows a single card chosen at random, as a suit string from four options and a rank, by finding
 * its named child under the "Deck" object, logging its name and tweening it to (-50, 0, 0) over
 * one second.
 */
using UnityEngine;
using DG.Tweening;

public class GameManagerScript : MonoBehaviour{

	public Transform[] deck;
	public Transform[] middle;

	public Transform player1;
	public Transform player2;
	public Transform player3;
	public Transform player4;

	public Transform[] player1Hand;
	public Transform[] player2Hand;
	public Transform[] player3Hand;
	public Transform[] player4Hand;

	void Start() {
	}
		
	void shuffleCards(){
		string type = "";
		int cardType = Random.Range(0,4);
		if(cardType == 0)
			type = "Maca";
		else if(cardType == 1)
			type = "Sinek";
		else if(cardType == 2)
			type = "Karo";
		else
			type = "Kupa";
		// Random.Range with integers excludes the upper bound, so ranks run from 1 to 13.
		int noRnd = Random.Range(1,14);

		Transform target = getCard(type,noRnd);
		Debug.Log(type + noRnd);
		target.transform.DOMove(new Vector3(-50,0,0), 1);
	}
	private Transform getCard(string type, int no){
		// The child name is the suit string followed by the rank, so suit index 2 with rank 7
		// looks up that suit string plus "7".
		return GameObject.Find("Deck").transform.FindChild("" + type + no);
	}
}
