/*
 * Exercises the shop scene. Shop.Open logs in and enters the Body list, and tests act through the
 * list's buttons and rows, confirming each purchase or change in its dialog. They then check the
 * client's counters (CashManager, the DataManager inventory) and, by polling Home.Account, the
 * account the server saved. Shop.Show switches between the catalogue and the owned-items tab and
 * waits for the list to settle before Row or Rows read it. Inventories are seeded with SetMyInven
 * from codes built by Shop.Code, so a test can hold items of any grade and level without buying
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Xunit;

public class ShopTests
{
	[Fact]
	public void BuyEquipmentWithCoinsThenWithoutEnoughCoins()
	{
		using (Game game = new Game())
		{
			Shop.Open(game);
			Program.Command("key Escape");	// the not-enough popups' templates don't answer it
			MyEquipListItem row = Shop.Row(0);
			row.Purchase();
			EngineHost.RunFrame();
			Home.Dialog().OK();
			// After the first purchase coins are at 0, so the first body costs all of the guest's
			// starting coins.
			Assert.Equal(0, CashManager.GameCoin);
			List<BaseEquipment> body = DataManager.Instance.MyEquipInventory[0].Equipments;
			Assert.Single(body);
			// The server must also show 0 gold before the next attempt, so the purchase is saved
			// first.
			Assert.True(game.RunUntil(() => Home.Account(game).m_nGold == 0));
			// With no coins, pressing buy opens no confirm dialog and adds nothing.
			row.Purchase();
			EngineHost.RunFrame();
			Assert.Null(Home.Dialog());
			Assert.Single(body);
			// Instead a not-enough popup opens under CashManager's centre anchor; Escape closes
			// it, and Unity's null comparison turns true once it is destroyed.
			PopupAction lack = Home.Opened<PopupAction>(CashManager.Instance.m_objAnchorCenter);
			Program.Command("key Escape");
			Assert.True(lack == null, "the not-enough popup closes");
			// 1000 coins cover row 0 again, so this purchase goes through and the list grows to 2.
			CashManager.GameCoin = 1000;
			row.Purchase();
			EngineHost.RunFrame();
			Home.Dialog().OK();
			Assert.True(game.RunUntil(() => body.Count == 2));
		}
	}

	[Fact]
	public void EquipAndUnequipAnItemFromTheInventory()
	{
		using (Game game = new Game())
		{
			Shop.Open(game);
			// 10000 coins cover both rows.
			CashManager.GameCoin = 10000;
			foreach (int i in new[] { 0, 1 })
			{
				Shop.Row(i).Purchase();
				EngineHost.RunFrame();
				Home.Dialog().OK();
			}
			Shop.Show(game, 1);
			List<BaseEquipment> body = DataManager.Instance.MyEquipInventory[0].Equipments;
			Assert.Equal(2, body.Count);
			// Picks the row of the body that is not worn.
			MyEquipListItem row = Shop.Row(body.FindIndex(e => e.eEquipState != BaseEquipment.EquipState.Equiped));
			BaseEquipment item = row.m_EquipInfo;
			row.SetEquip();
			Assert.Equal(BaseEquipment.EquipState.Equiped, item.eEquipState);
			// Equipping is saved on the server as the item's code in m_strCur[0].
			Assert.True(game.RunUntil(() => Home.Account(game).m_strCur[0] == item.GetItemCode()));
			row.UnEquip();
			// Unequipping returns the item to Purchased, so it is still owned.
			Assert.Equal(BaseEquipment.EquipState.Purchased, item.eEquipState);
		}
	}

	[Fact]
	public void EnchantAnAbilityOnlyWithEnoughStonesThenTheResultReturnsThePopupToItsStart()
	{
		using (Game game = new Game())
		{
			Shop.Open(game);
			// One S-grade BODY_1 at level 20 becomes the only body owned.
			DataManager.Instance.SetMyInven("Body", Shop.Code("BODY_1", BaseEquipment.EquipGrade.S, 20) + ";");
			Shop.Show(game, 1);
			MyEquipListItem row = Shop.Row(0);
			row.SetEnchant();
			EnchantPopup popup = Home.Opened<EnchantPopup>(MyEquipList.Instance.m_objCenter);
			EnchantButton button = popup.GetComponentInChildren<EnchantButton>();
			BaseAbility ability = row.m_EquipInfo._ExtendAbility[0];
			int step = ability._Step;
			// With 19 stones no dialog opens; with 20 the enchant asks, and once confirmed it
			// spends all 20 and raises the step by one.
			CashManager.GameEnchant = 19;
			button.SendMessage("OnClick");
			Assert.Null(Home.Dialog());
			CashManager.GameEnchant = 20;
			button.SendMessage("OnClick");
			Home.Dialog().OK();
			Assert.True(game.RunUntil(() => popup.m_objResult.gameObject.activeSelf));
			Assert.Equal(0, CashManager.GameEnchant);
			Assert.Equal(step + 1, ability._Step);
			// isStartEnchant stays true while the result shows; submitting the result hides it and
			// clears the flag, so the popup starts over.
			Assert.True(popup.isStartEnchant);
			popup.m_objResult.SendMessage("Submit");
			Assert.False(popup.m_objResult.gameObject.activeSelf);
			Assert.False(popup.isStartEnchant);
			popup.SendMessage("CloseButton");
			// CloseButton destroys the popup, which Unity's null comparison then sees.
			Assert.True(game.RunUntil(() => popup == null));
			// Nine bodies at levels 1 to 9, each followed by ";", make a list longer than its
			// visible rows.
			DataManager.Instance.SetMyInven("Body", string.Concat(Enumerable.Range(1, 9).Select(level => Shop.Code("BODY_1", BaseEquipment.EquipGrade.S, level) + ";")));
			Shop.Show(game, 1);
			Program.Command("drag MyEquipListItem#1 300 100 300 900 1");	// the rows scrolled out show the last items
			// The level-9 body's row only shows once the drag has scrolled to the end.
			Assert.True(game.RunUntil(() => Shop.Rows().Any(r => r.m_EquipInfo.GetTotalStep() == 9)));
			// Each visible row's level label reads the total step, a slash and the max step.
			Assert.All(Shop.Rows(), r => Assert.Equal(r.m_EquipInfo.GetTotalStep() + "/" + r.m_EquipInfo.GetMaxStep(), r.m_uiLevelLabel.Label.text));
		}
	}

	[Fact]
	public void BreakAnItemIntoEnchantStones()
	{
		using (Game game = new Game())
		{
			Shop.Open(game);
			Shop.Row(0).Purchase();
			EngineHost.RunFrame();
			Home.Dialog().OK();
			Shop.Show(game, 1);
			MyEquipListItem row = Shop.Row(0);
			// GetEnchantCount gives the stones the item is worth; breaking it removes the item,
			// pays those stones and saves them as m_sBox.
			int stones = row.m_EquipInfo.GetEnchantCount();
			row.EquipBreak();
			Home.Dialog().OK();
			Assert.Empty(DataManager.Instance.MyEquipInventory[0].Equipments);
			Assert.Equal(stones, CashManager.GameEnchant);
			Assert.True(game.RunUntil(() => Home.Account(game).m_sBox == stones));
		}
	}

	[Fact]
	public void ExpandTheInventoryWithDiamondsOnlyWhenTheyAreEnough()
	{
		using (Game game = new Game())
		{
			Shop.Open(game);
			MyEquipList list = MyEquipList.Instance;
			Shop.Show(game, 1);
			int slots = DataManager.Instance.CheckInvenCount(0);
			list.ExpandRequest();
			Assert.Equal("EXPAND_INVEN", Home.Dialog(list.m_objCenter).m_uiDescription.text);
			Home.Dialog(list.m_objCenter).OK();
			EngineHost.RunSeconds(1f);
			// Without diamonds, the confirmed expansion changes nothing, even after a second.
			Assert.Equal(slots, DataManager.Instance.CheckInvenCount(0));
			// 100 diamonds pay for one slot and leave 0.
			CashManager.GameDiamond = 100;
			list.ExpandRequest();
			Home.Dialog(list.m_objCenter).OK();
			Assert.True(game.RunUntil(() => DataManager.Instance.CheckInvenCount(0) == slots + 1));
			Assert.Equal(0, CashManager.GameDiamond);
		}
	}

	[Fact]
	public void BrowsingCategoriesAndTabsListsTheCataloguesOrTheOwnedItemsOfThatCategory()
	{
		using (Game game = new Game())
		{
			Shop.Open(game);
			MyEquipList list = MyEquipList.Instance;
			// The Body catalogue lists four bodies, in this order.
			Assert.Equal(new[] { "BODY_1", "BODY_2", "BODY_3", "BODY_4" }, Shop.Names());
			list.ChangeCategoryWithIndex(1);
			Assert.True(game.RunUntil(() => Shop.Names().SequenceEqual(new[] { "WING_1", "WING_2", "WING_3", "WING_4", "WING_5" })));
			list.ChangeCategoryWithName("Hangar");
			// Hangar starts at HANGAR_1 and lists only hangar items.
			Assert.True(game.RunUntil(() => Shop.Names()[0] == "HANGAR_1" && Shop.Names().All(n => n.StartsWith("HANGAR_"))));
			Shop.Show(game, 1);
			// The inventory tab is empty before anything is bought.
			Assert.Empty(Shop.Names());
			list.ChangeCategoryWithIndex(0);
			// Tab 2 is refused with a dialog titled WING_TWO_MORE, and the list stays on
			// Inventory.
			list.ChangeTypeWithIndex(2);
			EngineHost.RunFrames(2);
			Assert.Equal("WING_TWO_MORE", Home.Dialog(list.m_objCenter).m_uiTitle.text);
			Assert.Equal(MyEquipList.eShopListType.Inventory, list.m_eShopState);
			list.ChangeTypeWithIndex(0);
			// Tab 0 brings back the Body catalogue.
			Assert.True(game.RunUntil(() => list.m_eShopState == MyEquipList.eShopListType.Shop && Shop.Names().Count == 4 && Shop.Names()[0] == "BODY_1"));
			CashManager.GameCoin = 10000;
			// Buying row 1, BODY_2, makes it the only owned body, and the inventory tab then lists
			// it alone.
			Shop.Row(1).Purchase();
			Home.Dialog().OK();
			list.ChangeTypeWithIndex(1);
			Assert.True(game.RunUntil(() => Shop.Names().SequenceEqual(new[] { "BODY_2" })));
		}
	}

	[Fact]
	public void PreviewShowsTheFighterOrTheRobotAndAPressShowsTheItemsHelpText()
	{
		using (Game game = new Game())
		{
			Shop.Open(game);
			MyEquipList list = MyEquipList.Instance;
			MyEquipListItem row = Shop.Row(0);
			// Previewing a body shows the fighter model and keeps the buy button.
			row.Preview();
			Assert.True(row.m_objBuyButton.gameObject.activeSelf);
			Assert.True(list.m_Airplane.gameObject.activeSelf);
			ShowHelpWindow help = row.GetComponent<ShowHelpWindow>();
			Assert.False(list.m_HelpWindow.gameObject.activeSelf);
			// Pressing a row shows its help window with the item's description; releasing the
			// press hides it.
			help.OnPress(true);
			Assert.True(list.m_HelpWindow.gameObject.activeSelf);
			Assert.Equal("BODY_1_DESC", list.m_HelpWindow.uiDescription.text);
			help.OnPress(false);
			Assert.False(list.m_HelpWindow.gameObject.activeSelf);

			list.ChangeCategoryWithName("Hangar");
			Assert.True(game.RunUntil(() => Shop.Names()[0] == "HANGAR_1"));
			// A second lets the hangar list settle before the drag.
			EngineHost.RunSeconds(1f);
			Program.Command("drag MyEquipListItem#1 300 100 300 900 1");	// the list scrolls to its last rows
			Assert.True(game.RunUntil(() => Shop.Names().Contains("HANGAR_12")), string.Join(",", Shop.Names()));
			// Previewing HANGAR_8 shows the robot instead of the fighter.
			Shop.Rows().First(r => r.m_EquipInfo._Name == "HANGAR_8").Preview();
			Assert.True(list.m_Robot.gameObject.activeSelf);
			Assert.True(game.RunUntil(() => list.m_Robot.m_objRobots.GetComponents<iTween>().Any(t => t.isRunning), 5f), "the robot stands");
			// The robot's leg index is read through the host's evaluator; a change shows the robot
			// walks on after its first leg.
			object leg = Program.Evaluate("RobotManager.m_nSelectIndex");
			Assert.True(game.RunUntil(() => !Program.Evaluate("RobotManager.m_nSelectIndex").Equals(leg), 10f), "the robot stops after its first leg");
			Assert.False(list.m_Airplane.gameObject.activeSelf);
			Assert.Equal(1, list.m_Robot.m_RobotInfo.m_nSelected);
		}
	}

	[Fact]
	public void TheHangarButtonReturnsToTheHangar()
	{
		using (Game game = new Game())
		{
			Shop.Open(game);
			// GoHangar loads home with its main menu.
			MyEquipList.Instance.GoHangar();
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_home" && MainMenu.Instance != null));
		}
	}

	[Fact]
	public void BuyHangarDecorWithDiamondsAndARealMoneyOneOnlyOnceTheStoreHasPaid()
	{
		using (Game game = new Game())
		{
			Shop.Open(game);
			MyEquipList.Instance.ChangeCategoryWithName("Hangar");
			Assert.True(game.RunUntil(() => Shop.Names()[0] == "HANGAR_1"));
			MyEquipListItem decor = Shop.Row(0);
			// HANGAR_1 takes all the diamonds the guest holds; it is worn at once and saved as
			// m_nCargo[0] 2.
			decor.Purchase();
			Home.Dialog().OK();
			Assert.Equal(0, CashManager.GameDiamond);
			List<BaseEquipment> hangar = DataManager.Instance.MyEquipInventory[3].Equipments;
			Assert.Equal(BaseEquipment.EquipState.Equiped, hangar.Single(e => e._Name == "HANGAR_1").eEquipState);
			Assert.True(game.RunUntil(() => Home.Account(game).m_nCargo[0] == 2));

			MyEquipListItem cash = Shop.Row(1);
			// Row 1 is paid for with real money.
			Assert.Equal(ePayType.Cash, cash.m_EquipInfo._PayType);
			cash.Purchase();
			// With no payment from the store, the purchase fails with the INAPP_FAILED dialog and
			// nothing is added.
			Assert.True(game.RunUntil(() => Title.Dialog("INAPP_FAILED") != null, 5f));
			Assert.Single(hangar);

			// The store pays: its messages as the billing plug-in hands them over, signed with the key the test gives the game.
			LoginManager lm = LoginManager.Instance;
			// A new 1024-bit RSA key pair signs the purchase; the game gets the public half
			// through m_strFBIABkey.
			using (RSACryptoServiceProvider store = new RSACryptoServiceProvider(1024))
			{
				lm.m_strFBIABkey = Title.PublicKey(store);
				string data = "{\"orderId\":\"GPA.1234-5678\",\"productId\":\"inapp_heart_01\",\"purchaseToken\":\"token\"}";
				// SignData with SHA1 gives a PKCS#1 v1.5 signature over the UTF-8 bytes of the
				// purchase data; it is base64 encoded and wrapped with that data by Title.Json.
				GoogleIABManager.instance.purchaseCompleteAwaitingVerification(Title.Json("purchaseData", data, "signature", Convert.ToBase64String(store.SignData(Encoding.UTF8.GetBytes(data), "SHA1"))));
				// purchaseSucceeded then follows with the same data.
				GoogleIABManager.instance.purchaseSucceeded(data);
			}
			// The paid decor arrives worn and is saved as m_nCargo[1] 2.
			Assert.True(game.RunUntil(() => hangar.Exists(e => e._Name == "HANGAR_2" && e.eEquipState == BaseEquipment.EquipState.Equiped), 5f));
			Assert.True(game.RunUntil(() => Home.Account(game).m_nCargo[1] == 2));
		}
	}

	[Fact]
	public void SuperEnchantAMaxedSSItemWithASpareCopyOnlyWithEnoughStones()
	{
		using (Game game = new Game())
		{
			Shop.Open(game);
			MyEquipList list = MyEquipList.Instance;
			// Two copies of an SS BODY_1 at level 40: the maxed item and its spare.
			string code = Shop.Code("BODY_1", BaseEquipment.EquipGrade.SS, 40);
			DataManager.Instance.SetMyInven("Body", code + ";" + code + ";");
			Shop.Show(game, 1);
			List<BaseEquipment> body = DataManager.Instance.MyEquipInventory[0].Equipments;
			MyEquipListItem row = Shop.Row(0);
			BaseEquipment item = row.m_EquipInfo;
			MySuperEnchantHelp help = list.m_objSuperEnchant.Tutorial;
			// The super-enchant tutorial shows one frame after the panel opens, and it is closed
			// before the enchant.
			Assert.False(help.gameObject.activeInHierarchy);
			row.SuperEnchant();
			Assert.True(list.m_objSuperEnchant.gameObject.activeSelf);
			EngineHost.RunFrame();
			Assert.True(help.gameObject.activeInHierarchy);
			help.Close();
			Assert.True(game.RunUntil(() => !help.gameObject.activeSelf));
			// 299 stones are too few, so the grade stays SS and both copies remain.
			CashManager.GameEnchant = 299;
			list.m_objSuperEnchant.SuperEnchant();
			Assert.Equal(BaseEquipment.EquipGrade.SS, item.eEquipGrade);
			Assert.Equal(2, body.Count);
			// 350 stones are enough: the grade becomes SS1, the spare is used up and 300 stones
			// are spent, leaving 50.
			CashManager.GameEnchant = 350;
			list.m_objSuperEnchant.SuperEnchant();
			Assert.Equal(BaseEquipment.EquipGrade.SS1, item.eEquipGrade);
			Assert.Equal(new[] { item }, body);
			Assert.Equal(50, CashManager.GameEnchant);
			// The server keeps the upgraded code first in the body inventory, along with the 50
			// stones.
			Assert.True(game.RunUntil(() => Home.Account(game).m_strInven[0].StartsWith(item.GetItemCode()) && Home.Account(game).m_sBox == 50));
		}
	}

	[Fact]
	public void MergeTwoBodiesUpAGradeAndTwoWingsIntoOneWithBothWeaponsPayingForACertainSuccess()
	{
		using (Game game = new Game())
		{
			Shop.Open(game);
			MyEquipList list = MyEquipList.Instance;
			MyUnion union = list.m_MyUnion;
			string body = Shop.Code("BODY_1", BaseEquipment.EquipGrade.D, 1);
			DataManager.Instance.SetMyInven("Body", body + ";" + body + ";");
			Shop.Show(game, 1);
			// ShowUnionSelector(2) enters Mix, with both bodies listed.
			list.ShowUnionSelector(2);
			Assert.True(game.RunUntil(() => list.m_eShopState == MyEquipList.eShopListType.Mix && Shop.Names().Count == 2));
			Shop.Row(0).SetMainUnion();
			Shop.Row(0).SetSubUnion();
			// Six steps up and one down leave the rate five steps up; at that rate 99999 coins are
			// refused and 100000 pay for the merge, leaving 0.
			for (int i = 0; i < 6; i++) union.UpRate();
			union.DownRate();
			CashManager.GameCoin = 99999;
			union.UnionButton();
			// The refused merge keeps both bodies.
			Assert.Equal(2, DataManager.Instance.MyEquipInventory[0].Equipments.Count);
			CashManager.GameCoin = 100000;
			union.UnionButton();
			BaseEquipment merged = DataManager.Instance.MyEquipInventory[0].Equipments.Single();
			// The two D bodies become one C body.
			Assert.Equal(BaseEquipment.EquipGrade.C, merged.eEquipGrade);
			Assert.Equal(0, CashManager.GameCoin);
			Assert.True(game.RunUntil(() => Home.Account(game).m_strInven[0] == merged.GetItemCode() + ";" && Home.Account(game).m_nGold == 0));
			MyPopupDialog result = Home.NewDialog(game, () => { }, union.m_objCenter);	// the merge's animation ends in its result
			Assert.Equal("UNION_SUCCESS", result.m_uiTitle.text);
			result.OK();
			// OK on the result closes the union panel.
			Assert.False(union.gameObject.activeSelf);
			DataManager.Instance.SetMyInven("Wing", Shop.Code("WING_1", BaseEquipment.EquipGrade.D, 1) + ";" + Shop.Code("WING_2", BaseEquipment.EquipGrade.D, 1) + ";");
			list.ChangeCategoryWithIndex(1);
			Assert.False(list.m_UnionMenu.gameObject.activeSelf, "the wing merge's menu is hidden until it is chosen");
			list.ShowUnionSelector(2);
			Assert.True(list.m_UnionMenu.gameObject.activeSelf);
			// CollaborUnion chooses the wing merge.
			list.m_UnionMenu.CollaborUnion();
			Assert.True(game.RunUntil(() => list.m_eShopState == MyEquipList.eShopListType.Mix && Shop.Names().Count == 2 && Shop.Names()[0].StartsWith("WING_")));
			Shop.Row(0).SetMainUnion();
			Shop.Row(0).SetSubUnion();
			// Eight steps up take all 900 diamonds.
			for (int i = 0; i < 8; i++) union.UpRate();
			CashManager.GameDiamond = 900;
			union.UnionButton();
			// WING_1 and WING_2 become a single WING_5.
			Assert.Equal("WING_5", DataManager.Instance.MyEquipInventory[1].Equipments.Single()._Name);
			Assert.Equal(0, CashManager.GameDiamond);
			// The server's wing inventory starts with the code the test expects, and its gems read
			// 0.
			Assert.True(game.RunUntil(() => Home.Account(game).m_strInven[1].StartsWith("1120004") && LoginManager.Instance.getRubyCount(Home.Account(game).m_sRuby) == 0));
		}
	}

	[Fact]
	public void BuyABodyCardWithDiamondsThenDrawABodyWithItOnlyWhileACardIsLeft()
	{
		using (Game game = new Game())
		{
			Shop.Open(game);
			MyEquipList list = MyEquipList.Instance;
			Shop.Row(0).GoLottery();
			Assert.True(game.RunUntil(() => list.m_eShopState == MyEquipList.eShopListType.Lottery && list.m_objLottery.activeSelf));
			List<BaseEquipment> body = DataManager.Instance.MyEquipInventory[0].Equipments;
			// The second lottery button is the body card's.
			MyLotteryButton card = list.m_objLottery.GetComponentsInChildren<MyLotteryButton>()[1];
			// open presses the card's draw button through a host command and returns the lottery
			// panel this opens.
			Func<MyLottery> open = () => { Program.Command("MyLotteryButton#2.uiLotteryButton.Show"); return list.m_objLottery.GetComponentInChildren<MyLottery>(); };	// the card's draw button
			Assert.Equal("10", card.uiCountLabel.text);	// no card: the server's price
			// With no card owned, the draw button is off.
			Assert.False(card.uiLotteryButton.isEnabled, "no card to draw");
			// Buying a card uses up the diamonds and leaves 0.
			card.SendMessage("OnClick");
			Home.Dialog().OK();
			Assert.True(game.RunUntil(() => CashManager.BodyCard == 1));
			Assert.Equal(0, CashManager.GameDiamond);
			// Once a card is owned, the label shows the card count, 1, instead of the price.
			Assert.Equal("1", card.uiCountLabel.text);
			MyLottery lottery = open();
			lottery.StartLottery();
			BaseEquipment drawn = body.Single();
			// The draw gives one body graded between D and S and uses up the card.
			Assert.InRange(drawn.eEquipGrade, BaseEquipment.EquipGrade.D, BaseEquipment.EquipGrade.S);
			Assert.Equal(0, CashManager.BodyCard);
			Assert.True(game.RunUntil(() => Home.Account(game).m_strInven[0] == drawn.GetItemCode() + ";" && Home.Account(game).m_sCards[1] == 0));
			Assert.Equal(0, LoginManager.Instance.getRubyCount(Home.Account(game).m_sRuby));
			Assert.True(game.RunUntil(() => lottery.GetComponentInChildren<MyPopupDialog>() != null, 3f));
			lottery.GetComponentInChildren<MyPopupDialog>().OK();
			// OK closes the lottery panel, which is then destroyed.
			Assert.True(game.RunUntil(() => lottery == null));
			// 10 diamonds buy a second card without leaving the shop.
			CashManager.GameDiamond = 10;
			card.SendMessage("OnClick");	// a second card of the kind, drawn without leaving the shop
			Home.Dialog().OK();
			Assert.True(game.RunUntil(() => CashManager.BodyCard == 1));
			open().StartLottery();
			Assert.Equal(2, body.Count);
			// Splitting "a;b;" on ';' gives three pieces, the last one empty, so a length of 3
			// means two saved bodies.
			Assert.True(game.RunUntil(() => Home.Account(game).m_strInven[0].Split(';').Length == 3 && Home.Account(game).m_sCards[1] == 0));
		}
	}
}

static class Shop
{
	// Logged in, from the hangar's shop button to the shop's first list (Body).
	public static void Open(Game game)
	{
		game.GuestLogin();
		MainMenu.Instance.ShopButton();
		Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_Shop" && MyEquipList.Instance != null));
		// Opens on the catalogue tab.
		Show(game, 0);
	}

	// A list tab (0 shop, 1 inventory) as its button shows it, once its panel has moved out and back.
	public static void Show(Game game, int type)
	{
		MyEquipList.Instance.ChangeTypeWithIndex(type);
		// One second covers the panel moving out and back in before the list is read.
		EngineHost.RunSeconds(1f);
		// Waits until the state matches the tab (values 0 and 1 follow the tab indexes) and every
		// pooled row is a MyEquipListItem, so Row's cast holds.
		Assert.True(game.RunUntil(() => MyEquipList.Instance.m_eShopState == (MyEquipList.eShopListType)type && MyEquipList.Instance.m_InfiniteItem.getList != null && MyEquipList.Instance.m_InfiniteItem.getList.TrueForAll(r => r is MyEquipListItem)));
	}

	public static MyEquipListItem Row(int index)
	{
		// Indexes the pooled rows, whether active or not; the cast throws for any other kind of
		// row.
		return (MyEquipListItem)MyEquipList.Instance.m_InfiniteItem.getList[index];
	}

	public static List<MyEquipListItem> Rows()
	{
		// Keeps only the active rows, the ones the list shows.
		return MyEquipList.Instance.m_InfiniteItem.getList.OfType<MyEquipListItem>().Where(r => r.gameObject.activeSelf).ToList();
	}

	// The names the list's rows show.
	public static List<string> Names()
	{
		// Rows with no equipment are empty slots and give no name.
		return Rows().Where(r => r.m_EquipInfo != null).Select(r => r.m_uiNameLabel.text).ToList();
	}

	// The item code the server keeps for a catalogue item of this grade and level.
	public static string Code(string name, BaseEquipment.EquipGrade grade, int step)
	{
		// Takes the first item with that name across all catalogue categories, cloned.
		BaseEquipment e = DataManager.Instance.AllEquipments.SelectMany(c => c.Equipments).First(i => i._Name == name).Clone();
		e.eEquipGrade = grade;
		// The ability stores its step above _DefaultStep: with a default of 1, level 20 would
		// store 19.
		e._ExtendAbility[0]._Step = step - e._ExtendAbility[0]._DefaultStep;
		return e.GetItemCode();
	}
}
