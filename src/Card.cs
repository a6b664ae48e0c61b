/*
 * A single playing card on the table, driven by the local player's mouse. Pressing selects a card
 * from hand or from an unlocked series edge, or draws from the deck or the grave. Releasing over a
 * target adds the card to a series or discards it, which ends the turn. The card keeps its state,
 * its series slot and the joker's assigned face, and reads and changes the shared game state
 * through Table.instance, almost always for player 0. selectCard and deselectCard are used in
 * pairs: a selected card follows the pointer in Update until OnMouseUp returns it somewhere.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System;
using DG.Tweening;

public class Card : MonoBehaviour {

    /// <summary>
    /// Selected is a passing state during a drag; prevState keeps what the card was before
    /// selectCard.
    /// </summary>
    public enum State {Deck, Hand, Serie, Grave, Selected};
    public string suit;
    public int no;
    public string type;
    public State state;
    public State prevState;

    /// <summary>
    /// The first two entries build the child name "Seri" + a + b under Table.instance.seriler, and
    /// the third is the card's index in that serie's per list; -1 in each means the card is in no
    /// series.
    /// </summary>
    public int[] seriePlace;
    /// <summary>
    /// Set on every card in every series after a discard, which stops OnMouseDown from lifting
    /// those cards again.
    /// </summary>
    public bool isLocked;
    public bool isJoker;

    /// <summary>
    /// Last value returned by GetSuitValue; an unknown suit leaves it unchanged.
    /// </summary>
    private float suitCoord;
    public int AIVal;
    public string prevJokerSuit;
    public int prevJokerNo;
    public State prevJokerState;

    public int playerIdForOnlineGame = -1;
    public int stateIdForOnlineGame = -1;
    public int perPositionForOnlineGame = -1;

	// Use this for initialization
	void Start () {
        seriePlace = new int[] { -1, -1, -1 };
	}
	
	// Update is called once per frame
	void Update () {
        // While selected, the card tracks the pointer in world space, shifted 10 units down on y.
        if (state == State.Selected) {
            transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition) - new Vector3(0, 10, 0);
        } else if (isJoker && state == State.Serie && no != 0 && suit != string.Empty) {
            FlashJoker();
        }
	}

    void OnMouseDown() {
		// Input is ignored while the player's controller is taken; in the tutorial the click must
		// also match the expected play.
		if (Table.instance.players[0].controllerTaken) {
			return;
		}
        if (Tutorial.isActive) {
            if (Tutorial.waitForTooltip) {
                return;
            }

            if (!((TutorialController)Table.instance.players[0].controller).checkPlayerCorrectPlay(this)) {
                return;
            }
        }
        
        // Clicks over a UI element are ignored.
        if (EventSystem.current.IsPointerOverGameObject() == false) {
            // Only one hand card can be selected at a time, so any other selected card goes back
            // to Hand first.
            if (state != State.Selected && Table.instance.players[0].hand.Contains(this)) {
                for (int i = 0; i < Table.instance.players[0].hand.Count; i++) {
                    if (Table.instance.players[0].hand[i].state == State.Selected) {
                        Table.instance.players[0].hand[i].deselectCard(State.Hand);
                        break;
                    }
                }
                selectCard();
            } else if (state == State.Serie && Table.instance.activePlayer == 0 && !isLocked) {
                // Only the first card (index 0) or the last card of an unlocked series can be
                // lifted back.
                if (seriePlace[2] == 0 || seriePlace[2] == Table.instance.seriler.FindChild("Seri" + seriePlace[0] + seriePlace[1]).GetComponent<Seri>().per.Count - 1) {
                    selectCard();
                }
            }

            // A draw is allowed once per turn and only after dealing ends; the deck's top card is
            // deck[0], while the grave's top card is its last element.
            if (Table.instance.players[0].HasPickedCard == false && Table.instance.isCardsDealt == true) {
                if (tag == "DeckHolder" && Table.instance.activePlayer == 0) {
                    Table.instance.players[0].HasPickedCard = true;
					Table.instance.players[0].hand.Add(Table.instance.deck.GetComponent<Deck>().deck[0]);
					Table.instance.deck.GetComponent<Deck>().deck[0].state = State.Hand;
                    Table.instance.deck.GetComponent<Deck>().deck.RemoveAt(0);
                    Table.instance.players[0].OrganizeCards();

                    if (Common.onlineGame) {
                        TableNode.instance.sendTable(false);
                    }

                    GameMenu.instance.setHandScore();
                    GameMenu.instance.setDeckCount();
                } else if (state == State.Grave && Table.instance.activePlayer == 0) {
                    Table.instance.players[0].HasPickedCard = true;
					Table.instance.players[0].hand.Add(Table.instance.grave.GetComponent<Grave>().grave[Table.instance.grave.GetComponent<Grave>().grave.Count - 1]);
					Table.instance.grave.GetComponent<Grave>().grave[Table.instance.grave.GetComponent<Grave>().grave.Count - 1].state = State.Hand;
					Table.instance.grave.GetComponent<Grave>().grave.RemoveAt(Table.instance.grave.GetComponent<Grave>().grave.Count - 1);
                    Table.instance.players[0].OrganizeCards();

                    if (Common.onlineGame) {
                        // Online, taking from the grave also sets activePlayer to -1 before the
                        // table is sent, unlike a deck draw.
                        Table.instance.activePlayer = -1;
                        TableNode.instance.sendTable(false);
                    }

                    GameMenu.instance.setHandScore();
                }
            }
        }
    }

    /// <summary>
    /// Resolves a drop by casting a ray up to 100 units from the pointer. The dragged card sits on
    /// layer 2, so the ray finds what lies under it. Branches run in order: series drops, then
    /// discarding to the grave; afterwards any card still selected is put back.
    /// </summary>
    void OnMouseUp() {
		if (Table.instance.players[0].controllerTaken) {
			return;
		}

        RaycastHit hit;
        if (Table.instance.activePlayer == 0 && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100)) {
            bool canContinue = true;
            if (Tutorial.isActive) {
                if (state == State.Selected) {
                    if (!((TutorialController)Table.instance.players[0].controller).checkPlayerCorrectThrow(hit)) {
                        canContinue = false;
                    }
                }
            }

            // Dropping onto a series before drawing only shows a warning.
            if (canContinue && Table.instance.players[0].HasPickedCard == false && state == State.Selected) {
                if (hit.transform.tag == "SeriFirst" || (hit.transform.tag == "Card" && hit.transform.GetComponent<Card>().state == State.Serie)) {
                    Tooltip.instance().setTexts(Lang.getText("WARNING"), Lang.getText("YOU_CANT_PUT_ANY_CARDS_TO_SERIES_BEFORE_TAKING_ANY_CARD"), 4);
                    canContinue = false;
                }
            }

            if (canContinue) {
                // An empty series slot (tag SeriFirst) takes the card only if the serie belongs to
                // the active player; -1 is passed as the position.
                if (state == State.Selected && hit.transform.tag == "SeriFirst" && Table.instance.players[0].overCard != null && hit.transform.GetComponent<Seri>().seriPlayer == Table.instance.activePlayer) {
                    hit.transform.GetComponent<Seri>().AddCard(this, -1);
                } else if (state == State.Selected && hit.transform.tag == "Card" && hit.transform.GetComponent<Card>().state == State.Serie && hit.transform.GetComponent<Card>().seriePlace[2] == 0) {
                    Table.instance.seriler.FindChild("Seri" + hit.transform.GetComponent<Card>().seriePlace[0] + hit.transform.GetComponent<Card>().seriePlace[1]).GetComponent<Seri>().AddCard(this, hit.transform.GetComponent<Card>().seriePlace[2]);
                } else if (state == State.Selected && hit.transform.tag == "Card" && hit.transform.GetComponent<Card>().state == State.Serie && Table.instance.seriler.FindChild("Seri" + hit.transform.GetComponent<Card>().seriePlace[0] + hit.transform.GetComponent<Card>().seriePlace[1]).GetComponent<Seri>().per.Count > 1) {
                    Table.instance.seriler.FindChild("Seri" + hit.transform.GetComponent<Card>().seriePlace[0] + hit.transform.GetComponent<Card>().seriePlace[1]).GetComponent<Seri>().AddCard(this, hit.transform.GetComponent<Card>().seriePlace[2]);
                } else if (state == State.Selected && Table.instance.players[0].HasPickedCard && (hit.transform.tag == "Grave" || (hit.transform.GetComponent<Card>() != null && hit.transform.GetComponent<Card>().state == State.Grave))) {
                    // The flags are saved before IsValid because IsValid can change them, and the
                    // rejection branch below restores them.
                    bool before2SeriesDealt = Table.instance.IsFirst2SeriesDealt;
                    bool beforeIsOpenedSerie = Table.instance.players[0].playerHasOpenedSerie;
                    if (Table.instance.IsValid()) {
                        // The opening rule: when this discard would open a serie, hand value plus
                        // current score minus this card's value must not exceed 100. Example: 60 +
                        // 50 - 8 = 102, so the opening is undone and the warning shown.
                        if (Table.instance.players[0].getHandValue() + Table.instance.players[0].getCurrentScore() - getCardValue() > 100 && beforeIsOpenedSerie == false && Table.instance.players[0].playerHasOpenedSerie == true) {
                            Table.instance.IsFirst2SeriesDealt = before2SeriesDealt;
                            Table.instance.players[0].playerHasOpenedSerie = false;
                            Table.instance.doubleToggle.interactable = true;
                            Tooltip.instance().setTexts(Lang.getText("WARNING"), Lang.getText("YOU_CANT_OPEN_SERIE_TOTAL_HIGHER_THAN_100"), 4);
                        } else {
                            // A discard removes this card from every serie's per and locks all
                            // remaining series cards, so nothing laid down can be taken back
                            // later.
                            for (int p = 0; p < Table.instance.seriler.childCount; p++) {
                                Table.instance.seriler.GetChild(p).GetComponent<Seri>().removeCardFromPer(this);
                                for (int c = 0; c < Table.instance.seriler.GetChild(p).GetComponent<Seri>().per.Count; c++) {
                                    Table.instance.seriler.GetChild(p).GetComponent<Seri>().per[c].isLocked = true;
                                }
                            }

                            Table.instance.players[0].overCard = null;
                            Table.instance.players[0].lastOverCard = null;
                            if (Table.instance.players[0].hand.Contains(this)) {
                                Table.instance.players[0].hand.Remove(this);
                            }
                            Table.instance.players[0].HasPickedCard = false;
                            Table.instance.grave.GetComponent<Grave>().grave.Add(this);
                            Table.instance.players[0].OrganizeCards();
                            // The card leaves any series slot; it is lifted to y 5 before the
                            // grave lays out its cards.
                            seriePlace = new int[] { -1, -1, -1 };
                            deselectCard(State.Grave);
                            transform.position = new Vector3(transform.position.x, 5f, transform.position.z);
                            Table.instance.grave.GetComponent<Grave>().Organize();

                            // The round ends when the active player's hand or the deck is empty;
                            // whether the final discard is a joker is passed to setPlayerScores.
                            if (Table.instance.players[Table.instance.activePlayer].hand.Count == 0 || Table.instance.deck.GetComponent<Deck>().deck.Count == 0) {
                                Table.instance.setPlayerScores(isJoker, 0);
                                Table.instance.activePlayer = -1;
                                if (Common.onlineGame) {
                                    TableNode.instance.sendTable(false);
                                } else {
                                    Table.instance.EndGame();
                                }
                            } else {
                                // Online, the server decides the next turn; offline, collectable
                                // series are checked before the turn moves on.
                                if (Common.onlineGame) {
                                    Table.instance.activePlayer = -1;
                                    TableNode.instance.sendTable(true);
                                } else {
                                    Table.instance.checkAllPerForCollect();

								    Table.instance.turnToNextPlayer();
                                }

                                GameMenu.instance.setHandScore();
                            }
                        }
                    } else {
                        Tooltip.instance().setTexts(Lang.getText("WARNING"), Lang.getText("PLEASE_CHECK_YOUR_SERIES_BEFORE_PLAY"), 4);
                    }
                } else if (state == State.Selected && Table.instance.players[0].HasPickedCard == false && (hit.transform.tag == "Grave" || hit.transform.GetComponent<Card>() != null && hit.transform.GetComponent<Card>().state == State.Grave)) {
                    Tooltip.instance().setTexts(Lang.getText("WARNING"), Lang.getText("YOU_CANT_PLAYE_BEFORE_TAKING_ANY_CARD"), 4);
                }
            }
        }

        // A card still selected after the drop goes back to the hand, or, if it has a series slot,
        // back to its serie, which is then laid out again.
        if (state == State.Selected && Table.instance.players[0].hand.Contains(this)) {
            deselectCard(State.Hand);
        } else if (state == State.Selected && Table.instance.activePlayer == 0 && seriePlace[1] != -1) {
            deselectCard(State.Serie);
            Table.instance.seriler.FindChild("Seri" + seriePlace[0] + seriePlace[1]).GetComponent<Seri>().Organize(0);
        }

        GameMenu.instance.setHandScore();
    }

    /// <summary>
    /// Records the prior state and marks this card as player 0's selected and over card. Layer 2 is
    /// Unity's Ignore Raycast layer, which keeps the card out of the drop raycast; the card turns
    /// face up over half of CARD_SPEED.
    /// </summary>
    public void selectCard() {
        prevState = state;
        state = State.Selected;
        Table.instance.players[0].selectedCard = this;
        Table.instance.players[0].overCard = this;
        gameObject.layer = 2;

        transform.DORotate(new Vector3(0, 180, 0), Table.instance.CARD_SPEED * 0.5f, RotateMode.Fast);
    }

    /// <summary>
    /// Puts the card back on layer 0 and clears player 0's selected, over and last-over cards. A
    /// card returned to Hand is set at height index × 0.05 (index 4 → 0.2) before the hand is laid
    /// out again.
    /// </summary>
    public void deselectCard(State cardState) {
        state = cardState;
        Table.instance.players[0].selectedCard = null;
        Table.instance.players[0].overCard = null;
        Table.instance.players[0].lastOverCard = null;
        gameObject.layer = 0;
        if (cardState == State.Hand) {
            transform.position = new Vector3(transform.position.x, Table.instance.players[0].hand.IndexOf(this) * 0.05f, transform.position.z);
        }
        Table.instance.players[0].OrganizeCards();
    }

    /// <summary>
    /// Clears a joker's assigned suit, number, series slot and lock, and shows the fixed texture
    /// offset; other cards are unchanged.
    /// </summary>
    public void resetJoker() {
        if (isJoker) {
            suit = string.Empty;
            no = 0;
            seriePlace[0] = -1;
            seriePlace[1] = -1;
            seriePlace[2] = -1;
            isLocked = false;

            GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(0.9282f, 0.75f));
        }
    }

    /// <summary>
    /// Shows the two candidate faces in the joker menu. Each face's uv rect is column (no - 1) ×
    /// 0.0714 wide by 0.0714 and row GetSuitValue high by 0.25; for example no 5 of "Karo" gives x
    /// 0.2856, y 0.5.
    /// </summary>
    public void ChooseJoker(CardClass firstCard, CardClass secondCard) {
        Table.instance.jokerMenu.GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.RawImage>().uvRect = new Rect((firstCard.no - 1) * 0.0714f, GetSuitValue(firstCard.suit), 0.0714f, 0.25f);
        Table.instance.jokerMenu.GetChild(0).GetChild(1).GetComponent<UnityEngine.UI.RawImage>().uvRect = new Rect((secondCard.no - 1) * 0.0714f, GetSuitValue(secondCard.suit), 0.0714f, 0.25f);
        Table.instance.showJokerMenu(true);
    }

    private float GetSuitValue(string suit) {

        // The suit strings map to texture rows 0, 0.25, 0.5 and 0.75.
        switch(suit) {
            case "Maca": suitCoord = 0f; break;
            case "Sinek": suitCoord = 0.25f; break;
            case "Karo": suitCoord = 0.5f; break;
            case "Kupa": suitCoord = 0.75f; break;
            default: break;
        }

        return suitCoord;
    }

    void FlashJoker() {
        // The whole seconds of Time.time alternate odd and even, so the face changes once a
        // second: at 3.4 s the assigned face shows, and at 4.2 s the fixed offset that resetJoker
        // also uses shows.
        int second = (int)Time.time % 2;

        if (second == 1) {
            suitCoord = GetSuitValue(suit);
            GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2((no - 1) * 0.0714f, suitCoord));
        } else {
            GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(0.9282f, 0.75f));
        }
    }

    /// <summary>
    /// Jokers count 20 and numbers 2–9 count their face value; 1, 10–13 and any other number count
    /// 10.
    /// </summary>
    public int getCardValue() {
        if (isJoker) {
            return 20;
        } else if (no >= 2 && no <= 9) {
            return no;
        } else {
            return 10;
        }
    }

    /// <summary>
    /// The number is written as a string, while isJoker is written as a boolean.
    /// </summary>
    public JSONObject json() {
        JSONObject cardJson = new JSONObject(JSONObject.Type.OBJECT);
        cardJson.AddField("suit", suit);
        cardJson.AddField("no", no.ToString());
        cardJson.AddField("type", type);
        cardJson.AddField("isJoker", isJoker);
        return cardJson;
    }
}
