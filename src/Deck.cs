/*
 * The draw pile and the dealing of a round. Start picks one of three paths: the tutorial prepares
 * cards and deals; an online game clears the table and waits for the server's table; an offline
 * game sets up the three bots, shuffles and deals. deck[0] is the top card that draws take. The
 * last element is the cut card, shown face up at (-2, 0.05, 6). dealCards handles jokers on the
 * cut, deals ten rounds to each player that is not burned, turns one card to the grave and then
 * marks the cards as dealt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Deck : MonoBehaviour {

    public List<Card> deck;
    public List<Card> tempDeck;
    /// <summary>
    /// Used only as the starting capacity of tempDeck.
    /// </summary>
    private const int NUMBER_OF_CARDS = 106;
    private const int START_CARDS_COUNT = 10;
    /// <summary>
    /// Jokers moved from the cut into the active player's hand; dealCards deals that player that
    /// many fewer cards.
    /// </summary>
    public int jokerCutCount;

    void Start() {
        tempDeck = new List<Card>(NUMBER_OF_CARDS);

        if (Tutorial.isActive) {
            Tutorial.gameNo++;
            Tutorial.prepareCards();
            StartCoroutine(dealCards());
        } else if (Common.onlineGame) {
            deck.Clear();
            Table.instance.activePlayer = -1;
            Table.instance.grave.GetComponent<Grave>().grave.Clear();
            for (int i = 0; i < Table.instance.seriler.childCount; i++) {
                Table.instance.seriler.GetChild(i).GetComponent<Seri>().per.Clear();
            }

            for (int j = 0; j < Table.instance.players.Length; j++) {
                Table.instance.players[j].hand.Clear();
            }

            TableNode.instance.initListeners();
            TableNode.instance.requestTable();
        } else {
            GameMenu.instance.playerProfiles[1].userProfileImage.texture = MenuPrefabs.instance.avatars[0];
            GameMenu.instance.playerProfiles[2].userProfileImage.texture = MenuPrefabs.instance.avatars[0];
            GameMenu.instance.playerProfiles[3].userProfileImage.texture = MenuPrefabs.instance.avatars[0];
            GameMenu.instance.playerProfiles[1].addToFavImage.gameObject.SetActive(false);
            GameMenu.instance.playerProfiles[1].isBot = true;
            GameMenu.instance.playerProfiles[2].addToFavImage.gameObject.SetActive(false);
            GameMenu.instance.playerProfiles[2].isBot = true;
            GameMenu.instance.playerProfiles[3].addToFavImage.gameObject.SetActive(false);
            GameMenu.instance.playerProfiles[3].isBot = true;

            shuffleCards();

            StartCoroutine(dealCards());
        }
    }

    void Update() {
        HideDeck();
    }

    public void shuffleCards() {
        // The dealer is the seat before the active player, wrapped to 0–3; adding 100 keeps the
        // sum positive, so activePlayer 0 gives 99 % 4 = 3.
        GameMenu.instance.setDealer((100 + (Table.instance.activePlayer - 1)) % 4);
        Table.instance.doubleToggle.interactable = true;

        deck.Clear();
        Table.instance.grave.GetComponent<Grave>().grave.Clear();
        for (int i = 0; i < Table.instance.seriler.childCount; i++) {

            Table.instance.seriler.GetChild(i).GetComponent<Seri>().per.Clear();
        }

        for (int i = 0; i < Table.instance.players.Length; i++) {
            GameMenu.instance.setDoublePositions(i, false);
            Table.instance.players[i].playerHasOpenedSerie = false;
            Table.instance.players[i].doubleState = false;
            Table.instance.players[i].hand.Clear();
        }

        for (int i = 0; i < Table.instance.deck.childCount; i++) {
            deck.Add(Table.instance.deck.GetChild(i).GetComponent<Card>());
        }
        // Each pass moves a random remaining card to tempDeck (Random.Range with ints excludes the
        // maximum), which gives a uniformly random order.
        while (deck.Count > 0) {
            int randomIndex = UnityEngine.Random.Range(0, deck.Count);
            tempDeck.Add(deck[randomIndex]);
            deck.RemoveAt(randomIndex);
        }

        // Cards go back in shuffled order with state, lock, AI value and any joker assignment
        // reset.
        while (tempDeck.Count > 0) {
            deck.Add(tempDeck[0]);
            tempDeck[0].state = Card.State.Deck;
            tempDeck[0].isLocked = false;
            tempDeck[0].AIVal = 0;
            tempDeck[0].resetJoker();
            tempDeck.RemoveAt(0);
        }

        OrganizeDeck();
    }

    /// <summary>
    /// Runs every frame: with 4 or more cards it hides every card except deck[0], deck[1] and the
    /// cut card. With 10 cards, indices 2–8 are hidden.
    /// </summary>
    public void HideDeck() {
        if (deck.Count < 4) {
            return;
        }

        for (int i = 2; i < deck.Count - 1; i++) {
            deck[i].gameObject.SetActive(false);
        }
        deck[1].gameObject.SetActive(true);
        deck[0].gameObject.SetActive(true);
        deck[deck.Count - 1].gameObject.SetActive(true);
    }

    void CheckCutCard() {
        // A joker on the cut goes to the active player's hand and is counted, and the check
        // repeats while the new last card is a joker; activePlayer must be a valid seat here.
        if (deck[deck.Count - 1].isJoker == true) {
            Table.instance.players[Table.instance.activePlayer].hand.Add(deck[deck.Count - 1]);
            deck[deck.Count - 1].state = Card.State.Hand;
            Table.instance.deck.GetComponent<Deck>().deck.Remove(deck[deck.Count - 1]);

            jokerCutCount++;

            deck[deck.Count - 1].transform.DOMove(new Vector3(-2, 0.05f, 6), Table.instance.CARD_SPEED);
            deck[deck.Count - 1].transform.DORotate(new Vector3(0, 165, 0), Table.instance.CARD_SPEED, RotateMode.Fast);

            if (deck[deck.Count - 1].isJoker == true) {
                CheckCutCard();
            }
        }

        Debug.Log("Joker Cut Count = " + jokerCutCount);
    }

    public void dealCardsEnumerator() {
        StartCoroutine(dealCards());
    }

    private IEnumerator dealCards() {
        CheckCutCard();
        yield return new WaitForSeconds(1);

        for (int j = 0; j < START_CARDS_COUNT; j++) {
            for (int i = 0; i < Table.instance.players.Length; i++) {
                if(Table.instance.players[i].burned == true)
                {
                    continue;
                }
                if (i == Table.instance.activePlayer) {
                    // With two cut jokers the active player skips rounds 8 and 9, and with one
                    // joker only round 9, so that player still ends with 10 cards. The counter is
                    // back to 0 after dealing.
                    if (jokerCutCount == 2 && j == 8) {
                        jokerCutCount--;
                        continue;
                    } else if (jokerCutCount == 1 && j == 9) {
                        jokerCutCount--;
                        continue;
                    }
                }
                
                PickCardFromDeck(i);
                yield return new WaitForSeconds(0.01f);
            }
        }

        // The waits let the deal and grave tweens finish; isCardsDealt is what allows draws in
        // Card.OnMouseDown.
        yield return new WaitForSeconds(Table.instance.CARD_SPEED);
        DecktoGrave();
        yield return new WaitForSeconds(Table.instance.CARD_SPEED * 2);
        Table.instance.isCardsDealt = true;

        GameMenu.instance.setHandScore();
        GameMenu.instance.setDeckCount();

        // In the tutorial, the first game starts with seat 2 and later games with seat 3.
        if (Tutorial.isActive) {
            Table.instance.activePlayer = -1;

            if (Tutorial.gameNo == 1) {
                Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("EVERY_PLAYER_PAY_BETS_TO_TABLE"), 4);
                Table.instance.activePlayer = 2;
            } else {
                Table.instance.activePlayer = 3;
            }

            Tutorial.playState = 0;
        }

        if (Common.hasSocketError && Common.onlineGame) {
            MessageDialog.instance().setTexts(Lang.getText("DISCONNECTED_FROM_SERVER"), Lang.getText("OK"), string.Empty).setOnOkEvent(SocketIOManager.instance.onCloseDialogOkClicked());
        }

        if (Common.isTablet()) {
            AdManager.showBanner();
        }
    }

    /// <summary>
    /// An empty deck ends the round instead of drawing. Online, the round's scores are added (the
    /// drawing player's double state sets the multiplier) and sent to the server.
    /// </summary>
    public void PickCardFromDeck(int player) {
        if (deck.Count > 0) {
            // The top of the pile is index 0.
            Table.instance.players[player].hand.Add(deck[0]);
            deck[0].state = Card.State.Hand;
            deck.RemoveAt(0);
            Table.instance.players[player].OrganizeCards();
        } else {
            if (Common.onlineGame) {
                Table.instance.activePlayer = -1;
                Table.instance.setPlayerScores(false, player);
                TableNode.instance.sendTable(false);
            } else {
                Table.instance.EndGame();
            }
        }
        GameMenu.instance.setDeckCount();
    }

    /// <summary>
    /// Takes the grave's top (last) card; the grave must not be empty, or the List indexer throws.
    /// </summary>
    public void PickCardFromGrave(int player) {
        List<Card> grave = Table.instance.grave.GetComponent<Grave>().grave;
        Table.instance.players[player].hand.Add(grave[grave.Count - 1]);
        grave[grave.Count - 1].state = Card.State.Hand;
        grave.RemoveAt(grave.Count - 1);
        Table.instance.players[player].OrganizeCards();
    }

    /// <summary>
    /// Turns the top deck card over onto the grave, stacked 0.02 higher per grave card, so the
    /// first card of a round lands 0.02 above the grave.
    /// </summary>
    private void DecktoGrave() {

        Table.instance.grave.GetComponent<Grave>().grave.Add(deck[0]);
        deck[0].state = Card.State.Grave;

        deck[0].transform.position = new Vector3(deck[0].transform.position.x, 5f, deck[0].transform.position.z);

        deck[0].transform.DOMove(Table.instance.grave.position + new Vector3(0, Table.instance.grave.GetComponent<Grave>().grave.Count * 0.02f, 0), Table.instance.CARD_SPEED);
        deck[0].transform.DORotate(new Vector3(0, 180, 0), Table.instance.CARD_SPEED * 0.5f, RotateMode.Fast);

        deck.RemoveAt(0);
    }

    /// <summary>
    /// Stacks the pile face down, with deck[0] highest at (Count - i) × 0.05. With 50 cards,
    /// deck[0] sits at 2.5 and deck[48] at 0.1, while the last card lies apart as the cut card.
    /// </summary>
    public void OrganizeDeck() {
        for (int i = 0; i < deck.Count - 1; i++) {
            deck[i].transform.DOMove(new Vector3(0f, (deck.Count - i) * 0.05f, 5f), Table.instance.CARD_SPEED);
            deck[i].transform.DORotate(new Vector3(0, 180, 180), Table.instance.CARD_SPEED, RotateMode.Fast);
        }
        deck[deck.Count - 1].transform.DOMove(new Vector3(-2, 0.05f, 6), Table.instance.CARD_SPEED);
        deck[deck.Count - 1].transform.DORotate(new Vector3(0, 165, 0), Table.instance.CARD_SPEED, RotateMode.Fast);
    }
}
