/*
 * Manages one seat at the table: it attaches the controller component that drives the seat, lays
 * out the seat's hand with tweens, and keeps a running score history. Seat 0 is the local user,
 * whose hand fans out face up and can be reordered by dragging a selected card. The other seats
 * lay their cards out face down along the sides or the far edge. OrganizeCards is called again
 * after every change to the hand so that the cards move to their new places.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Player : BaseObject {

	public ControllerType controllerType;

	public Controller controller;
	public bool controllerTaken;
    public int no; // 0 is user, 1-3 are bots or real users
	public List<Card> hand;
	public Vector3 handPos;

	public Card selectedCard;
	public Card overCard;
	public Card lastOverCard;

	public bool playerHasOpenedSerie;
	public bool HasPickedCard;
	public bool doubleState;

	public bool burned;
	public int burnCount;
	public List<int> burnedGameIds = new List<int>();
    public int chairId;

    public Texture2D profilePicture;

    public List<int> scores = new List<int>();
	public List<int> multipliers = new List<int>();

	void Start () {
		// Online seats are switched before the tutorial override and before the controller
		// component is added; a seat that the switch has already given its controller gets no second one.
		if(Common.onlineGame) {
			checkNetworkAIControllers();
		}
		if(Tutorial.isActive) {
			controllerType = ControllerType.TUTORIAL;
		}
		if(controller != null) {
			return;
		}
		if(controllerType == ControllerType.PLAYER) {
			controller = gameObject.AddComponent<PlayerController> ();
		} else if(controllerType == ControllerType.AI) {
			controller = gameObject.AddComponent<AIController> ();
		} else if(controllerType == ControllerType.NETWORK) {
			controller = gameObject.AddComponent<NetworkController> ();
		} else if(controllerType == ControllerType.TUTORIAL) {
			controller = gameObject.AddComponent<TutorialController> ();
		}
	}

    /// <summary>
    /// Seat 0 is never changed here. When aiPlayer matches this client's chair, bot seats get a
    /// local AI and the other seats are driven by the network. Otherwise every remote seat is
    /// driven by the network.
    /// </summary>
    public void checkNetworkAIControllers() {
		if(TableNode.aiPlayer == TableNode.userChairId) {
			if(no > 0) {
				if(TableNode.playerTypes[no] == "Bot") {
					changeControllerType(ControllerType.AI);
				} else {
					changeControllerType(ControllerType.NETWORK);
				}
			}
		} else {
			if(no > 0) {
				changeControllerType(ControllerType.NETWORK);
			}
		}
		
	}
	/// <summary>
	/// Only an AI or network component is removed before the new one is added. Asking for the
	/// current type again does nothing, so no duplicate controller is created.
	/// </summary>
	public void changeControllerType(ControllerType _controllerType) {
		if(controllerType != _controllerType) {
			if(controllerType == ControllerType.AI) {
				Destroy(GetComponent<AIController>());
			} else if(controllerType == ControllerType.NETWORK) {
				Destroy(GetComponent<NetworkController>());
			}
			controllerType = _controllerType;
			if(controllerType == ControllerType.PLAYER) {
				controller = gameObject.AddComponent<PlayerController>();
			} else if(controllerType == ControllerType.AI) {
				controller = gameObject.AddComponent<AIController>();
			} else if(controllerType == ControllerType.NETWORK){
				controller = gameObject.AddComponent<NetworkController>();
			}
		}
	}

	void Update () {
		RaycastHit hit;
		// This only runs while a card is being dragged. The ray reaches 100 units from the mouse.
		if (selectedCard != null && Physics.Raycast (Camera.main.ScreenPointToRay (Input.mousePosition), out hit, 100f)) {
			if ((hit.transform.tag == "Card" && hit.transform.GetComponent<Card> ().state == Card.State.Hand) || hit.transform.tag == "LeftMost") {
				overCard = hit.transform.GetComponent<Card> ();
				// lastOverCard keeps the card from being moved again on every frame while the
				// pointer stays over the same target.
				if (lastOverCard != overCard && overCard != selectedCard) {
					lastOverCard = overCard;

					if (hand.Contains (selectedCard)) {
						hand.Remove (selectedCard);
					} else {
						// The series object is found by name from the first two entries of
						// seriePlace. The card is removed from that series and the series is laid
						// out again before the card rejoins the hand.
						Table.instance.seriler.FindChild ("Seri" + selectedCard.seriePlace [0] + selectedCard.seriePlace [1]).GetComponent<Seri> ().per.Remove (selectedCard);
						Table.instance.seriler.FindChild ("Seri" + selectedCard.seriePlace [0] + selectedCard.seriePlace [1]).GetComponent<Seri> ().Organize (no);
						selectedCard.resetJoker ();
						selectedCard.seriePlace = new int[]{ -1, -1, -1 };
					}

					// When the target is the LeftMost marker, IndexOf returns -1, so the card is
					// inserted at index 0, the front of the hand.
					if (hand.IndexOf (overCard) < hand.Count) {
						hand.Insert (hand.IndexOf (overCard) + 1, selectedCard);
					} else {
						hand.Add (selectedCard);
					}
					OrganizeCards ();
				}
			} else if (hit.transform.tag == "LeftMost") {
				overCard = hit.transform.GetComponent<Card> ();
				if (lastOverCard != overCard) {
					lastOverCard = overCard;

					if (hand.Contains (selectedCard)) {
						hand.Remove (selectedCard);
					} else {
						Table.instance.seriler.FindChild ("Seri" + selectedCard.seriePlace [0] + selectedCard.seriePlace [1]).GetComponent<Seri> ().per.Remove (selectedCard);
						Table.instance.seriler.FindChild ("Seri" + selectedCard.seriePlace [0] + selectedCard.seriePlace [1]).GetComponent<Seri> ().Organize (no);
						selectedCard.seriePlace = new int[]{ -1, -1, -1 };
					}
					hand.Insert (0, selectedCard);
					OrganizeCards ();
				}
			} else if (hit.transform.tag == "Card" && hit.transform.GetComponent<Card> ().state == Card.State.Grave) {
				// Dropping onto a grave card returns the dragged card to the hand from whichever
				// series accepts its removal.
				for (int k = 0; k < Table.instance.seriler.childCount; k++) {
					if (Table.instance.seriler.GetChild (k).GetComponent<Seri> ().removeCardFromPer (selectedCard)) {
						hand.Add (selectedCard);
					}
				}
			}
		}
	}

    public void OrganizeCards() {

        switch (no) {
            case 0:
                bool cameraZoomCondition = (float)Screen.width / (float)Screen.height > 1.6f;
                // The hand is centred on the seat. With 5 cards and no zoom, handPos is 14 units
                // left of it and the cards are 7 apart, at -14, -7, 0, 7 and 14. The spacing is
                // 1.8 times wider only when zoom is on and the aspect ratio is above 1.6, as with
                // 16:9.
                handPos = transform.position + new Vector3((hand.Count - 1) * (-3.5f * ((!GameMenu.instance.zoomState || !cameraZoomCondition)?1:1.8f)), 0, 0);
                Table.instance.leftMostPos.position = handPos + new Vector3(-15, 0, 0);
                for (int i = 0; i < hand.Count; i++) {
                    if (hand[i].state != Card.State.Selected) {
                        // Integer division makes hand.Count / 2 equal 2 for 5 cards, so the depth
                        // runs -1.8, -0.9, 0, -0.9, -1.8 and the middle card sits forward. Each
                        // card also rises 0.05 so that the cards overlap in order.
                        hand[i].transform.DOMove(handPos + new Vector3(i * 7 * ((!GameMenu.instance.zoomState || !cameraZoomCondition) ? 1 : 1.8f), i * 0.05f, Mathf.Abs(hand.Count / 2 - i) * -0.9f), Table.instance.CARD_SPEED);
                    }

                    if (hand[i].state != Card.State.Selected) {
						// The fan rotation for 5 cards runs from 172 to 188 degrees in steps of 4.
						hand [i].transform.DORotate (new Vector3 (0, 182 - hand.Count * 2 + i * 4, 0), Table.instance.CARD_SPEED); 
					}
				} 
				if (hand.Count == 0) {
					// The LeftMost drop marker is visible only when the hand is empty, so there is
					// still somewhere to drop a card.
					Table.instance.leftMostPos.GetComponent<MeshRenderer> ().enabled = true;
				} else {
					Table.instance.leftMostPos.GetComponent<MeshRenderer> ().enabled = false;
				}
				break;
			case 1:
				// The cards run along z from (count-1)*2.5 down in steps of 5, so 5 cards span 10
				// to -10. The z rotation of 180 keeps them face down.
				handPos = new Vector3 (Common.leftPlayerPos, 0, (hand.Count - 1) * 2.5f);
				for (int i = 0; i < hand.Count; i++) {
					if (hand [i].state != Card.State.Selected) {
						hand [i].transform.DOMove (handPos + new Vector3 (Mathf.Abs (hand.Count / 2 - i) * -0.9f, i * 0.05f, -i * 5), Table.instance.CARD_SPEED);
						hand [i].transform.DORotate (new Vector3 (0, 272 - hand.Count * 2 + i * 4, 180), Table.instance.CARD_SPEED); 
					}
				}
				break;
			case 2:
				handPos = transform.position + new Vector3 ((hand.Count - 1) * 2.5f, 0, 0);
				for (int i = 0; i < hand.Count; i++) {
					if (hand [i].state != Card.State.Selected) {
						hand [i].transform.DOMove (handPos + new Vector3 (-i * 5, i * 0.05f, Mathf.Abs (hand.Count / 2 - i) * 0.9f), Table.instance.CARD_SPEED);
						hand [i].transform.DORotate (new Vector3 (0, 2 - hand.Count * 2 + i * 4, 180), Table.instance.CARD_SPEED);
					}
				}
				break;
			case 3:
				handPos = new Vector3 (Common.rightPlayerPos, 0, (hand.Count - 1) * -2.5f);
				for (int i = 0; i < hand.Count; i++) {
					if (hand [i].state != Card.State.Selected) {
						hand [i].transform.DOMove (handPos + new Vector3 (Mathf.Abs (hand.Count / 2 - i) * 0.9f, i * 0.05f, i * 5), Table.instance.CARD_SPEED);
						hand [i].transform.DORotate (new Vector3 (0, 92 - hand.Count * 2 + i * 4, 180), Table.instance.CARD_SPEED); 
					}
				}
				break;
			}
			if (no == 0) {
				for (int i = 0; i < Table.instance.deck.childCount; i++) {
					if (hand.Contains (Table.instance.deck.GetChild (i).GetComponent<Card> ()) && GameMenu.instance.zoomState) {
						// Cards in the user's hand are drawn at double size while zoom is on. This
						// check does not use the aspect-ratio test that the spacing uses.
						Table.instance.deck.GetChild (i).transform.DOScale (new Vector3 (3.24f, 1, 4.58f), Table.instance.CARD_SPEED);
					} else {
						Table.instance.deck.GetChild (i).transform.DOScale (new Vector3 (1.62f, 1, 2.29f), Table.instance.CARD_SPEED);
					}
				}
			}
		}

	public void AIPickCardFromDeck() {
		Table.instance.deck.GetComponent<Deck>().PickCardFromDeck(no);
	}

	public void AIPickCardFromGrave() {
		Table.instance.deck.GetComponent<Deck>().PickCardFromGrave(no);
	}

    public void aiPlayWhenTimeIsUpEnumerator() {
        StartCoroutine(aiPlayWhenTimeIsUp());
    }

	/// <summary>
	/// Before the AI takes over, the joker menu is closed and the user's selected card goes back to
	/// the hand. Every unlocked card in every series is then pulled back into this hand, so only
	/// locked cards stay on the table.
	/// </summary>
	IEnumerator aiPlayWhenTimeIsUp() {
		controllerTaken = true;
		Table.instance.jokerMenu.gameObject.SetActive (false);
		if (Table.instance.players [0].selectedCard != null) {
			Table.instance.players [0].selectedCard.deselectCard (Card.State.Hand);
		}
		for (int i = 0; i < Table.instance.seriler.childCount; i++) {
			// The unlocked cards are collected first, so that removing them does not shift the per
			// list while it is being read.
			List<Card> unlockedCards = new List<Card> ();
			for (int j = 0; j < Table.instance.seriler.GetChild (i).GetComponent<Seri> ().per.Count; j++) {
				if (!Table.instance.seriler.GetChild (i).GetComponent<Seri> ().per [j].isLocked) {
					unlockedCards.Add (Table.instance.seriler.GetChild (i).GetComponent<Seri> ().per [j]);
				}
			}
			for (int k = 0; k < unlockedCards.Count; k++) {
				Table.instance.seriler.GetChild (i).GetComponent<Seri> ().removeCardFromPer (unlockedCards [k]);
				hand.Add (unlockedCards [k]);
			}
		}
		// The AI is added only after the card moves have had time to finish.
		yield return new WaitForSeconds (Table.instance.CARD_SPEED);
		controller = gameObject.AddComponent<AIController> ();
		GetComponent<AIController> ().playInsteadOfPlayer = true;
	}

	public int getHandValue() {
		int res = 0;
		for (int i = 0; i < hand.Count; i++) {
			res += hand [i].getCardValue ();
		}
		return res;
	}
	
	public int getCurrentScore() {
		// This guards the case where the lists were set to null: both parallel lists are recreated
		// together.
		if (scores == null) {
			scores = new List<int> ();
			multipliers = new List<int> ();
		}
		if (scores.Count == 0) {
			return 0;
		} else {
			// Each entry is a running total, so the last one is the current score.
			return scores [scores.Count - 1];
		}
	}

	public int getHandWithScoreValue() {
		return getCurrentScore () + getHandValue ();
	}

	public void addScore(int _multiplier) {
		// The new entry adds the weighted hand value to the previous total. With a total of 40, a
		// hand of 25 and a multiplier of 2, it appends 90.
		scores.Add (getCurrentScore () + (getHandValue () * _multiplier));
		multipliers.Add (_multiplier);
	}

	public void addAndsetScore(int _value, int _multiplier = 1) {
		// The value is stored as the new total as it stands, not added to the previous one.
		scores.Add(_value);
		multipliers.Add (_multiplier);
	}

}
