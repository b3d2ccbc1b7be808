using System.Linq;
using UnityEngine;
using Xunit;

public class HangarTests
{
	// The tap itself (RobotInfo.RayCheck) needs a ray that hits the robot; the host's rays hit nothing, so the test starts at what a hit calls.
	[Fact]
	public void TappingTheHangarRobotPaysACoinSavedOnTheServer()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			RobotManager robots = Home.Root<RobotManager>();
			robots.TouchAnimation();
			Assert.NotNull(robots.m_objRobots.GetComponentInChildren<Animation>().GetClip(robots.m_Touch[0].name));
			robots.m_RobotInfo.SendMessage("GetCoin");	// the touch clip's animation event
			Assert.True(game.RunUntil(() => CashManager.GameCoin == 1001));
			Assert.Equal(1001u, LoginManager.Instance.getGoldCount(Home.Account(game).m_nGold));
		}
	}
	[Fact]
	public void FirstLoginDrawsOneFreePieceOfEquipmentPerCategoryThenTheNextStartPopup()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			Assert.True(LoginManager.isFirst);
			StartManager start = StartManager.Instance;
			Transform shown = start.m_objPopupParent.transform;
			start.m_objStartPopups = Hangar.FirstLoginPopups();
			LoginManager.isFirst = false;	// a returning player: no draws, the next popup
			start.CheckPopup(string.Empty);
			EngineHost.RunFrames(2);
			Assert.Equal(new[] { "Next(Clone)" }, Hangar.Children(shown));
			Object.Destroy(shown.GetChild(0).gameObject);
			LoginManager.isFirst = true;
			start.CheckPopup(string.Empty);
			EngineHost.RunFrames(2);
			for (int cate = 0; cate < 2; cate++)
			{
				MyLottery draw = shown.GetComponentInChildren<MyLottery>();
				draw.StartLottery();
				draw.Complete();	// the draw's animation ends
				MyPopupDialog result = null;
				Assert.True(game.RunUntil(() => (result = draw.GetComponentInChildren<MyPopupDialog>()) != null));
				result.OK();
				EngineHost.RunFrames(2);
				Assert.Single(DataManager.Instance.MyEquipInventory[cate].Equipments);
			}
			Assert.Equal(new[] { "Next(Clone)" }, Hangar.Children(shown));
		}
	}

}

static class Hangar
{
	// The home's start popups as the scene holds them (prefabs, under an inactive holder): "Lottery", one free draw for
	// the body and one for the wing, each ending in a result dialog; then the next start popup.
	public static GameObject[] FirstLoginPopups()
	{
		GameObject assets = new GameObject("prefabs");
		assets.SetActive(false);
		MyLotteryList list = Prefab(assets, "Lottery").AddComponent<MyLotteryList>();
		list.m_bFirstGame = true;
		list.m_Parent = list.gameObject;
		MyPopupDialog result = Prefab(assets, "Result").AddComponent<MyPopupDialog>();
		result.m_uiDescription = result.gameObject.AddComponent<UILabel>();
		list.m_Lottery = new[] { 0, 1 }.Select(cate =>
		{
			MyLottery draw = Prefab(assets, "Draw").AddComponent<MyLottery>();
			draw.m_CateIndex = cate;
			draw.m_bFree = true;
			draw.m_Rates = new[] { cate, cate }.Select(c => new MyLottery.RateInfo { RateTable = new[] { 1f } }).ToArray();
			draw.m_GradeRates = new MyLottery.RateInfo[0];
			draw.m_Sound = draw.gameObject.AddComponent<UIPlaySound>();
			draw.m_CompletePop = new MyPopupInfo { Popup = result };
			return draw;
		}).ToArray();
		return new[] { list.gameObject, Prefab(assets, "Next") };
	}

	static GameObject Prefab(GameObject assets, string name)
	{
		GameObject prefab = new GameObject(name);
		prefab.transform.parent = assets.transform;
		return prefab;
	}

	public static string[] Children(Transform parent)
	{
		return Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i)).Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();
	}
}
