/*
 * Keeps the client's view of an online table in step with the server over socket messages.
 * initListeners routes tableResponse, returnToTableFromBurnedResponse and closeTableResponse to
 * the handlers here. onTableResponse queues each update, maps server seats to local seats relative
 * to userChairId, and collects the cards whose place changed. The organizeTableDifference
 * coroutine then moves those cards one by one before handling the table end, the round end or the
 * next turn. Only one update animates at a time, because the coroutine removes its own message and
 * feeds the next queued one back in. sendTable serialises the local table and emits it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TableNode : MonoBehaviour {

    public static TableNode instance;

    /// <summary>
    /// Starts at -1; sent as tableId in requestTable and as id in sendTable.
    /// </summary>
    public static int tableId = -1;

    [HideInInspector]
    public string[] playerTokens = new string[4];

    public static JSONObject tables;
    /// <summary>
    /// The local player's server seat; every server index is rotated by it so this player lands at
    /// local index 0.
    /// </summary>
    public static int userChairId;
	public static bool showChatMenu = true;
    /// <summary>
    /// Server seat whose turn it is, taken from the last update that ended neither the round nor
    /// the table.
    /// </summary>
    public static int turn;
    /// <summary>
    /// Copied from each tableResponse's aiPlayer field.
    /// </summary>
    public static int aiPlayer;

    private static List<string> m_playerTypes; // client and bot types for verifying
    /// <summary>
    /// Lazily filled with four "Bot" entries, one per local seat; onTableResponse overwrites each
    /// with that seat's controller username before checkNetworkAIControllers runs.
    /// </summary>
    public static List<string> playerTypes {
        get {
            if (m_playerTypes == null) {
                m_playerTypes = new List<string>();
                m_playerTypes.Add("Bot");
                m_playerTypes.Add("Bot");
                m_playerTypes.Add("Bot");
                m_playerTypes.Add("Bot");
            }
            return m_playerTypes;
        }
    }

	void Awake () {
		instance = this;
	}

    /// <summary>
    /// Handlers are named by string here, so these method names must match the handlers in this
    /// class.
    /// </summary>
    public void initListeners() {
        SocketIOManager.instance.addMessageListener("tableResponse", gameObject, "onTableResponse");
        SocketIOManager.instance.addMessageListener("returnToTableFromBurnedResponse", gameObject, "onReturnToTableFromBurnedResponse");

        SocketIOManager.instance.addMessageListener("closeTableResponse", gameObject, "onCloseTableResponse");
    }

    /// <summary>
    /// Pending tableResponse messages; the head is the one being animated, and later ones wait
    /// until organizeTableDifference removes it.
    /// </summary>
    List<JSONObject> tableResponseQueue = new List<JSONObject>();

    public void requestTable() {
        JSONObject temp = new JSONObject(JSONObject.Type.OBJECT);
        temp.AddField("tableId", tableId);
        temp.AddField("token", Common.userToken);
        SocketIOManager.instance.emit("requestTable", temp);
    }

    public void onCloseTableResponse(JSONObject _msg) {
        Debug.Log("table closed");
        // The OK action of the dialog returns to the menu scene.
        MessageDialog.instance().setTexts(Lang.getText("TABLE_CLOSED"), Lang.getText("OK"), string.Empty).setOnOkEvent(onClosedTableConfirmed());
    }

    /// <summary>
    /// Passed to setOnOkEvent as an enumerator; it loads MenuScene and then yields once.
    /// </summary>
    public IEnumerator onClosedTableConfirmed() {
        SceneTransitions.LoadScene("MenuScene");
        yield return null;

    }

    /// <summary>
    /// The message's str carries a status word when a return is refused; any other value counts as
    /// an accepted return, which restores burned flags and score history for every seat.
    /// </summary>
    public void onReturnToTableFromBurnedResponse(JSONObject _msg) {
        if (_msg.str == "closed") {
            Debug.Log("table closed");
            MessageDialog.instance().setTexts(Lang.getText("TABLE_CLOSED"), Lang.getText("OK"), string.Empty).setOnOkEvent(onClosedTableConfirmed());
            return;
        }
        else if (_msg.str == "youAreLate") {
            Debug.Log("youAreLate");
            MessageDialog.instance().setTexts(Lang.getText("YOU_ARE_TOO_LATE_RETRUN_THE_GAME"), Lang.getText("OK"), string.Empty);
            return;
        }
        else if (_msg.str == "notEnoughChips") {
            Debug.Log("notEnoughChips");
            MessageDialog.instance().setTexts(Lang.getText("YOU_HAVE_NOT_ENOUGH_CHIPS_TO_RETRUN_THE_GAME"), Lang.getText("OK"), string.Empty);
            return;
        }

        int index = 0;
        Debug.Log("players: "+_msg.GetField("players"));
        foreach (JSONObject playerj in _msg.GetField("players").list) {
            // Rotates a server seat to a local seat; the +100 keeps the left operand positive,
            // because C# % keeps the sign. With userChairId 2, seat 2 maps to 0, seat 3 to 1, and
            // seat 1 to 99 % 4 = 3.
            int rightPlayerIndex = (100 + (index - TableNode.userChairId)) % 4;

            Table.instance.players[rightPlayerIndex].burned = playerj.GetField("burned").b;

            Table.instance.players[rightPlayerIndex].scores.Clear();
            Table.instance.players[rightPlayerIndex].multipliers.Clear();
            int scoreIndex = 0;
            foreach (JSONObject scoreJson in playerj.GetField("scores").list) {
                // Scores and multipliers are parallel lists in the message, so a score's position
                // selects its multiplier.
                Table.instance.players[rightPlayerIndex].addAndsetScore(Mathf.RoundToInt(scoreJson.n), Mathf.RoundToInt(playerj.GetField("multipliers").list[scoreIndex].n));
                scoreIndex++;
            }
            index++;
        }

        //---for scoreboard
        GameMenu.instance.scoreboard.removeAllItems();
        // Adds one scoreboard row per round recorded for the local player, then each profile shows
        // its player's current score.
        for (int i = 0; i < Table.instance.players[0].scores.Count; i++) {
            GameMenu.instance.scoreboard.addItem();
        }
        for (int i = 0; i < Table.instance.players.Length; i++) {
            GameMenu.instance.playerProfiles[i].setScore(Table.instance.players[i].getCurrentScore());
        }
        //------
        
        if (Results.instance.burnedRoot.activeSelf) {
            // Runs only while the burned results panel is still open: the panel closes and the
            // game ends locally.
            Results.instance.hide();
            Table.instance.EndGame();
        }
    }

    /// <summary>
    /// True only while organizeTableDifference re-enters onTableResponse with the queue head, so
    /// that message is not queued a second time.
    /// </summary>
    bool senderIsCoroutine = false;

    /// <summary>
    /// False until the first update is handled, and again after a round ends, so the next update
    /// resets the deck and the picked-card flags.
    /// </summary>
    bool firstDataRecieved = false;
    /// <summary>
    /// Set after the first update and never reset here, so pictures and avatars load once for this
    /// component.
    /// </summary>
    bool profilePicturesLoaded = false;

    public void onTableResponse(JSONObject _msg) {
        // Once the local player is burned, table updates are ignored and the queue is dropped with
        // them; onReturnToTableFromBurnedResponse restores the state instead.
        if (Table.instance.players[0].burned) {
            senderIsCoroutine = false;
            tableResponseQueue.Clear();
            return;
        }
        // A new message is queued; if another is already waiting or animating, this one waits for
        // the coroutine to hand it back.
        if (!senderIsCoroutine) {
            tableResponseQueue.Add(_msg);
            if (tableResponseQueue.Count > 1) {
                return;
            }
        }
        senderIsCoroutine = false;

        // Collects every card whose place differs from the local state, in this order: each seat's
        // hand cards, then that seat's series cards, then the grave cards last.
        // organizeTableDifference depends on this order.
        List<Card> cards = new List<Card>();
        if (!firstDataRecieved) {
            if (GameMenu.instance.scoreboard.gameObject.activeSelf) {
                GameMenu.instance.showScoreBoard(false);
            }
            
            GameMenu.instance.tableEntryFee = Mathf.RoundToInt(_msg.GetField("entryFee").n);


            // Returns every card child to the deck: unlocked, AIVal 0, joker reset, and stacked by
            // y so the first child sits highest. With 10 children, child 0 gets y 0.5 and child 9
            // gets y 0.05.
            for (int i = 0; i < Table.instance.deck.childCount; i++) {
                Table.instance.deck.GetChild(i).GetComponent<Card>().state = Card.State.Deck;
                Table.instance.deck.GetChild(i).GetComponent<Card>().isLocked = false;
                Table.instance.deck.GetChild(i).GetComponent<Card>().AIVal = 0;
                Table.instance.deck.GetChild(i).GetComponent<Card>().resetJoker();
                Table.instance.deck.GetComponent<Deck>().deck.Add(Table.instance.deck.GetChild(i).GetComponent<Card>());
                Table.instance.deck.GetChild(i).GetComponent<Card>().transform.position = new Vector3(0, (Table.instance.deck.childCount - i) * 0.05f, 5);
				Table.instance.deck.GetChild(i).GetComponent<Card>().transform.localEulerAngles = new Vector3(0, 180, 180);
            }

            // The loop starts at 1, so the local seat's HasPickedCard keeps its value.
            for (int i = 1; i < Table.instance.players.Length; i++) {
                Table.instance.players[i].HasPickedCard = false;
            }
        }

        // Common.chips is still the value from before this message here; the seat loop below
        // updates it afterwards.
        GameMenu.instance.setBetChips(Mathf.RoundToInt(_msg.GetField("totalFee").n));
        GameMenu.instance.setPlayerChips(Common.chips);

        Table.instance.IsFirst2SeriesDealt = _msg.GetField("isFirst2SeriesDealt").b;
        aiPlayer = Mathf.RoundToInt(_msg.GetField("aiPlayer").n);
        Deck deck = Table.instance.deck.GetComponent<Deck>();
        // The deck list is rebuilt from the message in its order, then OrganizeDeck lays it out
        // and the count label refreshes.
        deck.deck = new List<Card>();
        foreach (JSONObject deckCard in _msg.GetField("deck").list) {
            Card card = getCardFromJson(deckCard);
            card.state = Card.State.Deck;
            deck.deck.Add(card);
        }
        Table.instance.deck.GetComponent<Deck>().OrganizeDeck();
        GameMenu.instance.setDeckCount();

        // The dealer is the seat before the starter, rotated to local. With starter 0 and
        // userChairId 2, the result is (100 + 0 - 2 - 1) % 4 = 1.
        GameMenu.instance.setDealer((100 + (Mathf.RoundToInt(_msg.GetField("starterPlayer").n) - userChairId - 1)) % 4);

        int seatIndex = 0;
        foreach (JSONObject player in _msg.GetField("players").list) {
            // The controller username also serves as the controller type stored in playerTypes.
            string clientType = player.GetField("controller").GetField("username").str;
            int rightPlayerIndex = (100 + (seatIndex - userChairId)) % 4;
            playerTokens[rightPlayerIndex] = player.GetField("controller").GetField("token").str;
            GameMenu.instance.setPlayerName(rightPlayerIndex, player.GetField("username").str);
            Table.instance.players[rightPlayerIndex].chairId = seatIndex;

            // Bots and players with an empty fbid get a built-in avatar chosen by index; the
            // others load a picture asynchronously.
            if (!profilePicturesLoaded) {
                if (player.GetField("username").str == "Bot") {
                    Table.instance.players[rightPlayerIndex].profilePicture = MenuPrefabs.instance.avatars[Mathf.RoundToInt(player.GetField("avatar").n)]; ;
                    GameMenu.instance.playerProfiles[rightPlayerIndex].userProfileImage.texture = MenuPrefabs.instance.avatars[Mathf.RoundToInt(player.GetField("avatar").n)];
                    GameMenu.instance.playerProfiles[rightPlayerIndex].avatarId = Mathf.RoundToInt(player.GetField("avatar").n);
                }
                else if (player.GetField("controller").GetField("fbid").str == string.Empty) {
                    Table.instance.players[rightPlayerIndex].profilePicture = MenuPrefabs.instance.avatars[Mathf.RoundToInt(player.GetField("avatar").n)];
                    GameMenu.instance.playerProfiles[rightPlayerIndex].userProfileImage.texture = MenuPrefabs.instance.avatars[Mathf.RoundToInt(player.GetField("avatar").n)];
                    GameMenu.instance.playerProfiles[rightPlayerIndex].avatarId = Mathf.RoundToInt(player.GetField("avatar").n);
                }
                else {
                    StartCoroutine(getProfilePic(player.GetField("controller").GetField("fbid").str, rightPlayerIndex));
                }
            }

            playerTypes[rightPlayerIndex] = clientType;
            Table.instance.players[rightPlayerIndex].checkNetworkAIControllers();

            Table.instance.players[rightPlayerIndex].playerHasOpenedSerie = player.GetField("playerHasOpenedSerie").b;
            
            // Seat 0 is the local player: their chip count comes from the server, and once they
            // have opened a serie the double toggle is locked.
            if (rightPlayerIndex == 0) {
                Common.chips = Mathf.RoundToInt(player.GetField("controller").GetField("chips").n);

                if (Table.instance.players[rightPlayerIndex].playerHasOpenedSerie) {
                    Table.instance.doubleToggle.interactable = false;
                }
            }

            if (Table.instance.players[rightPlayerIndex].hand == null) {
                Table.instance.players[rightPlayerIndex].hand = new List<Card>();
            }
            // The local hand is taken from the server only while it is empty, so local arrangement
            // is kept; other seats' hands are always compared. Cards already in a hand are not
            // collected.
            if (rightPlayerIndex != 0 || Table.instance.players[rightPlayerIndex].hand.Count == 0) {
                foreach (JSONObject hand_card in player.GetField("hand").list) {
                    Card card = getCardFromJson(hand_card);
                    if (!Table.instance.players[rightPlayerIndex].hand.Contains(card)) {
                        // prevJokerState keeps the state the card had before this update;
                        // organizeTableDifference reads it to tell where a grave card came from.
                        card.prevJokerState = card.state;
                        card.state = Card.State.Hand;
                        card.playerIdForOnlineGame = rightPlayerIndex;
                        cards.Add(card);
                    }
                }
            }
            // A true doubleState marks the seat as doubled on screen and, for the local player,
            // locks the toggle on.
            if (player.HasField("doubleState")) { // eleme durumunda bu field null oluþuyor
                Table.instance.players[rightPlayerIndex].doubleState = player.GetField("doubleState").b;
                if (player.GetField("doubleState").b) {
                    GameMenu.instance.setDoublePositions(rightPlayerIndex, true);

                    if (rightPlayerIndex == 0) {
                        Table.instance.doubleToggle.isOn = true;
                        Table.instance.doubleToggle.interactable = false;
                    }
                }
            }
            
            Table.instance.players[rightPlayerIndex].burned = player.GetField("burned").b;
            Table.instance.players[rightPlayerIndex].burnCount = Mathf.RoundToInt(player.GetField("burnCount").n);

            // burnedGameIds is replaced wholesale with the message's list.
            Table.instance.players[rightPlayerIndex].burnedGameIds.Clear();
            for (int i = 0; i < player.GetField("burnedGameIds").list.Count; i++) {
                Table.instance.players[rightPlayerIndex].burnedGameIds.Add(Mathf.RoundToInt(player.GetField("burnedGameIds").list[i].n));
            }

            GameMenu.instance.setPlayerFlameValue(rightPlayerIndex, Mathf.RoundToInt(player.GetField("burnCount").n));

            Table.instance.players[rightPlayerIndex].scores.Clear();
            Table.instance.players[rightPlayerIndex].multipliers.Clear();
            int scoreIndex = 0;
            foreach (JSONObject scoreJson in player.GetField("scores").list) {
                Table.instance.players[rightPlayerIndex].addAndsetScore(Mathf.RoundToInt(scoreJson.n), Mathf.RoundToInt(player.GetField("multipliers").list[scoreIndex].n));
                scoreIndex++;
            }

            foreach (JSONObject serie in player.GetField("series").list) {
                int serieId = Mathf.RoundToInt(serie.GetField("id").n);
                // Serie objects are found by the name "Seri" + local seat + id, the same scheme
                // sendTable uses with ids 1 to 5.
                Seri seriObj = findSeriAtDeck("Seri" + rightPlayerIndex + serieId);
                if (seriObj.per == null) seriObj.per = new List<Card>();
                seriObj.isIncreasing = serie.GetField("isIncreasing").b;

                // Any type other than SERI or CIFT is stored as NAN.
                if (serie.GetField("type").str == "SERI") {
                    seriObj.type = perType.SERI;
                }
                else if (serie.GetField("type").str == "CIFT") {
                    seriObj.type = perType.CIFT;
                }
                else {
                    seriObj.type = perType.NAN;
                }

                for (int i = 0; i < serie.GetField("cards").list.Count; i++) {
                    Card card = getCardFromJson(serie.GetField("cards").list[i]);
                    if (!seriObj.per.Contains(card)) {
                        card.prevJokerState = card.state;
                        card.state = Card.State.Serie;
                        card.playerIdForOnlineGame = rightPlayerIndex;
                        // Each serie card remembers the serie's sibling index and its position in
                        // that serie, which the coroutine uses to insert it.
                        card.stateIdForOnlineGame = seriObj.transform.GetSiblingIndex();
                        card.perPositionForOnlineGame = i;
                        cards.Add(card);
                    }
                }
            }

            seatIndex++;
        }

        // Set after the loop so that pictures started above are not requested again.
        profilePicturesLoaded = true;

        //---for scoreboard
        GameMenu.instance.scoreboard.removeAllItems();
        for (int i = 0; i < Table.instance.players[0].scores.Count; i++) {
            GameMenu.instance.scoreboard.addItem();
        }
        for (int i = 0; i < Table.instance.players.Length; i++) {
            GameMenu.instance.playerProfiles[i].setScore(Table.instance.players[i].getCurrentScore());
        }
        //------

        Grave grave = Table.instance.grave.GetComponent<Grave>();
        // Grave cards not already in the grave list are collected last; the dealing branch treats
        // the final collected card as the grave card.
        if (grave.grave == null) grave.grave = new List<Card>();
        foreach (JSONObject deckCard in _msg.GetField("grave").list) {
            Card card = getCardFromJson(deckCard);
            if (!grave.grave.Contains(card)) {
                card.prevJokerState = card.state;
                card.state = Card.State.Grave;
                cards.Add(card);
            }
        }


        if (!firstDataRecieved) {
            firstDataRecieved = true;
        }

        // The message travels with the coroutine so it can be removed from the queue when the
        // coroutine is done.
        StartCoroutine(organizeTableDifference(cards, _msg));
    }

    /// <summary>
    /// Downloads a 256×256 square Facebook Graph picture for the given fbid and sets it on the
    /// player and the profile once the request finishes.
    /// </summary>
    IEnumerator getProfilePic(string _fbid, int _playerId) {
        WWW url = new WWW("https://graph.facebook.com/" + _fbid + "/picture?type=square&height=256&width=256");
        Texture2D profileTexture = new Texture2D(256, 256, TextureFormat.DXT5, false);

        // Waits for the request to complete; LoadImageIntoTexture then replaces the placeholder
        // texture's contents.
        yield return url;
        url.LoadImageIntoTexture(profileTexture);
        url.Dispose();

        Table.instance.players[_playerId].profilePicture = profileTexture;
        GameMenu.instance.playerProfiles[_playerId].userProfileImage.texture = profileTexture;
    }

    /// <summary>
    /// Applies the collected cards with animation delays. Afterwards it handles the table end, the
    /// round end or the next turn, then removes its message and processes the next queued one.
    /// </summary>
    IEnumerator organizeTableDifference(List<Card> _cards, JSONObject _msgToRemoveFromQueue) {
        Table.instance.isCardsDealt = true;

        // When firstDealCard is false, the cards are treated as a fresh deal: double markers are
        // reset and hands are filled round-robin.
        if (!_msgToRemoveFromQueue.GetField("firstDealCard").b) {
            Table.instance.doubleToggle.interactable = true;
            GameMenu.instance.setDoublePositions(0, false);
            GameMenu.instance.setDoublePositions(1, false);
            GameMenu.instance.setDoublePositions(2, false);
            GameMenu.instance.setDoublePositions(3, false);
            // Integer division: 41 collected cards gives 40 / 10 = 4 seats, taking ten hand cards
            // per seat followed by one grave card.
            int _activePlayersCount = Mathf.RoundToInt((_cards.Count - 1) / 10);
            for (int i = 0; i < 10; i++) {
                for (int j = 0; j < _activePlayersCount; j++) {
                    // Index j*10+i picks card i from seat j's block, so every seat gets card 0
                    // before any gets card 1. With i 1 and j 2, the index is 21.
                    if (_cards[j * 10 + i].state == Card.State.Hand) {
                        Table.instance.players[_cards[j * 10 + i].playerIdForOnlineGame].hand.Add(_cards[j * 10 + i]);
                        Table.instance.players[_cards[j * 10 + i].playerIdForOnlineGame].OrganizeCards();

                        yield return new WaitForSeconds(Table.instance.CARD_SPEED * 0.05f);
                    }
                }
            }

            // The last collected card goes onto the grave when it is a grave card.
            if (_cards[_cards.Count - 1].state == Card.State.Grave) {
                Grave _grave = Table.instance.grave.GetComponent<Grave>();
                _grave.grave.Add(_cards[_cards.Count - 1]);
                _grave.Organize();

                yield return new WaitForSeconds(Table.instance.CARD_SPEED);
            }
        }
        else {
            // Otherwise every card moves to its new place in collection order, after first being
            // removed from wherever it was.
            for (int i = 0; i < _cards.Count; i++) {
                bool _waitYield = true;
                
                if (_cards[i].state == Card.State.Grave) { // en altaki kart grave alacak kod
                    if (_cards[i].prevJokerState == Card.State.Serie) { // joker serisinden dusunce dönüyor ona basit hack
                        _waitYield = false;
                    } else {
                        Grave _grave = Table.instance.grave.GetComponent<Grave>();
                        cleanPreviousStateOfCard(_cards[i]);
                        _grave.grave.Add(_cards[i]);
                        _grave.Organize();
                    }
                }
                else if (_cards[i].state == Card.State.Hand) { // kartlarý daðýtma kodu
                    // Hand cards of AI-controlled seats are not moved here.
                    if (Table.instance.players[_cards[i].playerIdForOnlineGame].controllerType != ControllerType.AI) {
                        cleanPreviousStateOfCard(_cards[i]);
                        Table.instance.players[_cards[i].playerIdForOnlineGame].hand.Add(_cards[i]);
                        Table.instance.players[_cards[i].playerIdForOnlineGame].OrganizeCards();
                    }
                }
                else if (_cards[i].state == Card.State.Serie) {
                    
                    // A card is skipped when its serie slot already holds a joker at this
                    // position.
                    if (Table.instance.seriler.GetChild(_cards[i].stateIdForOnlineGame).GetComponent<Seri>().per.Count > _cards[i].perPositionForOnlineGame && Table.instance.seriler.GetChild(_cards[i].stateIdForOnlineGame).GetComponent<Seri>().per[_cards[i].perPositionForOnlineGame].isJoker) {
                        continue;
                    }

                    // A joker arriving in a serie may be leaving another serie. The card the joker
                    // stood for, if found in the active player's hand and also in this update,
                    // takes the joker's old slot. The joker goes to that hand before it is placed
                    // below.
                    if (_cards[i].isJoker) {
                        int _prevJokerSerieId = -1;
                        int _prevJokerSeriePos = 0;
                        for (int j = 0; j < Table.instance.seriler.childCount; j++) {
                            for (int k = 0; k < Table.instance.seriler.GetChild(j).GetComponent<Seri>().per.Count; k++) {
                                if (Table.instance.seriler.GetChild(j).GetComponent<Seri>().per[k] == _cards[i]) {
                                    _prevJokerSeriePos = k;
                                    _prevJokerSerieId = j;
                                    break;
                                }

                            }
                            if (_prevJokerSerieId > -1) {
                                break;
                            }
                        }

                        if (_prevJokerSerieId > -1) {
                            for (int j = 0; j < Table.instance.players[Table.instance.activePlayer].hand.Count; j++) {
                                if (Table.instance.players[Table.instance.activePlayer].hand[j].suit == _cards[i].prevJokerSuit && Table.instance.players[Table.instance.activePlayer].hand[j].no == _cards[i].prevJokerNo) {
                                    Card _cardReplacedWithJoker = Table.instance.players[Table.instance.activePlayer].hand[j];
                                    bool _canReplace = false; 
                                    for (int z = 0; z < _cards.Count; z++) {
                                        if (_cardReplacedWithJoker == _cards[z]) {
                                            _canReplace = true;
                                        }
                                    }
                                    if (_canReplace) {
                                        cleanPreviousStateOfCard(_cardReplacedWithJoker);
                                        cleanPreviousStateOfCard(_cards[i]);

                                        Table.instance.seriler.GetChild(_prevJokerSerieId).GetComponent<Seri>().per.Insert(_prevJokerSeriePos, _cardReplacedWithJoker);

                                        Table.instance.players[Table.instance.activePlayer].hand.Add(_cards[i]);

                                        Table.instance.seriler.GetChild(_prevJokerSerieId).GetComponent<Seri>().Organize(_cards[i].playerIdForOnlineGame);

                                        Table.instance.players[Table.instance.activePlayer].OrganizeCards();
                                        yield return new WaitForSeconds(Table.instance.CARD_SPEED);
                                        break;
                                    }

                                }
                            }
                        }

                    }

                    // Takes the card out of every container so that it ends up only in this serie.
                    cleanPreviousStateOfCard(_cards[i]);

                    perType _tempPerType = Table.instance.seriler.GetChild(_cards[i].stateIdForOnlineGame).GetComponent<Seri>().type; // insert'de organize type deðiþtiriyor meh
                    Table.instance.seriler.GetChild(_cards[i].stateIdForOnlineGame).GetComponent<Seri>().per.Insert(_cards[i].perPositionForOnlineGame, _cards[i]);
                    Table.instance.seriler.GetChild(_cards[i].stateIdForOnlineGame).GetComponent<Seri>().Organize(Table.instance.seriler.GetChild(_cards[i].stateIdForOnlineGame).GetComponent<Seri>().seriPlayer);
                    Table.instance.seriler.GetChild(_cards[i].stateIdForOnlineGame).GetComponent<Seri>().type = _tempPerType;

                    // A card is locked once it is placed in a serie.
                    _cards[i].isLocked = true;
                }

                if (_waitYield) {
                    // Small updates move at CARD_SPEED per card; above 11 cards, each step takes
                    // CARD_SPEED × 0.05.
                    yield return new WaitForSeconds(Table.instance.CARD_SPEED * (_cards.Count <= 11 ? 1 : 0.05f));
                } else {
                    yield return null;
                }
            }

            // After all the moves, the table checks its series for collecting.
            Table.instance.checkAllPerForCollect();

            yield return new WaitForSeconds(Table.instance.CARD_SPEED);
        }

        GameMenu.instance.setDeckCount();

        // A tableWinner above -1 ends the table. Chips come from the raw server seat userChairId,
        // and the result is lost if the local player is burned and won otherwise.
        if (Mathf.RoundToInt(_msgToRemoveFromQueue.GetField("tableWinner").n) > -1) {
            GameMenu.instance.restorePlayerTimers();

            Common.chips = Mathf.RoundToInt(_msgToRemoveFromQueue.GetField("players")[userChairId].GetField("controller").GetField("chips").n);

            if (Table.instance.players[0].burned) {
                Results.instance.show(resultType.YOU_LOST);
            } else {
                Results.instance.show(resultType.YOU_WON);
            }
        }
        else if (Mathf.RoundToInt(_msgToRemoveFromQueue.GetField("winner").n) > -1) {
            // A winner above -1 ends a round. firstDataRecieved resets so the next update rebuilds
            // the deck, and a burned local player gets the burned result with a countdown two less
            // than the server's wait.
            GameMenu.instance.restorePlayerTimers();

            firstDataRecieved = false;

            if (Table.instance.players[0].burned) {
                Results.instance.timeLeftForReturnGame = _msgToRemoveFromQueue.GetField("waitForNextGameToStart").n - 2;
                Results.instance.show(resultType.BURNED);
            } else {
                Table.instance.EndGame(); // endgame and wintable
                Debug.Log("endGame: " + _msgToRemoveFromQueue.ToString());
            }
        }
        else {
            // Otherwise play continues: the server's turn seat is rotated to a local activePlayer.
            // With turn 0 and userChairId 3, the result is 97 % 4 = 1.
            turn = Mathf.RoundToInt(_msgToRemoveFromQueue.GetField("turn").n);
            Table.instance.activePlayer = (100 + turn - userChairId) % 4;

            GameMenu.instance.setActivePlayerAnim(Table.instance.activePlayer);

            Table.instance.players[Table.instance.activePlayer].HasPickedCard = _msgToRemoveFromQueue.GetField("hasPickedCard").b;
            // Before the active player has picked a card, all hands are laid out again and that
            // player's timer restarts with the server's turnTime.
            if (!Table.instance.players[Table.instance.activePlayer].HasPickedCard) {

                for (int i = 0; i < Table.instance.players.Length; i++) {
                    Table.instance.players[i].OrganizeCards();
                }
                GameMenu.instance.restorePlayerTimers();
                GameMenu.instance.startPlayerTimer(Table.instance.activePlayer, _msgToRemoveFromQueue.GetField("turnTime").f);
            }

            GameMenu.instance.setHandScore();
        }

        // Removing its own message and feeding the new head back with senderIsCoroutine set keeps
        // one update animating at a time.
        tableResponseQueue.Remove(_msgToRemoveFromQueue);
        if (tableResponseQueue.Count > 0) {
            senderIsCoroutine = true;
            onTableResponse(tableResponseQueue[0]);
        }

        yield return null;
    }

    /// <summary>
    /// List.Remove does nothing when the item is absent, so this strips the card from the grave,
    /// the deck, every hand and every serie, wherever it was.
    /// </summary>
    void cleanPreviousStateOfCard(Card _card) {
        Table.instance.grave.GetComponent<Grave>().grave.Remove(_card);
        Table.instance.deck.GetComponent<Deck>().deck.Remove(_card);
        for (int i = 0; i < Table.instance.players.Length; i++) {
            Table.instance.players[i].hand.Remove(_card);
        }
        for (int i = 0; i < Table.instance.seriler.childCount; i++) {
            Table.instance.seriler.GetChild(i).GetComponent<Seri>().per.Remove(_card);
        }
    }

    #region helper functions

    /// <summary>
    /// Jokers are looked up by "Joker" + type, and their current no and suit are saved in the
    /// prevJoker fields before they take the values they stand for. Other cards are named suit + no
    /// + type.
    /// </summary>
    public Card getCardFromJson(JSONObject _json) {
        Card card;
        if (_json.GetField("isJoker").b) {
            card = findCardAtDeck("Joker" + _json.GetField("type").str);
            card.prevJokerNo = card.no;
            card.prevJokerSuit = card.suit;

            card.suit = _json.GetField("suit").str;
            // int.Parse throws if no is not a whole-number string.
            card.no = int.Parse(_json.GetField("no").str);
        } else {
            card = findCardAtDeck(_json.GetField("suit").str + _json.GetField("no").str + _json.GetField("type").str);
        }
        return card;
    }

    /// <summary>
    /// Searches the deck's children by GameObject name and returns null when none matches.
    /// </summary>
    public Card findCardAtDeck(string _cardtext) {
        Card card = null;
        for (int i = 0; i < Table.instance.deck.childCount; i++) {
            if (Table.instance.deck.GetChild(i).name == _cardtext) {
                return Table.instance.deck.GetChild(i).GetComponent<Card>();
            }
        }
        return card;
    }

    /// <summary>
    /// Runs the same name search over the serie objects and returns null if none matches.
    /// </summary>
    public Seri findSeriAtDeck(string _seritext) {
        Seri seri = null;
        for (int i = 0; i < Table.instance.seriler.childCount; i++) {
            if (Table.instance.seriler.GetChild(i).name == _seritext) {
                return Table.instance.seriler.GetChild(i).GetComponent<Seri>();
            }
        }
        return seri;
    }


    #endregion


    /// <summary>
    /// Serialises the deck, the grave and each local seat in index order, then emits sendTable;
    /// endTurn is passed through as given.
    /// </summary>
    public void sendTable(bool _endTurn) {
        JSONObject sendJson = new JSONObject(JSONObject.Type.OBJECT);
        sendJson.AddField("id", tableId);
        sendJson.AddField("token", Common.userToken);

        sendJson.AddField("endTurn", _endTurn);

        sendJson.AddField("isFirst2SeriesDealt", Table.instance.IsFirst2SeriesDealt);

        JSONObject deckJs = new JSONObject(JSONObject.Type.OBJECT);
        Deck _deck = Table.instance.deck.GetComponent<Deck>();
        for (int i = 0; i < _deck.deck.Count; i++) {
            deckJs.Add(_deck.deck[i].json());
        }
        sendJson.AddField("deck", deckJs);

        JSONObject graveJs = new JSONObject(JSONObject.Type.OBJECT);
        Grave _grave = Table.instance.grave.GetComponent<Grave>();
        for (int i = 0; i < _grave.grave.Count; i++) {
            graveJs.Add(_grave.grave[i].json());
        }
        sendJson.AddField("grave", graveJs);

        JSONObject playerJs = new JSONObject(JSONObject.Type.OBJECT);
        for (int i = 0; i < Table.instance.players.Length; i++) {
            JSONObject thisPlayer = new JSONObject(JSONObject.Type.OBJECT);
            Player _player = Table.instance.players[i];

            thisPlayer.AddField("chairId", _player.chairId);

            // doubleState is sent only for players who have opened a serie.
            if (_player.playerHasOpenedSerie) {
                thisPlayer.AddField("doubleState", _player.doubleState);
            }
            thisPlayer.AddField("playerHasOpenedSerie", _player.playerHasOpenedSerie);

            JSONObject scoreListJs = new JSONObject(JSONObject.Type.OBJECT);
            for (int j = 0; j < _player.scores.Count; j++) {
                scoreListJs.Add(_player.scores[j]);
            }
            thisPlayer.AddField("scores", scoreListJs);

            JSONObject multListJs = new JSONObject(JSONObject.Type.OBJECT);
            for (int j = 0; j < _player.multipliers.Count; j++) {
                multListJs.Add(_player.multipliers[j]);
            }
            thisPlayer.AddField("multipliers", multListJs);

            JSONObject handListJs = new JSONObject(JSONObject.Type.OBJECT);
            for (int j = 0; j < _player.hand.Count; j++) {
                handListJs.Add(_player.hand[j].json());
            }
            thisPlayer.AddField("hand", handListJs);

            JSONObject seriJs = new JSONObject(JSONObject.Type.OBJECT);
            // Looks for serie ids 1 to 5 of this seat; only active series holding cards are sent.
            for (int j = 1; j < 6; j++) {

                Seri _seri = findSeriAtDeck("Seri" + i + "" + j);

                if (_seri != null && _seri.gameObject.activeSelf) {

                    if (_seri.per.Count > 0) {
                        seriJs.Add(_seri.json());
                    }

                }
            }
            thisPlayer.AddField("series", seriJs);


            playerJs.Add(thisPlayer);
        }
        sendJson.AddField("players", playerJs);
        // checkAllPerForCollect runs after the state has been serialised and before the emit.
        Table.instance.checkAllPerForCollect();
        SocketIOManager.instance.emit("sendTable", sendJson);
    }
}
