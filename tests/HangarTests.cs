/*
 * Plays the hangar (home) scene as a player would after a guest login. Each test builds its own
 * Game, so the server, the persistent data folder and the reset static state are fresh. The tests
 * drive the game through its own methods, Program.Command input or SendMessage, then check the
 * client's values next to the server's Account record read through Home.Account. Waits go through
 * game.RunUntil, which returns false on timeout, so Assert.True fails the test instead of hanging.
 * Fixed RunSeconds or RunFrames calls let slides and coroutines end before a value is read.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class HangarTests
{
	[Fact]
	public void TappingTheHangarRobotPaysACoinSavedOnTheServer()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			Program.Command("tap RobotInfo");
			// The guest starts with 1000 coins, as the other tests' sums show, and the tap pays
			// one more. The second wait checks that the same 1001 reached the server's record,
			// decoded through getGoldCount.
			Assert.True(game.RunUntil(() => CashManager.GameCoin == 1001));
			Assert.True(game.RunUntil(() => LoginManager.Instance.getGoldCount(Home.Account(game).m_nGold) == 1001u));
		}
	}

	[Fact]
	public void FirstLoginDrawsOneFreePieceOfEquipmentPerCategoryThenTheCouponEvent()
	{
		using (Game game = new Game())
		{
			// Set before the login, because the server reads its settings at each login;
			// Game.Dispose clears the variable again.
			game.Setting("GAME_SERVER_COUPON_EVENT", "1");
			game.GuestLogin();
			// isFirst marks a new account, and that is what brings up the free draws below.
			Assert.True(LoginManager.isFirst);
			// Each round finds a MyLottery, starts it, confirms its result popup and then checks
			// that category's inventory, categories 0 to 2.
			for (int cate = 0; cate < 3; cate++)
			{
				MyLottery draw = null;
				Assert.True(game.RunUntil(() => (draw = Object.FindObjectOfType<MyLottery>()) != null), "no draw");
				draw.StartLottery();
				MyPopupDialog result = null;
				Assert.True(game.RunUntil(() => (result = draw.GetComponentInChildren<MyPopupDialog>()) != null), "no result");
				result.OK();
				EngineHost.RunFrames(2);
				// The list is taken once and read inside the lambda, so a piece added later is
				// still seen. The server keeps the category's inventory as item codes each
				// followed by a semicolon, so one drawn piece must read as its code plus ";".
				List<BaseEquipment> drawn = DataManager.Instance.MyEquipInventory[cate].Equipments;
				Assert.True(game.RunUntil(() => drawn.Count == 1 && Home.Account(game).m_strInven[cate] == drawn[0].GetItemCode() + ";", 3f), "draw not saved");
			}
			// The coupon event only has to appear after all three draws, within 2 s.
			Assert.True(game.RunUntil(() => Object.FindObjectOfType<CouponEvent>() != null, 2f), "no coupon event");
			Program.Command("UIToggle.OnClick");	// don't show today
			// The toggle's choice is written to PlayerPrefs at once as CouponPopup = 1.
			Assert.Equal(1, PlayerPrefs.GetInt("CouponPopup", 0));
			// Restart reloads the title against the same server, so the second login reads the
			// account the draws were saved to.
			game.Restart();
			game.GuestLogin();
			Assert.False(LoginManager.isFirst, "the drawn parts are worn: no free draws at the next login");
		}
	}

	[Fact]
	public void DragAndPinchTurnAndZoomTheHangarCameraAndTheViewButtonsTurnToPresetViews()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			// The camera hangs under a pivot. The pivot's yaw is the turn being measured, and the
			// camera's local z is its zoom distance.
			CamControl cam = Camera.main.GetComponent<CamControl>();
			Transform pivot = cam.transform.parent;
			ObjectRotator spin = pivot.GetComponent<ObjectRotator>();
			Assert.Equal(0f, pivot.eulerAngles.x, 1);	// the idle turn keeps the camera level
			spin.ChangeState(false);	// held, to measure the drags alone
			float start = pivot.eulerAngles.y;
			Program.Command("drag 300 100 200 100");	// not on the control panel: the camera stays
			Assert.Equal(start, pivot.eulerAngles.y, 1);
			Program.Command("drag ControlPanel 300 100 200 100");	// 100 px to the left: 100 degrees
			// DeltaAngle keeps the difference within -180..180, so a start of 30 ending at 290
			// still reads as -100; the range leaves a degree or two of slack.
			Assert.InRange(Mathf.DeltaAngle(start, pivot.eulerAngles.y), -101f, -98f);
			Assert.True(spin.rotationSpeed < 0, "the hangar keeps turning the way it was dragged");
			float zoom = cam.transform.localPosition.z;
			Program.Command("pinch 200 100");
			EngineHost.RunSeconds(0.5f);
			// Half a second lets the zoom settle before the distance is compared.
			Assert.True(cam.transform.localPosition.z < zoom, "a pinch zooms out");

			// The view index is static, so it is set to 0 for the arrow clicks to start from view
			// 0.
			CamControl.g_nViewNum = 0;
			// The asserts below treat arrows[1] as the arrow that steps forward and arrows[0] as
			// the one that steps back.
			ViewChanger[] arrows = Object.FindObjectsOfType<ViewChanger>();
			arrows[1].SendMessage("OnClick");
			EngineHost.RunSeconds(2.5f);
			Assert.Equal(1, CamControl.g_nViewNum);
			// The views are 120 degrees apart: view 1 is at 120 and view 2 at 240.
			Assert.Equal(120f, pivot.eulerAngles.y, 1);
			arrows[0].SendMessage("OnClick");
			arrows[0].SendMessage("OnClick");	// 0 - 1 wraps to the last view
			EngineHost.RunSeconds(2.5f);
			// From view 1, two steps back go 1 → 0 → 2, so the camera ends at 240 degrees.
			Assert.Equal(2, CamControl.g_nViewNum);
			Assert.Equal(240f, pivot.eulerAngles.y, 1);
		}
	}

	// Only the Indonesian build (LoginManager.isIndoVersion, an inspector setting) pays wings for the ad; the default build shows an AdMob ad and pays nothing.
	[Fact]
	public void FreeWingAdPaysAWingOnlyInTheIndonesianBuild()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			CashManager.Instance.ShowTicketShop(0f);
			TicketButton button = Object.FindObjectsOfType<TicketButton>().Single(b => b.m_nFreeAD == 1);	// the cash shop's ticket tab
			// ShowAdMob = 1 asks for the ad. The click must reset it to 0 and count the play in
			// GameCountForWAD.
			PlayerPrefs.SetInt("ShowAdMob", 1);
			button.SendMessage("OnClick");
			Assert.Equal(0, PlayerPrefs.GetInt("ShowAdMob"));	// the ad was shown and closed
			Assert.Equal(1, PlayerPrefs.GetInt("GameCountForWAD"));
			EngineHost.RunSeconds(1f);
			// In the default build the ad pays nothing, so the tickets stay at the starting 5.
			Assert.Equal(5, TicketCheck.getTicket);
			// isIndoVersion is set on the instance at run time, so the same button now pays one
			// wing. The server's wing count must follow, and the diamonds stay at 10.
			LoginManager.Instance.isIndoVersion = true;
			button.SendMessage("OnClick");
			Assert.True(game.RunUntil(() => TicketCheck.getTicket == 6));
			Assert.Equal(6, LoginManager.Instance.getWingCount(Home.Account(game).m_sWing));
			Assert.Equal(10, CashManager.GameDiamond);
		}
	}

	[Fact]
	public void PackageButtonOpensThePackageOfferAndBackClosesIt()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			MainMenu menu = MainMenu.Instance;
			PanelAction main = menu.m_objMainPanel.GetComponent<PanelAction>();
			main.m_vHidePosition = new Vector3(0, -500, 0);	// the scene's panel positions
			menu.m_objPackagePop.SetActive(false);
			// PackageButton shows the offer and slides the main panel to its hide position; the
			// half second lets the slide end.
			menu.PackageButton();
			EngineHost.RunSeconds(0.5f);
			Assert.True(menu.m_objPackagePop.activeSelf);
			Assert.Equal(-500f, main.transform.localPosition.y);
			menu.BackButton();
			EngineHost.RunSeconds(0.5f);
			Assert.False(menu.m_objPackagePop.activeSelf);
			// Back hides the offer and slides the panel back to y 0.
			Assert.Equal(0f, main.transform.localPosition.y);
		}
	}

	[Fact]
	public void NotEnoughMoneyPopupButtonsOpenTheCashShopAtTheirOwnTabAndCancelEndsThePurchase()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			CashManager cash = CashManager.Instance;
			GameObject anchor = cash.m_objAnchorCenter;
			// isPurchasing is set by hand to see that Cancel on the not-enough popup clears it.
			CashPopup.isPurchasing = true;
			// With 10 diamonds a cost of 100 fails and opens the not-enough popup as the newest
			// child of the centre anchor.
			Assert.False(cash.CheckDiamond(100));
			Home.Opened<PopupAction>(anchor).CancelButton();
			EngineHost.RunFrame();
			Assert.False(CashPopup.isPurchasing);
			Assert.Null(Object.FindObjectOfType<CashPopup>());
			// Listed in the order of the cash shop's tabs: the button at position n must open the
			// shop with tab n selected.
			var buttons = new System.Action<PopupAction>[] { p => p.TicketShopButton(), p => p.EnchantShopButton(), p => p.CardShopButton(), p => p.CoinShopButton(), p => p.DiamondShopButton() };
			for (int tab = 0; tab < buttons.Length; tab++)
			{
				Assert.False(cash.CheckDiamond(100));
				buttons[tab](Home.Opened<PopupAction>(anchor));
				EngineHost.RunFrame();
				CashPopup shop = Object.FindObjectOfType<CashPopup>();
				MyUITab tabs = shop.GetComponentInChildren<MyUITab>();
				Assert.Equal(tab, tabs.Tabs.IndexOf(tabs.m_Selected));
				// Each shop is closed and a frame run, so the next FindObjectOfType finds the new
				// shop.
				shop.Close();
				EngineHost.RunFrame();
			}
		}
	}

	// Billing answers unpaid: the purchase the row starts fails and pays nothing.
	[Fact]
	public void CashShopRowStartsAnInAppPurchaseThatFailsUnpaid()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			CashManager.Instance.ShowDiamondShop(0f);
			EngineHost.RunFrames(2);
			InAppSelect row = Object.FindObjectsOfType<InAppSelect>().First(r => r._Code == eItemCode.InApp_Ruby_01);
			row.OnClick();
			// Accepting the confirm dialog starts the purchase. The wait needs isPurchasing to
			// clear within 5 s, and the diamonds then stay at 10 on both sides.
			Home.Dialog().OK();
			Assert.True(game.RunUntil(() => !CashPopup.isPurchasing, 5f), "purchase still running");
			Assert.Equal(10, CashManager.GameDiamond);
			Assert.Equal(10, LoginManager.Instance.getRubyCount(Home.Account(game).m_sRuby));
		}
	}

	[Fact]
	public void NewMapPopupLeadsToTheMapPanelWhereASecondPressSavesTheMapsAsSeen()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			MainMenu menu = MainMenu.Instance;
			MapManager maps = MapManager.Instance;
			maps.MapOpen(1);	// as the result screen does once the boss is beaten
			menu.m_objMapPopup.SetActive(false);
			// OK on the new-map popup closes it, opens the map panel and leaves map 1 marked
			// _bRefresh until the panel is shown.
			menu.NewOpenMapOK();
			Assert.False(menu.m_objMapNewPop.activeSelf);
			Assert.True(menu.m_objMapPopup.activeSelf);
			Assert.True(maps.m_Maps[1]._bRefresh);
			// Showing the map panel clears the mark. Setting it again by hand and reloading with
			// LoadMapInfo gives false, so the seen state was saved.
			menu.ShowMapPopup();
			Assert.False(maps.m_Maps[1]._bRefresh);
			maps.m_Maps[1]._bRefresh = true;
			Assert.True(MapManager.LoadMapInfo());
			Assert.False(maps.m_Maps[1]._bRefresh);

			// Cancel on map 2's new-map popup also closes it and marks the map as seen.
			maps.MapOpen(2);
			menu.m_objMapNewPop.SetActive(true);
			menu.NewOpenMapCancel();
			Assert.False(menu.m_objMapNewPop.activeSelf);
			Assert.False(maps.m_Maps[2]._bRefresh);
		}
	}
}
