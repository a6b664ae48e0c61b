/*
 * Plays a computer player's turn. It chooses between the top grave card and the deck, and groups
 * hand cards into candidate runs and CIFT sets. Runs share a suit with consecutive no values, and
 * 13 followed by 1 is allowed; CIFT sets share a no across different suits. It then lays chosen
 * groups into this player's table slots, adds cards and jokers to groups already on the table, and
 * discards. Update starts PlayTurn, and each coroutine starts the next in turn: AIOpenSerie,
 * AIPutCard, AIPutCardJoker and EndTurn, pausing CARD_SPEED seconds between moves. The candidate
 * lists are rebuilt before each evaluation, and each card's AIVal records its best candidate, so
 * sorting the hand puts the card to throw first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AIController : Controller
{
    /// <summary>
    /// Every candidate group built from the hand, from two-card pairs up to five cards, each with a
    /// serieValue; AIArrangeCards sorts it by value and AddSerieToActualList consumes it from the
    /// front.
    /// </summary>
    List<SerieClass> seriePossibilityList;
    /// <summary>
    /// Groups chosen to lay down this turn; AIOpenSerie sums their card values for the 100-point
    /// test and copies their cards into this player's table slots.
    /// </summary>
    List<SerieClass> actualSerieList;
    /// <summary>
    /// Jokers in the hand still waiting for a candidate during AIArrangeCards; each successful
    /// AIAddJokerToSerie takes the first one off the list.
    /// </summary>
    List<Card> jokerList;
    /// <summary>
    /// Written by AIThrowCard and read by EndTurn, which tells setPlayerScores whether the card
    /// that ended the round was a joker.
    /// </summary>
    Card _lastThrownCard;
    /// <summary>
    /// When set, AIOpenSerie only arranges the hand and discards without laying anything, and
    /// EndTurn removes this component afterwards.
    /// </summary>
    public bool playInsteadOfPlayer;


    // Use this for initialization
    public override void init()
    {
        base.init();
        // Starts with empty candidate lists and zeroed AIVal values, so the first turn evaluates
        // the hand from a clean state.
        AIResetCardValues();
    }

    // Update is called once per frame
    void Update()
    {
        // Runs one turn at a time: turnInProgress stays set until the turn ends or control is
        // handed back.
        if (Table.instance.isCardsDealt && !turnInProgress && Table.instance.activePlayer == player.no)
        {
            // Set before any coroutine starts, so later frames do not start a second turn while
            // this one runs across several waits.
            turnInProgress = true;
            // A card already picked means the draw step of this turn is done; the flag is cleared
            // so the next turn draws again, and play goes straight to laying cards.
            if (player.HasPickedCard == false)
            {
                StartCoroutine(PlayTurn());
            }
            else
            {
                player.HasPickedCard = false;
                StartCoroutine(AIOpenSerie());
            }
        }
    }

    /// <summary>
    /// Draw step of a turn: waits, decides between grave and deck, checks for double mode, then
    /// either hands the table back (online) or continues to AIOpenSerie.
    /// </summary>
    IEnumerator PlayTurn()
    {
        yield return new WaitForSeconds(Table.instance.CARD_SPEED);

        // Clears values left from the last evaluation so AICheckGrave builds candidates from fresh
        // lists and zeroed AIVal values.
        AIResetCardValues();

        // AICheckGrave may add the grave card to the hand while scoring it, but takes it out
        // again, so the hand here is as it was before the check.
        if (AICheckGrave())
        {
            AIPickCardFromGrave();
        }
        else
        {
            AIPickCardFromDeck();
        }

        // Decided after the draw, so a card just picked can complete a pair and count towards
        // switching to double mode.
        makeDecisionForDouble();
        yield return new WaitForSeconds(Table.instance.CARD_SPEED);

        // Online, the turn stops after the draw: activePlayer becomes -1, turnInProgress is
        // cleared and the table is sent, and the laying steps are not started here.
        if (Common.onlineGame)
        {
            Table.instance.activePlayer = -1;
            turnInProgress = false;
            TableNode.instance.sendTable(false);
        }
        else
        {
            StartCoroutine(AIOpenSerie());
        }
    }

    /// <summary>
    /// Switches the player into double mode, where AIOpenSerie lays identical pairs. It does
    /// nothing once double mode is on or the player has opened. Each non-joker card that has an
    /// identical twin counts once, so every pair adds 2. Three pairs give 6 and switch the mode;
    /// two pairs give 4 and do not.
    /// </summary>
    void makeDecisionForDouble()
    {
        if (player.doubleState || player.playerHasOpenedSerie)
            return;

        int _sameCardCount = 0;

        for (int i = 0; i < player.hand.Count; i++)
        {
            if (player.hand[i].isJoker)
                continue;

            if (checkCardWithHandForDouble(player.hand[i]) != null)
            {
                _sameCardCount ++;
            }
        }

        if (_sameCardCount > 4)
        {
            player.doubleState = true;
            GameMenu.instance.setDoublePositions(player.no, true);
        }
    }

    /// <summary>
    /// Returns the first other non-joker card in hand order with the same suit and no as _card, or
    /// null. The card itself is skipped by reference, so two card objects with equal suit and no
    /// count as a pair.
    /// </summary>
    Card checkCardWithHandForDouble(Card _card)
    {
         
        for(int i = 0; i<player.hand.Count; i++)
        {
            if (player.hand[i] == _card)
                continue;

            if (player.hand[i].isJoker)
                continue;

            if (player.hand[i].suit == _card.suit && player.hand[i].no == _card.no)
            {
                return player.hand[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Replaces the three lists with new empty ones and zeroes every hand card's AIVal. Jokers are
    /// passed to resetJoker because AIAddJokerToSerie and the laying code write a suit and no onto
    /// jokers.
    /// </summary>
    void AIResetCardValues()
    {
        seriePossibilityList = new List<SerieClass>();
        actualSerieList = new List<SerieClass>();
        jokerList = new List<Card>();

        for (int i = 0; i < player.hand.Count; i++)
        {
            player.hand[i].AIVal = 0;
            if (player.hand[i].isJoker)
            {
                player.hand[i].resetJoker();
            }
        }
    }

    /// <summary>
    /// Decides whether to take the top grave card; an empty grave means drawing from the deck. In
    /// double mode the card is taken when it is a joker or matches a hand card. Otherwise it is
    /// scored by AIEvaluateGraveCard and taken above 2. A grave joker is taken in both modes, since
    /// it scores 20.
    /// </summary>
    bool AICheckGrave()
    {
        if (Table.instance.grave.GetComponent<Grave>().grave.Count == 0)
        {
            return false;
        }

        // The grave list grows at the end, so its last element is the top card.
        Card _graveCard = Table.instance.grave.GetComponent<Grave>().grave[Table.instance.grave.GetComponent<Grave>().grave.Count -1];

        //double

        if (player.doubleState)
        {
            if (_graveCard.isJoker)
                return true;

            for(int i = 0; i<player. hand.Count; i++)
            {
                if (player.hand[i].suit == _graveCard.suit && player.hand[i].no == _graveCard.no)
                {
                    return true;
                }
            }
            return false;
        }

        // Added to the hand only so that candidate building can see it; AIEvaluateGraveCard
        // removes it again before returning.
        player.hand.Add(_graveCard);


        if (AIEvaluateGraveCard(_graveCard) > 2)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Scores the grave card as if it were in the hand. Every card in a valid candidate gets the
    /// highest serieValue among its candidates, and the grave card then gets -1 if the hand already
    /// has an identical card. Example: the hand holds 5 and 6 of one suit and the grave card is the
    /// 7 of that suit. (5,6) grows to a valid three-card run, CalculateValue makes it 3 × 2 = 6,
    /// and 6 is returned, so the card is taken.
    /// </summary>
    int AIEvaluateGraveCard(Card graveCard)
    {
        CreatePossible2CardSeries();

        // Each pass only extends candidates exactly one card shorter than its length, so running
        // 3, 4, 5 in this order grows pairs up to five cards.
        for (int j = 3; j <= 5; j++)
        {
            AddNewCardToSeries(j);
        }

        //после  циклов

        for (int i = 0; i < seriePossibilityList.Count; i++)
        {
            for (int k = 0; k < seriePossibilityList[i].cards.Count; k++)
            {
                if (seriePossibilityList[i].isValid)
                {
                    if (seriePossibilityList[i].cards[k].AIVal < seriePossibilityList[i].serieValue)
                    {
                        seriePossibilityList[i].cards[k].AIVal = seriePossibilityList[i].serieValue;
                    }
                }
            }
        }

        // Runs after the scoring loop so that -1 overrides any run value: an identical copy scores
        // below 3 and is not taken.
        for (int i = 0; i < player.hand.Count; i++)
        {
            if (player.hand[i].isJoker || graveCard.isJoker)
                continue;

            if (player.hand[i] == graveCard)
                continue;

            if (player.hand[i].suit == graveCard.suit && player.hand[i].no == graveCard.no)
            {
                graveCard.AIVal = -1;
            }
        }

        player.hand.Remove(graveCard);

        // Discards the scoring candidates and AIVal values so the grave card leaves no trace in
        // later arrangement.
        AIResetCardValues();

        // A joker is not scored by candidates; the fixed 20 is above any candidate value.
        if (graveCard.isJoker)
        {
            return 20;
        }
        else
        {
            return graveCard.AIVal;
        }
    }


    /// <summary>
    /// Swaps a hand card for a joker on the table. The scan looks for a group of at least three
    /// cards holding a joker whose assigned suit and no equal a hand card's, and passes that
    /// position to ConvertJoker. Only the first match is converted, so callers call again for
    /// another.
    /// </summary>
    bool AICheckJokers()
    {
        // Only after the table has been opened. Group keys are a player number followed by a slot
        // from 1 to 5, as in putCardToFreeSerieForDouble.
        if (Table.instance.IsFirst2SeriesDealt)
        {
            for (int i = 0; i <= 3; i++)
            {
                for (int j = 1; j <= 5; j++)
                {
                    if (Table.instance.seriTransformDict[i + "" + j].GetComponent<Seri>().per.Count >= 3)
                    {
                        Seri _seri = Table.instance.seriTransformDict[i + "" + j].GetComponent<Seri>();

                        for (int v = 0; v < player.hand.Count; v++)
                        {
                            Card _card = player.hand[v];

                            for (int k = 0; k < _seri.per.Count; k++)
                            {
                                if (_seri.per[k].isJoker && _seri.per[k].suit == _card.suit && _seri.per[k].no == _card.no)
                                {
                                    _seri.ConvertJoker(_card, k, player.no);
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
        }

        return false;
    }


    /// <summary>
    /// Throws hand card 0, which after AIArrangeCards sorted the hand is the one with the lowest
    /// AIVal, then either ends the round or passes the turn on.
    /// </summary>
    IEnumerator EndTurn()
    {
        AIThrowCard(0);

        yield return new WaitForSeconds(Table.instance.CARD_SPEED);

        // The round ends when this throw empties the hand or the deck has no cards left.
        if (player.hand.Count == 0 || Table.instance.deck.GetComponent<Deck>().deck.Count == 0)
        {
            Table.instance.setPlayerScores(_lastThrownCard.isJoker, player.no);

            if (Common.onlineGame == false)
            {
                Table.instance.EndGame();
            }
            else
            {
                Table.instance.activePlayer = -1;
                TableNode.instance.sendTable(false);
            }
                
        }
        else
        {
            // Offline, table groups are checked with checkAllPerForCollect and the turn passes
            // locally; online, the table is sent with true, while the round-ending branch sends
            // false.
            if (Common.onlineGame == false)
            {
                Table.instance.checkAllPerForCollect();
                Table.instance.turnToNextPlayer();
            }

            if (Common.onlineGame == true)
            {
                Table.instance.activePlayer = -1; 
                TableNode.instance.sendTable(true);
            }

            // Only cleared when play continues; in the round-ending branch it stays set, so Update
            // does not begin another turn for this controller there.
            turnInProgress = false;
        }


        // Runs after the turn is passed: every hand card gets resetJoker, controllerTaken is
        // cleared and this component is destroyed, so it stops acting for the player.
        if (playInsteadOfPlayer)
        {
            for (int i = 0; i < player.hand.Count; i++)
            {
                player.hand[i].resetJoker();
            }

            player.controllerTaken = false;
            Destroy(this);
        }
    }

    /// <summary>
    /// Adds single hand cards to table groups of two or more cards, scanning every group key for
    /// player numbers 0 to 3 and slots 1 to 5. Each placement restarts the scan. When no card fits,
    /// AIPutCardJoker follows.
    /// </summary>
    IEnumerator AIPutCard()
    {
        bool _yieldCheck = false;

        // Requires more than one card in hand, so a placement leaves at least one card for EndTurn
        // to throw.
        if (Table.instance.IsFirst2SeriesDealt && player.hand.Count > 1)
        {
            for (int i = 0; i <= 3; i++)
            {
                for (int j = 1; j <= 5; j++)
                {
                    if (Table.instance.seriTransformDict[i + "" + j].GetComponent<Seri>().per.Count >= 2)
                    {
                        Seri _seri = Table.instance.seriTransformDict[i + "" + j].GetComponent<Seri>();
                        for (int k = 0; k < player.hand.Count; k++)
                        {
                            Card _card = player.hand[k];

                            // Run groups: the card must be a non-joker and share the suit of a
                            // non-joker end card, or of the second card when both ends are jokers.
                            if (_seri.type == perType.SERI)
                            {
                                if (_card.isJoker == false && ((_seri.per[0].isJoker == false && _seri.per[0].suit == _card.suit) ||  //cardi basa  kattik
                                    (_seri.per[(_seri.per.Count - 1)].isJoker == false && _seri.per[(_seri.per.Count - 1)].suit == _card.suit) || //cardi sona kattik
                                    (_seri.per[0].isJoker == true && _seri.per[(_seri.per.Count - 1)].isJoker == true && _seri.per[1].suit == _card.suit)))
                                {
                                    // Direction comes from the ends. A group counts as increasing
                                    // when its first no is below the last and not 1, when it ends
                                    // 13 then 1, or when it starts 1 then 2; otherwise it is
                                    // decreasing.
                                    if (_seri.per[0].no < _seri.per[(_seri.per.Count - 1)].no && _seri.per[0].no != 1 ||
                                        (_seri.per[(_seri.per.Count - 1)].no == 1 && _seri.per[(_seri.per.Count - 2)].no == 13 ||
                                        (_seri.per[0].no == 1 && _seri.per[1].no == 2)))
                                    {
                                        // In an increasing group a card goes in front when its no
                                        // is one below the first, e.g. 4 before 5,6,7, and 11
                                        // before 12,13,1. It goes at the back when it is one above
                                        // a last card that is not 1, or when it is a 1 following a
                                        // 13.
                                        _seri.isIncreasing = true;

                                        //first item in list

                                        if (_seri.per[0].no - _card.no == 1)
                                        {
                                            player.hand.Remove(_card);

                                            _seri.per.Insert(0, _card);

                                            _card.state = Card.State.Serie;
                                            _card.isLocked = true;
                                            _seri.Organize(player.no);
                                            yield return new WaitForSeconds(Table.instance.CARD_SPEED);
                                            // The hand and the group have changed, so a fresh
                                            // coroutine scans again and becomes the one that
                                            // continues the chain; this instance ends here.
                                            StartCoroutine(AIPutCard());
                                            yield break;
                                        }
                                        //last item in list
                                        else if ((_card.no - _seri.per[(_seri.per.Count - 1)].no == 1 && _seri.per[(_seri.per.Count - 1)].no != 1) ||
                                                 _card.no == 1 && _seri.per[(_seri.per.Count - 1)].no == 13)
                                        {
                                            player.hand.Remove(_card);

                                            _seri.per.Add(_card);

                                            _card.state = Card.State.Serie;
                                            _card.isLocked = true;
                                            _seri.Organize(player.no);
                                            yield return new WaitForSeconds(Table.instance.CARD_SPEED);
                                            StartCoroutine(AIPutCard());
                                            yield break;
                                        }
                                    }
                                    else
                                    {

                                        // In a decreasing group a card goes in front when it is
                                        // one above a first card that is not 1, or a 1 before a
                                        // 13. It goes at the back when it is one below the last,
                                        // e.g. 9,8,7 takes 10 in front or 6 behind.
                                        _seri.isIncreasing = false;

                                        //first item in list
                                        if (_card.no - _seri.per[0].no == 1 && _seri.per[0].no != 1 ||
                                            _card.no == 1 && _seri.per[0].no == 13)
                                        {
                                            player.hand.Remove(_card);

                                            _seri.per.Insert(0, _card);

                                            _card.state = Card.State.Serie;
                                            _card.isLocked = true;
                                            _seri.Organize(player.no);
                                            yield return new WaitForSeconds(Table.instance.CARD_SPEED);
                                            StartCoroutine(AIPutCard());
                                            yield break;
                                        }
                                        //last item in list
                                        else if (_seri.per[(_seri.per.Count - 1)].no - _card.no == 1)
                                        {
                                            player.hand.Remove(_card);

                                            _seri.per.Add(_card);

                                            _card.state = Card.State.Serie;
                                            _card.isLocked = true;
                                            _seri.Organize(player.no);
                                            yield return new WaitForSeconds(Table.instance.CARD_SPEED);
                                            StartCoroutine(AIPutCard());
                                            yield break;
                                        }
                                    }
                                }
                            }
                            //Cift
                            else if (_seri.type == perType.CIFT)
                            {
                                // CIFT groups: a non-joker card with the group's no is appended
                                // only if no non-joker card in the group has its suit, e.g. a 7 in
                                // three suits takes the 7 of the fourth suit.
                                bool _result = true;
                                if (_card.isJoker == false && _seri.per[0].no == _card.no)
                                {
                                    for (int p = 0; p < _seri.per.Count; p++)
                                    {
                                        if (_seri.per[p].isJoker || (_seri.per[p].isJoker == false && _seri.per[p].suit != _card.suit))
                                        {
                                            _result = true;
                                        }
                                        else
                                        {
                                            _result = false;
                                            break;
                                        }
                                    }
                                    
                                    if (_result)
                                    {
                                        player.hand.Remove(_card);

                                        _seri.per.Add(_card);

                                        _card.state = Card.State.Serie;
                                        _card.isLocked = true;
                                        _seri.Organize(player.no);
                                        yield return new WaitForSeconds(Table.instance.CARD_SPEED);
                                        StartCoroutine(AIPutCard());
                                        yield break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }


        // Reached only after a full scan found no card that fits any table group.
        if (_yieldCheck == false)
        {
            StartCoroutine(AIPutCardJoker());
        }
    }

    /// <summary>
    /// Places jokers from the hand onto table groups with more than two cards, but only while fewer
    /// than five cards remain. A run joker takes the suit of an end card and the next no beyond it.
    /// A CIFT joker only fills a group of exactly three, copying its no. Each placement restarts
    /// the scan; EndTurn starts when nothing fits.
    /// </summary>
    IEnumerator AIPutCardJoker()
    {
        bool _yieldCheck = false;
        if (player.hand.Count > 1)
        {
            for (int i = 0; i <= 3; i++)
            {
                for (int j = 1; j <= 5; j++)
                {
                    Seri _seri = Table.instance.seriTransformDict[i + "" + j].GetComponent<Seri>();
                    if (_seri.per.Count > 2)
                    {
                        for (int k = 0; k < player.hand.Count; k++)
                        {
                            Card _card = player.hand[k];
                            if (_card.isJoker == true)
                            {
                                if (_seri.type == perType.SERI && player.hand.Count < 5)
                                {
                                    // A last card other than 1 can be extended at the back: after
                                    // 13 the joker becomes 1, otherwise one above or below the
                                    // last by direction, e.g. increasing 4,5,6 gets a joker as 7.
                                    if (_seri.per[(_seri.per.Count - 1)].no != 1)
                                    {
                                        if (_seri.per[(_seri.per.Count - 1)].no == 13)
                                        {
                                            _card.no = 1;
                                        }
                                        else if (_seri.isIncreasing == true)
                                        {
                                            _card.no = _seri.per[(_seri.per.Count - 1)].no + 1;
                                        }
                                        else
                                        {
                                            _card.no = _seri.per[(_seri.per.Count - 1)].no - 1;
                                        }
                                        _card.suit = _seri.per[(_seri.per.Count - 1)].suit;
                                        _card.state = Card.State.Serie;
                                        _card.isLocked = true;
                                        player.hand.Remove(_card);
                                        _seri.per.Add(_card);
                                        _seri.Organize(player.no);
                                        yield return new WaitForSeconds(Table.instance.CARD_SPEED);
                                        StartCoroutine(AIPutCardJoker());
                                        yield break;
                                    }
                                    else
                                    {
                                        // A group ending in 1 cannot grow at the back, so the
                                        // joker goes in front instead, e.g. increasing 12,13,1
                                        // gets a joker as 11.
                                        _card.suit = _seri.per[0].suit;
                                        if (_seri.isIncreasing == true)
                                        {
                                            _card.no = _seri.per[0].no - 1;
                                        }
                                        else
                                        {
                                            _card.no = _seri.per[0].no + 1;
                                        }
                                        _card.state = Card.State.Serie;
                                        _card.isLocked = true;
                                        player.hand.Remove(_card);
                                        _seri.per.Insert(0, _card);
                                        _seri.Organize(player.no);
                                        yield return new WaitForSeconds(Table.instance.CARD_SPEED);
                                        StartCoroutine(AIPutCardJoker());
                                        yield break;
                                    }
                                }
                                else if (_seri.type == perType.CIFT && player.hand.Count < 5 && _seri.per.Count == 3)
                                {

                                    // Only a three-card CIFT group takes a joker, so it holds four
                                    // cards afterwards.
                                    player.hand.Remove(_card);

                                    _seri.per.Add(_card);
                                    _card.no = _seri.per[0].no;

                                    List<string> _suitList = _seri.createSuitList(_seri.per);

                                    // The suit is set only when createSuitList returns exactly one
                                    // entry; otherwise the joker keeps the suit it already has.
                                    if (_suitList.Count == 1)
                                    {
                                        _card.suit = _suitList[0];
                                    }

                                    _card.state = Card.State.Serie;
                                    _card.isLocked = true;
                                    _seri.Organize(player.no);
                                    yield return new WaitForSeconds(Table.instance.CARD_SPEED);
                                    StartCoroutine(AIPutCardJoker());
                                    yield break;
                                }
                            }
                        }
                    }
                }
            }
        }


        if (_yieldCheck == false)
        {
            StartCoroutine(EndTurn());
        }
    }


    //double

    Seri putCardToFreeSerieForDouble(Card _card)
    {
        // Puts the card into this player's first slot, from 1 to 5, that holds zero or one card,
        // and returns that slot. AIOpenSerie passes cards with each twin right after its partner.
        // The first card fills an empty slot, the twin joins it, and the slot then holds two and
        // is passed over. Returns null when every slot holds two or more.
        for (int i = 1; i <= 5; i++)
        {
            Seri _seri = Table.instance.seriTransformDict[player.no + "" + i].GetComponent<Seri>();
            if (_seri.per.Count == 0 || _seri.GetComponent<Seri>().per.Count == 1)
            {
                _seri.per.Add(_card);
                player.hand.Remove(_card);
                _card.state = Card.State.Serie;
                _card.isLocked = true;
                return _seri;
            }
        }

        return null;
    }

    /// <summary>
    /// Puts the joker only into an empty slot; AIOpenSerie then copies a hand card's suit and no
    /// onto it and lays that card beside it.
    /// </summary>
    Seri putJokerCardToFreeSerieForDouble(Card _jokerCard)
    {

        for (int i = 1; i <= 5; i++)
        {
            Seri _seri = Table.instance.seriTransformDict[player.no + "" + i].GetComponent<Seri>();
            if (_seri.per.Count == 0)
            {
                _seri.per.Add(_jokerCard);
                player.hand.Remove(_jokerCard);
                _jokerCard.state = Card.State.Serie;
                _jokerCard.isLocked = true;
                return _seri;
            }
        }
        return null;
    }

    /// <summary>
    /// First non-joker card in hand order, or null when the hand holds only jokers.
    /// </summary>
    Card getCardExceptJoker()
    {
        for(int i = 0; i< player.hand.Count;i++)
        {
            if (player.hand[i].isJoker == false)
                return player.hand[i];
        }

        return null;
    }

    /// <summary>
    /// Lays groups from the hand onto this player's table slots, then starts AIPutCard. In double
    /// mode identical pairs are laid. Otherwise the steps are: swap table jokers, arrange the hand,
    /// and lay the chosen groups when the value left in hand plus getCurrentScore is below 100. A
    /// first opening also needs at least two groups.
    /// </summary>
    IEnumerator AIOpenSerie()
    {
        GameMenu.instance.setDeckCount();

        if (playInsteadOfPlayer)
        {
            AIArrangeCards();
            yield return new WaitForSeconds(Table.instance.CARD_SPEED);
            StartCoroutine(EndTurn());
        }
        else
        {
            yield return new WaitForSeconds(Table.instance.CARD_SPEED);

            if (player.doubleState)
            {
                //calculate difference from all seri all perakende cards

                int _actualSerieListValue = 0;

                // The cards to be laid are both cards of every identical pair.
                for (int i = 0; i < player.hand.Count; i++)
                {
                    if (checkCardWithHandForDouble(player.hand[i]) != null)
                    {
                        _actualSerieListValue += player.hand[i].getCardValue();
                    }
                }

                bool _caniPlay = true;
                // Before anyone has opened, the value left in hand plus the current score must not
                // exceed 100; once the table is open, double mode lays regardless. Example: hand
                // 80, paired cards 30, score 55 gives 105, so a first opening is refused.
                if ((player.getHandValue() - _actualSerieListValue) + player.getCurrentScore() > 100)
                {
                    //open 2
                    if (Table.instance.IsFirst2SeriesDealt == false)
                    {
                        _caniPlay = false;
                    }
                }

                if (_caniPlay)
                {
                    //put card to free serie if we have in hand;

                    List<Card> _cardToPutToSeries = new List<Card> ();
                    // The pair list holds each card followed directly by its first twin when that
                    // twin is not already listed; jokers are collected separately.
                    List<Card>_jokerCardToPutToSeries = new List<Card>();

                    for (int i = 0; i < player.hand.Count; i++)
                    {
                        Card _returnCard = checkCardWithHandForDouble(player.hand[i]);
                        if (_returnCard != null)
                        {
                            if (_cardToPutToSeries.Contains(player.hand[i]) == false)
                            {
                                _cardToPutToSeries.Add(player.hand[i]);
                            }

                            if(_cardToPutToSeries.Contains(_returnCard) == false)
                            {
                                _cardToPutToSeries.Add(_returnCard);
                            }
                        }

                        if (player.hand[i].isJoker)
                        {
                            _jokerCardToPutToSeries.Add(player.hand[i]);
                        }
                    }

                    // Slots fill from 1 upward, two identical cards per slot, in the order built
                    // above.
                    for(int i = 0; i<_cardToPutToSeries.Count;i++)
                    {
                        

                        Seri _seri = putCardToFreeSerieForDouble(_cardToPutToSeries[i]);
                        if (_seri != null)
                        {
                            _seri.Organize(player.no);
                            yield return new WaitForSeconds(Table.instance.CARD_SPEED);
                        }

                    }

                    for (int i = 0; i < _jokerCardToPutToSeries.Count;i++)
                    {
                        // A joker is laid only while more than two cards remain. It takes an empty
                        // slot and copies the first non-joker card left in hand. That card is then
                        // laid in the first slot with fewer than two cards, which is the joker's
                        // slot when earlier slots already hold two.
                        if (player.hand.Count > 2)
                        {
                            Seri _seri = putJokerCardToFreeSerieForDouble(_jokerCardToPutToSeries[i]);
                            if (_seri != null)
                            {
                                _seri.Organize(player.no);
                                yield return new WaitForSeconds(Table.instance.CARD_SPEED);
                            }

                            Card _cardNearJoker = getCardExceptJoker();
                            _jokerCardToPutToSeries[i].suit = _cardNearJoker.suit;
                            _jokerCardToPutToSeries[i].no = _cardNearJoker.no;

                            _seri = putCardToFreeSerieForDouble(_cardNearJoker);
                            if (_seri != null)
                            {
                                _seri.Organize(player.no);
                                yield return new WaitForSeconds(Table.instance.CARD_SPEED);
                            }
                        }
                    }


                    // IsFirst2SeriesDealt is what AIPutCard, AIPutCardJoker's callers and
                    // AICheckJokers look at before they touch table groups.
                    player.playerHasOpenedSerie = true;
                    Table.instance.IsFirst2SeriesDealt = true;
                }
            }
            else
            {

                // Each call swaps at most one joker, so up to two are taken; the second is tried
                // only if the first succeeded.
                if (AICheckJokers())
                {
                    yield return new WaitForSeconds(Table.instance.CARD_SPEED);
                    if (AICheckJokers())
                    {

                        yield return new WaitForSeconds(Table.instance.CARD_SPEED);
                    }
                }

                // Arranged after any swaps, so candidates are built from the hand ConvertJoker
                // left.
                AIArrangeCards();
                yield return new WaitForSeconds(Table.instance.CARD_SPEED);

                if (Table.instance.IsFirst2SeriesDealt == false)
                {
                    //calculate difference from all seri all perakende cards

                    int _actualSerieListValue = 0;

                    for (int i = 0; i < actualSerieList.Count; i++)
                    {
                        for (int j = 0; j < actualSerieList[i].cards.Count; j++)
                        {
                            _actualSerieListValue += actualSerieList[i].cards[j].getCardValue();
                        }
                    }

                    // Example: hand value 70, chosen groups 40, score 65 gives 95, below 100. With
                    // at least two groups, group i is laid into slot i + 1.
                    if ((player.getHandValue() - _actualSerieListValue) + player.getCurrentScore() < 100 && actualSerieList.Count >= 2)
                    {
                        int _prevPerNo = -1;
                        for (int i = 0; i < actualSerieList.Count; i++)
                        {
                            for (int j = 0; j < actualSerieList[i].cards.Count; j++)
                            {
                                Table.instance.seriTransformDict[player.no + "" + (i + 1)].GetComponent<Seri>().type = actualSerieList[i].type;

                                Table.instance.seriTransformDict[player.no + "" + (i + 1)].GetComponent<Seri>().per.Add(actualSerieList[i].cards[j]);
                                // isIncreasing is rewritten with each card added, so a group ends
                                // with the result of comparing its last two cards.
                                if (_prevPerNo < actualSerieList[i].cards[j].no)
                                {
                                    Table.instance.seriTransformDict[player.no + "" + (i + 1)].GetComponent<Seri>().isIncreasing = true;
                                }
                                else
                                {
                                    Table.instance.seriTransformDict[player.no + "" + (i + 1)].GetComponent<Seri>().isIncreasing = false;
                                }
                                _prevPerNo = actualSerieList[i].cards[j].no;
                                player.hand.Remove(actualSerieList[i].cards[j]);
                                actualSerieList[i].cards[j].state = Card.State.Serie;
                                actualSerieList[i].cards[j].isLocked = true;
                                Table.instance.seriTransformDict[player.no + "" + (i + 1)].GetComponent<Seri>().Organize(player.no);
                                // Redraws the hand after each card leaves it, so every card moves
                                // on screen one at a time.
                                Table.instance.players[Table.instance.activePlayer].OrganizeCards();
                                yield return new WaitForSeconds(Table.instance.CARD_SPEED);
                            }
                        }
                        player.playerHasOpenedSerie = true;
                        Table.instance.IsFirst2SeriesDealt = true;

                    }
                }
                else
                {
                    //calculate difference from all seri all perakende cards

                    int _actualSerieListValue = 0;

                    for (int i = 0; i < actualSerieList.Count; i++)
                    {
                        for (int j = 0; j < actualSerieList[i].cards.Count; j++)
                        {
                            _actualSerieListValue += actualSerieList[i].cards[j].getCardValue();
                        }
                    }

                    // After the first opening any number of groups may be laid, each in this
                    // player's first slot whose type is still NAN.
                    if ((player.getHandValue() - _actualSerieListValue) + player.getCurrentScore() < 100)
                    {
                        for (int i = 0; i < actualSerieList.Count; i++)
                        {
                            int serieToPlace = 1;

                            while (serieToPlace <= 5 && Table.instance.seriTransformDict[player.no + "" + serieToPlace].GetComponent<Seri>().type != perType.NAN)
                            {
                                serieToPlace++;
                            }

                            // All five slots are taken, so the rest of the groups stay in the hand.
                            if (serieToPlace > 5)
                            {
                                break;
                            }

                            // Reset for each group so its first card compares against -1.
                            int _prevPerNo = -1;

                            for (int j = 0; j < actualSerieList[i].cards.Count; j++)
                            {
                                Table.instance.seriTransformDict[player.no + "" + serieToPlace].GetComponent<Seri>().type = actualSerieList[i].type;

                                Table.instance.seriTransformDict[player.no + "" + serieToPlace].GetComponent<Seri>().per.Add(actualSerieList[i].cards[j]);
                                if (_prevPerNo < actualSerieList[i].cards[j].no)
                                {
                                    Table.instance.seriTransformDict[player.no + "" + serieToPlace].GetComponent<Seri>().isIncreasing = true;
                                }
                                else
                                {
                                    Table.instance.seriTransformDict[player.no + "" + serieToPlace].GetComponent<Seri>().isIncreasing = false;
                                }
                                _prevPerNo = actualSerieList[i].cards[j].no;
                                player.hand.Remove(actualSerieList[i].cards[j]);
                                actualSerieList[i].cards[j].state = Card.State.Serie;
                                actualSerieList[i].cards[j].isLocked = true;
                                Table.instance.seriTransformDict[player.no + "" + serieToPlace].GetComponent<Seri>().Organize(player.no);
                                Table.instance.players[Table.instance.activePlayer].OrganizeCards();
                                // Set with each card laid, so the player counts as opened once any
                                // card reaches a slot.
                                player.playerHasOpenedSerie = true;
                                yield return new WaitForSeconds(Table.instance.CARD_SPEED);
                            }
                        }
                    }
                }
            }

            // Both branches go on to adding single cards to table groups.
            StartCoroutine(AIPutCard());
        }
    }

    /// <summary>
    /// Moves the hand card at index onto the end of the grave list, which AICheckGrave reads as the
    /// top card. The card is used through hand[index] until RemoveAt, so removal must stay last.
    /// AIVal is zeroed so the card carries no score into the grave.
    /// </summary>
    public void AIThrowCard(int index = 0)
    {
        _lastThrownCard = player.hand[index];

        player.hand[index].AIVal = 0;
        Table.instance.grave.GetComponent<Grave>().grave.Add(player.hand[index]);

        player.hand[index].state = Card.State.Grave;
        // Only y changes, to 15, before Grave.Organize places the card.
        player.hand[index].transform.position = new Vector3(player.hand[index].transform.position.x, 15f, player.hand[index].transform.position.z);
        Table.instance.grave.GetComponent<Grave>().Organize();
        player.hand.RemoveAt(index);

        Table.instance.players[Table.instance.activePlayer].OrganizeCards();
    }

    /// <summary>
    /// Chooses groups to lay and orders the hand for discarding. Candidates are built, grown to
    /// five cards, sorted by serieValue from high to low, and taken greedily. Jokers then fill
    /// remaining candidates and the greedy step repeats. Finally each card's AIVal is set, extra
    /// identical copies get -1, and the hand is sorted ascending so index 0 is thrown.
    /// </summary>
    void AIArrangeCards()
    {
        CreatePossible2CardSeries();

        for (int j = 3; j <= 5; j++)
        {
            AddNewCardToSeries(j);
        }

        // Sort is ascending; Reverse puts the highest serieValue first.
        seriePossibilityList.Sort(delegate (SerieClass a, SerieClass b) { return a.serieValue.CompareTo(b.serieValue); });
        seriePossibilityList.Reverse();

        // A valid candidate reaches 6 only with three or more cards (3 × 2), so two-card pairs and
        // invalid candidates are never taken here. The list is not re-sorted inside the loop, so
        // it stops at the first remaining top candidate that became invalid or dropped below 6.
        while (seriePossibilityList.Count > 0 && seriePossibilityList[0].serieValue >= 6 && seriePossibilityList[0].isValid == true)
        {
            AddSerieToActualList();
        }

        jokerList.Clear();

        for (int i = 0; i < player.hand.Count; i++)
        {
            if (player.hand[i].isJoker == false)
                continue;

            jokerList.Add(player.hand[i]);
            // 20 is above any candidate score, at most 10 for five valid cards, so jokers sort to
            // the end of the hand.
            player.hand[i].AIVal = 20;
        }

        if (jokerList.Count > 0)
        {
            // With more than eight cards, jokers first go to invalid candidates under five cards,
            // which have a gap or a mismatch; the second pass lets any candidate under five cards
            // take a joker still left.
            if (player.hand.Count > 8)
            {
                for (int i = 0; i < seriePossibilityList.Count; i++)
                {
                    if (seriePossibilityList[i].cards.Count < 5 && seriePossibilityList[i].serieValue != 2 && seriePossibilityList[i].isValid == false && jokerList.Count > 0)
                    {

                        if (AIAddJokerToSerie(i, jokerList[0]))
                        {
                            jokerList.RemoveAt(0);
                        }
                    }
                }
            }

            if (jokerList.Count > 0)
            {
                for (int i = 0; i < seriePossibilityList.Count; i++)
                {
                    if (seriePossibilityList[i].cards.Count < 5 && jokerList.Count > 0)
                    {

                        if (AIAddJokerToSerie(i, jokerList[0]))
                        {
                            jokerList.RemoveAt(0);
                        }
                    }
                }
            }
        }

        // Joker placements changed values and validity, so the list is sorted again before the
        // second greedy pass.
        seriePossibilityList.Sort(delegate (SerieClass a, SerieClass b) { return a.serieValue.CompareTo(b.serieValue); });
        seriePossibilityList.Reverse();
        while (seriePossibilityList.Count > 0 && seriePossibilityList[0].serieValue >= 6 && seriePossibilityList[0].isValid == true)
        {
            AddSerieToActualList();
        }

        for (int i = 0; i < seriePossibilityList.Count; i++)
        {
            for (int k = 0; k < seriePossibilityList[i].cards.Count; k++)
            {
                if (seriePossibilityList[i].cards[k].AIVal < seriePossibilityList[i].serieValue)
                {
                    seriePossibilityList[i].cards[k].AIVal = seriePossibilityList[i].serieValue;
                }
            }
        }

        // Of identical non-joker cards, every copy after the first in hand order gets -1 and so
        // sorts to the front to be thrown.
        for (int i = 0; i < (player.hand.Count - 1); i++)
        {
            for (int j = (i + 1); j < player.hand.Count; j++)
            {
                if (player.hand[i].isJoker == false && player.hand[j].isJoker == false && player.hand[i].suit == player.hand[j].suit && player.hand[i].no == player.hand[j].no)
                {
                    player.hand[j].AIVal = -1;
                }
            }
        }

        // List.Sort is not stable, so cards with equal AIVal may come out in any order.
        player.hand.Sort(delegate (Card a, Card b) { return a.AIVal.CompareTo(b.AIVal); });
    }

    /// <summary>
    /// Tries to fit the joker into one candidate, first into a run gap, then into a same-no pair. A
    /// gap is two adjacent cards whose no differs by 2, or 12 followed by 1. Returns false when
    /// neither applies, leaving the joker for another candidate.
    /// </summary>
    bool AIAddJokerToSerie(int serieIndex, Card joker)
    {
        for (int i = 0; i < (seriePossibilityList[serieIndex].cards.Count - 1); i++)
        {
            // The joker takes the left card's suit and the no one above it, e.g. 5,7 becomes 5,6,7
            // with the joker as 6; CalculateValue then scores the valid run 6.
            if (Mathf.Abs(seriePossibilityList[serieIndex].cards[i].no - seriePossibilityList[serieIndex].cards[i + 1].no) == 2)
            {
                joker.suit = seriePossibilityList[serieIndex].cards[i].suit;
                joker.no = seriePossibilityList[serieIndex].cards[i].no + 1;
                seriePossibilityList[serieIndex].cards.Insert(i + 1, joker);
                seriePossibilityList[serieIndex].type = perType.SERI;
                seriePossibilityList[serieIndex].isValid = true;
                CalculateValue(seriePossibilityList[serieIndex]);
                return true;
            }
            else if (seriePossibilityList[serieIndex].cards[i].no == 12 && seriePossibilityList[serieIndex].cards[i + 1].no == 1)
            {
                // 12 followed by 1 gets the joker as 13 between them, giving 12,13,1.
                seriePossibilityList[serieIndex].cards.Insert(i + 1, joker);
                seriePossibilityList[serieIndex].type = perType.SERI;
                seriePossibilityList[serieIndex].isValid = true;
                joker.no = 13;
                joker.suit = seriePossibilityList[serieIndex].cards[i].suit;
                CalculateValue(seriePossibilityList[serieIndex]);
                return true;
            }
        }

        for (int i = 0; i < (seriePossibilityList[serieIndex].cards.Count - 1); i++)
        {
            if (seriePossibilityList[serieIndex].cards[i].no == seriePossibilityList[serieIndex].cards[(i + 1)].no)
            {
                seriePossibilityList[serieIndex].cards.Add(joker);
                seriePossibilityList[serieIndex].type = perType.CIFT;
                seriePossibilityList[serieIndex].isValid = true;
                joker.no = seriePossibilityList[serieIndex].cards[i].no;
                // The four suit names; suits already in the candidate are removed, and the joker
                // gets one of those left, e.g. a 9 in two suits leaves two choices. Random.Range
                // with int bounds excludes the upper one, so the index stays inside the list.
                List<string> suitlist = new List<string>();
                suitlist.Add("Kupa");
                suitlist.Add("Maca");
                suitlist.Add("Karo");
                suitlist.Add("Sinek");
                for (int j = 0; j < seriePossibilityList[serieIndex].cards.Count; j++)
                {
                    suitlist.Remove(seriePossibilityList[serieIndex].cards[j].suit);
                }
                joker.suit = suitlist[Random.Range(0, suitlist.Count)];
                CalculateValue(seriePossibilityList[serieIndex]);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Moves the top candidate into actualSerieList. Its cards are first removed from every other
    /// candidate, so no card is used in two groups. Runs that lose a card are re-checked for gaps
    /// and every candidate is rescored. If the chosen groups would then use the whole hand, the
    /// weakest one shrinks or is dropped, so a card remains to throw.
    /// </summary>
    void AddSerieToActualList()
    {

        for (int i = 0; i < seriePossibilityList[0].cards.Count; i++)
        {
            Card _card = seriePossibilityList[0].cards[i];
            for (int j = 1; j < seriePossibilityList.Count; j++)
            {
                // A run that loses a middle card has a gap and is no longer valid.
                if (seriePossibilityList[j].cards.Remove(_card) && seriePossibilityList[j].type == perType.SERI)
                {
                    for (int k = 1; k < seriePossibilityList[j].cards.Count; k++)
                    {
                        // A step of 1, or -12 for 13 followed by 1, keeps the run; e.g. removing 6
                        // from 5,6,7 leaves 5,7, a step of 2.
                        int _gap = seriePossibilityList[j].cards[k].no - seriePossibilityList[j].cards[k - 1].no;
                        if (_gap != 1 && _gap != -12)
                        {
                            seriePossibilityList[j].isValid = false;
                        }
                    }
                }
                CalculateValue(seriePossibilityList[j]);
            }
        }

        // Runs down to index 1 only, so the chosen candidate at index 0 stays even if short.
        for (int i = (seriePossibilityList.Count - 1); i > 0; i--)
        {
            if (seriePossibilityList[i].cards.Count <= 1)
            {
                seriePossibilityList.RemoveAt(i);
            }
        }

        CalculateValue(seriePossibilityList[0]);
        actualSerieList.Add(seriePossibilityList[0]);

        int _actualSerieListSize = 0;

        for (int i = 0; i < actualSerieList.Count; i++)
        {
            _actualSerieListSize += actualSerieList[i].cards.Count;
        }

        // Example: hand of 7 with chosen groups of 4 and 3 cards. The 3-card group has the lower
        // value (6 against 8) and is removed, so its cards stay in hand.
        if (_actualSerieListSize == player.hand.Count)
        {
            int _lowestIndex = 0;

            for (int i = 1; i < actualSerieList.Count; i++)
            {
                if (actualSerieList[i].serieValue < actualSerieList[_lowestIndex].serieValue)
                {
                    _lowestIndex = i;
                }
            }

            if (actualSerieList[_lowestIndex].cards.Count > 3)
            {
                // Sorted by no, the card with the lowest no is dropped, e.g. 4,5,6,7 becomes
                // 5,6,7.
                actualSerieList[_lowestIndex].cards.Sort(delegate (Card a, Card b) { return a.no.CompareTo(b.no); });
                actualSerieList[_lowestIndex].cards.RemoveAt(0);
                CalculateValue(actualSerieList[_lowestIndex]);
            }
            else if (actualSerieList[_lowestIndex].cards.Count == 3)
            {
                actualSerieList.RemoveAt(_lowestIndex);
            }
        }

        // Runs while the chosen candidate is still at index 0, so its cards also get its value and
        // sort away from the throw position.
        for (int i = 0; i < seriePossibilityList.Count; i++)
        {
            for (int k = 0; k < seriePossibilityList[i].cards.Count; k++)
            {
                if (seriePossibilityList[i].cards[k].AIVal < seriePossibilityList[i].serieValue)
                {
                    seriePossibilityList[i].cards[k].AIVal = seriePossibilityList[i].serieValue;
                }
            }
        }

        seriePossibilityList.RemoveAt(0);
    }

    /// <summary>
    /// Pairs every two hand cards once, i before j. Same-suit cards with no differing by 1, or 13
    /// with 1, form a valid run pair scoring 2. Same-suit cards differing by 2, or 12 with 1, form
    /// an invalid gapped pair scoring 1 that a joker can fill. Same no in different suits forms a
    /// valid CIFT pair scoring 2. Identical cards form no pair.
    /// </summary>
    void CreatePossible2CardSeries()
    {
        for (int i = 0; i < (player.hand.Count - 1); i++)
        {
            for (int j = (i + 1); j < player.hand.Count; j++)
            {
                if (player.hand[j].suit == player.hand[i].suit)
                {
                    if (Mathf.Abs(player.hand[j].no - player.hand[i].no) == 1 ||
                        (player.hand[j].no == 1 && player.hand[i].no == 13))
                    {
                        SerieClass _seri = new SerieClass();
                        _seri.AddCard(player.hand[i]);
                        _seri.AddCard(player.hand[j]);
                        _seri.serieValue = 2;
                        _seri.type = perType.SERI;
                        _seri.isValid = true;
                        seriePossibilityList.Add(_seri);
                    }
                    else if (Mathf.Abs(player.hand[j].no - player.hand[i].no) == 2 ||
                             (player.hand[j].no == 1 && player.hand[i].no == 12))
                    {
                        SerieClass _seri = new SerieClass();
                        _seri.AddCard(player.hand[i]);
                        _seri.AddCard(player.hand[j]);
                        _seri.serieValue = 1;
                        _seri.type = perType.SERI;
                        _seri.isValid = false;
                        seriePossibilityList.Add(_seri);
                    }
                    else if (player.hand[j].no == 13 && player.hand[i].no == 1)
                    {
                        // Wrap pairs are stored as 13 then 1, or 12 then 1, whichever card comes
                        // first in the hand, so the gap checks elsewhere see 13 followed by 1.
                        SerieClass _seri = new SerieClass();
                        _seri.AddCard(player.hand[j]);
                        _seri.AddCard(player.hand[i]);
                        _seri.serieValue = 2;
                        _seri.type = perType.SERI;
                        _seri.isValid = true;
                        seriePossibilityList.Add(_seri);
                    }
                    else if (player.hand[j].no == 12 && player.hand[i].no == 1)
                    {
                        SerieClass _seri = new SerieClass();
                        _seri.AddCard(player.hand[j]);
                        _seri.AddCard(player.hand[i]);
                        _seri.serieValue = 1;
                        _seri.type = perType.SERI;
                        _seri.isValid = false;
                        seriePossibilityList.Add(_seri);
                    }
                }
                else if (player.hand[j].no == player.hand[i].no && player.hand[j].suit != player.hand[i].suit)
                {
                    SerieClass _seri = new SerieClass();
                    _seri.AddCard(player.hand[i]);
                    _seri.AddCard(player.hand[j]);
                    _seri.serieValue = 2;
                    _seri.type = perType.CIFT;
                    _seri.isValid = true;
                    seriePossibilityList.Add(_seri);
                }
            }
        }
    }

    /// <summary>
    /// Valid groups of three or more score twice their size and invalid ones their size; pairs
    /// score 2 or 1; fewer cards score 0. Example: four valid cards give 8, four invalid give 4.
    /// </summary>
    void CalculateValue(SerieClass seri)
    {
        if (seri.cards.Count > 2)
        {
            seri.serieValue = seri.isValid == false ? seri.cards.Count : seri.cards.Count * 2;
        }
        else if (seri.cards.Count == 2)
        {
            seri.serieValue = seri.isValid == false ? 1 : 2;
        }
        else
        {
            seri.serieValue = 0;
        }
     }

    /// <summary>
    /// Extends every candidate holding perLength - 1 cards by one hand card, keeping the originals,
    /// so candidates of every length from two to five stay in the list. A hand card is skipped for
    /// a candidate that already holds a card with its suit and no.
    /// </summary>
    void AddNewCardToSeries(int perLength)
    {
        // New candidates are collected here and added only after the scan, so a pass never extends
        // its own results.
        List<SerieClass> tempList = new List<SerieClass>();

        for (int i = 0; i < player.hand.Count; i++)
        {
            for (int j = 0; j < seriePossibilityList.Count; j++)
            {
                bool _continue = false;

                for (int k = 0; k < seriePossibilityList[j].cards.Count; k++)
                {
                    if (player.hand[i].suit == seriePossibilityList[j].cards[k].suit && player.hand[i].no == seriePossibilityList[j].cards[k].no)
                    {
                        _continue = true;
                        break;
                    }
                }

                if (_continue == true)
                {
                    continue;
                }

                if (seriePossibilityList[j].cards.Count == (perLength - 1))
                {
                    if (seriePossibilityList[j].type == perType.SERI && player.hand[i].suit == seriePossibilityList[j].cards[0].suit)
                    {
                        // A 13 goes into the gap of a 12,1 candidate at index 1, giving 12,13,1.
                        if (player.hand[i].no == 13 && seriePossibilityList[j].maxNo == 12 && seriePossibilityList[j].minNo == 1)
                        {
                            SerieClass _newSeri = seriePossibilityList[j].clone();
                            _newSeri.InsertCard(1, player.hand[i]);
                            CalculateValue(_newSeri);
                            tempList.Add(_newSeri);
                        }
                        else if (player.hand[i].no - seriePossibilityList[j].maxNo == 1 || (player.hand[i].no == 1 && seriePossibilityList[j].maxNo == 13 && seriePossibilityList[j].minNo == 12))
                        {
                            // One above maxNo goes at the back, e.g. 5,6 plus 7; a 1 follows a
                            // 12,13 candidate.
                            SerieClass _newSeri = seriePossibilityList[j].clone();
                            _newSeri.AddCard(player.hand[i]);
                            CalculateValue(_newSeri);
                            tempList.Add(_newSeri);
                        }
                        else if (seriePossibilityList[j].minNo - player.hand[i].no == 1 || (player.hand[i].no == 12 && seriePossibilityList[j].maxNo == 13 && seriePossibilityList[j].minNo == 1))
                        {
                            // One below minNo goes in front, e.g. 4 before 5,6; a 12 goes before a
                            // 13,1 candidate.
                            SerieClass _newSeri = seriePossibilityList[j].clone();
                            _newSeri.InsertCard(0, player.hand[i]);
                            CalculateValue(_newSeri);
                            tempList.Add(_newSeri);
                        }
                    }
                    else if (seriePossibilityList[j].type == perType.CIFT && player.hand[i].no == seriePossibilityList[j].cards[0].no)
                    {
                        // A CIFT candidate takes a same-no card only when its suit differs from
                        // every card already in the candidate.
                        bool _result = false;
                        for (int k = 0; k < seriePossibilityList[j].cards.Count; k++)
                        {


                            if (player.hand[i].suit != seriePossibilityList[j].cards[k].suit)
                            {
                                _result = true;
                            }
                            else
                            {
                                _result = false;
                                break;
                            }
                        }

                        if (_result == false)
                        {
                            continue;
                        }

                        SerieClass _newSeri = seriePossibilityList[j].clone();
                        _newSeri.InsertCard(0, player.hand[i]);
                        CalculateValue(_newSeri);
                        tempList.Add(_newSeri);
                    }
                }
            }
        }

        // The same group can arise from different bases, e.g. 5,6,7 from (5,6) plus 7 and from
        // (6,7) plus 5; AddSerieToActualList strips taken cards from such copies.
        seriePossibilityList.AddRange(tempList);
    }
}
