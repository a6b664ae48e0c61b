/*
 * A candidate series (per) of cards, with a validity flag, type, number range and value. AddCard
 * orders the first two cards and InsertCard places a card at an index; both then widen minNo and
 * maxNo. The constructor's minNo 13 and maxNo -1 let the first card set both. clone makes a new
 * list holding the same Card objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class SerieClass {
    public List<Card> cards;
    public bool isValid;
    public perType type;
    public int maxNo;
    public int minNo;
    public int serieValue;

    public SerieClass() {
        cards = new List<Card>();
        isValid = false;
        type = perType.NAN;
		minNo = 13;
		maxNo = -1;
        serieValue = 0;
    }

    /// <summary>
    /// With one card already held, the new card goes before or after it. 12 or 13 followed by 1
    /// counts as ascending, so 1 can follow a king or queen, and a king or queen goes before a 1.
    /// </summary>
    public void AddCard(Card card) {
        if (cards.Count == 1) {
            // Examples: held 13 and new 1 gives [13, 1]; held 5 and new 3 gives [3, 5]; held 1 and
            // new 12 gives [12, 1]; equal numbers are appended.
            if((cards[0].no == 13 && card.no == 1) || (cards[0].no == 12 && card.no == 1) || (cards[0].no <= card.no && !(cards[0].no == 1 && card.no >= 12))) {
                cards.Add(card);
            } else if ((cards[0].no == 1 && card.no == 13) || (cards[0].no == 1 && card.no == 12) || cards[0].no > card.no) {
                cards.Insert(0, card);
            }
        } else {
            // With none or two or more cards held, the card is appended and order is left to the
            // caller.
            cards.Add(card);
        }

		// The range is widened over all cards and never narrowed, so removing cards elsewhere does
		// not shrink it.
		for (int i = 0; i < cards.Count; i++) {
			maxNo = Mathf.Max(maxNo, cards[i].no);
			minNo = Mathf.Min(minNo, cards[i].no);
		}
    }

    public void InsertCard(int index, Card card) {
        cards.Insert(index, card);

		for (int i = 0; i < cards.Count; i++) {
			maxNo = Mathf.Max(maxNo, cards[i].no);
			minNo = Mathf.Min(minNo, cards[i].no);
		}
    }

    /// <summary>
    /// serieValue is not copied and stays at the constructor's 0.
    /// </summary>
    public SerieClass clone() {
        SerieClass perClone = new SerieClass();

        perClone.cards = new List<Card>();
        perClone.cards.AddRange(cards);
        perClone.isValid = isValid;
        perClone.type = type;
        perClone.maxNo = maxNo;
        perClone.minNo = minNo;

        return perClone;
    }

    /// <summary>
    /// Lists each card as suit, number and " / ", then the value, for example "Kupa 5 / Kupa 6 /
    /// 0".
    /// </summary>
    public override string ToString() {
        string returnString = string.Empty;

        for (int i = 0; i < cards.Count; i++) {
            returnString += cards[i].suit + " " + cards[i].no + " / ";
        }

        returnString += serieValue;

        return returnString;
    }
}
