using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

public class FriendsTests
{
	[Fact]
	public void ProfilePilotIsBoughtWithDiamondsOnlyWhenTheyAreEnoughAndTheServerKeepsIt()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			MainMenu.Instance.ProfileButton();
			Assert.True(MainMenu.Instance.m_objProfilePanel.activeSelf);
			ProfilePanel.Instance.CharacterButton();
			Assert.False(MainMenu.Instance.m_objProfilePanel.activeSelf);
			ProfileSubmit pick = Home.Opened<ProfileSubmit>(ProfilePanel.Instance.m_objCenter);
			pick.m_objCharacterList.GetComponent<CharacterList>().m_objCharacters = Enumerable.Range(0, 6).Select(i => new GameObject("Pilot" + i)).ToArray();
			EngineHost.RunFrames(2);
			pick.CharacterSelectR();
			EngineHost.RunSeconds(0.5f);
			Assert.Equal(1, pick.m_nSelectNumber);
			Assert.Equal("50", pick.m_objPrice.GetComponentInChildren<UILabel>().text);

			Transform anchor = CashManager.Instance.m_objAnchorCenter.transform, center = MyCharacterManager.Instance.m_objCenter.transform;
			int shop = anchor.childCount, dialogs = center.childCount;
			pick.CharacterSubmit();	// 10 diamonds, the pilot costs 50
			Assert.Equal(shop + 1, anchor.childCount);
			Assert.Equal(dialogs, center.childCount);
			Assert.Equal(0, MyCharacterManager.Instance.m_nID);

			CashManager.GameDiamond = 60;
			pick.CharacterSubmit();
			Home.Dialog(MyCharacterManager.Instance.m_objCenter).OK();
			Account me = Home.Account(game);
			Assert.True(game.RunUntil(() => MyCharacterManager.Instance.m_nID == 1 && me.m_sCurChar == 1));
			Assert.Equal(1, me.m_sExp[1]);
			Assert.Equal(10, LoginManager.Instance.getRubyCount(me.m_sRuby));
			Assert.Equal(10, CashManager.GameDiamond);
			Assert.Equal("CHARACTER_2", ProfilePanel.Instance.m_uiNameLabel.text);
		}
	}

	// The flag popup keeps nothing (no save in the code): it opens, and its submit closes it and the profile.
	[Fact]
	public void CountryFlagPopupOpensAndItsSubmitClosesItSoTheNextPressOpensItAgain()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			MainMenu.Instance.ProfileButton();
			ProfilePanel panel = ProfilePanel.Instance;
			Transform box = panel.transform;
			int before = box.childCount;
			panel.CountryButton();
			Assert.Equal(before + 1, box.childCount);
			ProfileSubmit flags = Home.Opened<ProfileSubmit>(panel.gameObject);
			Assert.Equal(MainMenu.ePanel.Profile, MainMenu.Instance.getShowPanel);
			flags.CountrySubmit();
			EngineHost.RunFrame();
			Assert.Equal(before, box.childCount);
			Assert.Equal(MainMenu.ePanel.Main, MainMenu.Instance.getShowPanel);
			panel.CountryButton();
			Assert.Equal(before + 1, box.childCount);
		}
	}

	[Fact]
	public void FriendsRankingListsGameFriendsByScoreThenTheInviteableFriends()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			Ranks.GameFriend(game, "friend1", "Ace", 4321);
			FriendManager.Instance.m_listNonFriends.Add(new FriendInfo { _strID = "20000000000002", _strSubID = "20000000000002", _strName = "Bea" });
			RankList rank = Ranks.OpenRanking();
			Assert.Equal(MainMenu.ePanel.Facebook, MainMenu.Instance.getShowPanel);
			Assert.True(game.RunUntil(() => Ranks.Rows(rank).Count == 2), "no ranking rows");
			RankItem first = Ranks.Rows(rank)[0];
			Assert.Equal("friend1", first.m_FriendInfo._strID.TrimEnd((char)0));
			Assert.Equal("Ace", first.m_uiNameLabel.text);
			Assert.Equal("Game Player", Ranks.Rows(rank)[1].m_uiNameLabel.text);	// the guest shows no profile
			Assert.Equal("4,321", first.m_uiScoreLabel.text);
			Assert.True(Ranks.Rows(rank)[1].m_FriendInfo._isPlayer);

			rank.ChangeList(RankList.eFriendState.Firend);
			Assert.True(game.RunUntil(() => Ranks.Rows(rank).Count == 1 && Ranks.Rows(rank)[0].m_FriendInfo._strName == "Bea"), "no inviteable rows");
			Assert.True(Ranks.Rows(rank)[0].m_uiInviteButton.gameObject.activeSelf);
			Assert.False(Ranks.Rows(rank)[0].m_uiScoreLabel.gameObject.activeSelf);
		}
	}

	[Fact]
	public void WingGiftGoesToTheFacebookFriendOnceAndTheOwnRowTogglesGiftReceiving()
	{
		using (Game game = new Game())
		{
			Account bea = Ranks.FacebookLogin(game, "20000000000001", "Bea");
			RankList rank = Ranks.OpenRanking();
			RankItem row = null, mine = null;
			Assert.True(game.RunUntil(() => Ranks.Rows(rank).Any(r => r.m_FriendInfo._strSubID == bea.m_strID)), "no friend row");
			EngineHost.RunSeconds(1f);	// the list settles
			row = Ranks.Rows(rank).First(r => r.m_FriendInfo._strSubID == bea.m_strID);
			Assert.True(row.m_uiOilButton.isEnabled);
			int sent = MissionManager.Instance._DailyManager.SendWing;
			Ranks.Dialog(game, () => row.SendGift()).OK();
			Assert.True(game.RunUntil(() => bea.m_Gifts.Count == 1), "no gift on the server");
			Assert.Equal(LoginManager.Instance.m_strMyId, bea.m_Gifts[0].m_strFriendID);
			Assert.Equal(1, bea.m_Gifts[0].m_sGiftType);
			Assert.False(row.m_uiOilButton.isEnabled);
			Home.Dialog(LoginManager.Instance.m_objCenter).OK();	// sent
			Assert.Equal(sent + 1, MissionManager.Instance._DailyManager.SendWing);
			row.SendGift();
			EngineHost.RunSeconds(1f);
			Assert.Single(bea.m_Gifts);

			mine = Ranks.Rows(rank).First(r => r.m_FriendInfo._isPlayer);
			Account me = Home.Account(game);
			Ranks.Dialog(game, () => mine.SendGift()).OK();	// stop receiving gifts?
			Assert.True(game.RunUntil(() => !me.m_bReceiveOn && !LoginManager.Instance.GetMyReceiveState), "receiving not turned off");
			EngineHost.RunFrames(2);
			mine.SendGift();
			Assert.True(game.RunUntil(() => me.m_bReceiveOn && LoginManager.Instance.GetMyReceiveState), "receiving not turned on");
		}
	}

	// The SNS stand-in has no invitable friends and the code reads none from it (every friend it gets plays), so the test puts one in the list the login builds.
	[Fact]
	public void InvitingAFacebookFriendIsSavedOnTheServerAndInTheLocalInviteList()
	{
		using (Game game = new Game())
		{
			Ranks.FacebookLogin(game, "20000000000001", "Bea");
			MainMenu.Instance.InviteButton();	// the Facebook chooser (its answer is not used)
			FriendManager.Instance.m_listNonFriends.Add(new FriendInfo { _strID = "20000000000002", _strSubID = "20000000000002", _strName = "Cid" });
			RankList rank = Ranks.OpenRanking();
			rank.ChangeList(RankList.eFriendState.Firend);
			RankItem row = null;
			Assert.True(game.RunUntil(() => (row = Ranks.Rows(rank).FirstOrDefault(r => r.m_FriendInfo._strName == "Cid")) != null), "no inviteable row");
			Assert.True(row.m_uiInviteButton.isEnabled);
			int invites = InviteManager.m_nInviteCount;
			MyPopupDialog ask = Ranks.Dialog(game, () => row.Invite());
			MyPopupDialog sent = Ranks.Dialog(game, () => ask.OK());
			Assert.Contains("20000000000002", Home.Account(game).m_Invites);
			Assert.False(row.m_uiInviteButton.isEnabled);
			sent.OK();
			Assert.Equal(invites + 1, InviteManager.m_nInviteCount);
			Assert.Contains("20000000000002", LoginManager.Instance.LoadInviteList());
		}
	}

	[Fact]
	public void DeletingAGameFriendRemovesTheFriendshipOnBothAccountsAndTheRow()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			Account ace = Ranks.GameFriend(game, "friend1", "Ace", 4321);
			ace.m_GameFriends.Add(LoginManager.Instance.m_strMyId);
			RankList rank = Ranks.OpenRanking();
			Assert.True(game.RunUntil(() => Ranks.Rows(rank).Count == 2), "no ranking rows");
			RankItem row = Ranks.Rows(rank)[0];
			GameObject center = rank.m_objCenter;
			int before = center.transform.childCount;
			row.Delete();
			Assert.Equal(before + 1, center.transform.childCount);
			Home.Dialog(center).OK();
			Assert.True(game.RunUntil(() => Ranks.Rows(rank).Count == 1), "row stays");
			Assert.Empty(Home.Account(game).m_GameFriends);
			Assert.Empty(ace.m_GameFriends);
			Assert.True(Ranks.Rows(rank)[0].m_FriendInfo._isPlayer);
		}
	}

	[Fact]
	public void RejectedFriendRequestLeavesTheListAndMakesNoFriendship()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			Account other = Home.Account(game, "friend-1");
			other.m_strNick = "Friend";
			Account me = Home.Account(game);
			me.m_Requests.Add("friend-1");
			MakeFriends make = MainMenu.Instance.m_objFacebookPopup.GetComponent<MakeFriends>();
			EngineHost.RunSeconds(1f);
			FriendManager.Instance.m_listRequested = null;	// the friends popup's fetch, after the request came in
			make.StartCoroutine(make.GetListData());
			Assert.True(game.RunUntil(() => FriendManager.Instance.m_listRequested != null && FriendManager.Instance.m_listRequested.Count == 1));
			RequestedFriend req = Home.Row<RequestedFriend>(make.RequestList, FriendManager.Instance.m_listRequested, make.m_objCenterTarget, make);
			req.Reject();
			MyPopupDialog confirm = null;
			Assert.True(game.RunUntil(() => (confirm = Home.Dialog(make.m_objCenterTarget)) != null, 3f), "no confirm");
			confirm.OK();
			Assert.True(game.RunUntil(() => me.m_Requests.Count == 0 && FriendManager.Instance.m_listRequested.Count == 0), "request stays");
			Assert.Empty(me.m_GameFriends);
			Assert.Empty(other.m_GameFriends);
		}
	}

	[Fact]
	public void TotalRankingFromTheLoginListsTheTopPlayersAndARowVisitsThatHangar()
	{
		using (Game game = new Game())
		{
			Friend.Accounts(game)["top1"] = new Account("top1") { m_strNick = "Ace", m_nMaxScore = 9000 };
			Friend.Accounts(game)["top2"] = new Account("top2") { m_strNick = "Hidden", m_nMaxScore = 5000, m_strShow = "0" };
			game.GuestLogin();
			Assert.Equal(new[] { "Ace", "Hidden" }, FriendManager.Instance.m_listTopRank.Select(r => r._strNickName));
			TotalRankList list = MainMenu.Instance.m_objFacebookPopup.GetComponentInChildren<TotalRankList>();
			list.m_InfiniteItem.m_Templete.GetComponent<TotalRankItem>().m_uiNameLabel = Ranks.Part<UILabel>(list.m_InfiniteItem.m_Templete.GetComponent<TotalRankItem>());
			list.gameObject.SetActive(false);
			list.gameObject.SetActive(true);	// the ranking tab shown
			List<TotalRankItem> rows = null;
			Assert.True(game.RunUntil(() => (rows = list.m_InfiniteItem.getList == null ? null : list.m_InfiniteItem.getList.OfType<TotalRankItem>().Where(r => r.m_RankInfo != null && r.gameObject.activeSelf).ToList()) != null && rows.Count == 2), "no rank rows");
			Assert.Equal("Ace", rows[0].m_uiNameLabel.text);
			Assert.Equal("Game Player", rows[1].m_uiNameLabel.text);
			rows[0].VisitHangar();
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_Friends" && FriendHangarInfo.Instance != null), "no visit");
			Assert.Equal("Ace", FriendHangarInfo.Instance.m_strUserName);
		}
	}

	// The panel stands hidden in the scene until the mission button shows it; its rows are the scene's (one per mission here).
	[Fact]
	public void MissionPanelListsTheDailyAndWeeklyMissionsWithProgressAndTheClaimedOnesMarkedDone()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			MissionManager missions = MissionManager.Instance;
			GameObject panel = MainMenu.Instance.m_objMissionPopup;
			panel.SetActive(false);
			MissionSpecialList list = panel.GetComponent<MissionSpecialList>();
			list.m_DailyList = missions.m_listDaily.Select(m => MissionRow()).ToList();
			list.m_WeeklyList = missions.m_listWeekly.Select(m => MissionRow()).ToList();
			Mission plays = missions.m_listDaily[0], weekly = missions.m_listWeekly[0];
			Assert.Equal(MissionType.PlayCount, plays._type);
			missions.m_nDayPlayCount = 1;
			weekly._bComplete = weekly._bGetReward = true;
			MainMenu.Instance.MissionButton();
			Assert.True(panel.activeSelf);
			MissionItem row = list.m_DailyList[0], done = list.m_WeeklyList[0];
			Assert.Equal(plays._name + " [ba6200](1 / " + plays._value + ")[-]", row.m_uiName.text);
			Assert.Equal(plays._descript + " [ba6200](1 / " + plays._value + ")[-]", row.m_uiDescript.text);
			Assert.Equal(plays._reward[0]._value.ToString(), row.m_uiRewardLabel.text);
			Assert.True(row.m_objNoneMark.activeSelf);
			Assert.False(row.m_objCompleteMark.activeSelf);
			Assert.Equal(weekly._name, done.m_uiName.text);
			Assert.Equal(weekly._descript, done.m_uiDescript.text);
			Assert.True(done.m_objCompleteMark.activeSelf);
			Assert.False(done.m_objNoneMark.activeSelf);
			Assert.Equal(missions.m_listWeekly[3]._name + " [ba6200](0 / 500)[-]", list.m_WeeklyList[3].m_uiName.text);

			MainMenu.Instance.BackButton();
			Assert.False(panel.activeSelf);
			missions.m_nDayPlayCount = 2;
			MainMenu.Instance.MissionButton();	// shown again: the rows are filled afresh
			Assert.Equal(plays._name + " [ba6200](2 / " + plays._value + ")[-]", row.m_uiName.text);
		}
	}

	[Fact]
	public void BoastToTheFacebookFriendOvertakenInTheRaceIsSentFromTheResult()
	{
		using (Game game = new Game())
		{
			MyPrideRank pride = Overtaken(game);
			Assert.Equal("Bea", pride.FriendUI._Name.text);
			Assert.Equal("2", pride.FriendUI._Rank.text);
			Assert.Equal("1", pride.MyUI._Rank.text);
			Assert.Equal(0u, Home.Account(game).m_nGameCount);	// the run is saved after the popup
			GameObject center = ResultManager.Instatnce.m_objUICenter;
			int before = center.transform.childCount;
			pride.Pride();
			Assert.Equal(before + 1, center.transform.childCount);
			Ranks.Dialog(game, () => Home.Dialog(center).OK());	// sent (Facebook request, then the success popup)
			Assert.False(pride.gameObject.activeSelf);
			Assert.True(game.RunUntil(() => Home.Account(game).m_nGameCount == 1), "no GameEnd after the boast");
		}
	}

	[Fact]
	public void BoastToAFriendWhoTurnedMessagesOffShowsTheErrorAndTheResultGoesOn()
	{
		using (Game game = new Game())
		{
			MyPrideRank pride = Overtaken(game, bea => bea.m_bReceiveOn = false);
			pride.Pride();
			MyPopupDialog error = Ranks.Dialog(game, () => Home.Dialog(ResultManager.Instatnce.m_objUICenter).OK());
			EngineHost.RunSeconds(1f);
			Assert.True(pride.gameObject.activeSelf);
			Assert.Equal(0u, Home.Account(game).m_nGameCount);
			error.OK();
			Assert.False(pride.gameObject.activeSelf);
			Assert.True(game.RunUntil(() => Home.Account(game).m_nGameCount == 1), "no GameEnd after the error");
		}
	}

	// A Facebook login whose friend Bea (best 500) plays, a race that scores 1000, and the result's boast popup about her.
	static MyPrideRank Overtaken(Game game, System.Action<Account> friend = null)
	{
		Account bea = Ranks.FacebookLogin(game, "20000000000001", "Bea");
		if (friend != null) friend(bea);
		Ani_Player ani = Race.Start(game, false);
		GameManager.Instance.AddScore(1000);
		Race.Crash(ani);
		Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_result", 12f));
		MyPrideRank pride = ResultManager.Instatnce.m_PridePop;
		foreach (MyPrideRank.MyUIFriend ui in new[] { pride.MyUI, pride.FriendUI }) { ui._Name = Ranks.Part<UILabel>(pride); ui._Rank = Ranks.Part<UILabel>(pride); }
		Assert.True(game.RunUntil(() => pride.gameObject.activeSelf, 12f), "no boast popup");
		return pride;
	}

	// A mission row as the panel's prefab holds it: name, description and reward labels, the open and done marks.
	static MissionItem MissionRow()
	{
		MissionItem row = new GameObject("MissionItem").AddComponent<MissionItem>();
		row.m_uiName = Ranks.Part<UILabel>(row);
		row.m_uiDescript = Ranks.Part<UILabel>(row);
		row.m_uiRewardLabel = Ranks.Part<UILabel>(row);
		row.m_objNoneMark = new GameObject("None");
		row.m_objCompleteMark = new GameObject("Complete");
		return row;
	}
}

static class Ranks
{
	// The Facebook login (title's login button) of a player whose one Facebook friend already plays (an account on the server).
	public static Account FacebookLogin(Game game, string friend, string name)
	{
		Account other = new Account(friend) { m_strNick = name, m_nMaxScore = 500 };
		Friend.Accounts(game)[friend] = other;
		FB.Friends[friend] = name;
		try
		{
			Object.FindObjectOfType<LoginButton>().SendMessage("OnClick");
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_home"), "login did not reach Scene_home");
			EngineHost.RunSeconds(1f);
		}
		finally { FB.Friends.Clear(); }
		return other;
	}

	// The dialog an action opens under the login manager's popup centre.
	public static MyPopupDialog Dialog(Game game, System.Action action)
	{
		GameObject center = LoginManager.Instance.m_objCenter;
		MyPopupDialog[] before = center.GetComponentsInChildren<MyPopupDialog>();
		action();
		MyPopupDialog dialog = null;
		Assert.True(game.RunUntil(() => (dialog = center.GetComponentsInChildren<MyPopupDialog>().FirstOrDefault(d => !before.Contains(d))) != null, 5f), "no dialog");
		return dialog;
	}

	// A game friend of the player on the game server (test data).
	public static Account GameFriend(Game game, string id, string nick, uint score)
	{
		Account friend = Home.Account(game, id);
		friend.m_strNick = nick;
		friend.m_nMaxScore = score;
		Home.Account(game).m_GameFriends.Add(id);
		return friend;
	}

	// The hangar's friends button; the popup's ranking list with rows made from a RankItem row prefab.
	public static RankList OpenRanking()
	{
		RankList rank = MainMenu.Instance.m_objFacebookPopup.GetComponentInChildren<RankList>();
		RankItem row = rank.m_InfiniteItem.m_Templete.GetComponent<RankItem>();
		row.m_uiNameLabel = Part<UILabel>(row);
		row.m_uiScoreLabel = Part<UILabel>(row);
		row.m_uiOilButton = Part<UIButton>(row);
		row.m_uiInviteButton = Part<UIButton>(row);
		MainMenu.Instance.FacebookButton();
		return rank;
	}

	// A widget of its own on the row prefab (a blank field would share the scene's one).
	public static T Part<T>(Component row) where T : Component
	{
		GameObject part = new GameObject(typeof(T).Name);
		part.transform.parent = row.transform;
		return part.AddComponent<T>();
	}

	// The list's rows that show an entry.
	public static List<RankItem> Rows(RankList rank)
	{
		List<MyInfiniteItem> rows = rank.m_InfiniteItem.getList;
		return rows == null ? new List<RankItem>() : rows.OfType<RankItem>().Where(r => r.m_FriendInfo != null && r.gameObject.activeSelf).ToList();
	}
}
