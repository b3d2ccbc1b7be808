/*
 * Each test logs in as a guest or through Home.FacebookLogin, opens a screen from MainMenu, finds
 * a list row with Home.Row and a predicate, and follows its popups with Home.NewDialog, which runs
 * an action and gives back the dialog it opened, under the parent passed when there is one.
 * Localized texts appear as their keys, so the expected strings are keys joined to names and
 * counts. Changes are checked both in the game's managers and in the server-side Account records
 * from Home.Account and Home.Accounts, with game.RunUntil waiting for saves to land. Overtaken
 * sets up a finished race for the two boast tests.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The friends popup (ranking, invite, delete, find friends, total ranking), missions, profile and the result's boast.
public class FriendsTests
{
	[Fact]
	public void RankingListsTheFacebookFriendWhoPlaysAndSendsHerOneWingGift()
	{
		using (Game game = new Game())
		{
			Account bea = Home.FacebookLogin(game, "20000000000001:Bea");
			MainMenu.Instance.FacebookButton();
			RankItem row = Home.Row<RankItem>(game, r => r.m_FriendInfo._strSubID == bea.m_strID);
			Assert.Equal("Bea", row.m_uiNameLabel.text);
			// Bea's best score on the server is 500.
			Assert.Equal("500", row.m_uiScoreLabel.text);
			int sent = MissionManager.Instance._DailyManager.SendWing;
			MyPopupDialog ask = Home.NewDialog(game, () => row.SendGift());
			// The name and the key are joined with no space between them.
			Assert.Equal("BeaSEND_GIFT", ask.m_uiDescription.text);
			// OK on the question opens the sent dialog, which is then closed.
			Home.NewDialog(game, () => ask.OK()).OK();	// sent
			Assert.True(game.RunUntil(() => bea.m_Gifts.Count == 1), "no gift on the server");
			Assert.Equal(LoginManager.Instance.m_strMyId, bea.m_Gifts[0].m_strFriendID);
			// Sending counts once toward the daily SendWing mission and turns the row's button
			// off.
			Assert.Equal(sent + 1, MissionManager.Instance._DailyManager.SendWing);
			Assert.False(row.m_uiOilButton.isEnabled);
			bea.m_Gifts[0].m_strFriendID = bea.m_strID;	// the same wing from her to me
			// This is the same gift object as the one in Bea's list, so both lists now hold it
			// with her id as the sender.
			Home.Account(game).m_Gifts.Add(bea.m_Gifts[0]);
			game.Restart();
			bea = Home.FacebookLogin(game, "20000000000001:Bea");	// a new login the same day: no second wing to her
			MainMenu.Instance.FacebookButton();
			row = Home.Row<RankItem>(game, r => r.m_FriendInfo._strSubID == bea.m_strID);
			Assert.False(row.m_uiOilButton.isEnabled);
			// A press after the new login opens no dialog: a second later the dialog count is
			// unchanged.
			int dialogs = Title.Dialogs();
			row.SendGift();
			EngineHost.RunSeconds(1f);
			Assert.Equal(dialogs, Title.Dialogs());
			MainMenu.Instance.MailButton();
			GiftListItem wing = Home.Row<GiftListItem>(game, r => true);
			Assert.Equal("GIFT_TITLE Bea", wing.m_uiTitle.text);
			// The mail row shows keys with Bea's name and a wing count of 1.
			Assert.Equal("GIFT_DESCRIPTION GIFT_WING 1", wing.m_uiDecription.text);
		}
	}

	[Fact]
	public void OwnRankingRowTurnsGiftReceivingOffAndOn()
	{
		using (Game game = new Game())
		{
			Home.FacebookLogin(game, "");
			MainMenu.Instance.FacebookButton();
			// The player's own row is the one marked _isPlayer; its gift button toggles receiving.
			RankItem mine = Home.Row<RankItem>(game, r => r.m_FriendInfo._isPlayer);
			Assert.Equal("Local Player", mine.m_uiNameLabel.text);
			Account me = Home.Account(game);
			Home.NewDialog(game, () => mine.SendGift()).OK();	// stop receiving gifts?
			// Both the server record and LoginManager's state must turn off.
			Assert.True(game.RunUntil(() => !me.m_bReceiveOn && !LoginManager.Instance.GetMyReceiveState), "receiving not turned off");
			EngineHost.RunFrames(2);
			// The second press turns receiving back on without a question dialog.
			mine.SendGift();
			Assert.True(game.RunUntil(() => me.m_bReceiveOn && LoginManager.Instance.GetMyReceiveState), "receiving not turned on");
		}
	}

	// The code reads no invitable friends from the SNS (every friend it gets plays), so the test puts one in the list the login builds.
	[Fact]
	public void InvitingAFacebookFriendIsSavedOnTheServerAndInTheLocalInviteList()
	{
		using (Game game = new Game())
		{
			Home.FacebookLogin(game, "");
			FriendManager.Instance.m_listNonFriends.Add(new FriendInfo { _strID = "20000000000002", _strSubID = "20000000000002", _strName = "Cid" });
			MainMenu.Instance.FacebookButton();
			RankList rank = Object.FindObjectOfType<RankList>();
			// Cid's row is looked up after the list is switched to this state.
			rank.ChangeList(RankList.eFriendState.Firend);
			RankItem row = Home.Row<RankItem>(game, r => r.m_FriendInfo._strName == "Cid");
			int invites = InviteManager.m_nInviteCount;
			MyPopupDialog ask = Home.NewDialog(game, () => row.Invite());
			Assert.Equal("CidINVITE", ask.m_uiDescription.text);
			MyPopupDialog sent = Home.NewDialog(game, () => ask.OK());
			// The server's invite list already holds Cid's id before the sent dialog is closed,
			// and the row's invite button is off.
			Assert.Contains("20000000000002", Home.Account(game).m_Invites);
			Assert.False(row.m_uiInviteButton.isEnabled);
			sent.OK();
			Assert.Equal(invites + 1, InviteManager.m_nInviteCount);
			// The local invite list keeps the id too, and the invite count has grown by one.
			Assert.Contains("20000000000002", LoginManager.Instance.LoadInviteList());
		}
	}

	[Fact]
	public void DeletingAGameFriendRemovesTheFriendshipOnBothAccountsAndTheRow()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			Account ace = Home.GameFriend(game, "friend1", "Ace", 4321);
			// Ace lists the player back, so the friendship is on both accounts before the delete.
			ace.m_GameFriends.Add(LoginManager.Instance.m_strMyId);
			MainMenu.Instance.FacebookButton();
			MyPopupDialog ask = Home.NewDialog(game, () => Home.Row<RankItem>(game, r => r.m_FriendInfo._strID.StartsWith("friend1")).Delete(), Object.FindObjectOfType<RankList>().m_objCenter);
			Assert.Equal("DELETE_FRIEND Ace", ask.m_uiDescription.text);
			ask.OK();
			// One row remains after the delete, and neither account lists the other.
			Assert.True(game.RunUntil(() => Home.Rows<RankItem>().Count == 1), "row stays");
			Assert.Empty(Home.Account(game).m_GameFriends);
			Assert.Empty(ace.m_GameFriends);
		}
	}

	// Find friends: a recommended account is asked; of two accounts that asked, one is rejected and one accepted.
	[Fact]
	public void FriendRequestsAreSentToARecommendedAccountRejectedAndAccepted()
	{
		using (Game game = new Game())
		{
			Account ann = Home.Account(game, "friend-1"), bob = Home.Account(game, "friend-2"), cid = Home.Account(game, "friend-3");
			game.GuestLogin();
			string me = LoginManager.Instance.m_strMyId;
			// Accounts friend-2 (bob) and friend-3 (cid) have asked the player.
			Home.Account(game).m_Requests.AddRange(new[] { "friend-2", "friend-3" });
			MainMenu.Instance.FacebookButton();
			GameObject center = Object.FindObjectOfType<MakeFriends>().m_objCenterTarget;
			RecommendFriend rec = Home.Row<RecommendFriend>(game, r => true);
			string nick = rec.m_uiNickName.text;
			MyPopupDialog ask = Home.NewDialog(game, () => rec.Request(), center);
			Assert.Equal("REQUEST_FRIEND " + nick, ask.m_uiDescription.text);
			Assert.Equal("REQUEST_RESULT " + nick, Home.NewDialog(game, () => ask.OK(), center).m_uiDescription.text);
			// Exactly one account holds the player's request after the send.
			Assert.True(game.RunUntil(() => Home.Accounts(game).Values.Count(a => a.m_Requests.Contains(me)) == 1), "no request sent");
			Assert.Equal(2, Home.Rows<RequestedFriend>().Count);
			// The first request row is rejected and the next one accepted; because bob ends with
			// no friends and cid lists the player, the rows come as friend-2, then friend-3.
			Assert.Equal("REJECT_FRIEND", Home.NewDialog(game, () => Home.Rows<RequestedFriend>()[0].Reject(), center).m_uiTitle.text);
			Home.Dialog(center).OK();
			Assert.True(game.RunUntil(() => Home.Account(game).m_Requests.Count == 1 && Home.Rows<RequestedFriend>().Count == 1), "request stays");
			Assert.Equal("ACCEPT_FRIEND", Home.NewDialog(game, () => Home.Rows<RequestedFriend>()[0].Accept(), center).m_uiTitle.text);
			Home.Dialog(center).OK();
			Assert.True(game.RunUntil(() => Home.Account(game).m_Requests.Count == 0 && cid.m_GameFriends.Contains(me)), "not accepted");
			Assert.Empty(bob.m_GameFriends);
			FriendManager.Instance.m_sRequestFriendCount = 50;	// the requests sent at their limit: the list's error popup
			Assert.Equal("MAX_REQUEST", Home.NewDialog(game, () => Home.Row<RecommendFriend>(game, r => true).Request(), Object.FindObjectOfType<MakeFriends>().RecommentList.m_objPopupTarget).m_uiTitle.text);
		}
	}

	[Fact]
	public void TotalRankingListsTheTopPlayersAndARowVisitsThatHangar()
	{
		using (Game game = new Game())
		{
			Home.Accounts(game)["top1"] = new Account("top1") { m_strNick = "Ace", m_nMaxScore = 9000 };
			// An m_strShow of 0 keeps top2 out of the ranking: the rows are Ace (9000), then the
			// guest, with Hidden's 5000 missing.
			Home.Accounts(game)["top2"] = new Account("top2") { m_strNick = "Hidden", m_nMaxScore = 5000, m_strShow = "0" };
			game.GuestLogin();
			MainMenu.Instance.FacebookButton();
			// The row with rank info is Ace's, and visiting it loads Ace's hangar in
			// Scene_Friends.
			TotalRankItem top = Home.Row<TotalRankItem>(game, r => r.m_RankInfo != null);
			Assert.Equal(new[] { "Ace", "Game Player" }, Home.Rows<TotalRankItem>().Select(r => r.m_uiNameLabel.text));
			top.VisitHangar();
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_Friends" && FriendHangarInfo.Instance != null), "no visit");
			Assert.Equal("Ace", FriendHangarInfo.Instance.m_strUserName);
		}
	}

	[Fact]
	public void MissionPanelListsTheDailyAndWeeklyMissionsWithProgressAndTheClaimedOnesMarkedDone()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			MissionManager missions = MissionManager.Instance;
			Mission plays = missions.m_listDaily[0], weekly = missions.m_listWeekly[0];
			// With one play today, the daily row reads the name, then (1 / value) inside NGUI
			// colour markup.
			missions.m_nDayPlayCount = 1;
			// A weekly mission already claimed shows the complete mark and only its name.
			weekly._bComplete = weekly._bGetReward = true;
			MainMenu.Instance.MissionButton();
			MissionSpecialList list = Object.FindObjectOfType<MissionSpecialList>();
			MissionItem row = list.m_DailyList[0], done = list.m_WeeklyList[0];
			Assert.Equal(plays._name + " [ba6200](1 / " + plays._value + ")[-]", row.m_uiName.text);
			Assert.Equal(plays._reward[0]._value.ToString(), row.m_uiRewardLabel.text);
			Assert.True(row.m_objNoneMark.activeSelf && !row.m_objCompleteMark.activeSelf);
			Assert.Equal(weekly._name, done.m_uiName.text);
			Assert.True(done.m_objCompleteMark.activeSelf && !done.m_objNoneMark.activeSelf);
		}
	}

	[Fact]
	public void ProfilePilotIsBoughtWithDiamondsOnlyWhenTheyAreEnoughAndTheServerKeepsIt()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			MainMenu.Instance.ProfileButton();
			ProfilePanel.Instance.CharacterButton();
			EngineHost.RunFrames(2);
			ProfileSubmit pick = Object.FindObjectOfType<ProfileSubmit>();
			pick.CharacterSelectR();
			EngineHost.RunSeconds(0.5f);
			// The next pilot costs 50 diamonds.
			Assert.Equal("50", pick.m_objPrice.GetComponentInChildren<UILabel>().text);
			Transform shop = CashManager.Instance.m_objAnchorCenter.transform;
			int before = shop.childCount;
			pick.CharacterSubmit();	// 10 diamonds, the pilot costs 50
			// With too few diamonds the shop opens instead, adding one child under its anchor, and
			// the pilot stays 0.
			Assert.Equal(before + 1, shop.childCount);
			Assert.Equal(0, MyCharacterManager.Instance.m_nID);

			// With 60 diamonds the purchase goes through after the confirm dialog; 60 - 50 leaves
			// 10 on the server, and pilot id 1 is named CHARACTER_2.
			CashManager.GameDiamond = 60;
			pick.CharacterSubmit();
			Assert.Equal("PURCHASE_CHARACTER", Home.Dialog(MyCharacterManager.Instance.m_objCenter).m_uiTitle.text);
			Home.Dialog(MyCharacterManager.Instance.m_objCenter).OK();
			Account me = Home.Account(game);
			Assert.True(game.RunUntil(() => MyCharacterManager.Instance.m_nID == 1 && me.m_sCurChar == 1));
			Assert.Equal(10, LoginManager.Instance.getRubyCount(me.m_sRuby));
			Assert.Equal("CHARACTER_2", ProfilePanel.Instance.m_uiNameLabel.text);
		}
	}

	// The flag popup keeps nothing (no save in the code): it opens, and its submit closes it and the profile.
	[Fact]
	public void CountryFlagPopupOpensAndItsSubmitClosesIt()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			MainMenu.Instance.ProfileButton();
			ProfilePanel.Instance.CountryButton();
			ProfileSubmit flags = ProfilePanel.Instance.GetComponentInChildren<ProfileSubmit>(true);
			Assert.True(flags.gameObject.activeInHierarchy, "the flag popup shows");
			flags.CountrySubmit();
			EngineHost.RunFrame();
			// The submit removes the flag popup and returns the menu to the Main panel.
			Assert.Null(ProfilePanel.Instance.GetComponentInChildren<ProfileSubmit>(true));
			Assert.Equal(MainMenu.ePanel.Main, MainMenu.Instance.getShowPanel);
		}
	}

	[Fact]
	public void BoastToTheFacebookFriendOvertakenInTheRaceIsSentFromTheResult()
	{
		using (Game game = new Game())
		{
			MyPrideRank pride = Overtaken(game);
			Assert.Equal("Bea", pride.FriendUI._Name.text);
			// Bea's 500 is below the race's 1000, so she shows at rank 2.
			Assert.Equal("2", pride.FriendUI._Rank.text);
			Assert.Equal(0u, Home.Account(game).m_nGameCount);	// the run is saved after the popup
			GameObject center = ResultManager.Instatnce.m_objUICenter;
			Home.NewDialog(game, () => Home.NewDialog(game, () => pride.Pride(), center).OK());	// sent (Facebook request, then the success popup)
			Assert.False(pride.gameObject.activeSelf);
			// The run is saved only once the boast is done.
			Assert.True(game.RunUntil(() => Home.Account(game).m_nGameCount == 1), "no GameEnd after the boast");
		}
	}

	[Fact]
	public void BoastToAFriendWhoTurnedMessagesOffShowsTheErrorAndTheResultGoesOn()
	{
		using (Game game = new Game())
		{
			// Bea has turned receiving off, so the boast ends in an error dialog.
			MyPrideRank pride = Overtaken(game, bea => bea.m_bReceiveOn = false);
			MyPopupDialog error = Home.NewDialog(game, () => Home.NewDialog(game, () => pride.Pride(), ResultManager.Instatnce.m_objUICenter).OK());
			EngineHost.RunSeconds(1f);
			// Nothing is saved while the error dialog is open.
			Assert.Equal(0u, Home.Account(game).m_nGameCount);
			error.OK();
			Assert.False(pride.gameObject.activeSelf);
			// After OK the popup closes and the run is saved.
			Assert.True(game.RunUntil(() => Home.Account(game).m_nGameCount == 1), "no GameEnd after the error");
		}
	}

	// A Facebook login whose friend Bea (best 500) plays, a race that scores 1000, and the result's boast popup about her.
	static MyPrideRank Overtaken(Game game, System.Action<Account> friend = null)
	{
		Account bea = Home.FacebookLogin(game, "20000000000001:Bea");
		// The optional action changes Bea's server record before the race.
		if (friend != null) friend(bea);
		Ani_Player ani = Race.Start(game, false);
		// 1000 points beat Bea's 500; the crash ends the race, then up to 12 seconds each are
		// given for the result scene and the boast popup.
		GameManager.Instance.AddScore(1000);
		Race.Crash(ani);
		Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_result", 12f));
		MyPrideRank pride = ResultManager.Instatnce.m_PridePop;
		Assert.True(game.RunUntil(() => pride.gameObject.activeSelf, 12f), "no boast popup");
		return pride;
	}
}
