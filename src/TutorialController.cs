/*
 * Scripts the tutorial rounds of a card game. Update starts PlayTurn whenever a seat other than 0
 * holds the turn. PlayTurn plays that seat's fixed moves for the current Tutorial.playState, then
 * advances the counter and passes the turn. The human seat is not automated:
 * checkPlayerCorrectPlay approves the card or deck the player selects, and checkPlayerCorrectThrow
 * approves where it is dropped. On a wrong move, each shows a hint tooltip and shakes the expected
 * card. Tutorial.gameNo selects one of two scripts, and AI turns and accepted human steps advance
 * the same playState counter, so every branch depends on that exact numbering.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class TutorialController : Controller
{

    /// <summary>
    /// Card currently being shaken by ShakeCard; it is replaced on each new shake and never
    /// cleared.
    /// </summary>
    Card shakeCard;
    /// <summary>
    /// Tween of the running shake. ShakeCard reads it to refuse a second shake while one is active,
    /// and onShakeCardComplete kills it.
    /// </summary>
    Tweener shakeTweener;

    /// <summary>
    /// Multiplier for the AI's pick, play and hand-off delays in PlayTurn. At 1 they are 2 s, 2 s
    /// and 0.5 s. The fixed 1 s, 5 s and 10 s waits inside the scripted steps ignore it.
    /// </summary>
    float speed = 1f;

    public TutorialController()
    {
    }

    /// <summary>
    /// Adds nothing to the base initialisation; only forwards to Controller.init.
    /// </summary>
    public override void init()
    {
        base.init();
    }

    /// <summary>
    /// Polled every frame. It does nothing until the cards are dealt, and then only reacts while
    /// this controller's seat is the active one.
    /// </summary>
    void Update()
    {
        if (Table.instance.isCardsDealt)
        {

            // player.no > 0 keeps seat 0 out of the AI script, so that seat is only ever checked,
            // never played. turnInProgress guards against overlapping coroutines.
            if (turnInProgress == false && Table.instance.activePlayer == player.no && player.no > 0)
            {
                // turnInProgress is raised before the coroutine starts, so later frames of the same turn
                // do not start a second PlayTurn. PlayTurn lowers it after handing the turn on.
                turnInProgress = true;
                StartCoroutine(PlayTurn());
            }
        }
    }

    /// <summary>
    /// Plays one scripted AI turn in three phases: pick a card, then meld and/or throw, then (for
    /// the turn just before the human's) show the hint for the human's next step. The whole move is
    /// chosen by gameNo and playState. A state with no matching branch only waits and advances the
    /// counter. Worked example, game 1 state 15 at speed 1: 2 + 2 + 7×1 + 5 + 1 + 0.5 = 17.5 s
    /// before the turn passes.
    /// </summary>
    IEnumerator PlayTurn()
    {
        yield return new WaitForSeconds(2f * speed);

        // gameNo 1 is the first scripted game. Any other value runs the second script in the else
        // branch.
        if (Tutorial.gameNo == 1)
        {
            // Pick phase. Every AI state in game 1 draws from the closed deck except state 6.
            if (Tutorial.playState == 0)
            {
                player.AIPickCardFromDeck();
            }
            else if (Tutorial.playState == 1)
            {
                player.AIPickCardFromDeck();
            }
            else if (Tutorial.playState == 4)
            {
                player.AIPickCardFromDeck();
            }
            else if (Tutorial.playState == 5)
            {
                player.AIPickCardFromDeck();
            }
            else if (Tutorial.playState == 6)
            {
                // State 6 takes the top of the grave instead of drawing, so its later throw works
                // with the grave card.
                player.AIPickCardFromGrave();
            }
            else if (Tutorial.playState == 15)
            {
                player.AIPickCardFromDeck();
            }
            else if (Tutorial.playState == 16)
            {
                player.AIPickCardFromDeck();
            }
            else if (Tutorial.playState == 17)
            {
                player.AIPickCardFromDeck();
            }

            // Play phase. It runs only after the pick has had 2·speed seconds to animate.
            yield return new WaitForSeconds(2f * speed);

            // States 0, 1, 4, 5 and 6 only discard one named card. States 15 to 17 meld several
            // cards first.
            if (Tutorial.playState == 0)
            {
                AIThrowCard("Maca", 1);
            }
            else if (Tutorial.playState == 1)
            {
                AIThrowCard("Sinek", 6);
            }
            else if (Tutorial.playState == 4)
            {
                AIThrowCard("Kupa", 1);
            }
            else if (Tutorial.playState == 5)
            {
                AIThrowCard("Karo", 12);
            }
            else if (Tutorial.playState == 6)
            {
                AIThrowCard("Kupa", 10);
            }
            else if (Tutorial.playState == 15)
            {
                // Each call moves one named card from this seat's hand into its own series, here
                // series 1 and then 2. With activePlayer 1 the names resolve to "Seri11" and
                // "Seri12". The 1 s waits space the moves so each is visible.
                AIPutCardTotSerie("Sinek", 4, Table.instance.activePlayer, 1);
                yield return new WaitForSeconds(1f);
                AIPutCardTotSerie("Sinek", 3, Table.instance.activePlayer, 1);
                yield return new WaitForSeconds(1f);
                AIPutCardTotSerie("Sinek", 2, Table.instance.activePlayer, 1);
                yield return new WaitForSeconds(1f);
                AIPutCardTotSerie("Kupa", 11, Table.instance.activePlayer, 2);
                yield return new WaitForSeconds(1f);
                // A joker is asked for by suit "Joker". AIPutCardTotSerie then relabels the first
                // joker in the hand as the given suit and number 10 before it joins the series.
                AIPutCardTotSerie("Joker", 10, Table.instance.activePlayer, 2, "Kupa");
                yield return new WaitForSeconds(1f);
                AIPutCardTotSerie("Kupa", 9, Table.instance.activePlayer, 2);
                yield return new WaitForSeconds(1f);
                // Seat 0 and _putUp true add this card to the front of series "Seri02", which
                // belongs to another player, rather than to the end.
                AIPutCardTotSerie("Sinek", 8, 0, 2, "", true);
                yield return new WaitForSeconds(1f);
                AIThrowCard("Karo", 10);


                // waitForTooltip is raised only for the span of the 5 s wait that covers the 4 s
                // tooltip, and lowered right after.
                Tutorial.waitForTooltip = true;
                Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("EACH_PLAYER_IS_FREE_TO_APPLY_CARDS_TO_OTHER_PLAYERS"), 4f);
                yield return new WaitForSeconds(5f);
                Tutorial.waitForTooltip = false;

            }
            else if (Tutorial.playState == 16)
            {
                // State 16 melds two series of three, then discards.
                AIPutCardTotSerie("Kupa", 5, Table.instance.activePlayer, 1);
                yield return new WaitForSeconds(1f);
                AIPutCardTotSerie("Karo", 5, Table.instance.activePlayer, 1);
                yield return new WaitForSeconds(1f);
                AIPutCardTotSerie("Maca", 5, Table.instance.activePlayer, 1);
                yield return new WaitForSeconds(1f);
                AIPutCardTotSerie("Maca", 4, Table.instance.activePlayer, 2);
                yield return new WaitForSeconds(1f);
                AIPutCardTotSerie("Kupa", 4, Table.instance.activePlayer, 2);
                yield return new WaitForSeconds(1f);
                AIPutCardTotSerie("Karo", 4, Table.instance.activePlayer, 2);
                yield return new WaitForSeconds(1f);
                AIThrowCard("Maca", 13);
            }
            else if (Tutorial.playState == 17)
            {
                // State 17 extends one series with three cards, discards, then shows a tooltip
                // under the waitForTooltip flag.
                AIPutCardTotSerie("Karo", 13, Table.instance.activePlayer, 1);
                yield return new WaitForSeconds(1f);
                AIPutCardTotSerie("Karo", 12, Table.instance.activePlayer, 1);
                yield return new WaitForSeconds(1f);
                AIPutCardTotSerie("Karo", 11, Table.instance.activePlayer, 1);
                yield return new WaitForSeconds(1f);
                AIThrowCard("Maca", 12);

                Tutorial.waitForTooltip = true;
                Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("FOLLOWING_PLAYERS_TO_MELD"), 4f);
                yield return new WaitForSeconds(5f);
                Tutorial.waitForTooltip = false;

            }
            // Hint phase. These hints come from the AI turn that hands play to the human: states
            // 1, 6 and 17 become 2, 7 and 18. Their texts and shaken cards match the wrong-move
            // branches the check methods use for those human states.
            yield return new WaitForSeconds(1f);

            if (Tutorial.playState == 1)
            {
                Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("TAKE_CLUBS6"), 4f);
                ShakeCard("Sinek6A");
            }
            else if (Tutorial.playState == 6)
            {
                Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("10_HEARTS_IS_NO_GOOD_PICK_A_CARD_FROM_THE_CLOSED_DECK"), 4f);
                ShakeCard("Karo8B");
            }
            else if (Tutorial.playState == 17)
            {
                Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PICK_A_CARD_FROM_THE_CLOSED_DECK"), 4f);
                ShakeCard("Sinek4B");
            }
        }
        else
        {
            // Second game. The AI states here are 0, 11, 12, 13, 16 and 17, and every one of them
            // draws from the closed deck.
            if (Tutorial.playState == 0)
            {
                player.AIPickCardFromDeck();
            }
            else if (Tutorial.playState == 11)
            {
                player.AIPickCardFromDeck();
            }
            else if (Tutorial.playState == 12)
            {
                player.AIPickCardFromDeck();
            }
            else if (Tutorial.playState == 13)
            {
                player.AIPickCardFromDeck();
            }
            else if (Tutorial.playState == 16)
            {
                player.AIPickCardFromDeck();
            }
            else if (Tutorial.playState == 17)
            {
                player.AIPickCardFromDeck();
            }

            yield return new WaitForSeconds(2f * speed);

            // State 0 opens with two three-card series for this seat, then discards.
            if (Tutorial.playState == 0)
            {
                AIPutCardTotSerie("Karo", 3, Table.instance.activePlayer, 1);
                yield return new WaitForSeconds(1f);
                AIPutCardTotSerie("Karo", 2, Table.instance.activePlayer, 1);
                yield return new WaitForSeconds(1f);
                AIPutCardTotSerie("Karo", 1, Table.instance.activePlayer, 1);
                yield return new WaitForSeconds(1f);
                AIPutCardTotSerie("Karo", 7, Table.instance.activePlayer, 2);
                yield return new WaitForSeconds(1f);
                AIPutCardTotSerie("Joker", 6, Table.instance.activePlayer, 2, "Karo");
                yield return new WaitForSeconds(1f);
                AIPutCardTotSerie("Karo", 5, Table.instance.activePlayer, 2);
                yield return new WaitForSeconds(1f);
                AIThrowCard("Maca", 11);
            }
            else if (Tutorial.playState == 11)
            {
                // State 11 only discards.
                AIThrowCard("Sinek", 11);
            }
            else if (Tutorial.playState == 12)
            {
                // Takes the card named "Maca1B" out of series "Seri03" and hands it to that
                // series' ConvertJoker with the arguments 1 and 2. This happens before the state's
                // own melds, and each step waits 1 s so it can be seen.
                Card _maca1 = Tutorial.findCardAtDeck("Maca1B");
                Seri _seri = findSeriAtDeck("Seri03");
                _seri.removeCardFromPer(_maca1);
                _seri.ConvertJoker(_maca1, 1, 2);
                yield return new WaitForSeconds(1f);

                AIPutCardTotSerie("Kupa", 11, Table.instance.activePlayer, 1);
                yield return new WaitForSeconds(1f);
                AIPutCardTotSerie("Karo", 11, Table.instance.activePlayer, 1);
                yield return new WaitForSeconds(1f);
                AIPutCardTotSerie("Sinek", 11, Table.instance.activePlayer, 1);
                yield return new WaitForSeconds(1f);
                AIPutCardTotSerie("Sinek", 10, Table.instance.activePlayer, 2);
                yield return new WaitForSeconds(1f);
                AIPutCardTotSerie("Maca", 10, Table.instance.activePlayer, 2);
                yield return new WaitForSeconds(1f);
                AIPutCardTotSerie("Joker", 10, Table.instance.activePlayer, 2, "Karo");
                yield return new WaitForSeconds(1f);
                AIThrowCard("Maca", 9);
            }
            else if (Tutorial.playState == 13)
            {
                // Adds the card to the front of this seat's series 2 because _putUp is true.
                AIPutCardTotSerie("Karo", 8, Table.instance.activePlayer, 2, "", true);
                yield return new WaitForSeconds(1f);
                AIThrowCard("Kupa", 8);
            }
            else if (Tutorial.playState == 16)
            {
                // Same pattern as state 12, here on card "Karo10A" in series "Seri22" with
                // ConvertJoker arguments 2 and 1.
                Card _karo10 = Tutorial.findCardAtDeck("Karo10A");
                Seri _seri = findSeriAtDeck("Seri22");
                _seri.removeCardFromPer(_karo10);
                _seri.ConvertJoker(_karo10, 2, 1);
                yield return new WaitForSeconds(1f);
                AIThrowCard("Karo", 8);


            }
            else if (Tutorial.playState == 17)
            {
                // State 17 closes the whole tutorial. It makes its last melds, adds one card to
                // the front of seat 3's series 2 ("Seri32"), and discards the joker. It then ends
                // the game and walks through the score and results screens with timed tooltips.
                yield return new WaitForSeconds(1f);
                AIPutCardTotSerie("Maca", 5, Table.instance.activePlayer, 3);
                yield return new WaitForSeconds(1f);
                AIPutCardTotSerie("Maca", 4, Table.instance.activePlayer, 3);
                yield return new WaitForSeconds(1f);
                AIPutCardTotSerie("Maca", 3, Table.instance.activePlayer, 3);
                yield return new WaitForSeconds(1f);
                // Seat 3 is given directly instead of activePlayer, so this targets "Seri32"
                // whichever seat is playing.
                AIPutCardTotSerie("Karo", 9, 3, 2, "", true);
                yield return new WaitForSeconds(1f);
                // findCardAtHand ignores the number for suit "Joker", so 0 simply matches the
                // first joker left in the hand.
                AIThrowCard("Joker", 0);
                yield return new WaitForSeconds(1f);

                Tutorial.waitForTooltip = true;
                Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("THIS_ROUND_EAST_HAVE_FINISIHED_THE_ROUND"), 4f);
                yield return new WaitForSeconds(5f);
                Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("WEST_HAS_EXCEEDED_100_POINTS_AND_GOT_SUSPENDED"), 9f);

                // Scores are set before EndGame, so the end-of-game screens shown next already
                // have the scripted results.
                Table.instance.setPlayerScores(true, 2);

                Table.instance.EndGame();

                yield return new WaitForSeconds(10f);
                Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("THERE_ARE_COUPLE_OF_RULES_THAT_YOU_NEED_KNOW"), 4f);
                yield return new WaitForSeconds(5f);
                // Hides the scoreboard opened at game end and draws attention to the hand score
                // with a 2 s punch-scale, while a 9 s tooltip runs.
                GameMenu.instance.showScoreBoard(false);
                GameMenu.instance.handScore.transform.DOPunchScale(new Vector3(1.3f, 1.3f, 1.3f), 2f, 10, 1f);
                Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("TO_BE_ABLE_TO_MELD_CARS_SUM_OF_VALUE"), 9f);
                yield return new WaitForSeconds(10f);
                Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("WHEN_YOU_GOT_SUSPENDED_YOU_WILL_SEE_THIS_PAGE"), 10f);
                // Shows the fourth child of the "pnResults" object for 10 s and hides its
                // burnedTimeLeftText. Lang.executeHierarchy is then run over the GameMenu
                // hierarchy. The child is hidden again after the wait.
                GameObject.Find("pnResults").transform.GetChild(3).gameObject.SetActive(true);
                GameObject.Find("pnResults").GetComponent<Results>().burnedTimeLeftText.gameObject.SetActive(false);
                Lang.executeHierarchy(GameMenu.instance.transform);
                yield return new WaitForSeconds(10f);
                GameObject.Find("pnResults").transform.GetChild(3).gameObject.SetActive(false);
                Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("THE_GAME_ENDS_WHEN_A_PLAYER_GETS_ALL_OTHER_PLAYERS"), 10f);
                yield return new WaitForSeconds(10f);
                // waitForTooltip has stayed raised since the first state-17 tooltip, about 45 s at
                // speed 1, and drops only here.
                Tutorial.waitForTooltip = false;

                // onTutorialEndsConfirmed() is an iterator, so calling it here only creates the
                // enumerator. The scene load in its body runs only when that enumerator is first
                // advanced by the dialog's OK handling.
                MessageDialog.instance().setTexts(Lang.getText("TUTORIAL_ENDS"), Lang.getText("OK"), "").setOnOkEvent(onTutorialEndsConfirmed()); ;
            }



            yield return new WaitForSeconds(1f);

            // Hints for the human's next step after the AI turns at states 0 and 13, which hand
            // over to human states 1 and 14.
            if (Tutorial.playState == 0)
            {
                Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PICK_A_CARD_FROM_THE_CLOSED_DECK"), 4f);
                ShakeCard("Karo6A");
            }
            else if (Tutorial.playState == 13)
            {
                Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PICK_A_CARD_FROM_THE_CLOSED_DECK"), 4f);
                ShakeCard("Sinek13A");
            }
        }

        // Short pause before the hand-off, scaled by speed.
        yield return new WaitForSeconds(0.5f * speed);

        // The counter is advanced before the turn moves on, so the next seat's turn and any human
        // checks see the new state.
        Tutorial.playState++;
        Table.instance.turnToNextPlayer();

        // Lowered last. If the next active seat is also an AI, Update starts its PlayTurn on a
        // following frame.
        turnInProgress = false;
    }

    /// <summary>
    /// Handler for the tutorial-end dialog; it returns to "MenuScene". The trailing yield is what
    /// makes this an iterator.
    /// </summary>
    IEnumerator onTutorialEndsConfirmed()
    {
        SceneTransitions.LoadScene("MenuScene");
        yield return null;
    }

    /// <summary>
    /// Timed tooltips for human steps that need an explanation before the next instruction. It is
    /// started from the check methods after a correct move. playState advances only after the 5 s
    /// wait, so during those seconds the player's moves are still judged against the old state.
    /// </summary>
    IEnumerator showToolTipAndWait()
    {
        if (Tutorial.gameNo == 1)
        {
            // Reached from checkPlayerCorrectPlay when the closed deck is picked at game 1 state
            // 7. After the wait, the state moves to 8 and the spades-8 hint is shown.
            if (Tutorial.playState == 7)
            {
                Tutorial.waitForTooltip = true;
                Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("NOW_YOU_CAN_FORM_THE_TWO_COMBINATIONS"), 4f);
                yield return new WaitForSeconds(5f);
                Tutorial.playState++;
                Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_SPADES8_TO_SERIE_ONE"), 4f);
                ShakeCard("Maca8A");
                Tutorial.waitForTooltip = false;
            }
            else if (Tutorial.playState == 18)
            {
                Tutorial.waitForTooltip = true;
                Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("NOW_THAT_YOU_CAN_MELD_THE_OF_YOUR_CARDS_AND_DISCARD_THE_ONE_REMAINING"), 4f);
                yield return new WaitForSeconds(5f);
                Tutorial.playState++;
                Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_CLUBS4_TO_SERIE_TWO"), 4f);
                ShakeCard("Sinek4B");
                Tutorial.waitForTooltip = false;

            }

        }
        else
        {
            // Reached from checkPlayerCorrectThrow at game 2 state 2. It shows three tooltips over
            // about 10 s, pulses the double toggle, and moves to state 3, where
            // checkPlayerCorrectPlay waits for that toggle.
            if (Tutorial.playState == 2)
            {
                Tutorial.waitForTooltip = true;
                Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("YOUR_HAND_SEEMS_TO_BE_FAR_FROM_FORMING_REGULAR"), 4f);
                yield return new WaitForSeconds(5f);
                Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("WHEN_YOU_ARE_GOING_FOR_DOUBLES"), 4f);
                yield return new WaitForSeconds(5f);
                Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PRESS_DOUBLE_BUTTON_AT_BOTTOM_LEFT"), 4f);
                Table.instance.doubleToggle.transform.DOPunchScale(new Vector3(1.2f, 1.2f, 1.2f), 1f, 10, 1f);
                Tutorial.playState++;
                Tutorial.waitForTooltip = false;
            }
        }

    }

    /// <summary>
    /// Moves a named card from this controller's hand into a series. The series is found by name as
    /// "Seri" + seat + series number; for example, seat 3 with series 2 gives "Seri32", because the
    /// string concatenation runs left to right. The card must be in the hand: findCardAtHand
    /// returns null otherwise and the result is used without a check.
    /// </summary>
    public void AIPutCardTotSerie(string _suit, int _no, int _seriPlayer, int _serieNo, string _jokerSuit = "", bool _putUp = false)
    {

        Card _card = findCardAtHand(_suit, _no);
        Seri _seri = findSeriAtDeck("Seri" + _seriPlayer + _serieNo);

        _card.AIVal = 0;

        // A joker takes on the requested suit and number, so the series treats it as that card.
        // For non-jokers, _jokerSuit is ignored.
        if (_suit == "Joker")
        {
            _card.suit = _jokerSuit;
            _card.no = _no;
        }

        // _putUp puts the card at index 0 of the series' per list, while the default appends it.
        // Which one is needed depends on where the card fits in the run.
        if (_putUp)
        {
            _seri.per.Insert(0, _card);
        }
        else
        {
            _seri.per.Add(_card);
        }

        _card.state = Card.State.Serie;

        // Organize is given the active seat even when the series belongs to another seat, as in
        // the "Seri02" and "Seri32" calls.
        _seri.Organize(Table.instance.activePlayer);

        // The card is already in the series here. Taking it out of the hand and reorganising
        // afterwards lays out the remaining hand without it.
        player.hand.Remove(_card);
        player.OrganizeCards();

    }

    /// <summary>
    /// Linear search over the direct children of Table.instance.seriler by GameObject name. It
    /// returns the Seri component of the first child whose name matches, or null if none does.
    /// </summary>
    public Seri findSeriAtDeck(string _seritext)
    {

        Seri _seri = null;

        for (int i = 0; i < Table.instance.seriler.childCount; i++)
        {
            if (Table.instance.seriler.GetChild(i).name == _seritext)
            {
                return Table.instance.seriler.GetChild(i).GetComponent<Seri>();
            }
        }

        return _seri;

    }

    /// <summary>
    /// Discards a named card from this controller's hand onto the grave. Like AIPutCardTotSerie, it
    /// expects the card to be present in the hand.
    /// </summary>
    public void AIThrowCard(string _suit, int _no)
    {
        Card _card = findCardAtHand(_suit, _no);

        _card.AIVal = 0;
        Table.instance.grave.GetComponent<Grave>().grave.Add(_card);
        _card.state = Card.State.Grave;

        // Keeps x and z but sets the height to 15 before the grave lays out its cards.
        _card.transform.position = new Vector3(_card.transform.position.x, 15f, _card.transform.position.z);

        // Grave.Organize runs after the card has joined the grave list and been marked Grave, so
        // the card is included in the layout.
        Table.instance.grave.GetComponent<Grave>().Organize();

        player.hand.Remove(_card);
        player.OrganizeCards();
    }

    /// <summary>
    /// Returns the first card in player.hand that matches, or null if none does. For suit "Joker"
    /// the number is ignored and the first card with isJoker is returned. Other suits must match
    /// both suit and no exactly.
    /// </summary>
    public Card findCardAtHand(string _suit, int _no)
    {

        Card _card = null;

        for (int i = 0; i < player.hand.Count; i++)
        {
            if (_suit == "Joker")
            {
                if (player.hand[i].isJoker)
                {
                    return player.hand[i];
                }
            }
            else
            {
                if (player.hand[i].suit == _suit && player.hand[i].no == _no)
                {
                    return player.hand[i];
                }
            }
        }

        return _card;
    }

    /// <summary>
    /// Gives the named card a short shake to show which card the player should use. A request made
    /// while a shake is still active is dropped rather than queued.
    /// </summary>
    public void ShakeCard(string _cardString)
    {
        if (shakeTweener != null && shakeTweener.IsActive() == true)
            return;

        shakeCard = Tutorial.findCardAtDeck(_cardString);

        // The tween punches rotation by 20 degrees around y for 0.5 s with vibrato 10 and
        // elasticity 1. It starts after Table.instance.CARD_SPEED seconds, so a card that is still
        // moving settles first. Because of that delay, the tween counts as active from the moment
        // it is created.
        shakeTweener = shakeCard.transform.DOPunchRotation(new Vector3(0f, 20f, 0f), 0.5f, 10, 1f).SetDelay(Table.instance.CARD_SPEED).SetEase(Ease.InElastic).OnComplete(onShakeCardComplete);
    }

    /// <summary>
    /// Killing the finished tween makes IsActive false, which lets the next ShakeCard call start a
    /// new shake.
    /// </summary>
    public void onShakeCardComplete()
    {
        shakeTweener.Kill(false);
    }

    /// <summary>
    /// Judges the card the human selects at the current playState; "DeckHolder" stands for picking
    /// from the closed deck. A match returns true. Otherwise it repeats the step's hint, shakes the
    /// expected card and returns false, and a state with no branch also returns false. Most matches
    /// do not advance playState: checkPlayerCorrectThrow does that once the card is dropped in the
    /// right place.
    /// </summary>
    public bool checkPlayerCorrectPlay(Card _card)
    {
        Debug.Log("card name: " + _card.name);

        if (Tutorial.gameNo == 1)
        {
            // Game 1 state 2 is a pick: selecting "Sinek6A" both accepts and advances to state 3,
            // then hints at the card to discard.
            if (Tutorial.playState == 2)
            {
                if (Tutorial.findCardAtDeck("Sinek6A") == _card)
                {
                    Tutorial.playState++;
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("THROW_DIAMOND3"), 4f);
                    ShakeCard("Karo3A");
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("TAKE_CLUBS6"), 4f);
                    ShakeCard("Sinek6A");
                }
            }
            else if (Tutorial.playState == 3)
            {
                if (Tutorial.findCardAtDeck("Karo3A") == _card)
                {
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("THROW_DIAMOND3"), 4f);
                    ShakeCard("Karo3A");
                }
            }

            else if (Tutorial.playState == 7)
            {
                // Picking the closed deck here starts showToolTipAndWait, which advances the state
                // after 5 s. Returning true right away lets the pick go ahead during the tooltip.
                if (_card.name == "DeckHolder")
                {
                    StartCoroutine(showToolTipAndWait());
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("10_HEARTS_IS_NO_GOOD_PICK_A_CARD_FROM_THE_CLOSED_DECK"), 4f);
                    ShakeCard("Karo8B");
                }
            }
            else if (Tutorial.playState == 8)
            {
                // States 8 to 14 and 19 to 23 only approve which card is lifted. The matching drop
                // target is checked in checkPlayerCorrectThrow.
                if (Tutorial.findCardAtDeck("Maca8A") == _card)
                {
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_SPADES8_TO_SERIE_ONE"), 4f);
                    ShakeCard("Maca8A");
                }
            }
            else if (Tutorial.playState == 9)
            {
                if (Tutorial.findCardAtDeck("Karo8B") == _card)
                {
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_DIAMONDS8_TO_SERIE_ONE"), 4f);
                    ShakeCard("Karo8B");
                }
            }
            else if (Tutorial.playState == 10)
            {
                if (Tutorial.findCardAtDeck("Kupa8A") == _card)
                {
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_HEARTS8_TO_SERIE_ONE"), 4f);
                    ShakeCard("Kupa8A");
                }
            }
            else if (Tutorial.playState == 11)
            {
                if (Tutorial.findCardAtDeck("Sinek7A") == _card)
                {
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_CLUBS7_TO_SERIE_TWO"), 4f);
                    ShakeCard("Sinek7A");
                }
            }
            else if (Tutorial.playState == 12)
            {
                if (Tutorial.findCardAtDeck("Sinek6A") == _card)
                {
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_CLUBS6_TO_SERIE_TWO"), 4f);
                    ShakeCard("Sinek6A");
                }
            }
            else if (Tutorial.playState == 13)
            {
                if (Tutorial.findCardAtDeck("Sinek5A") == _card)
                {
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_CLUBS5_TO_SERIE_TWO"), 4f);
                    ShakeCard("Sinek5A");
                }
            }
            else if (Tutorial.playState == 14)
            {
                if (Tutorial.findCardAtDeck("Karo7A") == _card)
                {
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("THROW_DIAMOND7"), 4f);
                    ShakeCard("Karo7A");
                }
            }
            else if (Tutorial.playState == 18)
            {
                if (_card.name == "DeckHolder")
                {
                    StartCoroutine(showToolTipAndWait());
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PICK_A_CARD_FROM_THE_CLOSED_DECK"), 4f);
                    ShakeCard("Sinek4B");
                }
            }
            else if (Tutorial.playState == 19)
            {
                if (Tutorial.findCardAtDeck("Sinek4B") == _card)
                {
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_CLUBS4_TO_SERIE_TWO"), 4f);
                    ShakeCard("Sinek4B");
                }
            }
            else if (Tutorial.playState == 20)
            {
                if (Tutorial.findCardAtDeck("Sinek9A") == _card)
                {
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_CLUBS9_TO_SERIE_TWO"), 4f);
                    ShakeCard("Sinek9A");
                }
            }
            else if (Tutorial.playState == 21)
            {
                if (Tutorial.findCardAtDeck("Sinek10A") == _card)
                {
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_CLUBS10_TO_SERIE_TWO"), 4f);
                    ShakeCard("Sinek10A");
                }
            }
            else if (Tutorial.playState == 22)
            {
                if (Tutorial.findCardAtDeck("JokerA") == _card)
                {
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_JOKER_TO_SERIE_TWO"), 4f);
                    ShakeCard("JokerA");
                }
            }
            else if (Tutorial.playState == 23)
            {
                if (Tutorial.findCardAtDeck("Kupa2A") == _card)
                {
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("THROW_HEARTS2"), 4f);
                    ShakeCard("Kupa2A");
                }
            }
        }
        else
        {
            // Second game. States 1 and 14 accept the closed deck and advance at once, since these
            // picks have no drop step.
            if (Tutorial.playState == 1)
            {
                if (_card.name == "DeckHolder")
                {
                    Tutorial.playState++;
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("TAKE_JOKER_WITH_6DIAMONDS"), 4f);
                    ShakeCard("Karo6A");
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PICK_A_CARD_FROM_THE_CLOSED_DECK"), 4f);
                    ShakeCard("Karo6A");
                }
            }
            else if (Tutorial.playState == 2)
            {
                if (Tutorial.findCardAtDeck("Karo6A") == _card)
                {
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("TAKE_JOKER_WITH_6DIAMONDS"), 4f);
                    ShakeCard("Karo6A");
                }
            }
            else if (Tutorial.playState == 3)
            {
                // State 3 does not look at the selected card at all. Any selection passes once the
                // double toggle is on, and the state advances to 4. While the toggle is off, it
                // repeats the instruction and pulses the toggle.
                if (Table.instance.doubleToggle.isOn)
                {
                    Tutorial.playState++;
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PRESS_DOUBLE_BUTTON_AT_BOTTOM_LEFT"), 4f);
                    Table.instance.doubleToggle.transform.DOPunchScale(new Vector3(1.2f, 1.2f, 1.2f), 1f, 10, 1f);
                }
            }
            else if (Tutorial.playState == 4)
            {
                if (Tutorial.findCardAtDeck("Maca13A") == _card)
                {
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_SPADES_KING_TO_SERIE_ONE"), 4f);
                    ShakeCard("Maca13A");
                }
            }
            else if (Tutorial.playState == 5)
            {
                if (Tutorial.findCardAtDeck("Maca13B") == _card)
                {
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_SECOND_SPADES_KING_TO_SERIE_ONE"), 4f);
                    ShakeCard("Maca13B");
                }
            }
            else if (Tutorial.playState == 6)
            {
                if (Tutorial.findCardAtDeck("Maca7A") == _card)
                {
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_SPADES_7_TO_SERIE_TWO"), 4f);
                    ShakeCard("Maca7A");
                }
            }
            else if (Tutorial.playState == 7)
            {
                if (Tutorial.findCardAtDeck("Maca7B") == _card)
                {
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_SECOND_SPADES_7_TO_SERIE_TWO"), 4f);
                    ShakeCard("Maca7B");
                }
            }
            else if (Tutorial.playState == 8)
            {
                if (Tutorial.findCardAtDeck("Maca1A") == _card)
                {
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_SPADES_1_TO_SERIE_THREE"), 4f);
                    ShakeCard("Maca1A");
                }
            }
            else if (Tutorial.playState == 9)
            {
                if (Tutorial.findCardAtDeck("JokerA") == _card)
                {
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_JOKER_TO_SERIE_THREE"), 4f);
                    ShakeCard("JokerA");
                }
            }
            else if (Tutorial.playState == 10)
            {
                if (Tutorial.findCardAtDeck("Kupa10A") == _card)
                {
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("THROW_HEARTS10"), 4f);
                    ShakeCard("Kupa10A");
                }
            }
            else if (Tutorial.playState == 14)
            {
                if (_card.name == "DeckHolder")
                {
                    Tutorial.playState++;
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("THROW_CLUBS13"), 4f);
                    ShakeCard("Sinek13A");
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PICK_A_CARD_FROM_THE_CLOSED_DECK"), 4f);
                    ShakeCard("Sinek13A");
                }
            }
            else if (Tutorial.playState == 15)
            {
                if (Tutorial.findCardAtDeck("Sinek13A") == _card)
                {
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("THROW_CLUBS13"), 4f);
                    ShakeCard("Sinek13A");
                }
            }

        }

        return false;

    }


    /// <summary>
    /// Judges where the human drops the card lifted in the current state, using the name of the
    /// object hit by the raycast. This can be a series object such as "Seri01" or a card already on
    /// the table. A correct drop advances playState and, for most states, shows the next
    /// instruction and shakes the next card; a wrong drop repeats the current hint.
    /// </summary>
    public bool checkPlayerCorrectThrow(RaycastHit _rayCard)
    {
        Debug.Log("raycard: " + _rayCard.transform.name + " tutorial state:" + Tutorial.playState);
        if (Tutorial.gameNo == 1)
        {
            // Game 1 state 3 accepts only a drop onto "Maca1A"; any other target returns false
            // with the discard hint repeated.
            if (Tutorial.playState == 3)
            {
                if (_rayCard.transform.name == "Maca1A")
                {
                    Tutorial.playState++;
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("THROW_DIAMOND3"), 4f);
                    ShakeCard("Karo3A");
                }
            }
            else if (Tutorial.playState == 8)
            {
                // Dropping onto an empty series is checked by the series' own object name, here
                // "Seri01".
                if (_rayCard.transform.name == "Seri01")
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_DIAMONDS8_TO_SERIE_ONE"), 4f);
                    ShakeCard("Karo8B");
                    Tutorial.playState++;
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_SPADES8_TO_SERIE_ONE"), 4f);
                    ShakeCard("Maca8A");
                }
            }
            else if (Tutorial.playState == 9)
            {
                if (_rayCard.transform.name == "Maca8A")
                {
                    Tutorial.playState++;
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_HEARTS8_TO_SERIE_ONE"), 4f);
                    ShakeCard("Kupa8A");
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_DIAMONDS8_TO_SERIE_ONE"), 4f);
                    ShakeCard("Karo8B");
                }
            }
            else if (Tutorial.playState == 10)
            {
                if (_rayCard.transform.name == "Karo8B")
                {
                    Tutorial.playState++;
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_CLUBS7_TO_SERIE_TWO"), 4f);
                    ShakeCard("Sinek7A");
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_HEARTS8_TO_SERIE_ONE"), 4f);
                    ShakeCard("Kupa8A");
                }
            }
            else if (Tutorial.playState == 11)
            {
                if (_rayCard.transform.name == "Seri02")
                {
                    Tutorial.playState++;
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_CLUBS6_TO_SERIE_TWO"), 4f);
                    ShakeCard("Sinek6A");
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_CLUBS7_TO_SERIE_TWO"), 4f);
                    ShakeCard("Sinek7A");
                }
            }
            else if (Tutorial.playState == 12)
            {
                if (_rayCard.transform.name == "Sinek7A")
                {
                    Tutorial.playState++;
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_CLUBS5_TO_SERIE_TWO"), 4f);
                    ShakeCard("Sinek5A");
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_CLUBS6_TO_SERIE_TWO"), 4f);
                    ShakeCard("Sinek6A");
                }

            }
            else if (Tutorial.playState == 13)
            {
                if (_rayCard.transform.name == "Sinek6A")
                {
                    Tutorial.playState++;
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("THROW_DIAMOND7"), 4f);
                    ShakeCard("Karo7A");
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_CLUBS5_TO_SERIE_TWO"), 4f);
                    ShakeCard("Sinek5A");
                }
            }
            else if (Tutorial.playState == 14)
            {
                if (_rayCard.transform.name == "Kupa10A")
                {
                    Tutorial.playState++;
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("THROW_DIAMOND7"), 4f);
                    ShakeCard("Karo7A");
                }
            }
            else if (Tutorial.playState == 19)
            {
                if (_rayCard.transform.name == "Sinek5A")
                {
                    Tutorial.playState++;
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_CLUBS9_TO_SERIE_TWO"), 4f);
                    ShakeCard("Sinek9A");
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_CLUBS4_TO_SERIE_TWO"), 4f);
                    ShakeCard("Sinek4B");
                }
            }
            else if (Tutorial.playState == 20)
            {
                if (_rayCard.transform.name == "Sinek4B")
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_CLUBS10_TO_SERIE_TWO"), 4f);
                    ShakeCard("Sinek10A");
                    Tutorial.playState++;
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_CLUBS9_TO_SERIE_TWO"), 4f);
                    ShakeCard("Sinek9A");
                }
            }
            else if (Tutorial.playState == 21)
            {
                if (_rayCard.transform.name == "Sinek4B")
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_JOKER_TO_SERIE_TWO"), 4f);
                    ShakeCard("JokerA");
                    Tutorial.playState++;
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_CLUBS10_TO_SERIE_TWO"), 4f);
                    ShakeCard("Sinek10A");
                }
            }
            else if (Tutorial.playState == 22)
            {
                if (_rayCard.transform.name == "Sinek4B")
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("THROW_HEARTS2"), 4f);
                    ShakeCard("Kupa2A");
                    Tutorial.playState++;
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_JOKER_TO_SERIE_TWO"), 4f);
                    ShakeCard("JokerA");
                }
            }
            else if (Tutorial.playState == 23)
            {
                // The last step of game 1 resets playState to 0 and increments gameNo. The next AI
                // turn and all checks then follow the second script from its start.
                if (_rayCard.transform.name == "Maca12A")
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("YOU_ARE_WINNER"), 4f);
                    Tutorial.playState = 0;
                    Tutorial.gameNo++;
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("THROW_HEARTS2"), 4f);
                    ShakeCard("Kupa2A");
                }
            }
        }
        else
        {
            // Game 2 state 2: a drop onto "Karo5A" pulls "Karo6A" out of "Seri32" and hands it to
            // that series' ConvertJoker with the arguments 1 and 0. It then starts the explanation
            // coroutine, which itself moves the state to 3 after about 10 s.
            if (Tutorial.playState == 2)
            {
                if (_rayCard.transform.name == "Karo5A")
                {
                    Card _karo6 = Tutorial.findCardAtDeck("Karo6A");
                    Seri _seri = findSeriAtDeck("Seri32");
                    _seri.removeCardFromPer(_karo6);
                    _seri.ConvertJoker(_karo6, 1, 0);
                    StartCoroutine(showToolTipAndWait());
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("TAKE_JOKER_WITH_6DIAMONDS"), 4f);
                    ShakeCard("JokerA");
                }
            }
            else if (Tutorial.playState == 4)
            {
                if (_rayCard.transform.name == "Seri01")
                {
                    Tutorial.playState++;
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_SECOND_SPADES_KING_TO_SERIE_ONE"), 4f);
                    ShakeCard("Maca13B");
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_SPADES_KING_TO_SERIE_ONE"), 4f);
                    ShakeCard("Maca13A");
                }
            }
            else if (Tutorial.playState == 5)
            {
                if (_rayCard.transform.name == "Maca13A")
                {
                    Tutorial.playState++;
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_SPADES_7_TO_SERIE_TWO"), 4f);
                    ShakeCard("Maca7A");
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_SECOND_SPADES_KING_TO_SERIE_ONE"), 4f);
                    ShakeCard("Maca13B");
                }
            }
            else if (Tutorial.playState == 6)
            {
                if (_rayCard.transform.name == "Seri02")
                {
                    Tutorial.playState++;
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_SECOND_SPADES_7_TO_SERIE_TWO"), 4f);
                    ShakeCard("Maca7B");
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_SPADES_7_TO_SERIE_TWO"), 4f);
                    ShakeCard("Maca7A");
                }
            }
            else if (Tutorial.playState == 7)
            {
                if (_rayCard.transform.name == "Maca7A")
                {
                    Tutorial.playState++;
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_SPADES_1_TO_SERIE_THREE"), 4f);
                    ShakeCard("Maca1A");
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_SECOND_SPADES_7_TO_SERIE_TWO"), 4f);
                    ShakeCard("Maca7B");
                }
            }
            else if (Tutorial.playState == 8)
            {
                if (_rayCard.transform.name == "Seri03")
                {
                    Tutorial.playState++;
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_JOKER_TO_SERIE_THREE"), 4f);
                    ShakeCard("JokerA");
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_SPADES_1_TO_SERIE_THREE"), 4f);
                    ShakeCard("Maca1A");
                }
            }
            else if (Tutorial.playState == 9)
            {
                // States 9, 10 and 15 advance without a new hint. The hint for the next human step
                // is shown at the end of the following AI turn instead.
                if (_rayCard.transform.name == "Maca1A")
                {
                    Tutorial.playState++;
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("PUT_JOKER_TO_SERIE_THREE"), 4f);
                    ShakeCard("JokerA");
                }
            }
            else if (Tutorial.playState == 10)
            {
                if (_rayCard.transform.name == "Maca11B")
                {
                    Tutorial.playState++;
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("THROW_HEARTS10"), 4f);
                    ShakeCard("Kupa10A");
                }
            }
            else if (Tutorial.playState == 15)
            {
                if (_rayCard.transform.name == "Kupa8A")
                {
                    Tutorial.playState++;
                    return true;
                }
                else
                {
                    Tooltip.instance().setTexts(Lang.getText("TUTORIAL"), Lang.getText("THROW_CLUBS13"), 4f);
                    ShakeCard("Sinek13A");
                }
            }
        }

        return false;

    }
}
