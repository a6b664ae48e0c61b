// Stand-in for Unity's scene file "MenuScene" and the menu prefabs it references: creates the
// objects, components, names, active states and serialized field values the scene holds.
// Labels are Text objects named by their lang key (Lang.executeHierarchy localises by name).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PlayerHost
{
    public static class MenuScene
    {
        public const int AvatarCount = 10;

        public static void Build()
        {
            SplashScene.Services();
            Transform prefabs = Make.Templates();

            // Everything visible lives under one canvas root: Lang.executeHierarchy localises the
            // whole root of the object it is given.
            Transform canvas = Make.Rect("Canvas", null);

            RawImage bgrImage = Make.RawImage("Background", canvas);
            Bgr bgr = bgrImage.gameObject.AddComponent<Bgr>();
            bgr.menuBgrImage = bgrImage;
            bgr.textures = Make.Textures("cloth", 5);

            // MenuChanger's order (getIdFromName); only the first menu is active at load.
            MenuBase[] menus = new MenuBase[7];
            menus[0] = StartMenu(canvas);
            menus[1] = CreateOrJoin(canvas);
            menus[2] = CreateTable(canvas);
            menus[3] = JoinTable(canvas, prefabs);
            menus[4] = LoginMenu(canvas);
            menus[5] = SettingsMenu(canvas);
            menus[6] = RankingsMenu(canvas, prefabs);
            for (int i = 1; i < menus.Length; i++)
            {
                menus[i].gameObject.SetActive(false);
            }

            // Anchors at the top and bottom edges for the bars the code slides in and out.
            RectTransform top = Make.Rect("TopAnchor", canvas, 0, 400);
            RectTransform bottom = Make.Rect("BottomAnchor", canvas, 0, -900);
            Toolbar(top);
            BottomBar(bottom);
            ChipPanel(canvas);
            ProfileMenu(canvas, top);

            VersionInfo version = Make.Text("VersionText", canvas).gameObject.AddComponent<VersionInfo>();
            version.versionText = version.GetComponent<Text>();

            // Every dialog is parented here, on top of the rest.
            Make.Rect("FGR", canvas);

            MenuChanger changer = Make.Obj("MenuChanger").AddComponent<MenuChanger>();
            changer.menus = menus;
            changer.tweenDuration = 0.2f;

            MenuPrefabs(prefabs);
        }

        static StartMenu StartMenu(Transform canvas)
        {
            RectTransform root = Make.Rect("StartMenu", canvas);
            StartMenu menu = root.gameObject.AddComponent<StartMenu>();
            Make.Button("PlayOfflineButton", root, "PLAY_OFFLINE").OnClick(menu, "onPlayOfflineClicked");
            Make.Button("PlayOnlineButton", root, "PLAY_ONLINE").OnClick(menu, "onPlayOnlineClicked");
            return menu;
        }

        static CreateOrJoin CreateOrJoin(Transform canvas)
        {
            RectTransform root = Make.Rect("CreateOrJoin", canvas);
            CreateOrJoin menu = root.gameObject.AddComponent<CreateOrJoin>();
            Make.Text("PLAY_ONLINE", root);
            Make.Button("CreateGameButton", root, "CREATE_TABLE").OnClick(menu, "onCreateGameClicked");
            Make.Button("JoinGameButton", root, "JOIN_TABLE").OnClick(menu, "onJoinGameClicked");
            Make.Button("BackButton", root).OnClick(menu, "onBackClicked");
            return menu;
        }

        static CreateTable CreateTable(Transform canvas)
        {
            RectTransform root = Make.Rect("CreateTable", canvas);
            CreateTable menu = root.gameObject.AddComponent<CreateTable>();
            Make.Text("CREATE_TABLE", root);
            Make.Button("BackButton", root).OnClick(menu, "onBackClicked");

            Make.Text("ENTRY_FEE", root);
            menu.entryFee = Make.Text("EntryFeeValue", root, "50");
            Make.Button("EntryFeeDecButton", root).OnClick(menu, "onBtDecEntryFeeClicked");
            Make.Button("EntryFeeIncButton", root).OnClick(menu, "onBtIncEntryFeeClicked");
            Make.Text("CHAT", root);
            menu.btChatOnText = Make.Text("CHAT_ON", Make.Button("ChatOnButton", root).OnClick(menu, "onChatOnClicked"));
            menu.btChatOffText = Make.Text("CHAT_OFF", Make.Button("ChatOffButton", root).OnClick(menu, "onChatOffClicked"));
            Make.Button("CreateGameButton", root, "CREATE").OnClick(menu, "onCreateGameClicked");

            // The black overlay shown once the table is created (its active state is the flag).
            menu.imgCreatedBgr = Make.Image("CreatedOverlay", root, 0);
            menu.imgCreatedBgr.color = new Color(0, 0, 0, 0);
            menu.waitForOtherPlayersText = Make.Text("WAITING_FOR_OTHER_PLAYERS", menu.imgCreatedBgr.transform).gameObject;
            menu.btStartGame = Make.Button("StartGameButton", menu.imgCreatedBgr.transform, "START_GAME").OnClick(menu, "onStartGameClicked").GetComponent<Button>();
            menu.imgCreatedBgr.gameObject.SetActive(false);

            // The three rival slots (chairs 1..3) stay above the overlay.
            menu.rivalUsernames = new Text[3];
            menu.rivalUserImages = new Image[3];
            menu.rivalUserRawImages = new RawImage[3];
            for (int i = 0; i < 3; i++)
            {
                RectTransform slot = Make.Button("RivalSlot" + (i + 1), root).OnClick(menu, "onRivalSelectClicked", i);
                menu.rivalUsernames[i] = Make.Text("Rival" + (i + 1) + "Name", slot);
                menu.rivalUserImages[i] = Make.Image("Rival" + (i + 1) + "Frame", slot);
                menu.rivalUserRawImages[i] = Make.RawImage("Rival" + (i + 1) + "Picture", menu.rivalUserImages[i].transform);
                menu.rivalUserImages[i].gameObject.SetActive(false);
            }
            menu.rivalTypes = new string[] { "Empty", "Empty", "Empty" };
            menu.rivalUserFBids = new string[] { "", "", "" };
            menu.rivalUserIds = new int[3];
            menu.selectedUserFBids = new List<string>();
            return menu;
        }

        static JoinTable JoinTable(Transform canvas, Transform prefabs)
        {
            RectTransform root = Make.Rect("JoinTable", canvas);
            JoinTable menu = root.gameObject.AddComponent<JoinTable>();
            Make.Text("JOIN_TABLE", root);
            Make.Button("BackButton", root).OnClick(menu, "onBackClicked");
            Make.Button("RefreshButton", root, "REFRESH").OnClick(menu, "onRefreshTablesClicked");
            Make.Button("LeftSlideButton", root).OnClick(menu, "onLeftSlideClicked");
            Make.Button("RightSlideButton", root).OnClick(menu, "onRightSlideClicked");
            menu.tableItemsRoot = Make.Rect("TableItems", root).gameObject;
            menu.tableItemPrefab = TableItem(prefabs);

            // The overlay shown while seated at a table, with the other chairs.
            menu.imgCreatedBgr = Make.Image("SeatedOverlay", root, 0);
            menu.imgCreatedBgr.color = new Color(0, 0, 0, 0);
            menu.waitForOtherPlayersText = Make.Text("WAITING_FOR_OTHER_PLAYERS", menu.imgCreatedBgr.transform).gameObject;
            menu.rivalImageRoot = new Image[3];
            menu.rivalUsernames = new Text[3];
            menu.rivalUserImages = new Image[3];
            menu.rivalUserRawImages = new RawImage[3];
            for (int i = 0; i < 3; i++)
            {
                menu.rivalImageRoot[i] = Make.Image("Rival" + (i + 1) + "Slot", menu.imgCreatedBgr.transform);
                menu.rivalUsernames[i] = Make.Text("Rival" + (i + 1) + "Name", menu.rivalImageRoot[i].transform);
                menu.rivalUserImages[i] = Make.Image("Rival" + (i + 1) + "Frame", menu.rivalImageRoot[i].transform);
                menu.rivalUserRawImages[i] = Make.RawImage("Rival" + (i + 1) + "Picture", menu.rivalUserImages[i].transform);
            }
            menu.imgCreatedBgr.gameObject.SetActive(false);
            return menu;
        }

        static GameObject TableItem(Transform prefabs)
        {
            RectTransform root = Make.Button("TableItem", prefabs);
            TableItem item = root.gameObject.AddComponent<TableItem>();
            item.tableNameText = Make.Text("TableId", root);
            item.tableRankText = Make.Text("TableRank", root);
            item.tableChipsText = Make.Text("TableEntryFee", root);
            item.playerNames = new Text[3];
            for (int i = 0; i < 3; i++)
            {
                item.playerNames[i] = Make.Text("TablePlayer" + (i + 1), root);
            }
            item.joinButtonText = Make.Text("JoinText", Make.Button("JoinButton", root).OnClick(item, "onJoinClicked"));
            return root.gameObject;
        }

        static LoginMenu LoginMenu(Transform canvas)
        {
            RectTransform root = Make.Rect("LoginMenu", canvas);
            LoginMenu menu = root.gameObject.AddComponent<LoginMenu>();
            Make.Button("PlayAsGuestButton", root, "PLAY_AS_GUEST").OnClick(menu, "onPlayAsGuestClicked");
            Make.Button("FacebookLoginButton", root, "LOGIN_WITH_FACEBOOK").OnClick(menu, "onSignUpFacebookClicked");
            Make.Button("BackButton", root).OnClick(menu, "onBackClicked");
            return menu;
        }

        static SettingsMenu SettingsMenu(Transform canvas)
        {
            RectTransform root = Make.Rect("SettingsMenu", canvas);
            SettingsMenu menu = root.gameObject.AddComponent<SettingsMenu>();
            Make.Text("SETTINGS", root);
            Make.Button("BackButton", root).OnClick(menu, "onBackClicked");

            SettingsControls(root, menu, out menu.langButtonsTexts, out menu.soundEffectsText, out menu.gameSpeedSlider);
            menu.gameSpeedSlider.onValueChanged.AddListener(menu.onGameSpeedChanged);

            Make.Text("DEFAULT_ENTRY_FEE", root);
            menu.defaultEntryFeeText = Make.Text("DefaultEntryFeeValue", root, "50");
            Make.Button("EntryFeeDecButton", root).OnClick(menu, "onEntryFeeDec");
            Make.Button("EntryFeeIncButton", root).OnClick(menu, "onEntryFeeInc");
            menu.entryFeeDeterminedText = Make.Text("USE_DEFAULT_ENTRY_FEE", Make.Button("UseDefaultFeeButton", root).OnClick(menu, "onAskEntryFeeForEachTableClicked", 0));
            menu.askEntryFeeForEachTableText = Make.Text("ASK_ENTRY_FEE_FOR_EACH_TABLE", Make.Button("AskFeeButton", root).OnClick(menu, "onAskEntryFeeForEachTableClicked", 1));
            return menu;
        }

        static RankingsMenu RankingsMenu(Transform canvas, Transform prefabs)
        {
            RectTransform root = Make.Rect("RankingsMenu", canvas);
            RankingsMenu menu = root.gameObject.AddComponent<RankingsMenu>();
            Make.Text("RANKINGS", root);
            Make.Button("BackButton", root).OnClick(menu, "onBackClicked");

            menu.btWorldWide = Make.Button("WorldWideButton", root, "WORLD_WIDE").OnClick(menu, "onWorldWideClick");
            menu.btFriendList = Make.Button("FriendListButton", root, "FRIENDS").OnClick(menu, "onFriendListClick");
            Make.Button("SortRankButton", root, "RANK").OnClick(menu, "onSortClicked", 0);
            Make.Button("SortXpButton", root, "XP").OnClick(menu, "onSortClicked", 1);
            Make.Button("SortChipsButton", root, "CHIPS").OnClick(menu, "onSortClicked", 2);
            menu.indicatorRank = Make.Image("SortIndicator", root).rectTransform;
            menu.indicatorRank.anchoredPosition = new Vector2(-210, -20);

            RectTransform scroll = Make.Rect("RankingsScroll", root);
            ScrollRect scrollRect = scroll.gameObject.AddComponent<ScrollRect>();
            menu.container = Make.Rect("RankingsList", scroll);
            scrollRect.content = menu.container;
            menu.orderBy = "xp";

            RectTransform item = Make.Rect("RankingsItem", prefabs);
            RankingsItem row = item.gameObject.AddComponent<RankingsItem>();
            row.rect = item;
            row.rank = Make.Text("RowPosition", item);
            row.username = Make.Text("RowName", item);
            row.userRank = Make.Text("RowRank", item);
            row.userXP = Make.Text("RowXp", item);
            row.userChip = Make.Text("RowChips", item);
            menu.rankingsItemPrefab = row;
            return menu;
        }

        static void Toolbar(Transform top)
        {
            // Slid out of view (y 70) until a login slides it in (to y 0).
            RectTransform root = Make.Rect("Toolbar", top, 0, 70);
            Toolbar bar = root.gameObject.AddComponent<Toolbar>();
            RectTransform profileButton = Make.Button("ProfileButton", root).OnClick(bar, "onProfileMenuClick");
            bar.userProfileImage = Make.RawImage("ToolbarAvatar", profileButton);
            bar.username = Make.Text("ToolbarName", profileButton);
            bar.rank = Make.Text("ToolbarRank", root);
            bar.rankName = Make.Text("ToolbarRankName", root);
            bar.xp = Make.Text("ToolbarXp", root);
            bar.chips = Make.Text("ToolbarChips", root);
        }

        static void BottomBar(Transform bottom)
        {
            // In view at y 540; showPanels(false) slides it down to y 300.
            RectTransform root = Make.Rect("BottomBar", bottom, 0, 540);
            BottomBar bar = root.gameObject.AddComponent<BottomBar>();
            Make.Button("SettingsButton", root, "SETTINGS").OnClick(bar, "onSettingsMenuClicked");
            Make.Button("RankingsButton", root, "RANKINGS").OnClick(bar, "onRankingsMenuClicked");
            Make.Button("HowToPlayButton", root, "HOW_TO_PLAY").OnClick(bar, "onTutorialClicked");
        }

        static void ChipPanel(Transform canvas)
        {
            RectTransform root = Make.Rect("ChipPanel", canvas);
            ChipPanel panel = root.gameObject.AddComponent<ChipPanel>();
            panel.rectStoreChips = Make.Button("ChipStoreButton", root, "CHIP_STORE").OnClick(panel, "onChipStoreClicked");
            panel.rectFreeChips = Make.Button("FreeChipsButton", root, "FREE_CHIPS").OnClick(panel, "onFreeChipClicked");

            panel.blurImage = Make.Image("FreeChipsBlur", root, 0);
            panel.blurImage.color = new Color(0, 0, 0, 0);
            panel.blurImage.gameObject.SetActive(false);
            // The free chips offers: a circle that grows from a corner, buttons sliding in with it.
            RectTransform circle = Make.Image("FreeChipsCircle", root).rectTransform;
            circle.sizeDelta = new Vector2(0, 0);
            panel.freeChipsCircle = circle.gameObject;
            RectTransform buttons = Make.Rect("FreeChipsButtons", circle, -500, -500);
            panel.freeChipsButtons = buttons.gameObject;
            Make.Text("FREE_CHIPS", buttons);
            Make.Button("FreeChipsCloseButton", buttons).OnClick(panel, "onFreeChipCloseClicked");
            panel.chipsForRateAppText = Make.Text("ChipsForRateApp", Make.Button("RateAppButton", buttons, "RATE_APP").OnClick(panel, "onFreeChipsRateClicked"));
            panel.chipsForWatchVideoText = Make.Text("ChipsForWatchVideo", Make.Button("WatchVideoButton", buttons, "WATCH_VIDEO").OnClick(panel, "onFreeChipsWatchVideo"));
            RectTransform fbLogin = Make.Button("FacebookLoginButton", buttons, "LOGIN_WITH_FACEBOOK").OnClick(panel, "onFreeChipsFacebook");
            panel.chipsForFacebookLoginText = Make.Text("ChipsForFacebookLogin", fbLogin);
            fbLogin.gameObject.SetActive(false);
            panel.chipsForFacebookInviteText = Make.Text("ChipsForFacebookInvite", Make.Button("InviteButton", buttons, "INVITE_FRIENDS").OnClick(panel, "onFreeChipsInvite"));
        }

        static void ProfileMenu(Transform canvas, Transform top)
        {
            // A full-screen catcher closing the profile; ProfileMenu.Awake switches it off.
            RectTransform closeArea = Make.Button("ProfileCloseArea", canvas);
            // Kept out of view (y 700) until shown at y -70; it is moved, never deactivated.
            RectTransform root = Make.Rect("ProfileMenu", top, 0, 700);
            root.sizeDelta = new Vector2(422, 620);
            root.gameObject.AddComponent<Image>();
            ProfileMenu menu = root.gameObject.AddComponent<ProfileMenu>();
            menu.btProfileClose = closeArea.OnClick(menu, "onCloseClicked").gameObject;
            menu.circleLeft = Make.Image("XpCircleLeft", root).rectTransform;
            menu.circleRight = Make.Image("XpCircleRight", root).rectTransform;
            menu.xp = Make.Text("ProfileXp", root);
            menu.rank = Make.Text("ProfileRank", root);
            menu.rankName = Make.Text("ProfileRankName", root);
            menu.btEditName = Make.Button("EditNameButton", root, null, 0, -250).OnClick(menu, "onEditNameClicked");
            menu.editNameText = Make.Text("EDIT_NAME", menu.btEditName);
            menu.profileName = Make.Rect("ProfileNameInput", root).gameObject.AddComponent<InputField>();
            menu.profileName.onEndEdit.AddListener(menu.onEditNameChanged);
            menu.profileName.gameObject.SetActive(false);
            menu.btChangeAvatar = Make.Button("ChangeAvatarButton", root, "CHANGE_AVATAR", 0, -170).OnClick(menu, "onAvatarClicked");
            Make.Button("FavoritesButton", root, "FAVORITES").OnClick(menu, "onFavoritesClicked");
            Make.Button("LogoutButton", root, "LOGOUT").OnClick(menu, "onLogoutClicked");
        }

        // MenuPrefabs: the dialog prefabs (templates under prefabs) and the avatar pictures.
        static void MenuPrefabs(Transform prefabs)
        {
            MenuPrefabs mp = Make.Obj("MenuPrefabs").AddComponent<MenuPrefabs>();
            mp.avatars = Make.Textures("avatar", AvatarCount);
            mp.messageDialogPrefab = MessageDialog(prefabs);
            mp.profileDialogPrefab = ProfileDialog(prefabs);
            mp.tooltipDialogPrefab = Tooltip(prefabs);
            mp.activityIndicatorPrefab = ActivityIndicator(prefabs);
            mp.selectRivalMenuPrefab = SelectRivalMenu(prefabs);
            mp.settingsInGamePrefab = SettingsInGame(prefabs);
            mp.avatarMenuPrefab = AvatarMenu(prefabs, mp.avatars);
            mp.howToPlayPrefab = HowToPlay(prefabs);
            mp.chipStorePrefab = ChipStore(prefabs);
        }

        internal static GameObject MessageDialog(Transform prefabs)
        {
            RectTransform root = Make.Dialog("MessageDialog", prefabs);
            MessageDialog d = root.gameObject.AddComponent<MessageDialog>();
            d.pnInside = Make.Image("Panel", root).rectTransform;
            d.textMessage = Make.Text("Message", d.pnInside);
            // The label's parent is its button, hidden when the label is empty.
            d.btOk = Make.Text("OkText", Make.Button("OkButton", d.pnInside).OnClick(d, "onOkClicked"));
            d.btCancel = Make.Text("CancelText", Make.Button("CancelButton", d.pnInside).OnClick(d, "onCancelClicked"));
            return root.gameObject;
        }

        internal static GameObject ProfileDialog(Transform prefabs)
        {
            RectTransform root = Make.Dialog("ProfileDialog", prefabs);
            ProfileDialog d = root.gameObject.AddComponent<ProfileDialog>();
            d.pnInside = Make.Image("Panel", root).rectTransform;
            d.profileImage = Make.RawImage("ProfilePicture", d.pnInside);
            d.username = Make.Text("ProfileName", d.pnInside);
            d.xp = Make.Text("ProfileXp", d.pnInside);
            d.rank = Make.Text("ProfileRank", d.pnInside);
            d.rankName = Make.Text("ProfileRankName", d.pnInside);
            d.addFavButtonText = Make.Text("AddFavText", Make.Button("AddFavButton", d.pnInside).OnClick(d, "onAddToFavClick"));
            Make.Button("CloseButton", d.pnInside).OnClick(d, "onCloseClick");
            return root.gameObject;
        }

        internal static GameObject Tooltip(Transform prefabs)
        {
            RectTransform root = Make.Rect("TooltipDialog", prefabs);
            Tooltip d = root.gameObject.AddComponent<Tooltip>();
            d.pnInside = Make.Button("Panel", root).OnClick(d, "onCloseClick");
            d.title = Make.Text("TooltipTitle", d.pnInside);
            d.desc = Make.Text("TooltipText", d.pnInside);
            return root.gameObject;
        }

        internal static GameObject ActivityIndicator(Transform prefabs)
        {
            RectTransform root = Make.Dialog("ActivityIndicator", prefabs);
            ActivityIndicator d = root.gameObject.AddComponent<ActivityIndicator>();
            d.indicator = Make.Image("Spinner", root).rectTransform;
            return root.gameObject;
        }

        static GameObject SelectRivalMenu(Transform prefabs)
        {
            RectTransform root = Make.Dialog("SelectRivalMenu", prefabs);
            SelectRivalMenu d = root.gameObject.AddComponent<SelectRivalMenu>();
            d.pnInside = Make.Image("Panel", root).rectTransform;
            d.titleText = Make.Text("SELECT_RIVAL", d.pnInside);
            Make.Button("BackButton", d.pnInside).OnClick(d, "onBackClick");
            d.ifSearchPlayer = Make.Rect("SearchInput", d.pnInside).gameObject.AddComponent<InputField>();
            d.ifSearchPlayer.onValueChanged.AddListener(text => d.onSearchTextChanged());
            d.btAddBot = Make.Button("AddBotButton", d.pnInside, "ADD_A_BOT").OnClick(d, "onAddaBotClick").gameObject;
            d.btOpenForEveryOne = Make.Button("OpenForEveryoneButton", d.pnInside, "OPEN_FOR_EVERYONE").OnClick(d, "onOpenForEveryoneClick").gameObject;
            RectTransform scroll = Make.Rect("RivalScroll", d.pnInside);
            scroll.gameObject.AddComponent<ScrollRect>();
            d.rivalItemsRoot = Make.Rect("RivalItems", scroll).gameObject;

            // A separate prefab (not part of the menu's own tree).
            RectTransform item = Make.Button("RivalItem", prefabs);
            RivalItem rival = item.gameObject.AddComponent<RivalItem>();
            item.OnClick(rival, "onSelectClicked");
            rival.userImage = Make.RawImage("RivalPicture", item);
            rival.username = Make.Text("RivalName", item);
            rival.rank = Make.Text("RivalRank", item);
            rival.xp = Make.Text("RivalXp", item);
            d.rivalItemPrefab = item.gameObject;
            return root.gameObject;
        }

        internal static GameObject SettingsInGame(Transform prefabs)
        {
            RectTransform root = Make.Dialog("SettingsInGame", prefabs);
            SettingsInGame d = root.gameObject.AddComponent<SettingsInGame>();
            d.pnInside = Make.Image("Panel", root).rectTransform;
            Make.Text("SETTINGS", d.pnInside);
            Make.Button("CloseButton", d.pnInside).OnClick(d, "onCloseClick");
            SettingsControls(d.pnInside, d, out d.langButtonsTexts, out d.soundEffectsText, out d.gameSpeedSlider);
            d.gameSpeedSlider.onValueChanged.AddListener(d.onGameSpeedChanged);
            return root.gameObject;
        }

        // The controls SettingsMenu and SettingsInGame share: the language buttons, the cloth
        // arrows, the sound effects switch and the game speed slider.
        static void SettingsControls(Transform panel, MonoBehaviour settings, out Text[] langTexts, out Text soundText, out Slider speed)
        {
            Make.Text("LANGUAGE", panel);
            langTexts = new Text[2];
            langTexts[0] = Make.Text("ENGLISH", Make.Button("EnglishButton", panel).OnClick(settings, "onEnglishClicked"));
            langTexts[1] = Make.Text("TURKISH", Make.Button("TurkishButton", panel).OnClick(settings, "onTurkishClicked"));
            Make.Text("TABLE_CLOTH", panel);
            Make.Button("ClothLeftButton", panel).OnClick(settings, "onClothChangeLeftClicked");
            Make.Button("ClothRightButton", panel).OnClick(settings, "onClothChangeRightClicked");
            Make.Text("SOUND_EFFECTS", panel);
            soundText = Make.Text("SoundEffectsValue", Make.Button("SoundEffectsButton", panel).OnClick(settings, "onSoundEffectsClicked"), "ON");
            Make.Text("GAME_SPEED", panel);
            speed = Make.Rect("GameSpeedSlider", panel).gameObject.AddComponent<Slider>();
        }

        static GameObject AvatarMenu(Transform prefabs, Texture2D[] avatars)
        {
            RectTransform root = Make.Dialog("AvatarMenu", prefabs);
            AvatarMenu d = root.gameObject.AddComponent<AvatarMenu>();
            d.pnInside = Make.Image("Panel", root).rectTransform;
            Make.Text("CHOOSE_AVATAR", d.pnInside);
            // One button per avatar id; id 0 is the bots' picture and is not offered.
            d.buttons = new RectTransform[avatars.Length];
            for (int i = 0; i < avatars.Length; i++)
            {
                d.buttons[i] = Make.Button("AvatarButton" + i, d.pnInside, null, 120 * (i % 5), -120 * (i / 5)).OnClick(d, "onAvatarSelectClick", i);
                Make.RawImage("Avatar" + i, d.buttons[i]).texture = avatars[i];
            }
            d.buttons[0].gameObject.SetActive(false);
            d.selector = Make.Image("Selector", d.pnInside);
            d.selector.gameObject.SetActive(false);
            return root.gameObject;
        }

        static GameObject HowToPlay(Transform prefabs)
        {
            RectTransform root = Make.Dialog("HowToPlay", prefabs);
            HowToPlay d = root.gameObject.AddComponent<HowToPlay>();
            d.pnInside = Make.Image("Panel", root).rectTransform;
            Make.Text("HOW_TO_PLAY", d.pnInside);
            Make.Button("BackButton", d.pnInside).OnClick(d, "onBackClick");
            Make.Button("StartTutorialButton", d.pnInside, "START_TUTORIAL").OnClick(d, "startTutorial");
            RectTransform scroll = Make.Rect("RulesScroll", d.pnInside);
            d.containerScrollRect = scroll.gameObject.AddComponent<ScrollRect>();
            // The rules in each language; Start shows the one of the current language.
            d.textEn = Make.Text("RulesEn", scroll, RulesEn);
            d.textEn.gameObject.SetActive(false);
            d.textTr = Make.Text("RulesTr", scroll, RulesTr);
            d.textTr.gameObject.SetActive(false);
            d.enItems = new RectTransform[0];
            d.trItems = new RectTransform[0];
            return root.gameObject;
        }

        static GameObject ChipStore(Transform prefabs)
        {
            RectTransform root = Make.Dialog("ChipStore", prefabs);
            ChipStore d = root.gameObject.AddComponent<ChipStore>();
            d.pnInside = Make.Image("Panel", root).rectTransform;
            Make.Text("CHIP_STORE", d.pnInside);
            Make.Button("CloseButton", d.pnInside).OnClick(d, "onCloseButtonClick");
            // Each price label is named by its store product id.
            int[] amounts = { 100, 250, 500, 1000, 2500, 5000, 10000, 25000 };
            d.priceTexts = new Text[amounts.Length];
            for (int i = 0; i < amounts.Length; i++)
            {
                RectTransform button = Make.Button("Buy" + amounts[i] + "Button", d.pnInside).OnClick(d, "onBuyClick", amounts[i]);
                Make.Text("Chips" + amounts[i], button, Common.addSeperator(amounts[i]));
                d.priceTexts[i] = Make.Text(amounts[i] + "chips", button);
            }
            return root.gameObject;
        }

        const string RulesEn =
            "Four players play with two decks and two jokers (106 cards); everyone gets 10 cards.\n" +
            "On your turn draw a card from the closed deck or take the top card of the discard pile, lay down your melds if you can, then discard one card.\n" +
            "A meld is a run of one suit (3-4-5) or one number in different suits (7-7-7); a joker stands for any card.\n" +
            "To open you need at least 3 cards in two of your first three places, or three pairs when you go for doubles.\n" +
            "Once opened you may add cards to anyone's melds.\n" +
            "When a player runs out of cards the round ends and everyone adds the cards left in hand to the score (joker 20, 2-9 their number, the others 10).\n" +
            "Over 100 points you are burned; the last player left wins the table.";

        const string RulesTr =
            "Dört oyuncu iki deste ve iki jokerle (106 kart) oynar; herkese 10 kart dağıtılır.\n" +
            "Sıra sizdeyken kapalı desteden bir kart çekin ya da yerdeki son kartı alın, açabiliyorsanız perlerinizi açın, sonra bir kart atın.\n" +
            "Per, aynı renkten sıralı kartlar (3-4-5) ya da farklı renklerden aynı sayıdır (7-7-7); joker her kartın yerine geçer.\n" +
            "Açmak için ilk üç yerinizden ikisinde en az 3 kart, çifte giderken üç çift gerekir.\n" +
            "Açtıktan sonra herkesin perine kart işleyebilirsiniz.\n" +
            "Bir oyuncunun kartları bitince el biter ve herkes elinde kalan kartları puanına ekler (joker 20, 2-9 kendi sayısı, diğerleri 10).\n" +
            "100 puanı geçen yanar; masada son kalan kazanır.";
    }
}
