/*
 * Checks what comes back from the server after a client restart. Each test changes state through
 * the client, calls game.Restart, logs in again as a guest and reads the state the login restored.
 * game.Setting changes the server's configuration, such as the wing recovery time or its refusal
 * lists, before the request it affects. The theory checks that each refusal leaves the client on
 * the title scene with its popup and no login.
 */
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// What the game server keeps of an account, seen through a new login on the same device.
public class ServerTests
{
	[Fact]
	public void AWingSpentStaysSpentThenComesBackAfterItsTime()
	{
		using (Game game = new Game())
		{
			// Wings come back after 6 seconds here, so the test can wait for one.
			game.Setting("GAME_SERVER_WING_SECONDS", "6");
			Tan.Enter(game);	// a dungeon stage takes one wing
			game.Restart();
			game.GuestLogin();
			Assert.Equal(4, TicketCheck.getTicket);
			// Just after the restart, the countdown to the next wing is between 1 and 6 seconds.
			Assert.InRange(TicketCheck.g_nSecond, 1, 6);
			// Sleeping for 6 seconds of real time lets the wing's time pass before the next login.
			Thread.Sleep(6000);
			game.Restart();
			game.GuestLogin();
			Assert.Equal(5, TicketCheck.getTicket);
			// With the wing back, the count is 5 and there is no countdown left: 0.
			Assert.Equal(0, TicketCheck.g_nSecond);
		}
	}

	[Fact]
	public void TodaysRaceCountIsKeptAfterANewLogin()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			MainMenu.Instance.StartButton();
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_game"), "Scene_game not loaded");
			game.Restart();
			game.GuestLogin();
			// The play count of 1 comes from the server: starting the race counted it before the
			// restart.
			Assert.Equal(1, MissionManager.Instance._DailyManager.PlayCount);
		}
	}

	[Fact]
	public void ABoughtItemIsKeptWornAndABoughtCardKeptAfterANewLogin()
	{
		using (Game game = new Game())
		{
			Shop.Open(game);
			Shop.Row(0).Purchase();
			EngineHost.RunFrame();
			Home.Dialog().OK();
			string code = DataManager.Instance.MyEquipInventory[0].Equipments.Single().GetItemCode();
			// Waiting for the server's gold to reach 0 makes sure the purchase is saved before the
			// lottery.
			Assert.True(game.RunUntil(() => Home.Account(game).m_nGold == 0));
			Shop.Row(0).GoLottery();
			Assert.True(game.RunUntil(() => MyEquipList.Instance.m_objLottery.activeSelf));
			MyEquipList.Instance.m_objLottery.GetComponentsInChildren<MyLotteryButton>()[3].SendMessage("OnClick");	// an option card
			Home.Dialog().OK();
			// The card is checked both in the client's count and in the server's card slot 3.
			Assert.True(game.RunUntil(() => CashManager.OptionCard == 1 && Home.Account(game).m_sCards[3] == 1));
			game.Restart();
			game.GuestLogin();
			BaseEquipment body = DataManager.Instance.MyEquipInventory[0].Equipments.Single();
			// After the new login the same item comes back by its code, still worn.
			Assert.Equal(code, body.GetItemCode());
			Assert.Equal(BaseEquipment.EquipState.Equiped, body.eEquipState);
			Assert.Equal(0, CashManager.GameCoin);
			Assert.Equal(1, CashManager.OptionCard);
		}
	}

	// The server's refusals: a client below its version, an id on its blocked list, an empty id (none blocked), a request that needs a login before one.
	[Theory]
	[InlineData("GAME_SERVER_MIN_VERSION", "VERSION_ERROR")]
	[InlineData("GAME_SERVER_BLOCKED_IDS", "BLACK_USER")]
	[InlineData("MyUID", "ID_ERROR")]
	[InlineData("", "ID_ERROR")]
	public void ARequestTheServerRefusesShowsItsPopup(string setting, string popup)
	{
		using (Game game = new Game())
		{
			if (setting == "MyUID") PlayerPrefs.SetString("MyUID", "");
			else if (setting != "") game.Setting(setting, setting == "GAME_SERVER_MIN_VERSION" ? (LoginManager.Instance.m_sVersion + 1).ToString() : LoginManager.Instance.GetMyUID());
			// With no setting, VisitFriendCount is sent without any login before it.
			if (setting == "") LoginManager.Instance.VisitFriendCount();
			else LoginManager.Instance.GuestLogin();
			EngineHost.RunFrames(2);
			if (setting != "" && !LoginManager.isLogin) LoginManager.Instance.SingleLogin();
			// Waits for an active dialog whose text is the localized message for that refusal.
			Assert.True(game.RunUntil(() => Object.FindObjectsOfType<MyPopupDialog>().Any(d => d.gameObject.activeSelf && d.m_uiDescription.text == Localization.instance.Get(popup)), 10f), popup + " not shown");
			EngineHost.RunSeconds(1f);
			// A second later the client is back on the title scene and logged out.
			Assert.Equal("Scene_title", Application.loadedLevelName);
			Assert.False(LoginManager.isLogin);
		}
	}
}
