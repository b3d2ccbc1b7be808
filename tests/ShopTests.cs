using System.Collections.Generic;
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
			MyEquipListItem row = Shop.Row(0);
			row.Purchase();
			EngineHost.RunFrame();
			Home.Dialog().OK();
			Assert.Equal(0, CashManager.GameCoin);
			List<BaseEquipment> body = DataManager.Instance.MyEquipInventory[0].Equipments;
			Assert.Single(body);
			Assert.True(game.RunUntil(() => Home.Account(game).m_nGold == 0));
			row.Purchase();
			EngineHost.RunFrame();
			Assert.Null(Home.Dialog());
			Assert.Single(body);
		}
	}

	[Fact]
	public void EquipAnItemFromTheInventory()
	{
		using (Game game = new Game())
		{
			Shop.Open(game);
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
			MyEquipListItem row = Shop.Row(body.FindIndex(e => e.eEquipState != BaseEquipment.EquipState.Equiped));
			BaseEquipment item = row.m_EquipInfo;
			row.SetEquip();
			Assert.Equal(BaseEquipment.EquipState.Equiped, item.eEquipState);
			Assert.True(game.RunUntil(() => Home.Account(game).m_strCur[0] == item.GetItemCode()));
		}
	}

	[Fact]
	public void EnchantAnAbilityOnlyWithEnoughStones()
	{
		using (Game game = new Game())
		{
			Shop.Open(game);
			Shop.Row(0).Purchase();
			Home.Dialog().OK();
			Shop.Show(game, 1);
			MyEquipListItem row = Shop.Row(0);
			row.SetEnchant();
			EnchantPopup popup = Home.Opened<EnchantPopup>(MyEquipList.Instance.m_objCenter);
			BaseAbility ability = row.m_EquipInfo._ExtendAbility[0];
			int step = ability._Step;
			popup.EnchantStart(ability);
			Assert.Null(Home.Dialog());
			CashManager.GameEnchant = 10;
			popup.EnchantStart(ability);
			Home.Dialog().OK();
			Assert.Equal(step + 1, ability._Step);
			Assert.True(CashManager.GameEnchant < 10);
			Assert.True(game.RunUntil(() => Home.Account(game).m_sBox == CashManager.GameEnchant));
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
			int stones = row.m_EquipInfo.GetEnchantCount();
			row.EquipBreak();
			Home.Dialog().OK();
			Assert.Empty(DataManager.Instance.MyEquipInventory[0].Equipments);
			Assert.Equal(stones, CashManager.GameEnchant);
			Assert.True(game.RunUntil(() => Home.Account(game).m_sBox == stones));
		}
	}

	[Fact]
	public void BuyDrawCardsWithDiamonds()
	{
		using (Game game = new Game())
		{
			Shop.Open(game);
			MyLotteryButton button = MyEquipList.Instance.m_objLottery.GetComponent<MyLotteryButton>();
			button.eType = MyLotteryButton.eCardType.BodyCard; button.m_nCount = 1; button.m_nPrice = 5;
			button.SendMessage("OnClick");
			Home.Dialog().OK();
			Assert.True(game.RunUntil(() => CashManager.BodyCard == 1));
			Assert.Equal(5, CashManager.GameDiamond);
			Assert.Equal(5, LoginManager.Instance.getRubyCount(Home.Account(game).m_sRuby));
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
			Home.Dialog(list.m_objCenter).OK();
			EngineHost.RunSeconds(1f);
			Assert.Equal(slots, DataManager.Instance.CheckInvenCount(0));
			CashManager.GameDiamond = 100;
			list.ExpandRequest();
			Home.Dialog(list.m_objCenter).OK();
			Assert.True(game.RunUntil(() => DataManager.Instance.CheckInvenCount(0) == slots + 1));
			Assert.Equal(0, CashManager.GameDiamond);
		}
	}

	[Fact]
	public void ChangeAnItemsColour()
	{
		using (Game game = new Game())
		{
			Shop.Open(game);
			Shop.Row(0).Purchase();
			EngineHost.RunFrame();
			Home.Dialog().OK();
			BaseEquipment item = DataManager.Instance.MyEquipInventory[0].Equipments[0];
			MyColorList colours = MyEquipList.Instance.m_objCenter.GetComponent<MyColorList>();
			colours.Initialize(item, MyEquipList.Instance);
			colours.PreviewColor(1);
			colours.IsColorChange();
			Home.Dialog().OK();
			Assert.True(game.RunUntil(() => CashManager.GameDiamond == 10 - item._Color[1]._Cost));
			Assert.Equal(1, item._ColorIndex);
		}
	}
}

static class Shop
{
	// Logged in, from the hangar's shop button to the shop's first list (Body), its rows made from a row prefab.
	public static void Open(Game game)
	{
		game.GuestLogin();
		MainMenu.Instance.ShopButton();
		Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_Shop" && MyEquipList.Instance != null));
		MyEquipList.Instance.m_InfiniteItem.m_Templete.GetComponent<MyEquipListItem>();
		Show(game, 0);
	}

	// A list tab (0 shop, 1 inventory) as its button shows it.
	public static void Show(Game game, int type)
	{
		MyEquipList.Instance.ChangeTypeWithIndex(type);
		Assert.True(game.RunUntil(() => MyEquipList.Instance.m_eShopState == (MyEquipList.eShopListType)type && MyEquipList.Instance.m_InfiniteItem.getList != null && MyEquipList.Instance.m_InfiniteItem.getList.TrueForAll(r => r is MyEquipListItem)));
	}

	public static MyEquipListItem Row(int index)
	{
		return (MyEquipListItem)MyEquipList.Instance.m_InfiniteItem.getList[index];
	}
}
