/*
 * Sets up scripted tutorial deals on the shared card table. prepareCards is the entry point. It
 * first wipes the table state held by the Table and GameMenu singletons: the deck list, the grave,
 * every Seri's per list, and each player's hand and flags. It then uses the static gameNo to pick
 * a dealer and one of two hard-coded card orders, resets every card object under the deck
 * transform, and has Deck organize itself. Both arrange methods fill the Deck's list by looking up
 * card GameObjects by name through findCardAtDeck, so the named cards must already be children of
 * Table.instance.deck when they run.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// All members are static, so they are called on the class itself. They work through the Table and
/// GameMenu singletons and never through fields of a Tutorial instance.
/// </summary>
public class Tutorial : MonoBehaviour
{
    /// <summary>
    /// Static fields keep one value for the whole running game rather than one per component, and
    /// that value survives scene loads. prepareCards resets waitForTooltip but leaves isActive,
    /// gameNo and playState unchanged.
    /// </summary>
    public static bool isActive;
    /// <summary>
    /// Chooses the scripted deal in prepareCards and starts at 1. A value of 1 gives dealer 1 and
    /// the first card order. Every other value, such as 2 or 0, gives dealer 2 and the second
    /// order.
    /// </summary>
    public static int gameNo = 1;
    public static bool waitForTooltip = false;

    public static int playState = 0;

    /// <summary>
    /// Rebuilds the table for a tutorial game from scratch, and the order of the steps matters. The
    /// Deck list is cleared before an arrange method appends to it; otherwise the 106 scripted
    /// cards would land after whatever the previous game left there. The per-card reset and
    /// OrganizeDeck run only once the list holds the new order.
    /// </summary>
    public static void prepareCards() 
    {
        // Reset on every deal, so a value left set by the previous tutorial game does not carry
        // into this one.
        waitForTooltip = false;
        // showChatMenu is read through the TableNode type, so it is static, and switching it off
        // here applies to every reader of that flag.
        TableNode.showChatMenu = false;
        // Makes the double toggle usable again for the new game, alongside the per-player
        // doubleState reset in the loop below.
        Table.instance.doubleToggle.interactable = true;
        // Clearing these lists moves no GameObject. findCardAtDeck searches the deck transform's
        // children, so every scripted card must already be a child of that transform when the
        // arrange step runs.
        Table.instance.deck.GetComponent<Deck>().deck.Clear();
        Table.instance.grave.GetComponent<Grave>().grave.Clear();
        // Every child of seriler must carry a Seri component. Its per list is emptied so that
        // nothing from the previous game remains in it.
        for(int index = 0; index < Table.instance.seriler.childCount; index++)
        {
            Table.instance.seriler.GetChild(index).GetComponent<Seri>().per.Clear();
        }
        // Runs once per entry in players. With four players, for example, indices 0 to 3 each get
        // setDoublePositions called with false, their opened-serie and double flags cleared, and
        // their hand emptied.
        for(int index = 0; index < Table.instance.players.Length; index++)
        {            
            GameMenu.instance.setDoublePositions(index, false);
            Table.instance.players[index].playerHasOpenedSerie = false;
            Table.instance.players[index].doubleState = false;
            Table.instance.players[index].hand.Clear();
        }
        // The dealer is set before the deck list is filled. A gameNo of 1 selects dealer 1 and the
        // first script. Any other value falls to the else branch, so gameNo 2 gives setDealer(2)
        // and arrangeSecondGameCards.
        if(gameNo == 1)
        {
            GameMenu.instance.setDealer(1);
            arrangeFirstGameCards();
        }
        else
        {
            GameMenu.instance.setDealer(2);
            arrangeSecondGameCards();
        }
        // This loop walks the deck transform's children rather than the Deck list. Every card
        // object under that transform is therefore reset, whether or not an arrange method added
        // it to the list.
        for(int index = 0; index < Table.instance.deck.childCount; index++)
        {
            // State goes back to Deck, the lock is released and AIVal returns to 0, so no per-card
            // value from the last game survives into the new deal.
            Table.instance.deck.GetChild(index).GetComponent<Card>().state = Card.State.Deck;
            Table.instance.deck.GetChild(index).GetComponent<Card>().isLocked = false;
            Table.instance.deck.GetChild(index).GetComponent<Card>().AIVal = 0;
            // Called on every child, not only the two jokers. What it changes is decided inside
            // Card.
            Table.instance.deck.GetChild(index).GetComponent<Card>().resetJoker();
        }
        // Runs last, after the Deck list holds the scripted order and every card has been returned
        // to the Deck state.
        Table.instance.deck.GetComponent<Deck>().OrganizeDeck();
    }
    /// <summary>
    /// Appends 106 cards to the Deck list in a fixed order for the first tutorial game, with one
    /// findCardAtDeck lookup per line. Names take the form of a suit word, a rank number and a copy
    /// letter, as in Kupa2A or Maca13B, plus JokerA and JokerB. A card's position in this list is
    /// where it sits in the Deck's list; how that order becomes hands and a draw pile is handled by
    /// Deck.
    /// </summary>
    public static void arrangeFirstGameCards()
    {
        // Each name must match a child GameObject's name exactly. If no child has that name,
        // findCardAtDeck returns null, and that null is appended at this position in the list.
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa2A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek3A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa3A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek2A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo3A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek4A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo4A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca2A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek5A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa5A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa4A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo3B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek7A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca7A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca4A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca5A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo7A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek8A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo5A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca7B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa8A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa9A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca5B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo8A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca8A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa11A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa6A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo9A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek9A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek12A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa8B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa10A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek10A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa1A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo12A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo11A"));
        // In this script the two jokers sit back to back, as the 37th and 38th entries.
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("JokerA"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("JokerB"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca1A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca12A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca9A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa5B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek6A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek2B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca3A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo8B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo10A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca13A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo13A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek4B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo6A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca11A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek8B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek3B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa1B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca10A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo2A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo1A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca4B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek13A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca8B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek1A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo11B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca6A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca10B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek6B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek11A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo7B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca3B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca9B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek10B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo6B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo1B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca12B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca6B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek1B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa11B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek11B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa6B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca13B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa7A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo10B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek13B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek9B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek5B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa7B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa4B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo4B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo9B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo12B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa13A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek12B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa12A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca2B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek7B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa12B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo5B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca11B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca1B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa10B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa13B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo13B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa2B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa3B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa9B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo2B"));
    }
    /// <summary>
    /// Uses the same scheme as the first script: 106 names, in a different order. prepareCards
    /// calls it for any gameNo other than 1, and each script's order is independent of the other.
    /// </summary>
    public static void arrangeSecondGameCards()
    {
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo4A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo3A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca3A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo1A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa4A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa4B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca4A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo2A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca7A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa5A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo9A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo3B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca7B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek5A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca9A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa2A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa10A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek6A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca10A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek2B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa12A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek7A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek10A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca5A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa13A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek9A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek11A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo5A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca13A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo8A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo11A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo7A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca13B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo10A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa11A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa8A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca1A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek11B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca1B"));
        // Here the jokers are split: JokerA is the 40th entry and JokerB the 45th.
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("JokerA"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca8A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca11B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo6A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca3B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("JokerB"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo8B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek13A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek1A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca5B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek3A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo6B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo7B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek8A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa7A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa12B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo13A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo9B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek10B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek6B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek4A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek2A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa13B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo13B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca4B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo12A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek3B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa6A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca12A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca2A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa8B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa6B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa9A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca6A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca9B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo12B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa5B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo2B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo1B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca10B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa3A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek9B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa11B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa10B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa2B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca6B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek12A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca11A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa7B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo5B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca8B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek8B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa9B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek12B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo10B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca12B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa1A"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa1B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek5B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo11B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Karo4B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Maca2B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek4B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek13B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Kupa3B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek1B"));
        Table.instance.deck.GetComponent<Deck>().deck.Add(findCardAtDeck("Sinek7B"));
    }
    /// <summary>
    /// Looks up a card by its GameObject name among the direct children of the deck transform,
    /// scanning from index 0. The first matching child wins, so if two children share a name, the
    /// one earlier in sibling order is returned. Each call can check every child, so a 106-name
    /// script against 106 children costs up to 106 × 106 = 11,236 name comparisons per
    /// prepareCards.
    /// </summary>
    public static Card findCardAtDeck(string _cardtext)
    {
        Card _returnValue = null;
        for(int i = 0;i<Table.instance.deck.childCount;i++)
        {
            // String == in C# is an ordinal, case-sensitive comparison, so "kupa2A" would not
            // match a child named "Kupa2A".
            if(Table.instance.deck.GetChild(i).name == _cardtext)
            {
                // Returns on the first hit without looking further. If the matching child has no
                // Card component, GetComponent gives null, so a name match can still yield null.
                return Table.instance.deck.GetChild(i).GetComponent<Card>();
            }
        }
        // Reached only when no child's name matched, in which case the result is null.
        return _returnValue;
    }
}
