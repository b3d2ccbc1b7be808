using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class HomeTests
{
	[Fact]
	public void LockedMapIsNotSelectedAndAnOpenMapIsSelectedAndSaved()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			MapManager maps = MapManager.Instance;
			Assert.True(maps.m_Maps.Count > 1 && maps.m_Maps[0]._bOpen && !maps.m_Maps[1]._bOpen);
			Assert.Equal(-1, maps.SelectMap(1));
			maps.m_Maps[1]._bOpen = true;
			Assert.Equal(1, maps.SelectMap(1));
			maps.m_nSelectedMapId = 0;
			Assert.True(MapManager.LoadMapInfo());
			Assert.Equal(1, maps.m_nSelectedMapId);
		}
	}

	// The race scene itself loads after the launch camera swing, which needs the hangar's main camera (not in the scene table).
	[Fact]
	public void StartRaceWithWingsIsAcceptedAndTheLaunchBegins()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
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
	public void BuyABoosterBeforeARaceOnlyWithEnoughCoins()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			Home.Root<StartButtons>().RaceMode();
			MyItemShopInfo booster = Home.Root<StartButtons>().RaceModePop.GetComponent<MyItemShopInfo>();
			booster._ID = 0;
			booster.PurchaseItem();
			Assert.Equal(0, CashManager.GameCoin);
			Assert.True(ItemManager.Instance.SelectedCheck(0));
			Assert.True(game.RunUntil(() => Home.Account(game).m_sItems[0] == 1));
			booster.PurchaseItem();
			EngineHost.RunSeconds(1f);
			Assert.Equal(1, ItemManager.Instance.items[0].value);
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
			button.m_nFreeAD = 0; button.m_nPurchaseCount = 1; button.m_nPrice = 5;
			button.SendMessage("OnClick");
			Home.Dialog().Cancel();
			Assert.False(CashPopup.isPurchasing);
			EngineHost.RunFrame();
			Assert.Null(Home.Dialog());
			button.SendMessage("OnClick");
			Home.Dialog().OK();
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
			button.m_nFreeAD = 0; button.m_nPrice = 50;
			button.SendMessage("OnClick");
			Assert.Null(Home.Dialog());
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
			OptionManager options = Home.Root<OptionManager>();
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
			select.MiddlePopup();
			Assert.True(locked.isEnabled);
			Assert.Equal("1 map MAP_1 clear", locked.DescriptionLabel.text);
			Assert.False(info.isEnabled);
			locked.Close();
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
			Assert.True(info.ShowWithInit(1));
			StartManager.g_bOpenTanMap = false;
			info.StartGame();
			Assert.True(game.RunUntil(() => StartManager.g_bOpenTanMap));
			Assert.Equal(1, MapManager.Instance.m_nSelectTanMap);
			Assert.Equal(5 - info.m_nCostWingNormal[2], TicketCheck.getTicket);
		}
	}

	[Fact]
	public void MailBoxGiftIsReceivedAndCredited()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			Home.Gift(game, 3, 500);
			bool done = false;
			LoginManager.Instance.CheckGiftBox(() => done = true);
			Assert.True(game.RunUntil(() => done));
			GiftList list = Home.Root<GiftList>();
			GiftListItem row = Home.Row<GiftListItem>(list.m_InfiniteItem, GiftManager.Instance.MyGiftList, list);
			row.SendMessage("ReceiveItem");
			Assert.True(game.RunUntil(() => Home.Account(game).m_Gifts.Count == 0 && !GiftListItem.isReceive));
			Assert.Equal(1500, CashManager.GameCoin);
			Assert.Empty(GiftManager.Instance.MyGiftList);
		}
	}

	[Fact]
	public void EquipmentGiftRunsTheLotteryToItsCallback()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			Home.Gift(game, 1015, 1);
			bool done = false;
			LoginManager.Instance.CheckGiftBox(() => done = true);
			Assert.True(game.RunUntil(() => done));
			GiftList list = Home.Root<GiftList>();
			int owned = DataManager.Instance.MyEquipInventory.Sum(c => c.Equipments.Count);
			GiftListItem row = Home.Row<GiftListItem>(list.m_InfiniteItem, GiftManager.Instance.MyGiftList, list);
			row.SendMessage("ReceiveItem");
			EngineHost.RunFrames(3);
			list.m_uiLottery.Receive();
			Assert.True(game.RunUntil(() => Home.Account(game).m_Gifts.Count == 0 && !GiftListItem.isReceive));
			Assert.Equal(owned + 1, DataManager.Instance.MyEquipInventory.Sum(c => c.Equipments.Count));
		}
	}

	[Fact]
	public void PackageGiftPaysTheRewardThePlayerPicks()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			Home.Gift(game, 1028, 1);
			bool done = false;
			LoginManager.Instance.CheckGiftBox(() => done = true);
			Assert.True(game.RunUntil(() => done));
			GiftList list = Home.Root<GiftList>();
			Home.Row<GiftListItem>(list.m_InfiniteItem, GiftManager.Instance.MyGiftList, list).SendMessage("ReceiveItem");
			InAppRewards package = LoginManager.Instance.m_Reward_01;
			Assert.True(package.gameObject.activeSelf);
			package.SeletItem(0);
			Assert.True(game.RunUntil(() => Home.Account(game).m_Gifts.Count == 0 && !GiftListItem.isReceive));
			Assert.Equal(10 + package.m_Rewards[0]._value, CashManager.GameDiamond);
			Assert.Equal(CashManager.GameDiamond, LoginManager.Instance.getRubyCount(Home.Account(game).m_sRuby));
			Assert.False(package.gameObject.activeSelf);
		}
	}

	[Fact]
	public void CouponIsAcceptedOnceAndRejectedWhenEmptyOrReused()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			CouponEvent coupon = StartManager.Instance.m_objPopupParent.GetComponent<CouponEvent>();
			coupon.couponInput.value = "  ";
			coupon.Submit();
			coupon.couponInput.value = "WELCOME1";
			coupon.Submit();
			Assert.True(game.RunUntil(() => CashManager.GameDiamond == 20));
			coupon.couponInput.value = "WELCOME1";
			coupon.Submit();
			EngineHost.RunSeconds(1f);
			Assert.Equal(20, CashManager.GameDiamond);
			Assert.Single(Home.Account(game).m_Coupons);
			Assert.Equal(20, LoginManager.Instance.getRubyCount(Home.Account(game).m_sRuby));
			Assert.Empty(Home.Account(game).m_Gifts);	// paid once, not again by mail
		}
	}

	// The check itself (MissionManager.CheckMission) runs in the race result scene; here the counter and the reward popup.
	[Fact]
	public void DailyPlayCountAndItsMissionRewardPopup()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			MissionManager missions = MissionManager.Instance;
			Mission mission = missions.m_listDaily.First(m => m._type == MissionType.PlayCount);
			missions.m_nDayPlayCount = mission._value - 1;
			MainMenu.Instance.GameStartUpdateUI();
			Assert.Equal(mission._value, missions.m_nDayPlayCount);
			missions.StartCoroutine(missions.ShowDailyReward(mission));
			Home.Opened<MissionDailyPopup>(missions.m_objParentUI).SubmitButton();
			Assert.True(game.RunUntil(() => mission._bGetReward));
			int coins = 1000 + mission._reward[0]._value;
			Assert.Equal(coins, CashManager.GameCoin);
			Assert.Equal((uint)coins, LoginManager.Instance.getGoldCount(Home.Account(game).m_nGold));
		}
	}

	[Fact]
	public void FriendRequestFromARecommendationIsAccepted()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			Account other = Home.Account(game, "friend-1");
			other.m_strNick = "Friend";
			MakeFriends make = MainMenu.Instance.m_objFacebookPopup.GetComponent<MakeFriends>();
			Assert.True(game.RunUntil(() => FriendManager.Instance.m_listRecomment != null && FriendManager.Instance.m_listRecomment.Count == 1));
			EngineHost.RunSeconds(1f);
			RecommendFriend rec = Home.Row<RecommendFriend>(make.RecommentList, FriendManager.Instance.m_listRecomment, make.m_objCenterTarget, make);
			rec.Request();
			Home.Dialog(make.m_objCenterTarget).OK();
			Assert.True(game.RunUntil(() => other.m_Requests.Count == 1 && FriendManager.Instance.m_listRecomment.Count == 0));
			string me = LoginManager.Instance.m_strMyId;
			other.m_Requests.Clear();
			Home.Account(game).m_Requests.Add("friend-1");
			FriendManager.Instance.m_listRequested = null;
			make.StartCoroutine(make.GetListData());
			Assert.True(game.RunUntil(() => FriendManager.Instance.m_listRequested != null && FriendManager.Instance.m_listRequested.Count == 1));
			RequestedFriend req = Home.Row<RequestedFriend>(make.RequestList, FriendManager.Instance.m_listRequested, make.m_objCenterTarget, make);
			req.Accept();
			Home.Dialog(make.m_objCenterTarget).OK();
			Assert.True(game.RunUntil(() => other.m_GameFriends.Contains(me)));
			Assert.Empty(Home.Account(game).m_Requests);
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
			ads.SetButtonEnable(true);
			ads.ShowAds();
			GameObject center = LoginManager.Instance.m_objCenter;
			int before = center.GetComponentsInChildren<MyPopupDialog>().Length;
			Assert.True(game.RunUntil(() => center.GetComponentsInChildren<MyPopupDialog>().Length > before));
			Home.Dialog(center).OK();
			Assert.True(CashManager.GameDiamond > 10);
		}
	}
}

static class Home
{
	// The newest dialog the game opened under a parent (by default the shop's centre anchor).
	public static MyPopupDialog Dialog(GameObject parent = null)
	{
		return (parent ?? CashManager.Instance.m_objAnchorCenter).GetComponentsInChildren<MyPopupDialog>(true).LastOrDefault();
	}

	// The popup the game added under a parent, found by its script.
	public static T Opened<T>(GameObject parent) where T : Component
	{
		Transform t = parent.transform;
		return t.GetChild(t.childCount - 1).GetComponent<T>();
	}

	// A scene's root script (its own object, named after it), not a blank one that a field holds.
	public static T Root<T>() where T : Component
	{
		return Object.FindObjectsOfType<T>().First(c => c.transform.parent == null && c.name == typeof(T).Name);
	}

	// A list row as MyInfiniteList makes it from its prefab: under the grid, bound to index 0.
	public static T Row<T>(MyInfiniteList list, params object[] args) where T : MyInfiniteItem
	{
		T row = NGUITools.AddChild(list.m_Grid.gameObject, list.m_Templete).GetComponent<T>();
		row.SetList(list, list.m_DragPanel);
		row.SetIndex(0, 1, args);
		return row;
	}

	// A gift in the player's mail box on the server (the server's own copy of the protocol type).
	public static void Gift(Game game, ushort type, ushort num)
	{
		System.Collections.IList gifts = Account(game).m_Gifts;
		object gift = System.Activator.CreateInstance(gifts.GetType().GetGenericArguments()[0]);
		foreach (KeyValuePair<string, object> f in new Dictionary<string, object> { { "m_strFriendID", "0;0" }, { "m_sGiftType", type }, { "m_sGiftNum", num }, { "m_strGiftDate", "261218000000" } })
			gift.GetType().GetField(f.Key).SetValue(gift, f.Value);
		gifts.Add(gift);
	}

	// The game server stand-in's record of a player (this client's by default).
	public static Account Account(Game game, string id = null)
	{
		MethodInfo get = typeof(GameServer).GetMethod("Get", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(string) }, null);
		return (Account)get.Invoke(game.Server, new object[] { id ?? LoginManager.Instance.m_strMyId });
	}
}
