/*
 * A plain suit and number pair, as passed to Card.ChooseJoker for candidate joker faces.
 */
using UnityEngine;

public class CardClass {
    public string suit;
    public int no;

    public CardClass(string cardSuit, int cardNo) {
        suit = cardSuit;
        no = cardNo;
    }
}
