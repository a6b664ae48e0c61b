/*
 * Holds one group of cards laid on the table (per) for a player slot (seriPlayer) and a group
 * number (seriNo), and tracks the group's kind in type as SERI, CIFT or NAN. AddCard checks a
 * dropped card against the group. The rules it uses depend on that player's doubleState. An
 * accepted card is first pulled out of whatever group held it through removeCardFromPer, jokers
 * may be given or swapped for concrete values, and Organize then recomputes the type of small
 * groups and tweens every card to its place. ConvertJoker swaps a real card in for a matching
 * joker, and CollectPer sends a full joker-free CIFT to the grave. All of this shares state
 * through Table.instance: players, the seriler container, the grave and the pending joker choice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Seri : MonoBehaviour
{
    /// <summary>
    /// Kind of the group. Organize resets it to NAN for 0 or 1 cards, and for 2 cards with a joker
    /// when the owner is not in doubleState. AddCard sets SERI or CIFT as cards join.
    /// </summary>
    public perType type;
    /// <summary>
    /// Index into Table.instance.players. That player's doubleState selects the rule set, and the
    /// value 0/2, 1 or 3 selects which axis Organize lays the cards along.
    /// </summary>
    public int seriPlayer;
    /// <summary>
    /// Combined with seriPlayer to find the anchor child "Seri"+seriPlayer+seriNo, and written as
    /// "id" by json.
    /// </summary>
    public int seriNo;
    /// <summary>
    /// Cards in table order. Index 0 and the last index are the two ends of a run, and Organize
    /// places each card by its index.
    /// </summary>
    public List<Card> per;
    /// <summary>
    /// Direction of a SERI, read back when the group is serialised. AddCard rewrites it whenever it
    /// extends a run or places a joker.
    /// </summary>
    public bool isIncreasing;


    /// <summary>
    /// Returns true when the card was placed. overCardIndex matters only for jokers, where 0 means
    /// the front and any other value means the end. On success the card is taken out of player 0's
    /// hand and the group is laid out again with player 0.
    /// </summary>
    public bool AddCard(Card card, int overCardIndex)
    {
        bool added = false;
        //double
        if (!Table.instance.players[seriPlayer].doubleState)
        {
            // Second card of a group. Same suit and numbers one apart makes a SERI, e.g. 5 and 6.
            // The only wrap allowed is a 13 joining a lone 1.
            if (per.Count == 1)
            {
                if ((per[0].suit == card.suit && Mathf.Abs(per[0].no - card.no) == 1) || (per[0].suit == card.suit && per[0].no == 1 && card.no == 13))
                {
                    type = perType.SERI;
                    added = true;
                    removeCardFromPer(card);
                    per.Add(card);
                }
                else if (per[0].no == card.no && per[0].suit != card.suit)
                {
                    // Same number in a different suit, e.g. two 7s of different suits, makes a
                    // CIFT.
                    type = perType.CIFT;
                    added = true;
                    removeCardFromPer(card);
                    per.Add(card);
                }
                else
                {
                    // Neither pattern matched. A pair is still accepted when exactly one of the
                    // two cards is a joker; type stays as it was and Organize decides it.
                    if (card.isJoker != per[0].isJoker) {
                        added = true;
                        removeCardFromPer(card);
                        per.Add(card);
                        card.resetJoker();
                    }
                }
            }
            else if (per.Count > 1)
            {

                #region SERI
                // Extending an existing run of two or more cards.
                if (type == perType.SERI)
                {
                    if (!card.isJoker)
                    {
                        // && binds tighter than ||, so there are three alternatives: the card
                        // matches the suit of a non-joker first card, of a non-joker last card,
                        // or, when both ends are jokers, of the second card.
                        if (!per[0].isJoker && per[0].suit == card.suit || !per[per.Count - 1].isJoker && per[per.Count - 1].suit == card.suit || per[0].isJoker && per[per.Count - 1].isJoker && per[1].suit == card.suit)
                        {
                            // Treats the run as increasing when first < last and first is not 1,
                            // when it ends 13,1, or when it starts 1,2. Examples: 3,4,5 and
                            // 12,13,1 count as increasing; 5,4,3 does not.
                            if (per[0].no < per[per.Count - 1].no && per[0].no != 1 || per[per.Count - 1].no == 1 && per[per.Count - 2].no == 13 || per[0].no == 1 && per[1].no == 2)
                            {
                                isIncreasing = true;
                                // Increasing run: a card one below the first goes in front, e.g. 2
                                // before 3,4,5.
                                if (per[0].no - card.no == 1)
                                {
                                    added = true;
                                    removeCardFromPer(card);
                                    per.Insert(0, card);
                                }
                                else if (card.no - per[per.Count - 1].no == 1 && per[per.Count - 1].no != 1 || card.no == 1 && per[per.Count - 1].no == 13)
                                {

                                    // Also accepts a card one above the last unless the last is 1,
                                    // and a 1 after a 13, so 11,12,13 takes a 1 here.
                                    added = true;
                                    removeCardFromPer(card);
                                    per.Add(card);
                                }

                            }
                            else
                            {
                                // Decreasing run: a card one above the first goes in front, e.g. 6
                                // before 5,4,3, and a 1 may go in front of a 13.
                                isIncreasing = false;
                                if (card.no - per[0].no == 1 && per[0].no != 1 || card.no == 1 && per[0].no == 13)
                                {
                                    added = true;
                                    removeCardFromPer(card);
                                    per.Insert(0, card);
                                }
                                else if (per[per.Count - 1].no - card.no == 1)
                                {
                                    // A card one below the last closes a decreasing run, e.g.
                                    // 5,4,3 takes 2.
                                    added = true;
                                    removeCardFromPer(card);
                                    per.Add(card);
                                }

                            }
                            // No end fits, so each joker inside the run whose stored suit and
                            // number equal this card is swapped out through ConvertJoker with
                            // player 0. Jokers in a run carry the value they stand in for.
                            if (!added)
                            {
                                for (int i = 0; i < per.Count; i++)
                                {
                                    if (per[i].isJoker && per[i].suit == card.suit && per[i].no == card.no)
                                    {
                                        added = true;
                                        removeCardFromPer(card);
                                        ConvertJoker(card, i, 0);
                                    }
                                }
                            }
                        }
                    }
                    else if (card.isJoker)
                    {
                        // A joker is refused at the front when the first card is 1.
                        if (overCardIndex == 0 && per[0].no != 1)
                        {
                            added = true;
                            removeCardFromPer(card);
                            card.resetJoker();
                            // A run headed by 13 is extended in front with a 1 of the same suit.
                            if (per[0].no == 13)
                            {
                                card.suit = per[0].suit;
                                card.no = 1;
                                isIncreasing = false;
                            }
                            else
                            {
                                card.suit = per[0].suit;
                                // Otherwise the joker continues the step between the first two
                                // cards. For 4,5,6 it becomes 4-(5-4)=3; for 6,5,4 it becomes
                                // 6-(5-6)=7.
                                card.no = per[0].no - (per[1].no - per[0].no);
                                if (per[0].no < per[1].no)
                                {
                                    isIncreasing = true;
                                }
                                else
                                {
                                    isIncreasing = false;
                                }
                            }
                            per.Insert(0, card);
                        }
                        else if (overCardIndex != 0 && per[per.Count - 1].no != 1)
                        {
                            // A joker at the end is refused when the last card is 1.
                            added = true;
                            removeCardFromPer(card);
                            card.resetJoker();
                            // A run ending in 13 gets 12 if it starts with 1, otherwise 1. The
                            // direction flag is set to match each of these cases.
                            if (per[per.Count - 1].no == 13)
                            {
                                if (per[0].no == 1)
                                {
                                    card.suit = per[per.Count - 1].suit;
                                    card.no = 12;
                                    isIncreasing = false;
                                }
                                else if (per[0].no == 12)
                                {
                                    card.suit = per[per.Count - 1].suit;
                                    card.no = 1;
                                    isIncreasing = true;
                                }
                                else
                                {
                                    card.suit = per[per.Count - 1].suit;
                                    card.no = 1;
                                    isIncreasing = true;
                                }

                            }
                            else
                            {
                                card.suit = per[per.Count - 1].suit;
                                // Continues the step between the last two cards. For 4,5,6 the
                                // joker becomes 6-(5-6)=7; for 6,5,4 it becomes 4-(5-4)=3.
                                card.no = per[per.Count - 1].no - (per[per.Count - 2].no - per[per.Count - 1].no);
                                if (per[0].no < per[1].no)
                                {
                                    isIncreasing = true;
                                }
                                else
                                {
                                    isIncreasing = false;
                                }
                            }
                            per.Add(card);
                        }
                    }
                }
                #endregion
                #region CIFT
                else if (type == perType.CIFT)
                {
                    // A real card with the group's number joins a CIFT only if no non-joker
                    // already has its suit. The loop breaks at the first clash and leaves added
                    // false.
                    if (per[0].no == card.no && !card.isJoker)
                    {
                        bool placed = false;
                        for (int i = 0; i < per.Count; i++)
                        {
                            if (per[i].isJoker || (!per[i].isJoker && per[i].suit != card.suit))
                            {
                                added = true;
                            }
                            else
                            {
                                added = false;
                                break;
                            }
                        }
                        if (added)
                        {
                            for (int i = 0; i < per.Count; i++)
                            {
                                if (per[i].isJoker && per[i].suit == card.suit && per[i].no == card.no)
                                {
                                    removeCardFromPer(card);
                                    ConvertJoker(card, i, 0);
                                    placed = true;
                                    break;
                                }
                            }
                            if (!placed)
                            {
                                removeCardFromPer(card);
                                per.Add(card);
                            }
                        }
                    }
                    else if (card.isJoker && per.Count < 4)
                    {
                        // A joker joins a CIFT only while it has fewer than four cards. It copies
                        // the number of its neighbour: after an insert at the front that neighbour
                        // is per[1], and after an append it is per[0].
                        if (overCardIndex == 0)
                        {
                            added = true;
                            removeCardFromPer(card);
                            per.Insert(0, card);
                            card.no = per[1].no;
                        }
                        else
                        {
                            added = true;
                            removeCardFromPer(card);
                            per.Add(card);
                            card.no = per[0].no;
                        }

                        // Suits not held by any card in the group. With one left the joker takes
                        // it. With two, both candidates are stored on Table.instance and the
                        // card's ChooseJoker is called, with selectedJoker pointing at the card.
                        // With any other count no suit is set here.
                        var suitList = createSuitList(per);
                        if (suitList.Count == 1)
                        {
                            card.suit = suitList[0];
                        }
                        else if (suitList.Count == 2)
                        {
                            Table.instance.firstJokerCard = new CardClass(suitList[0], per[1].no);
                            Table.instance.secondJokerCard = new CardClass(suitList[1], per[1].no);
                            card.ChooseJoker(Table.instance.firstJokerCard, Table.instance.secondJokerCard);
                            Table.instance.selectedJoker = card;
                        }
                    }
                }
                #endregion
                #region EMPTY
                else if (type == perType.NAN)
                {

                    // A NAN group of two or more cards, which Organize produces from a pair
                    // holding a joker. This branch handles a real card at 0 and a joker at 1.
                    if (per[1].isJoker)
                    {
                        if (per[0].suit == card.suit)
                        {
                            // The card is two below the real one, or 12 below a 1, and is
                            // appended. For example, 7,J,5 becomes a decreasing run with the joker
                            // set to 5+1=6.
                            if (per[0].no - card.no == 2 || (card.no == 12 && per[0].no == 1))
                            {
                                added = true;
                                removeCardFromPer(card);
                                per.Add(card);
                                type = perType.SERI;
                                per[1].resetJoker();
                                per[1].suit = per[0].suit;
                                per[1].no = per[2].no + 1;
                                isIncreasing = false;
                            }
                            else if (card.no - per[0].no == 2 || (card.no == 1 && per[0].no == 12))
                            {
                                // The card is two above the real one, e.g. 5,J,7, so the joker
                                // becomes 5+1=6. With 12 and 1 the joker becomes 13.
                                added = true;
                                removeCardFromPer(card);
                                per.Add(card);
                                type = perType.SERI;
                                per[1].resetJoker();
                                per[1].suit = per[0].suit;
                                per[1].no = per[0].no + 1;
                                isIncreasing = true;
                            }
                            else if (per[0].no - card.no == 1)
                            {
                                // The card is one below the real one and goes in front, pushing
                                // the joker to index 2. For example, a 5 on 6,J gives 5,6,7.
                                added = true;
                                removeCardFromPer(card);
                                per.Insert(0, card);
                                type = perType.SERI;
                                per[2].resetJoker();
                                per[2].suit = per[0].suit;
                                per[2].no = per[1].no + 1;
                                isIncreasing = true;
                            }
                            else if (card.no - per[0].no == 1)
                            {
                                // The card is one above the real one and goes in front. For
                                // example, a 7 on 6,J gives 7,6,5.
                                added = true;
                                removeCardFromPer(card);
                                per.Insert(0, card);
                                type = perType.SERI;
                                per[2].resetJoker();
                                per[2].suit = per[0].suit;
                                per[2].no = per[1].no - 1;
                                isIncreasing = false;
                            }
                        }
                        else if (per[0].no == card.no && per[0].suit != card.suit)
                        {
                            // A matching number in another suit turns the pair into a CIFT. The
                            // joker takes the number, and the two candidate suits are left on
                            // Table.instance for the later choice, with selectedJoker set to the
                            // joker at index 1.
                            added = true;
                            removeCardFromPer(card);
                            per.Add(card);
                            type = perType.CIFT;

                            var suitList = createSuitList(per);

                            per[1].no = per[0].no;
                            Table.instance.firstJokerCard = new CardClass(suitList[0], per[1].no);
                            Table.instance.secondJokerCard = new CardClass(suitList[1], per[1].no);
                            card.ChooseJoker(Table.instance.firstJokerCard, Table.instance.secondJokerCard);
                            Table.instance.selectedJoker = per[1];
                        }
                    }
                    else if (per[0].isJoker)
                    {
                        // Mirror case with the joker at index 0 and the real card at 1.
                        if (per[1].suit == card.suit)
                        {

                            // The card is one below the real one and is appended. For example,
                            // J,6,5 sets the joker to 6+(6-5)=7. If the real card is 13, the joker
                            // becomes 1.
                            if (per[1].no - card.no == 1 || (card.no == 12 && per[1].no == 13))
                            {
                                added = true;
                                removeCardFromPer(card);
                                per.Add(card);
                                type = perType.SERI;
                                per[0].resetJoker();
                                per[0].suit = per[1].suit;

                                if (per[1].no == 13)
                                {
                                    per[0].no = 1;
                                }
                                else
                                {
                                    per[0].no = per[1].no + (per[1].no - per[2].no);
                                }
                                isIncreasing = false;
                            }
                            else if (card.no - per[1].no == 1 || (card.no == 1 && per[1].no == 13))
                            {
                                // The card is one above the real one and is appended. For example,
                                // J,6,7 sets the joker to 6-(7-6)=5. If the real card is 13, the
                                // joker becomes 12.
                                added = true;
                                removeCardFromPer(card);
                                per.Add(card);
                                type = perType.SERI;
                                per[0].resetJoker();
                                per[0].suit = per[1].suit;

                                if (per[1].no == 13)
                                {
                                    per[0].no = 12;
                                }
                                else
                                {
                                    per[0].no = per[1].no - (per[2].no - per[1].no);
                                }
                                isIncreasing = true;
                            }
                            else if (card.no - per[1].no == 2)
                            {
                                // The card is two above the real one and goes in front, leaving
                                // the joker in the middle. For example, 8,J,6 sets the joker to
                                // (8+6)/2=7.
                                added = true;
                                removeCardFromPer(card);
                                per.Insert(0, card);
                                type = perType.SERI;
                                per[1].resetJoker();
                                per[1].suit = per[0].suit;
                                per[1].no = (per[0].no + per[2].no) / 2;
                                isIncreasing = false;
                            }
                            else if (per[1].no - card.no == 2)
                            {
                                // The card is two below the real one. For example, 4,J,6 sets the
                                // joker to (4+6)/2=5 and marks the run increasing.
                                added = true;
                                removeCardFromPer(card);
                                per.Insert(0, card);
                                type = perType.SERI;
                                per[1].resetJoker();
                                per[1].suit = per[0].suit;
                                per[1].no = (per[0].no + per[2].no) / 2;
                                isIncreasing = true;
                            }

                        }
                        else if (per[1].no == card.no && per[1].suit != card.suit)
                        {
                            // Same CIFT conversion as above, with the joker at index 0.
                            added = true;
                            removeCardFromPer(card);
                            per.Add(card);
                            type = perType.CIFT;
                            var suitList = createSuitList(per);

                            per[0].no = per[1].no;
                            Table.instance.firstJokerCard = new CardClass(suitList[0], per[1].no);
                            Table.instance.secondJokerCard = new CardClass(suitList[1], per[1].no);
                            card.ChooseJoker(Table.instance.firstJokerCard, Table.instance.secondJokerCard);
                            Table.instance.selectedJoker = per[0];
                        }

                    }
                }
                #endregion
            }
        }
        else
        {
            // doubleState rules: a group holds copies of one card, with the same number and suit.
            if (per.Count == 1)
            {
                if (!card.isJoker)
                {
                    // A real card joins a lone real card only as an exact match.
                    if (per[0].no == card.no && per[0].suit == card.suit)
                    {
                        added = true;
                        removeCardFromPer(card);
                        per.Add(card);
                    }
                    else if (per[0].isJoker)
                    {
                        // A lone joker takes on the values of the real card that joins it.
                        added = true;
                        removeCardFromPer(card);
                        per.Add(card);
                        per[0].no = card.no;
                        per[0].suit = card.suit;
                    }
                }
                else if (!per[0].isJoker)
                {
                    // A joker joining a lone real card copies that card's number and suit.
                    Debug.Log(per[0].no + " " + per[0].suit);
                    added = true;
                    removeCardFromPer(card);
                    card.no = per[0].no;
                    card.suit = per[0].suit;
                    per.Add(card);
                }
            }
            else if (per.Count == 2)
            {
                // In a pair, a real card equal to the joker's stored values replaces it through
                // ConvertJoker, which updates the group and the hand itself.
                if (per[0].isJoker)
                {
                    if (card.no == per[0].no && card.suit == per[0].suit)
                    {
                        ConvertJoker(card, 0, 0);
                    }
                }
                else if (per[1].isJoker)
                {
                    if (card.no == per[1].no && card.suit == per[1].suit)
                    {
                        ConvertJoker(card, 1, 0);
                    }
                }
            }
        }
        // An empty group accepts any card, whichever rule set applied above.
        if (per.Count == 0)
        {
            added = true;
            removeCardFromPer(card);
            per.Add(card);
        }
        // Clears player 0's over-card references and removes the card from that hand only if it is
        // there, so cards moved between groups are also handled.
        if (added)
        {
            Table.instance.players[0].overCard = null;
            Table.instance.players[0].lastOverCard = null;
            if (Table.instance.players[0].hand.Contains(card))
            {
                Table.instance.players[0].hand.Remove(card);
            }
            card.deselectCard(Card.State.Serie);
            Organize(0);
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Starts from the four suit strings and removes the suit of each card. List.Remove drops only
    /// the first match and ignores a missing value, so repeated or unknown suits do no harm.
    /// Example: cards of two suits leave the other two.
    /// </summary>
    public List<string> createSuitList(List<Card> cards)
    {
        List<string> newSuitList = new List<string>();
        newSuitList.Add("Kupa");
        newSuitList.Add("Karo");
        newSuitList.Add("Maca");
        newSuitList.Add("Sinek");
        for (int i = 0; i < cards.Count; i++)
        {
            newSuitList.Remove(cards[i].suit);
        }

        return newSuitList;
    }

    /// <summary>
    /// Public entry that runs CollectPer as a coroutine on this component.
    /// </summary>
    public void CollectPerEnumerator()
    {
        StartCoroutine(CollectPer());
    }

    IEnumerator CollectPer()
    {
        // Fires only for exactly four cards of type CIFT, with IsFirst2SeriesDealt set and none of
        // the four a joker.
        if (per.Count == 4 && type == perType.CIFT)
            if (Table.instance.IsFirst2SeriesDealt == true)
                if (!per[0].isJoker && !per[1].isJoker && !per[2].isJoker && !per[3].isJoker)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        per[i].isLocked = true;
                    }
                    for (int i = 0; i < 4; i++)
                    {
                        // Each card is inserted at index 0 of the grave list, so the last card of
                        // per ends up first there.
                        Table.instance.grave.GetComponent<Grave>().grave.Insert(0, per[i]);
                        per[i].state = Card.State.Grave;
                    }
                    Table.instance.grave.GetComponent<Grave>().Organize();
                    type = perType.NAN;
                    // per still holds the cards during the CARD_SPEED wait and is cleared only
                    // afterwards.
                    yield return new WaitForSeconds(Table.instance.CARD_SPEED);
                    per.Clear();
                }
    }

    /// <summary>
    /// Looks through every Seri child of Table.instance.seriler, including this one, and removes
    /// the card from the first group holding it. That group is then re-laid out with player 0 and
    /// the card's joker state is reset. Returns false when no group holds the card, e.g. for a card
    /// coming from a hand.
    /// </summary>
    public bool removeCardFromPer(Card card)
    {
        for (int i = 0; i < Table.instance.seriler.childCount; i++)
        {
            if (Table.instance.seriler.GetChild(i).GetComponent<Seri>().per.Contains(card))
            {
                Table.instance.seriler.GetChild(i).GetComponent<Seri>().per.Remove(card);
                Table.instance.seriler.GetChild(i).GetComponent<Seri>().Organize(0);
                card.resetJoker();
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// _playerId chooses whose controllerType decides whether jokers are reset; the layout itself
    /// depends on seriPlayer. Groups larger than two keep the type AddCard gave them.
    /// </summary>
    public void Organize(int _playerId)
    {
        if (per.Count == 0)
        {
            type = perType.NAN;
        }
        else if (per.Count == 1)
        {
            // A lone joker is reset only when the given player is a PLAYER controller.
            type = perType.NAN;
            if (Table.instance.players[_playerId].controllerType == ControllerType.PLAYER && per[0].isJoker)
            {
                per[0].resetJoker();
            }
        }
        else if (!Table.instance.players[seriPlayer].doubleState)
        {

            // A pair holding a joker has no kind yet. Both cards are reset for a PLAYER
            // controller, so a joker's earlier value does not stick.
            if (per.Count == 2)
            {
                if (per[0].isJoker || per[1].isJoker)
                {
                    type = perType.NAN;
                    if (Table.instance.players[_playerId].controllerType == ControllerType.PLAYER)
                    {
                        per[0].resetJoker();
                        per[1].resetJoker();
                    }
                }
            }
        }

        // The spread is shared by all cards, e.g. 4 cards are 10/4=2.5 units apart. The value 5 is
        // used only when the group is empty, which places nothing.
        float cardSpacing = 5;
        if (per.Count > 0)
        {
            cardSpacing = 10f / (float)per.Count;
        }
        for (int i = 0; i < per.Count; i++)
        {
            // Records player, group and index on each card. The anchor name joins them, e.g.
            // player 0 and group 2 give "Seri02".
            per[i].seriePlace[0] = seriPlayer;
            per[i].seriePlace[1] = seriNo;
            per[i].seriePlace[2] = i;
            if (type == perType.SERI)
            {
                // Run offset: the first card sits at 0, the second at -3, and the rest share the
                // next 6 units without reaching -9. With 5 cards, the last card (index 4) sits at
                // -3-(6/4)*3=-7.5.
                float runOffset = -cardSpacing * i;
                if (i == 0)
                {
                    runOffset = 0;
                }
                else if (i == 1)
                {
                    runOffset = -3;
                }
                else
                {
                    runOffset = -3 - ((6f / (float)(per.Count - 1)) * (float)(i - 1));
                }

                // Seats 0 and 2 lay runs along -z, seat 1 along +x and seat 3 along -x. Each later
                // card is raised by 0.01 in y so overlapping cards stack in list order.
                if (seriPlayer == 0 || seriPlayer == 2)
                {

                    if (!per[i].isJoker)
                    {
                        per[i].transform.DOMove(Table.instance.seriler.FindChild("Seri" + per[i].seriePlace[0] + per[i].seriePlace[1]).position + new Vector3(0, (i + 1) * 0.01f, runOffset), Table.instance.CARD_SPEED * 0.5f, false);
                        per[i].transform.DORotate(new Vector3(0, transform.localEulerAngles.y + 180, 0), Table.instance.CARD_SPEED * 0.5f);
                    }
                    else
                    {
                        // A joker that is not last is shifted 3 units along -x and turned 15
                        // degrees less, which sets it apart from the real cards.
                        per[i].transform.DOMove(Table.instance.seriler.FindChild("Seri" + per[i].seriePlace[0] + per[i].seriePlace[1]).position + new Vector3(i == per.Count - 1 ? 0 : 1 * -3, (i + 1) * 0.01f, runOffset), Table.instance.CARD_SPEED * 0.5f, false);
                        per[i].transform.DORotate(new Vector3(0, transform.localEulerAngles.y + 180 - 15f, 0), Table.instance.CARD_SPEED * 0.5f);
                    }
                }
                else if (seriPlayer == 1)
                {

                    // Seat 1 negates the offset so the run grows along +x; a non-last joker is
                    // shifted 3 units along +z.
                    if (!per[i].isJoker)
                    {
                        per[i].transform.DOMove(Table.instance.seriler.FindChild("Seri" + per[i].seriePlace[0] + per[i].seriePlace[1]).position + new Vector3(-runOffset, (i + 1) * 0.01f, 0), Table.instance.CARD_SPEED * 0.5f, false);
                        per[i].transform.DORotate(new Vector3(0, transform.localEulerAngles.y + 180, 0), Table.instance.CARD_SPEED * 0.5f);
                    }
                    else
                    {
                        per[i].transform.DOMove(Table.instance.seriler.FindChild("Seri" + per[i].seriePlace[0] + per[i].seriePlace[1]).position + new Vector3(-runOffset, (i + 1) * 0.01f, i == per.Count - 1 ? 0 : 1 * 3), Table.instance.CARD_SPEED * 0.5f, false);
                        per[i].transform.DORotate(new Vector3(0, transform.localEulerAngles.y + 180, 0), Table.instance.CARD_SPEED * 0.5f);
                    }
                }
                else if (seriPlayer == 3)
                {

                    // Seat 3 uses the offset as it is, so the run grows along -x.
                    if (!per[i].isJoker)
                    {
                        per[i].transform.DOMove(Table.instance.seriler.FindChild("Seri" + per[i].seriePlace[0] + per[i].seriePlace[1]).position + new Vector3(runOffset, (i + 1) * 0.01f, 0), Table.instance.CARD_SPEED * 0.5f, false);
                        per[i].transform.DORotate(new Vector3(0, transform.localEulerAngles.y + 180, 0), Table.instance.CARD_SPEED * 0.5f);
                    }
                    else
                    {
                        per[i].transform.DOMove(Table.instance.seriler.FindChild("Seri" + per[i].seriePlace[0] + per[i].seriePlace[1]).position + new Vector3(runOffset, (i + 1) * 0.01f, i == per.Count - 1 ? 0 : 1 * 3), Table.instance.CARD_SPEED * 0.5f, false);
                        per[i].transform.DORotate(new Vector3(0, transform.localEulerAngles.y + 180, 0), Table.instance.CARD_SPEED * 0.5f);
                    }
                }
            }
            else
            {
                // Groups other than SERI are spaced evenly, e.g. 4 cards at z = 0, -2.5, -5 and
                // -7.5 for seats 0 and 2.
                if (seriPlayer == 0 || seriPlayer == 2)
                {
                    if (!per[i].isJoker)
                    {
                        per[i].transform.DOMove(Table.instance.seriler.FindChild("Seri" + per[i].seriePlace[0] + per[i].seriePlace[1]).position + new Vector3(0, (i + 1) * 0.01f, (-i) * cardSpacing), Table.instance.CARD_SPEED * 0.5f, false);
                        per[i].transform.DORotate(new Vector3(0, transform.localEulerAngles.y + 180, 0), Table.instance.CARD_SPEED * 0.5f);
                    }
                    else
                    {
                        per[i].transform.DOMove(Table.instance.seriler.FindChild("Seri" + per[i].seriePlace[0] + per[i].seriePlace[1]).position + new Vector3((i == per.Count - 1 ? 0 : 1) * -3, (i + 1) * 0.01f, (-i) * cardSpacing), Table.instance.CARD_SPEED * 0.5f, false);
                        per[i].transform.DORotate(new Vector3(0, transform.localEulerAngles.y + 180 - 15f, 0), Table.instance.CARD_SPEED * 0.5f);
                    }
                }
                else if (seriPlayer == 1)
                {
                    // Seat 1 spreads the cards along +x.
                    if (!per[i].isJoker)
                    {
                        per[i].transform.DOMove(Table.instance.seriler.FindChild("Seri" + per[i].seriePlace[0] + per[i].seriePlace[1]).position + new Vector3(i * cardSpacing, (i + 1) * 0.01f, 0), Table.instance.CARD_SPEED * 0.5f, false);
                        per[i].transform.DORotate(new Vector3(0, transform.localEulerAngles.y + 180, 0), Table.instance.CARD_SPEED * 0.5f);
                    }
                    else
                    {
                        Debug.Log("4");
                        per[i].transform.DOMove(Table.instance.seriler.FindChild("Seri" + per[i].seriePlace[0] + per[i].seriePlace[1]).position + new Vector3(i * cardSpacing, (i + 1) * 0.01f, i == per.Count - 1 ? 0 : 1 * 3), Table.instance.CARD_SPEED * 0.5f, false);
                        per[i].transform.DORotate(new Vector3(0, transform.localEulerAngles.y + 180, 0), Table.instance.CARD_SPEED * 0.5f);
                    }
                }
                else if (seriPlayer == 3)
                {
                    // Seat 3 spreads the cards along -x.
                    if (!per[i].isJoker)
                    {
                        per[i].transform.DOMove(Table.instance.seriler.FindChild("Seri" + per[i].seriePlace[0] + per[i].seriePlace[1]).position + new Vector3((-i) * cardSpacing, (i + 1) * 0.01f, 0), Table.instance.CARD_SPEED * 0.5f, false);
                        per[i].transform.DORotate(new Vector3(0, transform.localEulerAngles.y + 180, 0), Table.instance.CARD_SPEED * 0.5f);
                    }
                    else
                    {
                        per[i].transform.DOMove(Table.instance.seriler.FindChild("Seri" + per[i].seriePlace[0] + per[i].seriePlace[1]).position + new Vector3((-i) * cardSpacing, (i + 1) * 0.01f, i == per.Count - 1 ? 0 : 1 * 3), Table.instance.CARD_SPEED * 0.5f, false);
                        per[i].transform.DORotate(new Vector3(0, transform.localEulerAngles.y + 180, 0), Table.instance.CARD_SPEED * 0.5f);
                    }
                }
            }

            // The last card is also turned to the unangled rotation, in line with last jokers
            // getting no sideways shift above.
            if (i == per.Count - 1)
            {

                per[i].transform.DORotate(new Vector3(0, transform.localEulerAngles.y + 180, 0), Table.instance.CARD_SPEED * 0.5f);
            }
        }
    }

    /// <summary>
    /// Swaps a real card in for the joker at jokerIndex. For example, with 4,J(5),6 and a real 5,
    /// the joker returns to the player's hand reset and in Hand state, and the run becomes 4,5,6.
    /// The card goes into the same index so the run order holds, and it is locked.
    /// </summary>
    public void ConvertJoker(Card card, int jokerIndex, int _playerId)
    {
        Table.instance.players[_playerId].hand.Add(per[jokerIndex]);
        Table.instance.players[_playerId].hand[Table.instance.players[_playerId].hand.Count - 1].state = Card.State.Hand;
        Table.instance.players[_playerId].hand[Table.instance.players[_playerId].hand.Count - 1].resetJoker();
        per.RemoveAt(jokerIndex);
        Table.instance.players[_playerId].hand.Remove(card);
        per.Insert(jokerIndex, card);
        card.isLocked = true;
        Organize(_playerId);
        // Re-lays out the player's hand after it gained the joker and lost the card.
        Table.instance.players[_playerId].OrganizeCards();
    }

    /// <summary>
    /// Serialises the group id, the type name, the direction and each card's own json, in per
    /// order.
    /// </summary>
    public JSONObject json()
    {
        var jsonObject = new JSONObject(JSONObject.Type.OBJECT);
        jsonObject.AddField("id", this.seriNo);
        jsonObject.AddField("type", this.type.ToString());
        jsonObject.AddField("isIncreasing", this.isIncreasing);
        var jsonCards = new JSONObject(JSONObject.Type.OBJECT);
        for (int i = 0; i < this.per.Count; i++)
        {
            jsonCards.Add(this.per[i].json());
        }

        jsonObject.AddField("cards", jsonCards);
        return jsonObject;
    }
}
