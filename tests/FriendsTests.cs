using System.Linq;
using UnityEngine;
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
}
