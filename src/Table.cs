/*
 * Runs a four-player card table in Unity. It exposes itself through a static instance and places
 * twenty slot transforms, looked up by two-digit string keys. It also decides whether slots 01 to
 * 05 hold an acceptable layout. OnPlayButtonClicked resets the per-round state and starts the deal
 * through Deck. EndGame either clears everything for the next online round, or marks players over
 * 100 points as burned and picks a result screen. IsFirst2SeriesDealt and doubleToggle are shared
 * round state: once IsValid accepts the opening, the toggle stays locked until one of those two
 * resets runs.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class Table : BaseObject
{
    /// <summary>
    /// Set in Awake, so the Table that ran Awake last is the one every other caller reaches,
    /// including this class's own instance.* calls.
    /// </summary>
    public static Table instance;
    /// <summary>
    /// The inspector value is overwritten in Awake as 0.2 + 0.7 × saved gameSpeed; for example,
    /// gameSpeed 0.5 gives 0.55, and a missing key reads as 0, which gives 0.2.
    /// </summary>
    public float CARD_SPEED = 0.5f; 
    /// <summary>
    /// -1 means no turn yet: the first turnToNextPlayer computes (-1 + 1) % 4 = 0.
    /// </summary>
    public int activePlayer = -1;
    public Player[] players;
    public int starterPlayer;
    public Transform seriler;
    public Transform seri01, seri02, seri03, seri04, seri05;
    public Transform seri11, seri12, seri13, seri14, seri15;
    public Transform seri21, seri22, seri23, seri24, seri25;
    public Transform seri31, seri32, seri33, seri34, seri35;
    public Transform grave, deck;
    public Transform leftMostPos;
	
    /// <summary>
    /// Set only when IsValid accepts an opening, and cleared by OnPlayButtonClicked and the online
    /// branch of EndGame; it switches IsValid from opening rules to follow-up rules.
    /// </summary>
    public bool IsFirst2SeriesDealt = false;
    public bool isCardsDealt = false;

    public Transform jokerMenu;
    public Text messageText;
    public Card selectedJoker = null;
    public CardClass firstJokerCard, secondJokerCard;
    public Toggle doubleToggle;

    void Awake()
    {
        instance = this;
        CARD_SPEED = 0.2f + (PlayerPrefs.GetFloat("gameSpeed")) * 0.7f;
    }

    void Start()
    {
        // Only the first three slots of rows 1 and 3 are moved at runtime, to Common's left or
        // right x and to z values 36, 8 and -20, which are 28 units apart.
        seri11.position = new Vector3(Common.leftPerPos, 0, 36);
        seri12.position = new Vector3(Common.leftPerPos, 0, 8);
        seri13.position = new Vector3(Common.leftPerPos, 0, -20);

        seri31.position = new Vector3(Common.rightPerPos, 0, 36);
        seri32.position = new Vector3(Common.rightPerPos, 0, 8);
        seri33.position = new Vector3(Common.rightPerPos, 0, -20);

        // Keys are row digit (0 to 3) then slot digit (1 to 5); the reset loops build keys as i +
        // "" + j, so all twenty entries must exist, and the dictionary is only created here in
        // Start.
        seriTransformDict = new Dictionary<string, Transform>();
        seriTransformDict.Add("01", seri01);
        seriTransformDict.Add("02", seri02);
        seriTransformDict.Add("03", seri03);
        seriTransformDict.Add("04", seri04);
        seriTransformDict.Add("05", seri05);

        seriTransformDict.Add("11", seri11);
        seriTransformDict.Add("12", seri12);
        seriTransformDict.Add("13", seri13);
        seriTransformDict.Add("14", seri14);
        seriTransformDict.Add("15", seri15);

        seriTransformDict.Add("21", seri21);
        seriTransformDict.Add("22", seri22);
        seriTransformDict.Add("23", seri23);
        seriTransformDict.Add("24", seri24);
        seriTransformDict.Add("25", seri25);

        seriTransformDict.Add("31", seri31);
        seriTransformDict.Add("32", seri32);
        seriTransformDict.Add("33", seri33);
        seriTransformDict.Add("34", seri34);
        seriTransformDict.Add("35", seri35);
    }
    public Dictionary<string, Transform> seriTransformDict;

    /// <summary>
    /// Only slots 01 to 05 are inspected; if all five are empty, the layout counts as valid and no
    /// flag is touched.
    /// </summary>
    public bool IsValid()
    {
        if (seri01.GetComponent<Seri>().per.Count == 0 && seri02.GetComponent<Seri>().per.Count == 0 && seri03.GetComponent<Seri>().per.Count == 0 && seri04.GetComponent<Seri>().per.Count == 0 && seri05.GetComponent<Seri>().per.Count == 0)
        {
            return true;
        }
        else
        {
            // Opening move. In normal mode any two of slots 1 to 3 must hold at least three cards
            // each; slots 4 and 5 are not considered. The fourth clause (all three) is already
            // covered by the first.
            if (IsFirst2SeriesDealt == false)
            {
                if (doubleToggle.isOn == false)
                {
                    if ((seri01.GetComponent<Seri>().per.Count >= 3 && seri02.GetComponent<Seri>().per.Count >= 3) || (seri01.GetComponent<Seri>().per.Count >= 3 && seri03.GetComponent<Seri>().per.Count >= 3) || (seri02.GetComponent<Seri>().per.Count >= 3 && seri03.GetComponent<Seri>().per.Count >= 3) || (seri01.GetComponent<Seri>().per.Count >= 3 && seri02.GetComponent<Seri>().per.Count >= 3 && seri03.GetComponent<Seri>().per.Count >= 3))
                    {
                        IsFirst2SeriesDealt = true;
                        doubleToggle.interactable = false;
                        players[0].playerHasOpenedSerie = true;
                        return true;
                    }
                }
                else
                {
                    // Double-mode opening counts the slots among 01 to 05 that hold exactly two
                    // cards and needs three of them; for example, counts 2,2,2,0,3 give i = 3 and
                    // pass, because a three-card slot adds nothing.
                    int i = 0;
                    if (seri01.GetComponent<Seri>().per.Count == 2)
                    {
                        i++;
                    }
                    if (seri02.GetComponent<Seri>().per.Count == 2)
                    {
                        i++;
                    }
                    if (seri03.GetComponent<Seri>().per.Count == 2)
                    {
                        i++;
                    }
                    if (seri04.GetComponent<Seri>().per.Count == 2)
                    {
                        i++;
                    }
                    if (seri05.GetComponent<Seri>().per.Count == 2)
                    {
                        i++;
                    }
                    if (i >= 3)
                    {
                        players[0].playerHasOpenedSerie = true;
                        IsFirst2SeriesDealt = true;
                        doubleToggle.interactable = false;
                        return true;
                    }
                }
                // A rejected opening returns here without setting IsFirst2SeriesDealt or locking
                // the toggle.
                return false;
            }
            else
            {
                if (doubleToggle.isOn == false)
                {
                    // After the opening, normal mode fails if any of slots 01 to 03 holds one or
                    // two cards, while slots 04 and 05 go unchecked; counts 3,0,4 pass and 3,2,0
                    // fail.
                    if ((seri01.GetComponent<Seri>().per.Count > 0 && seri01.GetComponent<Seri>().per.Count < 3) || (seri02.GetComponent<Seri>().per.Count > 0 && seri02.GetComponent<Seri>().per.Count < 3) || (seri03.GetComponent<Seri>().per.Count > 0 && seri03.GetComponent<Seri>().per.Count < 3))
                    {
                        return false;
                    }
                    else
                    {
                        players[0].playerHasOpenedSerie = true;
                        doubleToggle.interactable = false;
                        return true;
                    }
                }
                else
                {
                    // After the opening, double mode fails only on a single-card slot among all
                    // five; empty slots and slots with two or more cards pass.
                    if (seri01.GetComponent<Seri>().per.Count == 1 || seri02.GetComponent<Seri>().per.Count == 1 || seri03.GetComponent<Seri>().per.Count == 1 || seri04.GetComponent<Seri>().per.Count == 1 || seri05.GetComponent<Seri>().per.Count == 1)
                    {
                
                        return false;
                    }
                    else
                    {
                        players[0].playerHasOpenedSerie = true;
                        doubleToggle.interactable = false;
                        return true;
                    }
                }
            }
        }
    }

    public void OnPlayButtonClicked()
    {
        Debug.Log("Play");
        // The deck is shuffled and reactivated, and the round state is reset, before dealing
        // starts; the tutorial's card preparation also runs before dealCardsEnumerator.
        deck.GetComponent<Deck>().shuffleCards();
        for (int i = 0; i < deck.GetComponent<Deck>().deck.Count; i++)
        {
            deck.GetComponent<Deck>().deck[i].gameObject.SetActive(true);
        }
        IsFirst2SeriesDealt = false;
        doubleToggle.interactable = true;
        isCardsDealt = false;
        deck.GetComponent<Deck>().jokerCutCount = 0;
        for (int i = 0; i < players.Length; i++)
        {
            players[i].controller.turnInProgress = false;
            players[i].HasPickedCard = false;
        }
		for (int i = 0; i < 4; i++) {
			for (int j = 1; j < 6; j++) {
				// Clears every slot's type across all twenty keys; this throws if Start has not
				// yet built seriTransformDict.
				seriTransformDict [i + "" + j].GetComponent<Seri> ().type = perType.NAN;
			}
		}
        if (Tutorial.isActive)
        {
            Tutorial.prepareCards();
        }
		deck.GetComponent<Deck>().dealCardsEnumerator();
    }

    public void showJokerMenu(bool _state)
    {
        if (_state)
        {
            // Starting from scale zero gives the OutBack tween room to pop and overshoot to 1.
            jokerMenu.localScale = Vector3.zero;
            jokerMenu.gameObject.SetActive(true);
            jokerMenu.DOScale(1, 0.3f).SetEase(Ease.OutBack);
        }
        else
        {
            // The menu object is deactivated only in the OnComplete callback, so it stays visible
            // while it shrinks.
            jokerMenu.DOScale(0, 0.3f).SetEase(Ease.InBack).OnComplete(onJokerMenuDisapperComplete);
        }
    }

    public void onJokerMenuDisapperComplete()
    {
        jokerMenu.gameObject.SetActive(false);
    }

    /// <summary>
    /// Needs selectedJoker to be set beforehand; it copies number and suit from the first choice,
    /// then clears the selection and hides the menu.
    /// </summary>
    public void JokerFirstCardClicked()
    {
        selectedJoker.no = firstJokerCard.no;
        selectedJoker.suit = firstJokerCard.suit;

        selectedJoker = null;
        instance.showJokerMenu(false);
    }

    /// <summary>
    /// Same as JokerFirstCardClicked but takes the second choice's number and suit.
    /// </summary>
    public void JokerSecondCardClicked()
    {
        selectedJoker.no = secondJokerCard.no;
        selectedJoker.suit = secondJokerCard.suit;

        selectedJoker = null;
        instance.showJokerMenu(false);
    }

    public void turnToNextPlayer()
    {
        // Advances modulo a fixed 4 rather than players.Length, then skips burned players with at
        // most four extra steps; if all four are burned, it lands back on the first candidate, (a
        // + 5) % 4 = (a + 1) % 4.
        activePlayer = (activePlayer + 1) % 4;
        for (int i = 0; i < 4; i++)
        {
            if (players[activePlayer].burned)
            {
                activePlayer = (activePlayer + 1) % 4;
            }
            else
            {
                break;
            }
        }
    }

    public void setPlayerScores(bool _putsTheJoker, int _senderPlayer)
    {
        // Worth 1, or 2 when the joker was played, doubled if the sender is in double state: the
        // possible values are 1, 2, 2 and 4.
        int addScore = 1;
        if (_putsTheJoker)
        {
            addScore = 2;
        }
        if (players[_senderPlayer].doubleState)
        {
            addScore *= 2;
        }

        // The same amount goes to every player's addScore, each profile then shows that player's
        // current total, and one scoreboard row is added afterward.
        for (int i = 0; i < players.Length; i++)
        {
            players[i].addScore(addScore);
            GameMenu.instance.playerProfiles[i].setScore(players[i].getCurrentScore());
        }
        GameMenu.instance.scoreboard.addItem();
    }

    public void EndGame()
    {
        // While the scoreboard is waiting to auto-restart, repeat calls do nothing.
        if (GameMenu.instance.scoreboard.waitForAutoRestart)
        {
            return;
        }

        if (Common.onlineGame)
        {
            // The online reset reactivates every deck child and clears deck, grave, every slot
            // list and every hand. It does no burn check and ends by arming the auto-restart and
            // showing the scoreboard.
            for (int i = 0; i < instance.deck.childCount; i++)
            {
                instance.deck.GetChild(i).gameObject.SetActive(true);
            }
            IsFirst2SeriesDealt = false;
            doubleToggle.interactable = true;
            isCardsDealt = false;
            deck.GetComponent<Deck>().jokerCutCount = 0;
            for (int i = 0; i < players.Length; i++)
            {
                players[i].controller.turnInProgress = false;
                players[i].HasPickedCard = false;
            }
			for (int i = 0; i < 4; i++) {
				for (int j = 1; j < 6; j++) {
					seriTransformDict [i + "" + j].GetComponent<Seri> ().type = perType.NAN;
				}
			}
            instance.deck.GetComponent<Deck>().deck.Clear();
            instance.grave.GetComponent<Grave>().grave.Clear();
            for (int i = 0; i < instance.seriler.childCount; i++)
            {
                instance.seriler.GetChild(i).GetComponent<Seri>().per.Clear();
            }
            for (int i = 0; i < instance.players.Length; i++)
            {
                instance.players[i].hand.Clear();
                GameMenu.instance.setDoublePositions(i, false);
            }
            instance.doubleToggle.isOn = false;
            GameMenu.instance.scoreboard.waitForAutoRestart = true;
            GameMenu.instance.showScoreBoard(true);
        }
        else
        {
            // Offline, a score above 100 burns a player; the burned flag is never cleared here.
            int burnedPlayerCount = 0;
            for (int i = 0; i < 4; i++)
            {
                if (players[i].getCurrentScore() > 100)
                {
                    players[i].burned = true;
                    burnedPlayerCount++;
                }
            }
            // Three or more burned players end the match, with a loss if player 0 is among them
            // and a win otherwise.
            if (burnedPlayerCount > 2)
            {
                if (players[0].burned)
                {
                    Results.instance.show(resultType.YOU_LOST);
                }
                else
                {
                    Results.instance.show(resultType.YOU_WON);
                    if (Common.onlineGame)
                    {
                        JSONObject o = new JSONObject(JSONObject.Type.OBJECT);
                        o.AddField("token", Common.userToken);
                        o.AddField("ammount", GameMenu.instance.tableTotalFee);
                        SocketIOManager.instance.emit("buyCoin", o);
                    }
                }
            }
            else
            {
                // Otherwise player 0 burning alone shows BURNED; if player 0 survives, the
                // scoreboard is shown and armed for auto-restart.
                if (players[0].burned)
                {
                    Results.instance.show(resultType.BURNED);
                }
                else
                {
                    GameMenu.instance.scoreboard.waitForAutoRestart = true;
                    if (Tutorial.isActive && Tutorial.playState == 17)
                    {
                        GameMenu.instance.showScoreBoard(true, 5000);
                    }
                    else
                    {
                        GameMenu.instance.showScoreBoard(true, 5f);
                    }
                }
            }
        }

    }

    /// <summary>
    /// Starts CollectPerEnumerator on each active child of seriler; inactive children are skipped.
    /// </summary>
    public void checkAllPerForCollect()
    {
        for (int i = 0; i < seriler.childCount; i++)
        {
            if (seriler.GetChild(i).gameObject.activeSelf)
            {
                seriler.GetChild(i).GetComponent<Seri>().CollectPerEnumerator();
            }
        }
    }

    public int getReturnToTableValue()
    {
        // Returns the highest score that is still at most 100, or 0 if none qualifies; scores 40,
        // 95, 120 and 70 give 95.
        int bestValue = 0;
        for (int i = 0; i < 4; i++)
        {
            if (players[i].getCurrentScore() < 101 && players[i].getCurrentScore() > bestValue)
            {
                bestValue = players[i].getCurrentScore();
            }
        }
        return bestValue;
    }

    public void setupNextOfflineGame()
    {
        Debug.Log("setupNextOfflineGame");
        // The double toggle is switched off in both modes; only offline games rotate the starter.
        instance.doubleToggle.isOn = false;
        if (!Common.onlineGame)
        {
            // The starter rotates the same way turnToNextPlayer advances, skipping burned seats,
            // and the next game's active player starts at that seat.
            starterPlayer = (starterPlayer + 1) % 4;
            for (int i = 0; i < 4; i++)
            {
                if (instance.players[starterPlayer].burned)
                {
                    starterPlayer = (starterPlayer + 1) % 4;
                }
                else
                {
                    break;
                }
            }
            instance.activePlayer = starterPlayer;
        }
    }

}
