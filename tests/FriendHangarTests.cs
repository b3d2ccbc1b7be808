using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class FriendHangarTests
{
	[Fact]
	public void VisitShowsTheFriendsHangarAndItsGiftBoxPaysOnceADay()
	{
		using (Game game = new Game())
		{
			FriendHangar hangar = Friend.Visit(game);
			Assert.Equal("Ace", hangar.m_uiPlayerName.Single().text);
			Assert.Equal(4321, FriendHangarInfo.Instance.m_nMaxScore);
			Assert.Equal("my_cha_03", hangar.m_uiCharacter.spriteName);
			Assert.Equal("3", hangar.m_uiCharacterLevel.text);	// 300 exp
			PanelAction profile = hangar.m_objProfilePanel.GetComponent<PanelAction>();
			profile.m_vShowPosition = new Vector3(0, 100, 0);	// the scene's panel positions
			hangar.ProfileButton();
			EngineHost.RunSeconds(0.5f);
			Assert.Equal(100f, profile.transform.localPosition.y);
			hangar.ProfileButton();
			EngineHost.RunSeconds(0.5f);
			Assert.Equal(0f, profile.transform.localPosition.y);
			hangar.EquipButton();
			Assert.True(hangar.m_objUIEquip.activeSelf);
			hangar.BackButton();
			Assert.False(hangar.m_objUIEquip.activeSelf);

			GiftBox box = Object.FindObjectOfType<GiftBox>();
			Transform center = box.m_objCenter.transform;
			int wealth = Friend.Wealth(), gifts = MissionManager.Instance._DailyManager.GiftBox;
			Program.Command("tap GiftBox");
			MyPopupDialog popup = null;	// shown when the server has saved the reward
			Assert.True(game.RunUntil(() => (popup = Object.FindObjectsOfType<MyPopupDialog>().FirstOrDefault(d => d.transform.parent == center)) != null, 5f), "no result popup");
			Assert.True(Friend.Wealth() > wealth, "no reward");
			Assert.Equal("GIFT_BOX_REWARD", popup.m_uiTitle.text);
			Assert.StartsWith("GIFT_BOX_REWARD GIFT_", popup.m_uiDescription.text);	// the reward's name and count
			Assert.Equal(gifts + 1, MissionManager.Instance._DailyManager.GiftBox);
			popup.OK();
			EngineHost.RunFrames(2);
			Assert.True(box == null, "box stays");

			hangar.GoMyHangar();
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_home", 5f), "not home");
			EngineHost.RunSeconds(1f);
			Friend.Click(game);
			EngineHost.RunFrames(2);
			Assert.Null(Object.FindObjectOfType<GiftBox>());	// visited today: no second box
		}
	}
}

static class Friend
{
	// The game server holds a game friend of the player (test data); its row in the friends ranking visits it.
	public static FriendHangar Visit(Game game)
	{
		game.GuestLogin();
		Account friend = Home.GameFriend(game, "friend1", "Ace", 4321);
		friend.m_sCurChar = 2;
		friend.m_sExp[2] = 300;
		Click(game);
		EngineHost.RunFrames(2);
		return Object.FindObjectOfType<FriendHangar>();
	}

	public static void Click(Game game)
	{
		MainMenu.Instance.FacebookButton();
		Home.Row<RankItem>(game, r => r.m_FriendInfo._strID.StartsWith("friend1")).VisitHangar();
		Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_Friends", 5f), "Scene_Friends not loaded");
	}

	public static Dictionary<string, Account> Accounts(Game game) { return Home.Accounts(game); }

	// The player's record on the game server.
	public static Account Me(Game game) { return Accounts(game)[LoginManager.Instance.m_strMyId]; }

	// Coins, diamonds, enchants, cards and items: a gift box pays one of them.
	public static int Wealth() { return CashManager.GameCoin + CashManager.GameDiamond + CashManager.GameEnchant + CashManager.Instance.GetAllCardCount().Sum(c => c) + ItemManager.Instance.items.Sum(i => i.value); }
}
