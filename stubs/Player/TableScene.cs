// Stand-in for Unity's scene file "Scene" (the card table used offline, by the tutorial and
// online): creates the objects, components, names, tags, active states and serialized field values
// the scene holds. Components are created in the order their Start must run (GameManager, Table,
// Players, GameMenu, PlayerProfiles, ChatMenu, Bgr, the cards, and the Deck last, since Deck.Start
// deals). Labels are Text objects named by their lang key (Lang.executeHierarchy localises by name).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PlayerHost
{
    public static class TableScene
    {
        static readonly string[] suits = { "Kupa", "Karo", "Maca", "Sinek" };
        static readonly string[] seatNames = { "South", "West", "North", "East" };

        public static void Build()
        {
            SplashScene.Services();
            Transform prefabs = Make.Templates();

            // An orthographic camera looking down on the table (x/z plane, y up): GameManager and
            // Bgr read the table's edges from its viewport.
            GameObject camGo = Make.Obj("Main Camera");
            camGo.tag = "MainCamera";
            Camera cam = camGo.AddComponent<Camera>();
            cam.orthographic = true;
            cam.orthographicSize = 40;
            camGo.transform.position = new Vector3(0, 100, 4);
            camGo.transform.eulerAngles = new Vector3(90, 0, 0);

            Make.Obj("GameManager").AddComponent<GameManager>();

            // Table: the first round starts with seat 0 (the dealer is the seat before it).
            Table table = Make.Obj("Table").AddComponent<Table>();
            table.activePlayer = 0;
            table.starterPlayer = 0;

            // The 20 series slots "Seri{seat}{1..5}", the only children of seriler; slots 4 and 5
            // are shown only in doubles.
            table.seriler = Make.Obj("Seriler").transform;
            Transform[] slots = new Transform[20];
            for (int p = 0; p < 4; p++)
            {
                for (int s = 1; s <= 5; s++)
                {
                    GameObject go = Make.Obj("Seri" + p + s, table.seriler);
                    go.tag = "SeriFirst";
                    go.transform.position = SlotPosition(p, s);
                    Seri seri = go.AddComponent<Seri>();
                    seri.type = perType.NAN;
                    seri.seriPlayer = p;
                    seri.seriNo = s;
                    seri.per = new List<Card>();
                    go.SetActive(s < 4);
                    slots[p * 5 + s - 1] = go.transform;
                }
            }
            table.seri01 = slots[0]; table.seri02 = slots[1]; table.seri03 = slots[2]; table.seri04 = slots[3]; table.seri05 = slots[4];
            table.seri11 = slots[5]; table.seri12 = slots[6]; table.seri13 = slots[7]; table.seri14 = slots[8]; table.seri15 = slots[9];
            table.seri21 = slots[10]; table.seri22 = slots[11]; table.seri23 = slots[12]; table.seri24 = slots[13]; table.seri25 = slots[14];
            table.seri31 = slots[15]; table.seri32 = slots[16]; table.seri33 = slots[17]; table.seri34 = slots[18]; table.seri35 = slots[19];

            // The discard pile: its pad is the drop target (tag Grave).
            GameObject graveGo = Make.Obj("Grave");
            graveGo.tag = "Grave";
            graveGo.transform.position = new Vector3(14, 0, 5);
            graveGo.AddComponent<Grave>().grave = new List<Card>();
            table.grave = graveGo.transform;

            // The deck object exists from here on (Table.deck); its Deck component comes last.
            GameObject deckGo = Make.Obj("Deck");
            table.deck = deckGo.transform;

            // "Insert at the start of the hand" target; its marker shows only for an empty hand.
            GameObject leftMost = Make.Obj("LeftMost");
            leftMost.tag = "LeftMost";
            leftMost.transform.position = new Vector3(-15, 0, -33);
            leftMost.AddComponent<MeshRenderer>().enabled = false;
            table.leftMostPos = leftMost.transform;

            // Everything visible on screen lives under one canvas root (1600x900).
            Transform canvas = Make.Rect("Canvas", null);

            // Joker menu: child 0 holds the two choices (RawImages showing the card faces).
            RectTransform jokerMenu = Make.Rect("JokerMenu", canvas);
            RectTransform jokerPanel = Make.Image("Panel", jokerMenu).rectTransform;
            JokerChoice("FirstJokerCard", jokerPanel, -100).OnClick(table, "JokerFirstCardClicked");
            JokerChoice("SecondJokerCard", jokerPanel, 100).OnClick(table, "JokerSecondCardClicked");
            Make.Text("CHOOSE_JOKER", jokerPanel);
            jokerMenu.gameObject.SetActive(false);
            table.jokerMenu = jokerMenu;

            RectTransform toggleRt = Make.Rect("DoubleToggle", canvas, -700, -300);
            toggleRt.gameObject.AddComponent<Image>();
            Toggle toggle = toggleRt.gameObject.AddComponent<Toggle>();
            toggle.isOn = false;
            toggle.interactable = true;
            Make.Text("DOUBLE", toggleRt);
            table.doubleToggle = toggle;

            // The four seats: 0 is the user, 1-3 the computer (online and the tutorial change
            // the controllers at Start).
            Vector3[] seatPositions = { new Vector3(0, 0, -33), new Vector3(-60, 0, 4), new Vector3(0, 0, 46), new Vector3(60, 0, 4) };
            table.players = new Player[4];
            for (int i = 0; i < 4; i++)
            {
                GameObject go = Make.Obj("Player" + i);
                go.transform.position = seatPositions[i];
                Player player = go.AddComponent<Player>();
                player.no = i;
                player.controllerType = i == 0 ? ControllerType.PLAYER : ControllerType.AI;
                player.hand = new List<Card>();
                table.players[i] = player;
            }

            GameMenu menu = GameMenu(canvas, prefabs);
            toggle.onValueChanged.AddListener(menu.onDoubleClicked);
            Results(canvas);
            // Every dialog is parented here, on top of the rest.
            Make.Rect("FGR", canvas);

            Make.Obj("TableNode").AddComponent<TableNode>();
            MenuPrefabs(prefabs);

            // The table cloth: a plane under the cards; no menu image selects the 3D mode.
            GameObject cloth = Make.Obj("TableCloth");
            cloth.transform.position = new Vector3(0, -1, 4);
            MeshRenderer clothRenderer = cloth.AddComponent<MeshRenderer>();
            Bgr bgr = cloth.AddComponent<Bgr>();
            bgr.menuBgrImage = null;
            bgr.material = clothRenderer.material;
            bgr.textures = Make.Textures("cloth", 5);

            // The 106 cards, the deck's only children, named suit + number + copy letter; the
            // values the scene holds are the ones in the name.
            foreach (string copy in new[] { "A", "B" })
            {
                foreach (string suit in suits)
                {
                    for (int no = 1; no <= 13; no++)
                    {
                        NewCard(suit + no + copy, deckGo.transform, suit, no, copy, false);
                    }
                }
            }
            NewCard("JokerA", deckGo.transform, string.Empty, 0, "A", true);
            NewCard("JokerB", deckGo.transform, string.Empty, 0, "B", true);

            // The closed-deck tap target: a Card that is not part of the deck.
            GameObject holder = Make.Obj("DeckHolder");
            holder.tag = "DeckHolder";
            holder.transform.position = new Vector3(0, 0, 5);
            Card holderCard = holder.AddComponent<Card>();
            holderCard.state = Card.State.Deck;
            holderCard.seriePlace = new int[] { -1, -1, -1 };

            deckGo.AddComponent<Deck>().deck = new List<Card>();
        }

        // Single layout: seat 0 at the bottom, 2 at the top (x -25/0/25), 1 and 3 on the sides
        // (z 36/8/-20); slots 4 and 5 continue the row. GameMenu.setDoublePositions moves them.
        static Vector3 SlotPosition(int seat, int slot)
        {
            int k = slot - 1;
            switch (seat)
            {
                case 0: return new Vector3(-25 + 25 * k, 0, -20);
                case 1: return new Vector3(-60, 0, 36 - 28 * k);
                case 2: return new Vector3(-25 + 25 * k, 0, 36);
                default: return new Vector3(60, 0, 36 - 28 * k);
            }
        }

        static void NewCard(string name, Transform deck, string suit, int no, string copy, bool joker)
        {
            GameObject go = Make.Obj(name, deck);
            go.tag = "Card";
            go.transform.position = new Vector3(0, 0, 5);
            go.transform.localScale = new Vector3(1.62f, 1, 2.29f);
            // The face is an offset into the card atlas (jokers switch it at runtime).
            go.AddComponent<MeshRenderer>();
            Card card = go.AddComponent<Card>();
            card.suit = suit;
            card.no = no;
            card.type = copy;
            card.isJoker = joker;
            card.state = Card.State.Deck;
            card.seriePlace = new int[] { -1, -1, -1 };
        }

        static RectTransform JokerChoice(string name, Transform parent, float x)
        {
            RectTransform rt = Make.Rect(name, parent, x, 0);
            rt.gameObject.AddComponent<RawImage>().texture = Make.Texture("cards");
            rt.gameObject.AddComponent<Button>();
            return rt;
        }

        static GameMenu GameMenu(Transform canvas, Transform prefabs)
        {
            RectTransform root = Make.Rect("GameMenu", canvas);
            GameMenu menu = root.gameObject.AddComponent<GameMenu>();

            Make.Button("PauseButton", root, null, -740, 400).OnClick(menu, "onPauseClicked");
            Make.Button("SettingsButton", root, null, -640, 400).OnClick(menu, "onSettingsClicked");
            Make.Button("ScoreboardButton", root, null, 640, 400).OnClick(menu, "onScoreboardClicked");
            menu.zoomImage = Make.Button("ZoomButton", root, null, 740, -300).OnClick(menu, "onZoomClicked").GetComponent<Image>();
            menu.zoomSprites = new Sprite[] { Make.Sprite("zoom in"), Make.Sprite("zoom out") };
            menu.zoomImage.sprite = menu.zoomSprites[0];
            menu.zoomState = false;

            RectTransform bet = Make.Rect("Bet", root, 0, 200);
            menu.betChipsIcon = Make.Image("BetChipsIcon", bet).gameObject;
            menu.betChips = Make.Text("BetChips", bet, "0");
            menu.deckCount = Make.Text("DeckCount", root);
            menu.deckCount.rectTransform.anchoredPosition = new Vector2(-120, 60);
            menu.handScore = Make.Text("HandScore", root);
            menu.handScore.rectTransform.anchoredPosition = new Vector2(0, -250);

            RectTransform chatButton = Make.Button("ChatButton", root, null, 740, 300).OnClick(menu, "onChatClicked");
            menu.chatButton = chatButton.gameObject;

            Vector2[] places = { new Vector2(-500, -380), new Vector2(-700, 0), new Vector2(0, 380), new Vector2(700, 0) };
            menu.playerProfiles = new PlayerProfile[4];
            for (int i = 0; i < 4; i++)
            {
                menu.playerProfiles[i] = PlayerProfile(root, i, places[i]);
            }

            menu.scoreboard = Scoreboard(root, prefabs);
            menu.chatMenu = ChatMenu(root, chatButton, prefabs).gameObject;
            return menu;
        }

        static PlayerProfile PlayerProfile(Transform parent, int seat, Vector2 place)
        {
            RectTransform root = Make.Rect("PlayerProfile" + seatNames[seat], parent, place.x, place.y);
            PlayerProfile pp = root.gameObject.AddComponent<PlayerProfile>();
            pp.playerId = seat;
            pp.chipBgrColor = new Color(0.15f, 0.5f, 0.2f, 1);
            pp.chipIcon = Make.Sprite("chips");

            // A full-screen button behind the open panel closes it.
            pp.btCancel = Make.Button("CloseProfileButton", root).OnClick(pp, "onCloseProfileClick").gameObject;
            pp.menuRoot = Make.Button("ProfileButton", root).OnClick(pp, "onOpenProfileClick");
            pp.userProfileImage = Make.RawImage("ProfilePicture", pp.menuRoot);
            pp.addToFavImage = Make.Image("AddToFavButton", pp.menuRoot, 1, "add to favourites");
            pp.addToFavImage.gameObject.AddComponent<Button>();
            pp.addToFavImage.rectTransform.OnClick(pp, "onAddToFavoriteClicked");
            pp.dealerImage = Make.Image("Dealer", pp.menuRoot, 1, "dealer").gameObject;

            // The turn timer: two half circles under one root.
            RectTransform timer = Make.Rect("Timer", pp.menuRoot);
            pp.timerBottom = Make.Image("TimerBottom", timer);
            pp.timerTop = Make.Image("TimerTop", timer);

            pp.nameRoot = Make.Image("NameRoot", pp.menuRoot).rectTransform;
            pp.nameText = Make.Text("Name", pp.nameRoot);
            pp.burnRoot = Make.Rect("BurnRoot", pp.menuRoot);
            Make.Image("BurnIcon", pp.burnRoot, 1, "burns");
            pp.burnCountText = Make.Text("BurnCount", pp.burnRoot, "0");
            pp.scoreRoot = Make.Rect("ScoreRoot", pp.menuRoot);
            pp.scoreOutText = Make.Text("ScoreOut", pp.scoreRoot, "0");
            pp.scoreInRoot = Make.Rect("ScoreInRoot", pp.menuRoot, 0, 25);
            pp.scoreInText = Make.Text("ScoreIn", pp.scoreInRoot, "0");
            // Where the closed panel sits; Start keeps the scene position as the open one.
            pp.closedNode = Make.Rect("ClosedNode", root, 0, 0);

            // The chat bubble, shown by showBubble.
            pp.bubbleRect = Make.Button("Bubble", root).OnClick(pp, "onBubbleClicked");
            pp.bubbleText = Make.Text("BubbleText", pp.bubbleRect);
            pp.bubbleIndicatorLeft = Make.Image("BubbleIndicatorLeft", pp.bubbleRect).gameObject;
            pp.bubbleIndicatorRight = Make.Image("BubbleIndicatorRight", pp.bubbleRect).gameObject;
            pp.bubbleRect.gameObject.SetActive(false);
            return pp;
        }

        static Scoreboard Scoreboard(Transform parent, Transform prefabs)
        {
            RectTransform root = Make.Image("Scoreboard", parent, 0).rectTransform;
            Scoreboard sb = root.gameObject.AddComponent<Scoreboard>();
            sb.imgInside = Make.Image("Panel", root);
            Make.Text("SCOREBOARD", sb.imgInside.transform);
            Make.Button("CloseButton", sb.imgInside.transform).OnClick(sb, "onCloseClicked");
            sb.usernameTexts = new Text[4];
            for (int i = 0; i < 4; i++)
            {
                sb.usernameTexts[i] = Make.Text("Username" + i, sb.imgInside.transform);
            }
            sb.itemsRoot = Make.Rect("Items", sb.imgInside.transform).gameObject;
            sb.scoreboardItemPrefab = ScoreboardItem("ScoreboardItem", prefabs).gameObject;
            root.gameObject.SetActive(false);
            return sb;
        }

        static ScoreboardItem ScoreboardItem(string name, Transform parent)
        {
            RectTransform root = Make.Rect(name, parent);
            ScoreboardItem item = root.gameObject.AddComponent<ScoreboardItem>();
            item.gameNoText = Make.Text("GameNo", root);
            item.scoreTexts = new Text[4];
            item.dieImages = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                item.scoreTexts[i] = Make.Text("Score" + i, root);
                item.dieImages[i] = Make.Image("Burned" + i, root, 1, "burned").gameObject;
                item.dieImages[i].SetActive(false);
            }
            item.scoreMultiplierText = Make.Text("Multiplier", root);
            item.indicator = Make.Image("Indicator", root).rectTransform;
            item.indicator.gameObject.SetActive(false);
            return item;
        }

        static ChatMenu ChatMenu(Transform parent, RectTransform chatButton, Transform prefabs)
        {
            // The closed panel sits right of the screen (onOpenChatMenu slides it in).
            RectTransform root = Make.Image("ChatMenu", parent).rectTransform;
            root.anchoredPosition = new Vector2(1600, 0);
            ChatMenu chat = root.gameObject.AddComponent<ChatMenu>();
            Make.Button("CloseButton", root).OnClick(chat, "onCloseChatMenu");
            chat.unseenMessageCountText = Make.Text("UnseenCount", root, "0");
            chat.whoisWritingText = Make.Text("WhoIsWriting", root);
            chat.playerNames = new Text[4];
            for (int i = 0; i < 4; i++)
            {
                RectTransform player = Make.Button("PlayerButton" + i, root);
                // The other seats' names open their profiles; the user's own (seat 0) calls nothing.
                if (i > 0) player.OnClick(chat, "onPlayerButtonClick", i);
                chat.playerNames[i] = Make.Text("PlayerName" + i, player);
            }
            RectTransform scroll = Make.Rect("Messages", root);
            chat.scrollRect = scroll.gameObject.AddComponent<ScrollRect>();
            chat.messageItemsRoot = Make.Rect("MessageItems", scroll);
            chat.scrollRect.content = chat.messageItemsRoot;
            chat.keyboardPanel = Make.Rect("KeyboardPanel", root);
            chat.ifMessage = Make.Rect("MessageInput", chat.keyboardPanel).gameObject.AddComponent<InputField>();
            chat.ifMessage.onValueChanged.AddListener(text => chat.onChatFieldChange());
            Make.Button("SendButton", chat.keyboardPanel, "SEND").OnClick(chat, "onSendMessageClick");

            // The unseen-messages badge on the chat button (its parent object is the badge).
            chat.unseenMessageBadgeCountText = Make.Text("BadgeCount", Make.Image("Badge", chatButton).transform, "0");

            RectTransform item = Make.Rect("ChatMessageItem", prefabs);
            ChatMessageItem message = item.gameObject.AddComponent<ChatMessageItem>();
            message.rect = item;
            message.profileImageRoot = Make.Rect("ProfileImageRoot", item);
            message.userProfileImage = Make.RawImage("ProfilePicture", message.profileImageRoot);
            message.textBgrRect = Make.Image("TextBgr", item).rectTransform;
            message.chatText = Make.Text("ChatText", message.textBgrRect);
            message.textTime = Make.Text("Time", message.textBgrRect);
            chat.chatMessageItemPrefab = message;
            return chat;
        }

        static void Results(Transform canvas)
        {
            RectTransform root = Make.Rect("pnResults", canvas);
            Results res = root.gameObject.AddComponent<Results>();

            // Child order is fixed: the tutorial shows child 3 as the burned screen.
            RectTransform won = ResultScreen("YouWon", root, "YOU_WON");
            res.youWonChipsValueText = Make.Text("YouWonChips", won);
            res.youWonWinnerNameText = Make.Text("YouWonWinnerName", won);
            Make.Button("ReturnToMenuButton", won, "RETURN_TO_MENU").OnClick(res, "onReturnToMenuClick");

            RectTransform lost = ResultScreen("YouLost", root, "YOU_LOST");
            res.youLostWinnerNameText = Make.Text("YouLostWinnerName", lost);
            res.youLostChipsValueText = Make.Text("YouLostChips", lost);
            res.youLostChipsInfoText = Make.Text("YouLostChipsInfo", lost);
            Make.Button("ReturnToMenuButton", lost, "RETURN_TO_MENU").OnClick(res, "onReturnToMenuClick");

            RectTransform congrats = ResultScreen("Congrats", root, "CONGRATULATIONS");
            res.congratsXPValueText = Make.Text("CongratsXp", congrats);
            res.congratsInARowValueText = Make.Text("CongratsInARow", congrats);
            res.congratsNextRewardText = Make.Text("CongratsNextReward", congrats);
            Make.Button("ReturnToMenuButton", congrats, "RETURN_TO_MENU").OnClick(res, "onReturnToMenuClick");

            RectTransform burned = ResultScreen("Burned", root, "YOU_ARE_BURNED");
            res.burnedPointsReturnText = Make.Text("BurnedPointsReturn", burned, "0");
            res.burnedChipsReturnValueText = Make.Text("BurnedChipsReturn", burned, "0");
            res.burnedTimeLeftText = Make.Text("BurnedTimeLeft", burned);
            res.scoreboardItem = ScoreboardItem("ScoreboardItem", burned);
            Make.Button("ReturnToGameButton", burned, "RETURN_TO_GAME").OnClick(res, "onReturnToGameAndPayChips");
            Make.Button("ReturnToMenuButton", burned, "RETURN_TO_MENU").OnClick(res, "onReturnToMenuClick");

            res.youWonRoot = won.gameObject;
            res.youLostRoot = lost.gameObject;
            res.congratsRoot = congrats.gameObject;
            res.burnedRoot = burned.gameObject;
        }

        static RectTransform ResultScreen(string name, Transform parent, string titleKey)
        {
            RectTransform rt = Make.Image(name, parent, 0.9f).rectTransform;
            Make.Text(titleKey, rt);
            rt.gameObject.SetActive(false);
            return rt;
        }

        // MenuPrefabs with the dialogs this scene opens (Tooltip, MessageDialog, SettingsInGame,
        // ProfileDialog, ActivityIndicator) and the avatars (0 = the bots); the lobby-only
        // dialogs stay unset.
        static void MenuPrefabs(Transform prefabs)
        {
            MenuPrefabs mp = Make.Obj("MenuPrefabs").AddComponent<MenuPrefabs>();
            mp.avatars = Make.Textures("avatar", MenuScene.AvatarCount);
            mp.messageDialogPrefab = MenuScene.MessageDialog(prefabs);
            mp.profileDialogPrefab = MenuScene.ProfileDialog(prefabs);
            mp.tooltipDialogPrefab = MenuScene.Tooltip(prefabs);
            mp.activityIndicatorPrefab = MenuScene.ActivityIndicator(prefabs);
            mp.settingsInGamePrefab = MenuScene.SettingsInGame(prefabs);
        }
    }
}
