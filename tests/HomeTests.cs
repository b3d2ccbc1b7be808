/*
 * Drives the home scene's maps, shops, boosters, mail, coupons, missions and ads after a login,
 * each test with its own Game and server. Client values such as CashManager.GameCoin, GameDiamond
 * and TicketCheck.getTicket are checked next to the server's Account record from Home.Account, so
 * a change on screen is also seen saved. The static Home class holds the shared steps: finding
 * dialogs and popups by their place under an anchor, pressing buttons, logging in with mail or
 * Facebook friends set up, and reading the GameServer's private state by reflection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class HomeTests
{
	[Fact]
	public void MapButtonPicksAnOpenMapAndALockedOneShowsItsPopup()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			MainMenu.Instance.ShowMapPopup();
			MapSelectButton[] maps = Object.FindObjectOfType<MapButtons>().m_Buttons;
			// Map 1 is locked on a fresh account. Pressing it opens its lock popup and leaves the
			// selection at 0.
			Home.Press(maps[1]);
			Assert.True(game.RunUntil(() => Object.FindObjectOfType<MapLockPop>() != null, 2f), "no lock popup");
			Assert.Equal(1, Object.FindObjectOfType<MapLockPop>().m_nId);
			Assert.Equal(0, MapManager.Instance.m_nSelectedMapId);
			// Once the map is opened, the same press selects it. Setting the selection back to 0
			// and reloading with LoadMapInfo shows the selection of 1 was saved.
			MapManager.Instance.MapOpen(1);
			Home.Press(maps[1]);
			Assert.Equal(1, MapManager.Instance.m_nSelectedMapId);
			MapManager.Instance.m_nSelectedMapId = 0;
			Assert.True(MapManager.LoadMapInfo());
			Assert.Equal(1, MapManager.Instance.m_nSelectedMapId);
		}
	}

	// The race scene itself loads after the launch camera swing, which needs the hangar's main camera (not in the scene table).
	[Fact]
	public void StartRaceWithWingsIsAcceptedAndTheLaunchBegins()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			// The start press must turn the start state on and count one play of the day, while
			// the tickets still read the starting 5.
			MainMenu.Instance.StartButton();
			Assert.True(MainMenu.Instance.GetStartButtonState);
			Assert.True(game.RunUntil(() => MissionManager.Instance.m_nDayPlayCount == 1));
			Assert.Equal(5, TicketCheck.getTicket);
		}
	}

	[Fact]
	public void StartRaceWithoutWingsOpensTheTicketPopup()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			// With no wings, the start must stay on Scene_home, turn the start state off and add
			// one popup under the centre anchor.
			TicketCheck.getTicket = 0;
			Transform anchor = CashManager.Instance.m_objAnchorCenter.transform;
			int before = anchor.childCount;
			MainMenu.Instance.StartButton();
			EngineHost.RunSeconds(1f);
			Assert.Equal("Scene_home", Application.loadedLevelName);
			Assert.False(MainMenu.Instance.GetStartButtonState);
			Assert.Equal(before + 1, anchor.childCount);
		}
	}

	[Fact]
	public void BuyABoosterFromItsRowBeforeARaceOnlyWithEnoughCoins()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			// RaceMode brings up the booster rows. Row _ID 0 is bought with the guest's 1000
			// coins, leaving 0, and is selected for the race and saved on the server.
			Home.Root<StartButtons>().RaceMode();
			MyItemShopInfo booster = Object.FindObjectsOfType<MyItemShopInfo>().First(r => r._ID == 0);
			booster.PurchaseItem();
			Assert.Equal(0, CashManager.GameCoin);
			Assert.True(ItemManager.Instance.SelectedCheck(0));
			Assert.True(game.RunUntil(() => Home.Account(game).m_sItems[0] == 1));
			// A second buy with 0 coins fails, and the item's value stays 1.
			booster.PurchaseItem();
			EngineHost.RunSeconds(1f);
			Assert.Equal(1, ItemManager.Instance.items[0].value);
			// With coins again a further buy succeeds and shows a count of 1 on the row;
			// ReplaceItem then unselects the booster.
			CashManager.GameCoin = 1000;
			booster.PurchaseItem();
			Assert.True(booster.CountLabel.gameObject.activeSelf, "the spare booster's count is hidden");
			Assert.Equal("1", booster.CountLabel.text);
			booster.ReplaceItem();
			Assert.False(ItemManager.Instance.SelectedCheck(0));
		}
	}

	[Fact]
	public void ShopAndInventoryButtonsLoadTheShop()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			MainMenu.Instance.InvenButton();
			// The wait needs both the scene and the inventory list state. GoHangar returns home,
			// and MainMenu.Instance being found again marks the hangar ready for the shop button.
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_Shop" && MyEquipList.Instance.m_eShopState == MyEquipList.eShopListType.Inventory));
			Assert.Equal(MyEquipList.eShopListType.Inventory, MyEquipList.Instance.m_eShopState);
			MyEquipList.Instance.GoHangar();
			Assert.True(game.RunUntil(() => MainMenu.Instance != null));
			MainMenu.Instance.ShopButton();
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_Shop"));
		}
	}

	[Fact]
	public void BuyWingsWithRubiesThroughTheDialog()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			TicketButton button = Home.Root<TicketButton>();
			// The button is set up as a paid one: no free ad, 1 wing for a price of 5.
			button.m_nFreeAD = 0; button.m_nPurchaseCount = 1; button.m_nPrice = 5;
			button.SendMessage("OnClick");
			// Cancel ends the purchase at once, and the dialog is gone after one frame.
			Home.Dialog().Cancel();
			Assert.False(CashPopup.isPurchasing);
			EngineHost.RunFrame();
			Assert.Null(Home.Dialog());
			button.SendMessage("OnClick");
			Home.Dialog().OK();
			// OK pays: tickets go from 5 to 6 and diamonds from 10 to 5.
			Assert.True(game.RunUntil(() => TicketCheck.getTicket == 6));
			Assert.Equal(5, CashManager.GameDiamond);
		}
	}

	[Fact]
	public void NotEnoughDiamondsOpensTheCashShop()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			TicketButton button = Home.Root<TicketButton>();
			// A price of 50 is more than the guest's 10 diamonds. No confirm dialog opens; the
			// not-enough popup becomes the newest child of the anchor instead.
			button.m_nFreeAD = 0; button.m_nPrice = 50;
			button.SendMessage("OnClick");
			Assert.Null(Home.Dialog());
			PopupAction lack = Home.Opened<PopupAction>(CashManager.Instance.m_objAnchorCenter);
			lack.CancelButton();
			EngineHost.RunFrame();
			// Unity's overloaded == makes a destroyed component compare equal to null, so this
			// checks that the popup was destroyed.
			Assert.True(lack == null, "the not-enough popup closes");
			button.SendMessage("OnClick");
			// The diamond shop button opens the cash shop and nothing is spent.
			Home.Opened<PopupAction>(CashManager.Instance.m_objAnchorCenter).DiamondShopButton();
			EngineHost.RunFrame();
			Assert.NotNull(Object.FindObjectOfType<CashPopup>());
			Assert.Equal(10, CashManager.GameDiamond);
		}
	}

	[Fact]
	public void SoundMuteIsKeptInPlayerPrefs()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			OptionManager options = Options.Open();
			// Each button toggles its own mute; both must then read 1 in PlayerPrefs.
			options.SendMessage("BGSoundButton");
			options.SendMessage("SFXButton");
			Assert.True(SoundManager.Instance.m_bBGSoundMute && SoundManager.Instance.m_bEffectSoundMute);
			Assert.Equal(1, PlayerPrefs.GetInt("BGSoundMute"));
			Assert.Equal(1, PlayerPrefs.GetInt("EffectSoundMute"));
		}
	}

	[Fact]
	public void DungeonModeOpensTheStageInfoOnlyOnceTheLimitBossIsBeaten()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			TanMapSelectPopup select = Home.Root<StartButtons>().DungeonModePop;
			TanMapInfoPopup info = select.InfoPopup;
			TanMapLockPopup locked = select.LockPopup;
			Home.Root<StartButtons>().DungeonMode();
			Assert.True(select.isEnabled);
			// While map 0's boss is not beaten, MiddlePopup shows the lock popup with the map to
			// clear and keeps the info closed.
			select.MiddlePopup();
			Assert.True(locked.isEnabled);
			Assert.Equal("1 map MAP_1 clear", locked.DescriptionLabel.text);
			Assert.False(info.isEnabled);
			Input.PressKey(KeyCode.Escape);	// the back key closes the lock popup alone
			EngineHost.RunFrame();
			Assert.False(locked.isEnabled);
			Assert.True(select.isEnabled);
			// Marking map 0's boss beaten lets the same call open the stage info and close the
			// select popup.
			MapManager.Instance.m_Maps[0]._bBossClear = true;
			select.MiddlePopup();
			Assert.True(info.isEnabled);
			Assert.False(select.isEnabled);
		}
	}

	// Scene_Tan loads after the same camera swing as the race (see above).
	[Fact]
	public void DungeonStageStartSpendsItsWingsAndBeginsTheLaunch()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			TanMapInfoPopup info = Home.Root<StartButtons>().DungeonModePop.InfoPopup;
			// ShowWithInit(1) must accept stage 1. The static g_bOpenTanMap is cleared first, so
			// only this StartGame can set it.
			Assert.True(info.ShowWithInit(1));
			StartManager.g_bOpenTanMap = false;
			info.StartGame();
			Assert.True(game.RunUntil(() => StartManager.g_bOpenTanMap));
			Assert.Equal(1, MapManager.Instance.m_nSelectTanMap);
			// The wings spent are the popup's m_nCostWingNormal[2], taken from the guest's
			// starting 5.
			Assert.Equal(5 - info.m_nCostWingNormal[2], TicketCheck.getTicket);
		}
	}

	[Fact]
	public void MailBoxGiftIsReceivedAndCredited()
	{
		using (Game game = new Game())
		{
			// Mail 3:500: receiving it empties the server's gift list and clears isReceive. The
			// gift shows as 1000 → 1500 coins in the client and on the server.
			GiftListItem row = Home.Mail(game, 3, 500);
			row.SendMessage("ReceiveItem");
			Assert.True(game.RunUntil(() => Home.Account(game).m_Gifts.Count == 0 && !GiftListItem.isReceive));
			Assert.Equal(1500, CashManager.GameCoin);
			Assert.Equal(1500u, LoginManager.Instance.getGoldCount(Home.Account(game).m_nGold));
		}
	}

	[Fact]
	public void EquipmentGiftRunsTheLotteryToItsCallback()
	{
		using (Game game = new Game())
		{
			// The inventory is counted over every category before the gift, so the single new
			// piece shows wherever it lands.
			GiftListItem row = Home.Mail(game, 1015, 1);
			int owned = DataManager.Instance.MyEquipInventory.Sum(c => c.Equipments.Count);
			row.SendMessage("ReceiveItem");
			EngineHost.RunFrames(3);
			// The gift's lottery must be taken with Receive before the mail leaves the server's
			// list.
			GiftManager.Instance.m_uiList.m_uiLottery.Receive();
			Assert.True(game.RunUntil(() => Home.Account(game).m_Gifts.Count == 0 && !GiftListItem.isReceive));
			Assert.Equal(owned + 1, DataManager.Instance.MyEquipInventory.Sum(c => c.Equipments.Count));
		}
	}

	[Fact]
	public void PackageGiftPaysTheRewardThePlayerPicks()
	{
		using (Game game = new Game())
		{
			// Mail 1028 opens the package reward picker, m_Reward_01.
			Home.Mail(game, 1028, 1).SendMessage("ReceiveItem");
			InAppRewards package = LoginManager.Instance.m_Reward_01;
			Assert.True(package.gameObject.activeSelf);
			package.GetComponentsInChildren<InAppRewardSelect>()[0].OnClick();
			Assert.True(game.RunUntil(() => Home.Account(game).m_Gifts.Count == 0 && !GiftListItem.isReceive));
			// Picking the first reward adds its value to the starting 10 diamonds, the server's
			// ruby count matches, and the picker closes.
			Assert.Equal(10 + package.m_Rewards[0]._value, CashManager.GameDiamond);
			Assert.Equal(CashManager.GameDiamond, LoginManager.Instance.getRubyCount(Home.Account(game).m_sRuby));
			Assert.False(package.gameObject.activeSelf);
		}
	}

	// The coupon screen of the options' coupon button (also a start popup while the server runs the event).
	[Fact]
	public void CouponIsAcceptedOnceAndRejectedWhenEmptyWrongOrReused()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			Options.Open();
			Program.Command("OptionManager.m_objCoupon.OnClick");
			// The coupon screen found here is kept, so the second open can be checked to show this
			// same object.
			CouponEvent coupon = Object.FindObjectOfType<CouponEvent>();
			Program.Command("UIToggle.OnClick");	// don't show today
			coupon.Hide();
			Program.Command("OptionManager.m_objCoupon.OnClick");
			Assert.Same(coupon, Object.FindObjectOfType<CouponEvent>());	// the one coupon screen, shown again
			Assert.True(coupon.DontShowToggle.value);
			// Whitespace alone counts as empty and is not sent.
			coupon.couponInput.value = "  ";
			coupon.Submit();
			Assert.True(coupon.SubmitButton.isEnabled);	// nothing sent
			coupon.couponInput.value = "WRONG1";
			// NewDialog runs Submit and waits for a dialog that was not there before, so the
			// server's answer is read from its text.
			MyPopupDialog wrong = Home.NewDialog(game, coupon.Submit, coupon.objPopupParent);
			Assert.Equal("INVALID", wrong.m_uiDescription.text);
			wrong.OK();
			Assert.True(coupon.SubmitButton.isEnabled);
			// A valid code pays 10 diamonds, 10 → 20. Its success dialog is closed and a frame run
			// before the next submit.
			coupon.couponInput.value = "WELCOME1";
			coupon.Submit();
			Assert.True(game.RunUntil(() => CashManager.GameDiamond == 20));
			Assert.Equal("COUPON_SUCCESS", Home.Dialog(coupon.objPopupParent).m_uiDescription.text);
			Home.Dialog(coupon.objPopupParent).OK();
			EngineHost.RunFrame();
			coupon.couponInput.value = "WELCOME1";
			// Reusing the code gets USED and pays nothing, and the server holds a single coupon
			// record.
			Assert.Equal("USED", Home.NewDialog(game, coupon.Submit, coupon.objPopupParent).m_uiDescription.text);
			Assert.Equal(20, CashManager.GameDiamond);
			Assert.Single(Home.Account(game).m_Coupons);
			Assert.Equal(20, LoginManager.Instance.getRubyCount(Home.Account(game).m_sRuby));
		}
	}

	// Back home after the day's third race start, the daily play mission is complete: its reward popup pays;
	// a new login the same day reads the server's counts: the mission stays done and the week's count is kept.
	[Fact]
	public void CompletedDailyMissionIsOfferedOnTheWayHomeAndItsRewardPaidOnceADay()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			MissionManager missions = MissionManager.Instance;
			// The daily PlayCount mission's target is written into the day's play count, so the
			// next visit home finds the mission done.
			Mission visit = missions.m_listDaily.First(m => m._type == MissionType.PlayCount);
			missions.m_nDayPlayCount = visit._value;
			// Going to the shop and back is the way home that brings up the reward popup.
			MainMenu.Instance.ShopButton();
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_Shop"));
			MyEquipList.Instance.GoHangar();
			MissionDailyPopup popup = null;
			Assert.True(game.RunUntil(() => (popup = Object.FindObjectOfType<MissionDailyPopup>()) != null), "no reward popup");
			popup.SubmitButton();
			Assert.True(game.RunUntil(() => visit._bGetReward));
			// The starting 1000 coins plus the mission's first reward value.
			int coins = 1000 + visit._reward[0]._value;
			Assert.Equal(coins, CashManager.GameCoin);
			Assert.True(game.RunUntil(() => LoginManager.Instance.getGoldCount(Home.Account(game).m_nGold) == coins));
			Home.Account(game).Day[Account.GAME] = Home.Account(game).Week[Account.GAME] = visit._value;	// the server's count of the starts
			// onLogoutComplete is called directly, and the title scene is waited for before the
			// next login.
			LoginManager.Instance.onLogoutComplete();
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_title"));
			game.GuestLogin();
			Assert.True(visit._bComplete && visit._bGetReward, "the day's mission is offered again");
			Assert.Equal(visit._value, missions.m_nWeekPlayCount);
		}
	}

	[Fact]
	public void RewardedAdGivesFreeRubies()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			UnityADsButton ads = Object.FindObjectOfType<UnityADsButton>();
			EngineHost.RunFrames(2);
			// The ads button is enabled by hand before ShowAds.
			ads.SetButtonEnable(true);
			ads.ShowAds();
			GameObject center = LoginManager.Instance.m_objCenter;
			// The dialogs under the login centre are counted first, so the reward dialog is seen
			// as a new one.
			int before = center.GetComponentsInChildren<MyPopupDialog>().Length;
			Assert.True(game.RunUntil(() => center.GetComponentsInChildren<MyPopupDialog>().Length > before));
			Home.Dialog(center).OK();
			// After OK the diamonds must exceed the starting 10.
			Assert.True(CashManager.GameDiamond > 10);
		}
	}
}

static class Home
{
	// The newest dialog the game opened under a parent (by default the shop's centre anchor).
	public static MyPopupDialog Dialog(GameObject parent = null)
	{
		// The true argument also returns inactive dialogs. LastOrDefault gives null when there are
		// none, which tests use to check that a dialog has closed.
		return (parent ?? CashManager.Instance.m_objAnchorCenter).GetComponentsInChildren<MyPopupDialog>(true).LastOrDefault();
	}

	// The dialog an action opens under a popup centre (by default the login manager's).
	public static MyPopupDialog NewDialog(Game game, System.Action action, GameObject center = null)
	{
		center = center ?? LoginManager.Instance.m_objCenter;
		// The dialogs there before the action are kept, so an older one is never returned; the
		// wait gives up after 5 s.
		MyPopupDialog[] before = center.GetComponentsInChildren<MyPopupDialog>();
		action();
		MyPopupDialog dialog = null;
		Assert.True(game.RunUntil(() => (dialog = center.GetComponentsInChildren<MyPopupDialog>().FirstOrDefault(d => !before.Contains(d))) != null, 5f), "no dialog");
		return dialog;
	}

	// The popup the game added under a parent, found by its script.
	public static T Opened<T>(GameObject parent) where T : Component
	{
		Transform t = parent.transform;
		// The last child is the one added most recently. GetComponent gives null if it has no T,
		// and GetChild throws when the parent has no children.
		return t.GetChild(t.childCount - 1).GetComponent<T>();
	}

	// A scene's root script (its own object, named after it), not a blank one that a field holds.
	public static T Root<T>() where T : Component
	{
		// First throws when no root object of that name and type exists.
		return Object.FindObjectsOfType<T>().First(c => c.transform.parent == null && c.name == typeof(T).Name);
	}

	// The rows a list shows, in list order; the first that matches once the list has it.
	public static List<T> Rows<T>() where T : MyInfiniteItem { return Object.FindObjectsOfType<T>().Where(r => r.Index >= 0).OrderBy(r => r.Index).ToList(); }
	public static T Row<T>(Game game, System.Func<T, bool> match) where T : MyInfiniteItem
	{
		T row = null;
		Assert.True(game.RunUntil(() => (row = Rows<T>().FirstOrDefault(match)) != null), "no " + typeof(T).Name + " row");
		// Even once a row is found, the half second passes before it is returned.
		EngineHost.RunSeconds(0.5f);	// the list settles
		return row;
	}

	// A press and click on a button.
	public static void Press(Component button)
	{
		button.SendMessage("OnPress", true);
		button.SendMessage("OnClick");
	}

	// The Facebook login (title's login button) with the friends of FB_FRIENDS ("id:name,..."), each an account on the server with a best of 500.
	public static Account FacebookLogin(Game game, string friends)
	{
		Account last = null;
		// Each "id:name" pair becomes a server account with that nick and a best of 500, stored
		// under its id. For example "f1:Nick1" adds account f1 named Nick1. last is the account
		// from the final pair, or null for an empty list.
		foreach (string f in friends.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
			Accounts(game)[f.Split(':')[0]] = last = new Account(f.Split(':')[0]) { m_strNick = f.Split(':')[1], m_nMaxScore = 500 };
		// The variable is cleared in finally, so a failed login does not leave it set for the next
		// test.
		System.Environment.SetEnvironmentVariable("FB_FRIENDS", friends);
		try
		{
			Program.Command("OpeningManager.ShowLogin");
			Program.Command("LoginButton#1.OnClick");
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_home"), "login did not reach Scene_home");
			EngineHost.RunSeconds(1f);
		}
		finally { System.Environment.SetEnvironmentVariable("FB_FRIENDS", null); }
		return last;
	}

	// A game friend of the player on the game server (test data).
	public static Account GameFriend(Game game, string id, string nick, uint score)
	{
		// Account(game, id) fetches the server's record for that id; the id is then added to this
		// player's game friends.
		Account friend = Account(game, id);
		friend.m_strNick = nick;
		friend.m_nMaxScore = score;
		Account(game).m_GameFriends.Add(id);
		return friend;
	}

	// A guest whose mail box on the server holds one gift: its row in the mail popup.
	public static GiftListItem Mail(Game game, ushort type, ushort num)
	{
		// isReceive is static, so it is cleared before the new login.
		GiftListItem.isReceive = false;
		game.Setting("GAME_SERVER_GIFTS", type + ":" + num);	// the operator's gift, in a new account's mail
		game.GuestLogin();
		MainMenu.Instance.MailButton();
		return Row<GiftListItem>(game, r => true);
	}

	/// <summary>
	/// Reads the server's private m_Accounts dictionary, keyed by player id; entries added to it
	/// are seen by the server.
	/// </summary>
	public static Dictionary<string, Account> Accounts(Game game) { return (Dictionary<string, Account>)typeof(GameServer).GetField("m_Accounts", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game.Server); }

	// The game server stand-in's record of a player (this client's by default).
	public static Account Account(Game game, string id = null)
	{
		// GameServer's private Get(string) is called by reflection; with no id, the player's own
		// m_strMyId is used.
		MethodInfo get = typeof(GameServer).GetMethod("Get", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(string) }, null);
		return (Account)get.Invoke(game.Server, new object[] { id ?? LoginManager.Instance.m_strMyId });
	}
}
