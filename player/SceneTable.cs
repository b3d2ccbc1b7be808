// The scene table of the start: scene name and build index -> the root scripts that scene holds
// (../shared/notes/jobs.md section 1). Scenes themselves are not written: each root script gets an
// object of its own, and the engine stand-in fills the rest with blank placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class SceneTable
{
	public static void Register()
	{
		EngineHost.RegisterScene("Scene_title", 0, typeof(LoginManager), typeof(DataManager), typeof(ItemManager),
			typeof(MissionManager), typeof(MyCharacterManager), typeof(MapManager), typeof(SoundManager),
			typeof(GiftManager), typeof(TicketCheck), typeof(TitleManager), typeof(OpeningManager), typeof(LoginButton),
			typeof(MyAgreements), typeof(LoginButtonCN), typeof(NewLoginForm), typeof(NewMemberForm), typeof(MyAndroidBackKey));
		EngineHost.RegisterScene("Scene_home", 1, typeof(StartManager), typeof(MainMenu), typeof(CashManager),
			typeof(CamControl), typeof(MapButtons), typeof(ProfilePanel), typeof(OptionManager), typeof(RankList),
			typeof(GiftList), typeof(FriendManager), typeof(InviteManager), typeof(RobotManager), typeof(StartButtons),
			typeof(TanMapSelectPopup), typeof(TanMapInfoPopup), typeof(TanMapLockPopup), typeof(TanMapSkipResult),
			typeof(TicketButton));
		EngineHost.RegisterScene("Scene_Shop", 2, typeof(MyEquipList), typeof(CashManager), typeof(RobotManager));
		EngineHost.RegisterScene("Scene_game", 3, typeof(GameManager), typeof(Controller), typeof(PauseButton),
			typeof(MyAndroidBackKey), typeof(MapController), typeof(EnemyController), typeof(MeteoController));
		EngineHost.RegisterScene("Scene_result", 4, typeof(ResultManager), typeof(BonusManager), typeof(CashManager));
		EngineHost.RegisterScene("Scene_Tan", 5, typeof(NewGameManager), typeof(NewController), typeof(PauseButton),
			typeof(MyAndroidBackKey), typeof(CashManager));
		EngineHost.SceneBuilt = Arrange;
		EngineHost.RegisterScene("Scene_Friends", 6, typeof(FriendHangar), typeof(FriendEquipInfo), typeof(GiftBox),
			typeof(CashManager));
	}

	// What the scenes hold beside their root scripts, where the code relies on it: the home camera
	// (CamControl on the main camera, turned by a pivot), the fighter whose engine starts at launch and
	// the dungeon's hidden popups, the friends list kept across scenes; the result's hidden boast popup;
	// the shop's rows, popups and panels; the dungeon's pause button and stage; the friend hangar's name label.
	static void Arrange(string scene)
	{
		if (scene == "Scene_title")
		{
			LoginManager lm = UnityEngine.Object.FindObjectsOfType<LoginManager>().Last();	// the scene's own, not one that a logout is destroying
			ArrangeTitle(lm);
			ArrangePackage(lm.m_Reward_01);
			ArrangePackage(lm.m_Reward_02);
		}
		else if (scene == "Scene_home")
		{
			ArrangeHome();
			CamControl cam = UnityEngine.Object.FindObjectOfType<CamControl>();
			cam.tag = "MainCamera";
			cam.gameObject.AddComponent<Camera>();
			ObjectRotator pivot = new GameObject("CameraPivot").AddComponent<ObjectRotator>();
			pivot.m_eAxis = ObjectRotator.eRotateAxis.Y;	// the hangar turns around the vertical axis
			cam.transform.parent = pivot.transform;
			GameObject fighter = new GameObject("Fighter");
			fighter.tag = "Player";
			fighter.AddComponent<StartEngine>();
			foreach (Type popup in new[] { typeof(TanMapSelectPopup), typeof(TanMapInfoPopup), typeof(TanMapLockPopup), typeof(TanMapSkipResult) })
				((Component)UnityEngine.Object.FindObjectOfType(popup)).gameObject.SetActive(false);	// hidden until shown
			// The friends list outlives the hangar (the result's rank check uses it); a later hangar's copy destroys itself.
			UnityEngine.Object.DontDestroyOnLoad(UnityEngine.Object.FindObjectOfType<FriendManager>().gameObject);
			ArrangeHomeButtons(UnityEngine.Object.FindObjectOfType<MainMenu>());
		}
		else if (scene == "Scene_result")
			ArrangeResult(UnityEngine.Object.FindObjectOfType<ResultManager>(), UnityEngine.Object.FindObjectOfType<BonusManager>());
		else if (scene == "Scene_game")
			ArrangeRace(UnityEngine.Object.FindObjectOfType<GameManager>(), UnityEngine.Object.FindObjectOfType<PauseButton>());
		else if (scene == "Scene_Shop")
		{
			ArrangeShop(UnityEngine.Object.FindObjectOfType<MyEquipList>());
			ArrangeRobot(Root<RobotManager>());
			NotEnough(Root<CashManager>());
		}
		else if (scene == "Scene_Tan")
		{
			UnityEngine.Object.FindObjectOfType<PauseButton>().isShmup = true;
			ArrangeStage(UnityEngine.Object.FindObjectOfType<NewGameManager>());
		}
		else if (scene == "Scene_Friends")
		{
			FriendHangar hangar = Root<FriendHangar>();
			UILabel name = Child(hangar.gameObject, "PlayerName").AddComponent<UILabel>();
			name.text = "{0}";	// the key of the format that the friend's name goes into
			hangar.m_uiPlayerName = new[] { name };
		}
	}

	static GameObject s_Prefabs;
	static MyPopupDialog s_Dialog;

	// Scene_home's content beside its roots, in its plainest working form: the popups start hidden; the friends popup holds
	// the friends ranking, the total ranking and find-friends lists, the mail popup the mail list, the mission popup a row per
	// daily and weekly mission, each list with its own row prefab; the profile panel with its pilot and country popups and
	// the menu's profile box; the start popups (first login's free draws, the coupon event); the options in their popup; the
	// leaderboard button and the preset view arrows; a map button per map, whose lock shakes and shows the locked map's popup;
	// a booster row per item in the race popup; the not-enough popups' buttons, a row per in-app product and the free-ad wing
	// button in the cash shop; the robot with its own clips, the touch clip's coin event.
	static void ArrangeHome()
	{
		s_Prefabs = new GameObject("Prefabs");
		s_Prefabs.SetActive(false);
		s_Dialog = Make<MyPopupDialog>(s_Prefabs, "Dialog");
		MainMenu menu = Root<MainMenu>();
		foreach (GameObject popup in new[] { menu.m_objFacebookPopup, menu.m_objMailPopup, menu.m_objMissionPopup, menu.m_objPackagePop, menu.m_objMapNewPop })
			popup.SetActive(false);

		RankList rank = Root<RankList>();
		rank.transform.parent = menu.m_objFacebookPopup.transform;
		rank.m_InfiniteItem = List<RankItem>(rank.gameObject, "Ranking");
		MyPopupInfo invite = rank.m_InfiniteItem.m_Templete.GetComponent<RankItem>().m_InvitePopup;	// the invite's own dialog: a row reads its text from it
		invite.Popup = Make<MyPopupDialog>(s_Prefabs, "InviteDialog");
		invite.Popup.m_uiDescription.text = invite.Decription;
		TotalRankList total = Child(menu.m_objFacebookPopup, "TotalRanking").AddComponent<TotalRankList>();
		total.m_InfiniteItem = List<TotalRankItem>(total.gameObject, "TotalRanking");
		MakeFriends make = Make<MakeFriends>(menu.m_objFacebookPopup, "FindFriends");
		make.RequestList = List<RequestedFriend>(make.gameObject, "Requests");
		make.RecommentList = List<RecommendFriend>(make.gameObject, "Recommended");
		GiftList mail = Root<GiftList>();
		mail.transform.parent = menu.m_objMailPopup.transform;
		mail.m_InfiniteItem = List<GiftListItem>(mail.gameObject, "Mail");
		MissionSpecialList missions = menu.m_objMissionPopup.AddComponent<MissionSpecialList>();
		missions.m_DailyList = MissionManager.Instance.m_listDaily.Select(m => Make<MissionItem>(missions.gameObject, "Daily")).ToList();
		missions.m_WeeklyList = MissionManager.Instance.m_listWeekly.Select(m => Make<MissionItem>(missions.gameObject, "Weekly")).ToList();

		// The menu's profile box, hidden until the profile button opens it and closed by the panel's buttons, refreshes its own
		// labels; the panel (ProfilePanel.Instance, waking after the box) holds the pilot and country popups.
		ProfilePanel profile = Root<ProfilePanel>();
		ProfilePanel box = Make<ProfilePanel>(profile.gameObject, "ProfileBox");
		box.enabled = false;	// it never starts: the pilot's changes go to the panel (MyCharacterManager.m_ProfilePanel)
		box.gameObject.SetActive(false);
		menu.m_objProfilePanel = box.gameObject;
		profile.m_objPopCharacter = Pilots().gameObject;
		profile.m_objPopCountry = Pilots().gameObject;

		StartManager start = Root<StartManager>();
		MyLotteryList draws = Make<MyLotteryList>(s_Prefabs, "Lottery");
		draws.m_bFirstGame = true;
		draws.m_Parent = draws.gameObject;
		draws.m_Lottery = new[] { 0, 1, 2 }.Select(cate =>
		{
			MyLottery draw = Make<MyLottery>(s_Prefabs, "Draw");
			draw.m_CateIndex = cate;
			draw.m_bFree = true;
			draw.isAutoEquip = true;	// the drawn parts are worn
			TweenScale spin = Make<TweenScale>(draw.gameObject, "Animation");	// the draw's animation, ending in Complete
			spin.enabled = false;
			spin.eventReceiver = draw.gameObject;
			spin.callWhenFinished = "Complete";
			return draw;
		}).ToArray();
		start.m_objStartPopups = new[] { draws.gameObject, Coupon(s_Prefabs, start).gameObject };

		// The options inside the menu's option popup (hidden until opened), the tutorial's pages (shown by its replay), the coupon
		// button that shows the home's coupon screen (hidden until shown).
		OptionManager option = Root<OptionManager>();
		option.transform.parent = menu.m_objOptionPopup.transform;
		menu.m_objOptionPopup.SetActive(false);
		option.m_myTutorial.m_objPages = new[] { Child(option.m_myTutorial.gameObject, "Page1"), Child(option.m_myTutorial.gameObject, "Page2") };
		option.m_myTutorial.gameObject.SetActive(false);
		option.m_objCoupon = Child(option.gameObject, "CouponButton");
		CouponEvent screen = Coupon(start.m_objPopupParent, start);
		screen.gameObject.SetActive(false);
		option.m_objCoupon.AddComponent<UIButton>().onClick.Add(new EventDelegate(screen, "Show"));

		Make<SocialButton>(menu.m_objMainPanel, "SocialButton");
		Make<ViewChanger>(menu.m_objViewArrow, "Left").m_nChangeValue = -1;
		Make<ViewChanger>(menu.m_objViewArrow, "Right").m_nChangeValue = 1;

		MapButtons maps = Root<MapButtons>();
		menu.m_objMapPopup = maps.gameObject;
		maps.gameObject.SetActive(false);
		foreach (MapSelectButton blank in maps.m_Buttons.Distinct()) UnityEngine.Object.DestroyImmediate(blank.gameObject);
		maps.m_Buttons = MapManager.Instance.m_Maps.Select((m, i) =>
		{
			MapSelectButton button = Make<MapSelectButton>(maps.gameObject, "Map" + (i + 1));
			button.m_nMapId = i;
			button.m_objLock.AddComponent<UISprite>();
			TweenPosition shake = button.m_objLock.AddComponent<TweenPosition>();
			shake.enabled = false;
			shake.duration = 0.3f;
			shake.eventReceiver = button.gameObject;
			shake.callWhenFinished = "Show";
			SceneWire wire = button.gameObject.AddComponent<SceneWire>();
			wire.m_Popup = Make<MapLockPop>(s_Prefabs, "MapLockPop").gameObject;
			wire.m_Popup.GetComponent<MapLockPop>().m_nId = i;
			wire.m_Parent = maps.gameObject;
			return button;
		}).ToArray();

		StartButtons race = Root<StartButtons>();
		race.RaceModePop.SetActive(false);
		for (int i = 0; i < ItemManager.Instance.items.Length; i++)
			Make<MyItemShopInfo>(race.RaceModePop, "Item" + i)._ID = i;

		CashManager cash = Root<CashManager>();
		NotEnough(cash);
		cash.m_objPopCashShop.transform.parent = s_Prefabs.transform;
		foreach (InAppInfo product in LoginManager.Instance.m_InAppList)
			Make<InAppSelect>(cash.m_objPopCashShop, product._Name)._Code = product._ItemCode;
		TicketButton freeWing = Make<TicketButton>(cash.m_objPopCashShop, "FreeWing");	// the ticket tab's free-ad wing button
		freeWing.m_nFreeAD = 1;
		freeWing.m_nPrice = 0;

		ArrangeRobot(Root<RobotManager>());
	}

	// The robot (home's and the shop's preview): its object with its own clips, the touch clip's coin event.
	static void ArrangeRobot(RobotManager robots)
	{
		robots.m_objRobots = new GameObject("Robot");
		robots.m_RobotInfo.transform.parent = robots.m_objRobots.transform;
		Animation model = robots.m_RobotInfo.gameObject.AddComponent<Animation>();
		robots.m_Move = new[] { Clip("Move", 2f) };
		robots.m_Common = new[] { Clip("Idle", 1f) };
		robots.m_Touch = new[] { Clip("Touch", 1f) };
		SceneWire coin = robots.m_RobotInfo.gameObject.AddComponent<SceneWire>();
		coin.m_Animation = model;
		coin.m_Clip = "Touch";
		coin.m_Message = "GetCoin";
	}

	// The coupon event's popup: its code field, its error popups and its "don't show today" toggle.
	static CouponEvent Coupon(GameObject parent, StartManager start)
	{
		CouponEvent coupon = Make<CouponEvent>(parent, "Coupon");
		coupon.objPopupParent = start.m_objPopupParent;
		foreach (MyErrorPopupInfo error in coupon.ErrorPopup) error.Popup = s_Dialog;
		coupon.DontShowToggle.onChange.Add(new EventDelegate(coupon, "DontShowPopup"));
		return coupon;
	}

	// The not-enough popups' buttons (PopupAction), each closing its own popup.
	static void NotEnough(CashManager cash)
	{
		foreach (GameObject lack in new[] { cash.m_objPopCoin, cash.m_objPopDiamond, cash.m_objPopEnchant })
		{
			lack.GetComponent<PopupAction>().m_objRootWindow = lack;
			lack.SetActive(false);	// a template: its copies are the popups shown
		}
	}

	// A package offer's reward buttons, one per reward; the offer starts hidden.
	static void ArrangePackage(InAppRewards package)
	{
		package.gameObject.SetActive(false);
		for (int i = 0; i < package.m_Rewards.Length; i++)
		{
			InAppRewardSelect select = Make<InAppRewardSelect>(package.gameObject, "Reward" + i);
			select.RewardsObject = package;
			select._Index = i;
		}
	}

	// The pilot (and country) popup: the pilots side by side, its select button's and price's labels.
	static ProfileSubmit Pilots()
	{
		ProfileSubmit pick = Make<ProfileSubmit>(s_Prefabs, "PilotPopup");
		pick.m_objSelectButton.AddComponent<UILabel>();
		pick.m_objPrice.AddComponent<UILabel>();
		CharacterList list = pick.m_objCharacterList.AddComponent<CharacterList>();
		list.m_objCharacters = MyCharacterManager.Instance.m_Characters.Select(c => Child(list.gameObject, "Pilot")).ToArray();
		return pick;
	}

	static AnimationClip Clip(string name, float length) { return new AnimationClip { name = name, length = length }; }

	// A scene's root script (its own object, named after it).
	static T Root<T>() where T : Component
	{
		return UnityEngine.Object.FindObjectsOfType<T>().First(c => c.name == typeof(T).Name && c.transform.parent == null);
	}

	// A scrolling list with its own panel, grid and row prefab.
	static MyInfiniteList List<T>(GameObject parent, string name) where T : MyInfiniteItem
	{
		MyInfiniteList list = Child(parent, name).AddComponent<MyInfiniteList>();
		list.isTest = false;
		Inspector(list, "MyInfiniteList");	// its error popups, shown on its own target
		foreach (MyErrorPopupInfo error in list.m_popupList) error.Popup = s_Dialog;
		list.m_objPopupTarget = Child(list.gameObject, "PopupTarget");
		list.m_DragPanel = Make<UIDraggablePanel>(list.gameObject, "Panel");
		list.m_DragPanel.gameObject.AddComponent<UIPanel>().clipRange = new Vector4(0, 0, 600, 800);
		list.m_Grid = Make<UIGrid>(list.m_DragPanel.gameObject, "Grid");
		list.m_Templete = Make<T>(s_Prefabs, name + "Row").gameObject;
		return list;
	}

	// An object of the scene with a script, its inspector data (src/Data/<Type>.json) and blank parts of its own: a child
	// per widget or object field, the scene's dialog for its popups, empty texts, arrays and lists.
	static T Make<T>(GameObject parent, string name) where T : Component
	{
		T c = Child(parent, name).AddComponent<T>();
		Inspector(c, typeof(T).Name);
		foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.DeclaringType.Assembly != typeof(Component).Assembly))
		{
			Type t = f.FieldType;
			object v = f.GetValue(c);
			if (t == typeof(MyPopupInfo) && (v == null || ((MyPopupInfo)v).Popup == null)) f.SetValue(c, new MyPopupInfo { Popup = s_Dialog, Title = v == null ? "" : ((MyPopupInfo)v).Title ?? "", Decription = v == null ? "" : ((MyPopupInfo)v).Decription ?? "" });
			if (v != null) continue;
			if (t == typeof(string)) f.SetValue(c, "");
			else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
			else if (typeof(IList).IsAssignableFrom(t)) f.SetValue(c, Activator.CreateInstance(t));
			else if (t == typeof(GameObject)) f.SetValue(c, Child(c.gameObject, f.Name));
			else if (t == typeof(MyPopupDialog)) f.SetValue(c, s_Dialog);
			else if (typeof(Behaviour).IsAssignableFrom(t) && !t.IsAbstract && t.Assembly != typeof(MainMenu).Assembly)
			{
				Component part = Child(c.gameObject, f.Name).AddComponent(t);
				if (part is UIButton) part.gameObject.AddComponent<UISprite>();	// a button shows its sprite
				f.SetValue(c, part);
			}
		}
		return c;
	}

	// A type's inspector data (src/Data/<type>.json), where it has any, applied to a script.
	static void Inspector(Component c, string type)
	{
		string data = Path.Combine(EngineHost.SceneDataPath ?? "", type + ".json");
		if (File.Exists(data)) JsonUtility.FromJsonOverwrite(File.ReadAllText(data), c);
	}

	// The title: the opening's panels hidden but the first, the login buttons (Facebook, the guest's single
	// mode, the Chinese build's account button) hidden until the opening shows them and while a login runs,
	// the Korean build's two terms toggles, the Chinese build's account forms (hidden until opened, each with
	// its own fields), the notice hidden until shown and the back key's quit popup.
	static void ArrangeTitle(LoginManager lm)
	{
		OpeningManager opening = UnityEngine.Object.FindObjectOfType<OpeningManager>();
		for (int i = 1; i < opening.m_objOpeningSet.Length; i++) opening.m_objOpeningSet[i].SetActive(false);
		opening.m_objLoginButton = lm.objLoginButtons;
		lm.objLoginButtons.SetActive(false);
		lm.m_MyNoticeWebview.gameObject.SetActive(false);
		Child(lm.objLoginButtons, "SingleButton").AddComponent<LoginButton>().m_bGuest = true;
		UnityEngine.Object.FindObjectOfType<LoginButton>().transform.parent = lm.objLoginButtons.transform;
		foreach (LoginButton button in lm.objLoginButtons.GetComponentsInChildren<LoginButton>(true)) button.gameObject.AddComponent<UIButton>();
		MyAgreements terms = UnityEngine.Object.FindObjectOfType<MyAgreements>();
		terms.buttons = new[] { Toggle(terms, "AgreementFirst"), Toggle(terms, "AgreementSecond") };
		UnityEngine.Object.FindObjectOfType<MyAndroidBackKey>().eType = MyAndroidBackKey.eActionType.Quit;
		NewLoginForm login = UnityEngine.Object.FindObjectOfType<NewLoginForm>();
		NewMemberForm member = UnityEngine.Object.FindObjectOfType<NewMemberForm>();
		LoginButtonCN account = UnityEngine.Object.FindObjectOfType<LoginButtonCN>();
		login.inputID = Field(login, "ID"); login.inputPass = Field(login, "Pass"); login.inputNick = Field(login, "Nick");
		member.inputID = Field(member, "ID"); member.inputPass = Field(member, "Pass"); member.inputNick = Field(member, "Nick");
		login.objCenter = member.objCenter = lm.m_objCenter;
		login.gameObject.SetActive(false);
		member.gameObject.SetActive(false);
		account.transform.parent = lm.objLoginButtons.transform;
		account.gameObject.SetActive(Application.systemLanguage == SystemLanguage.Chinese);
	}

	// The home's free-ruby button on the main panel (its click: ShowAds), with its countdown labels; the hangar's control
	// panel, whose drag turns the camera.
	static void ArrangeHomeButtons(MainMenu menu)
	{
		Child(menu.m_objMainPanel, "ControlPanel").AddComponent<BoxCollider>().tag = "ControlPanel";
		GameObject button = Child(menu.m_objMainPanel, "FreeRubyButton");
		button.AddComponent<UIButton>();
		UnityADsButton ads = button.AddComponent<UnityADsButton>();
		ads.textGiftTime = Child(button, "Time").AddComponent<UILabel>();
		ads.textGiftTimeSecond = Child(button, "Second").AddComponent<UILabel>();
	}

	static MyToggleButton Toggle(MyAgreements terms, string receiver)
	{
		MyToggleButton toggle = Child(terms.gameObject, receiver).AddComponent<MyToggleButton>();
		toggle.eventReceiver = terms.gameObject;
		toggle.functionName = receiver;
		return toggle;
	}

	static UIInput Field(Component form, string name)
	{
		return Child(form.gameObject, name).AddComponent<UIInput>();
	}

	// Scene_Shop beside its list: the rows' prefab (a MyEquipListItem, pressed for its help text) made on the list's own grid,
	// the enchant popup's prefab with its ability button and result, the lottery panel's card buttons (one of each
	// card kind, each draw button opening a copy of its kind's draw), the merge panel joined to its menu and slots (its animation ending in the result), the super-enchant panel holding its help; the panels hidden until shown.
	static void ArrangeShop(MyEquipList list)
	{
		GameObject prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		list.m_InfiniteItem.m_Grid = list.gameObject.AddComponent<UIGrid>();	// a row's parent holds the list (MyEquipListItem.GetList)
		MyEquipListItem row = EngineHost.AddScript<MyEquipListItem>(Child(prefabs, "Row"));
		row.gameObject.AddComponent<ShowHelpWindow>()._listItem = row;
		row.m_uiLevelLabel = Child(row.gameObject, "Level").AddComponent<MyExpansionUILabel>();	// the row's level, its text the format
		row.m_uiLevelLabel.Label = row.m_uiLevelLabel.gameObject.AddComponent<UILabel>();
		row.m_uiLevelLabel.text = "{0}/{1}";
		list.m_InfiniteItem.m_Templete = row.gameObject;
		EnchantPopup enchant = EngineHost.AddScript<EnchantPopup>(Child(prefabs, "EnchantPopup"));
		EnchantButton step = Child(enchant.gameObject, "Step").AddComponent<EnchantButton>();
		step._popupUI = enchant;
		enchant.m_uiStepSprites = new[] { new EnchantPopup.EnchantStep { _Button = step, _cost = step.gameObject.AddComponent<UILabel>() } };
		step.gameObject.AddComponent<UIButton>();
		enchant.m_objResult = EngineHost.AddScript<EnchantResult>(Child(enchant.gameObject, "Result"));
		enchant.m_objResult._popupUI = enchant;
		enchant.m_objResult.gameObject.SetActive(false);
		list.m_objEnchantPopup = enchant.gameObject;
		GameObject lottery = list.m_objLottery;
		lottery.AddComponent<myLotteryMenu>();
		for (int card = 0; card < 8; card++)
		{
			MyLottery draw = EngineHost.AddScript<MyLottery>(Child(prefabs, "Lottery"));
			draw.m_TypeIndex = card / 4;
			draw.m_CateIndex = card % 4 - 1;
			draw.isAllLottery = draw.m_CateIndex == -1;
			TweenScale spin = Child(draw.gameObject, "Animation").AddComponent<TweenScale>();	// the draw's animation, ending in Complete
			spin.enabled = false;
			spin.eventReceiver = draw.gameObject;
			spin.callWhenFinished = "Complete";
			MyLotteryButton buy = Make<MyLotteryButton>(lottery, "Card");	// with its count label and buttons
			buy.eType = (MyLotteryButton.eCardType)card;
			buy.m_strCardName = buy.eType.ToString();
			SceneWire open = buy.uiLotteryButton.gameObject.AddComponent<SceneWire>();	// the card's draw button opens a copy of its draw
			open.m_Popup = draw.gameObject;
			open.m_Parent = lottery;
		}
		MyUnion union = list.m_MyUnion;	// the merge panel that its menu and its two slots work on
		list.m_UnionMenu.mUnion = union.MainUnionSlot.Union = union.SubUnionSlot.Union = union;
		TweenScale merge = Child(union.gameObject, "Animation").AddComponent<TweenScale>();	// the merge's animation, ending in its result
		merge.enabled = false;
		merge.eventReceiver = union.gameObject;
		merge.callWhenFinished = "ShowResultPopup";
		MySuperEnchant superEnchant = list.m_objSuperEnchant;
		superEnchant.Tutorial.mSuperEnchant = superEnchant;
		superEnchant.Tutorial.transform.parent = superEnchant.transform;
		lottery.SetActive(false);
		list.m_HelpWindow.gameObject.SetActive(false);
		// Hidden until shown too: the merge and super-enchant panels, the item views of the draws, the popups and the merge slots
		// (the shown ones are the rows), and the blank copies that the panels' fields were given before they were joined above.
		foreach (Type hidden in new[] { typeof(MyEquipListItem), typeof(EnchantPopup), typeof(MyUnion), typeof(MyUnionMenu), typeof(MySuperEnchant), typeof(MySuperEnchantHelp) })
			foreach (Component c in UnityEngine.Object.FindObjectsOfType(hidden)) c.gameObject.SetActive(false);
	}

	// Scene_Tan's stage, in its plainest working form: every stage two waves of one gunner, a mid boss
	// and a final boss gunner (prefabs, kept inactive) that drop coins, the player's ship, the skill effects
	// that wear off, the revive count, the revive offer with its diamond and ad buttons, the clear and fail
	// popups, hidden until the stage shows them, and the pause counter (3, 2, 1) whose last tween ends the pause.
	static void ArrangeStage(NewGameManager gm)
	{
		GameObject prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		GameObject coin = Prefab(prefabs, "Coin", "Item");
		coin.AddComponent<Rigidbody>();
		ItemInfo gold = coin.AddComponent<ItemInfo>();
		gold.isShmup = true; gold.m_nValue = 10;	// the bosses' BossItem drops it as it is
		GameObject skill = Child(prefabs, "SkillEffect");
		TimeDestroy end = skill.AddComponent<TimeDestroy>();
		end.m_bUseDelay = true; end.m_dwDelay = 3f;
		foreach (NewController.SkillInfo s in gm._Controller.SkillInfos) s.SkillPrefab = skill;
		GameObject bullet = Prefab(prefabs, "EnemyBullet", "Bullet");
		BaseBullet eb = bullet.AddComponent<BaseBullet>();
		eb.m_eType = eBulletType.Tan; eb.isEnemy = true; eb.m_dwDistance = 200; eb.m_dwSpeed = 1f;
		GameObject player = Prefab(prefabs, "Player", "Player");
		NewPlayer ship = player.AddComponent<NewPlayer>();
		ship.isPlayer = true;
		ship.m_dwHealth = 3;
		gm._Controller.PlayerPrefab = player;
		gm._Controller.RevivalEffect = null;	// a blank effect would never destroy itself
		gm._Controller.MainCamera.orthographic = true;	// the stage's camera looks down on the field
		gm._Controller.MainCamera.transform.rotation = Quaternion.Euler(90, 0, 0);
		GameObject[] waves = { Enemy(prefabs, "Wave1", false, 3, bullet, coin), Enemy(prefabs, "Wave2", false, 3, bullet, coin) };
		GameObject midBoss = Enemy(prefabs, "MidBoss", true, 10, bullet, coin), boss = Enemy(prefabs, "Boss", true, 20, bullet, coin);
		foreach (NewGameManager.StageInfo stage in gm._StageInfo)
		{
			stage.m_objPatten = waves;
			stage.m_objMidBoss = midBoss;
			stage.m_objFinalBoss = boss;
		}
		for (int i = 0; i < 3; i++)
		{
			GameObject c = Child(gm.m_objCounter, "Count" + i);
			c.AddComponent<TweenAlpha>().duration = 0.3f;
			c.AddComponent<TweenScale>().duration = 0.3f;
		}
		AssassinSelectPopup offer = gm.m_objAssassineButton.AddComponent<AssassinSelectPopup>();
		offer.ButtonAD = Child(gm.m_objAssassineButton, "AD").AddComponent<UnityADsButton>();
		offer.ButtonItemTan = gm.uiRevivalPopup;	// the scene's revive popup is the offer's diamond button
		gm.uiRevivalPopup.transform.parent = gm.m_objAssassineButton.transform;
		NewResultManager result = EngineHost.AddScript<NewResultManager>(gm.m_objResult);	// with its labels and buttons
		// The clear popup draws its rewards from the skip popup's tables.
		Inspector(result, "TanMapSkipResult");
		result._objRandItem = Child(gm.m_objResult, "RandItem");
		EngineHost.AddScript<NewFailedResult>(gm.m_objFailed);
		for (int i = 0; i < 3; i++)
		{
			GameObject c = Child(gm._PauseButton.m_objCounter, "Count" + (3 - i));
			TweenAlpha alpha = c.AddComponent<TweenAlpha>();
			TweenScale scale = c.AddComponent<TweenScale>();
			alpha.delay = scale.delay = i;
			if (i == 2) { alpha.eventReceiver = gm._PauseButton.gameObject; alpha.callWhenFinished = "CountEnd"; }
		}
		foreach (GameObject hidden in new[] { gm.m_objCounter, gm.m_objAssassineButton, gm.m_objResult, gm.m_objFailed, gm._PauseButton.m_objCounter }) hidden.SetActive(false);
	}

	// Scene_game in its plainest working form: the fighter prefab (its gun and laser, magnet, skill
	// effects, launch clip), the camera looking down on the field, two maps (a background starting
	// the enemy and meteor patterns, coins and items of each kind, walls, a moving wall, fever and
	// checkpoint triggers, the map's boss), the skill button, the revive offer with its ad button,
	// the pause counter and the wing spent at launch.
	static void ArrangeRace(GameManager gm, PauseButton pause)
	{
		GameObject prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		GameObject coin = Item(prefabs, ItemInfo.eItemType.Coin);
		GameObject fighter = Prefab(prefabs, "Fighter", "Player");
		fighter.AddComponent<Rigidbody>();
		Ani_Player ani = fighter.AddComponent<Ani_Player>();
		ani.m_objSuperNitroE_1 = ani.m_objSuperNitroE_2 = ani.m_objSuperNitroPanel = new GameObject[3];
		ani.m_dwSuperNitroDuration = new float[3];
		GameObject skill = Prefab(prefabs, "SkillEffect", "SpecialSkill");
		TimeDestroy end = skill.AddComponent<TimeDestroy>();
		end.m_bUseDelay = true; end.m_dwDelay = 2f;
		ani.m_SpecialSkill = new SpecialSkillInfo[MyCharacterManager.Instance.m_Characters.Length];
		for (int i = 0; i < ani.m_SpecialSkill.Length; i++) ani.m_SpecialSkill[i] = new SpecialSkillInfo { _objSkill = skill, m_bFollow = true, m_dwMoveDuration = 2f };
		ShootLevelBullet gun = Child(fighter, "MainShooter").AddComponent<ShootLevelBullet>();
		ani.m_objMainShooter = gun.gameObject;
		gun.m_objPowerBullet = Prefab(prefabs, "Laser", "PowerShot");
		gun.m_objPowerBullet.AddComponent<PowershotInfo>().m_dwPower = 40;
		gun.m_vPowerMaxSize = new Vector3(1, 1, 10);
		GameObject magnet = Child(fighter, "Magnet");
		magnet.AddComponent<BoxCollider>();
		magnet.AddComponent<Magnetic>().m_objPlayer = fighter;
		ClipKeys launch = fighter.AddComponent<ClipKeys>();	// the launch clip ends in its event
		launch.m_dwTimes = new[] { 3f }; launch.m_strMessages = new[] { "ControllerOn" }; launch.m_objShows = new GameObject[1];
		Controller ctrl = UnityEngine.Object.FindObjectOfType<Controller>();
		ctrl.m_objPlayer = fighter;
		ctrl.MainCamera.transform.position = new Vector3(0, 300, 0);	// the camera looks down on the field
		ctrl.MainCamera.transform.rotation = Quaternion.Euler(90, 0, 0);

		GameObject enemy = Prefab(prefabs, "Enemy", "Enemy");
		enemy.AddComponent<Rigidbody>();
		EnemyInfo info = enemy.AddComponent<EnemyInfo>();
		info.m_nHealthPoint = 1;
		Drops(enemy, coin);
		GameObject meteo = new GameObject("Meteo");
		meteo.transform.parent = prefabs.transform;
		GameObject rock = Prefab(meteo, "Rock", "Meteo");
		rock.AddComponent<MeteoInfo>();
		Drops(rock, coin);
		Child(rock, "Dust").AddComponent<ParticleSystem>();
		foreach (EnemyController.EnemyPattern p in gm.m_EnemyController.Patterns) p.Enemies = new[] { enemy, enemy, enemy };
		gm.m_MeteoController.Meteo = new List<GameObject> { meteo };
		gm.m_MeteoController.m_vMaxPosition = new Vector3(100, 0, 0);
		gm.m_MapController.m_objMaps = new[] { Map(prefabs, 0, coin), Map(prefabs, 1, coin) };

		UILabel score = gm.m_objBossUI.m_uiScoreLabel;	// the boss's score label: its tween ends in the score's event
		TweenScale pop = score.gameObject.AddComponent<TweenScale>();
		pop.eventReceiver = gm.m_objBossUI.gameObject; pop.callWhenFinished = "AddScore";
		score.gameObject.SetActive(false);
		gm.m_objSpecialSkillButton.AddComponent<SpecialSkillButton>();
		gm.m_objSpecialSkillButton.AddComponent<UIButton>();
		gm.m_objSpecialSkillSprite.AddComponent<SpecialSkillUI>();
		Child(gm.m_objAssassineButton, "AD").AddComponent<UnityADsButton>();
		for (int i = 0; i < 3; i++)
		{
			GameObject c = Child(pause.m_objCounter, "Count" + (3 - i));
			c.AddComponent<TweenAlpha>().delay = i;
			TweenScale t = c.AddComponent<TweenScale>();
			t.delay = i;
			if (i == 2) { t.eventReceiver = pause.gameObject; t.callWhenFinished = "CountEnd"; }
		}
		foreach (GameObject hidden in new[] { pause.m_objCounter, pause.m_objPause }) hidden.SetActive(false);
		TicketAction wing = Child(gm.m_objCenterPanel, "TicketAction").AddComponent<TicketAction>();
		wing.m_objTicketPrefab = Child(prefabs, "Wing");
		wing.m_trsPivotTo = Child(gm.m_objCenterPanel, "WingTo").transform;
		wing.m_uiLabel = Child(gm.m_objCenterPanel, "WingLabel").AddComponent<UILabel>();
		wing.m_uiLabel.gameObject.SetActive(false);
	}

	// A map: its background starts the enemy and meteor patterns; coins and one item of each kind,
	// a wall, a moving wall, fever and checkpoint triggers; its clip shows the boss at 10 s and
	// at 60 s brings the next map and ends this one.
	static GameObject Map(GameObject prefabs, int index, GameObject coin)
	{
		GameObject map = Child(prefabs, "Map" + (index + 1));
		map.AddComponent<Ani_Background>();
		for (ItemInfo.eItemType t = ItemInfo.eItemType.Coin; t <= ItemInfo.eItemType.OptionCardA; t++) Item(map, t).transform.position = new Vector3(0, 0, -200);
		GameObject wall = Prefab(map, "Wall", "Wall"), moving = Prefab(map, "MovingWall", "Wall");
		wall.AddComponent<CrashWall>(); moving.AddComponent<CrashWall>();
		MoveWall_Trigger move = Child(map, "MoveWallTrigger").AddComponent<MoveWall_Trigger>();
		move.m_objWalls = new[] { moving };
		move.m_vMoveSize = new Vector3(50, 0, 0);
		move.m_dwMoveSpeed = 0.5f; move.m_dwMaxDelay = 0;
		Child(map, "Fever").AddComponent<FeverTrigger>();
		Child(map, "CheckPoint").AddComponent<MapCheckPoint>().m_nMapId = index;
		GameObject boss = Prefab(map, "Boss", "BossWeak");
		boss.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
		BossInfo info = boss.AddComponent<BossInfo>();
		info.m_nIndex = index;
		info.m_dwHealth = 3; info.m_dwIncreaseHP = 1;
		BossPath[] path = { new BossPath { path = new[] { new Vector3(-20, 0, -300), new Vector3(20, 0, -300) }, time = 5f } };
		info.pathList = info.endPathList = new List<LevelPath> { new LevelPath { bossPath = path } };
		info.m_aniStartClips = new List<AnimationClip> { new AnimationClip { name = "intro", length = 1f } };
		info.m_BossAtaack = boss.AddComponent<BossAttack>();
		info.m_BossAtaack.m_objReady = Child(prefabs, "Charge");
		info.m_BossAtaack.m_objShoot = Prefab(prefabs, "Beam", "Wall");
		info.m_BossAtaack.m_objShoot.AddComponent<CrashWall>();
		info.m_ItemInfo = boss.AddComponent<BossItem>();
		info.m_ItemInfo.m_CoinItem = new BossItem.CoinItemInfo { _objPrefab = new[] { coin } };
		info.m_ItemInfo.m_Items = new List<BossItem.DropItemInfo> { new BossItem.DropItemInfo { _objPrefab = Item(prefabs, ItemInfo.eItemType.BonusBox) } };
		boss.SetActive(false);
		ClipKeys clip = map.AddComponent<ClipKeys>();
		clip.m_dwTimes = new[] { 10f, 60f, 60f }; clip.m_strMessages = new[] { null, "ObjectChange", "DestroySelf" }; clip.m_objShows = new[] { boss, null, null };
		return map;
	}

	static GameObject Item(GameObject parent, ItemInfo.eItemType type)
	{
		GameObject o = Prefab(parent, type.ToString(), "DropItem");
		o.AddComponent<Rigidbody>();
		o.AddComponent<ItemInfo>().m_eType = type;
		return o;
	}

	// An ItemCreator that always drops `item`.
	static void Drops(GameObject o, GameObject item)
	{
		ItemCreator c = o.AddComponent<ItemCreator>();
		c.m_eTypes = new[] { ItemCreator.eItemKind.None };
		c.m_objItems = new[] { item };
		c.m_dwMaxRate = new[] { 1f };
	}

	// The race result: the boast and trophy popups hidden until shown; the dice box button and the box popup.
	static void ArrangeResult(ResultManager result, BonusManager bonus)
	{
		result.m_PridePop.gameObject.SetActive(false);
		result.m_TropyPop.gameObject.SetActive(false);
		bonus.m_objBonusBox.AddComponent<UIButton>();
		bonus.m_objBonusBox.AddComponent<TweenScale>();
		GameObject popup = new GameObject("BonusPopup");
		popup.SetActive(false);
		bonus.m_objBonusPopup = Child(popup, "BonusBoxPopup");
		bonus.m_objBonusPopup.AddComponent<BonusPopup>().m_uiReward = Child(bonus.m_objBonusPopup, "Reward").AddComponent<UISprite>();
	}

	static GameObject Prefab(GameObject prefabs, string name, string tag)
	{
		GameObject g = Child(prefabs, name);
		g.tag = tag;
		g.AddComponent<BoxCollider>();
		return g;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent.transform;
		return g;
	}

	// A gunner that flies in from the top along its start path, shoots three bullets a half second and
	// drops a coin when destroyed (a boss one or two, by its BossItem's counts for the pilot's level).
	static GameObject Enemy(GameObject prefabs, string name, bool boss, float hp, GameObject bullet, GameObject coin)
	{
		GameObject e = Prefab(prefabs, name, "Enemy");
		e.transform.position = new Vector3(0, 0, -100);
		NewEnemyInfo info = e.AddComponent<NewEnemyInfo>();
		info.isBoss = boss; info.m_dwHealth = hp; info.m_nScore = boss ? 500 : 10;
		info._itweenStartPath = new NewEnemyInfo.itweenPathInfo("start") { m_fSpeed = 50f, nodes = new List<Vector3> { new Vector3(0, 0, -100), new Vector3(0, 0, -50) } };
		info._itweenPathInfo = new List<NewEnemyInfo.itweenPathInfo>();
		NewShooter gun = Child(e, "Gun").AddComponent<NewShooter>();
		gun.m_objBullet = bullet; gun.m_nBulletCount = 3; gun.m_dwShootSpeed = 0.5f;
		info._listShooters = new List<NewShooter> { gun };
		if (boss)
		{
			info._BossItemCreator = e.AddComponent<BossItem>();
			info._BossItemCreator.m_CoinItem = new BossItem.CoinItemInfo { _objPrefab = new[] { coin } };
		}
		else
		{
			info._ItemCreator = e.AddComponent<ItemCreator>();
			info._ItemCreator.isShmup = true;
			info._ItemCreator.m_eTypes = new[] { ItemCreator.eItemKind.None };
			info._ItemCreator.m_objItems = new[] { coin };
			info._ItemCreator.m_dwMaxRate = new[] { 1f };
		}
		return e;
	}

	// No run calls an address that the code names: the game server and the push host are this machine.
	public static void PointAtThisMachine(int port)
	{
		LoginManager.g_strServerHost = "127.0.0.1";
		LoginManager.g_nServerPort = port;
		LoginManager.g_strPushHost = "127.0.0.1";
	}
}

// An animation clip's keys as the engine plays them from the object's start: at each key's time the
// clip sends its event's message to the object, or turns an object on.
public class ClipKeys : MonoBehaviour
{
	public float[] m_dwTimes;
	public string[] m_strMessages;
	public GameObject[] m_objShows;

	IEnumerator Start()
	{
		float at = 0;
		for (int i = 0; i < m_dwTimes.Length; i++)
		{
			yield return new WaitForSeconds(m_dwTimes[i] - at);
			at = m_dwTimes[i];
			if (m_objShows[i] != null) m_objShows[i].SetActive(true);
			if (!string.IsNullOrEmpty(m_strMessages[i])) SendMessage(m_strMessages[i]);
		}
	}
}

// Scene wiring that no script of the game holds: a copy of a popup under a parent on the message Show (a tween's finish, a
// button), or a message to its own object when an animation clip starts (the clip's animation event).
public class SceneWire : MonoBehaviour
{
	public GameObject m_Popup, m_Parent;
	public Animation m_Animation;
	public string m_Clip, m_Message;
	bool m_bPlaying;

	void Show() { NGUITools.AddChild(m_Parent, m_Popup); }

	void Update()
	{
		if (m_Animation == null) return;
		bool playing = m_Animation.IsPlaying(m_Clip);
		if (playing && !m_bPlaying) SendMessage(m_Message, SendMessageOptions.DontRequireReceiver);
		m_bPlaying = playing;
	}
}
