/*
 * Checks the options screen and nearby home buttons after a login: push, message and photo
 * switches, help pages and links, Facebook linking, logout and deletion, cross promotion, social
 * screens and the back key. Results that leave the game, such as opened URLs and Java calls, are
 * caught from its log lines with Options.Watch, which sets EngineHost.LogHandler; Dispose clears
 * that handler after each test. QaHost answers the game's web requests through a proxy on this
 * machine. Server state is read from GameServer's private fields by reflection.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Facebook;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class OptionsTests : IDisposable
{
	/// <summary>
	/// Watch puts a handler on the static EngineHost.LogHandler that would outlive the Game, so it
	/// is cleared after each test.
	/// </summary>
	public void Dispose() { EngineHost.LogHandler = null; }

	[Fact]
	public void PushMessageReceivingAndProfilePhotoSwitchesAreKeptInPrefsAndOnTheServer()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			OptionManager options = Options.Open();
			Assert.True(LoginManager.Instance.GetNotificationState());
			// The first switch asks SET_PUSH_OFF and stores Notify -1 on OK. The second turns it
			// back on with no dialog and stores 1.
			options.SetNotification();
			Title.Dialog("SET_PUSH_OFF").OK();
			Assert.Equal(-1, PlayerPrefs.GetInt("Notify"));
			options.SetNotification();
			Assert.Equal(1, PlayerPrefs.GetInt("Notify"));

			// The off switch asks first, and the server's m_bReceiveOn follows within 5 s. Three
			// frames run before the press that turns it back on.
			options.SendMessage("MessageButton");
			Title.Dialog("SET_BLOCK_MESSAGE").OK();
			Assert.True(game.RunUntil(() => !LoginManager.Instance.GetMyReceiveState, 5f));
			Assert.False(Friend.Me(game).m_bReceiveOn);
			EngineHost.RunFrames(3);
			options.SendMessage("MessageButton");
			Assert.True(game.RunUntil(() => Friend.Me(game).m_bReceiveOn, 5f));

			// The photo switch has no dialog; the server's m_strShow goes to "0" and then back to
			// "1".
			options.SendMessage("PhotoButton");
			Assert.True(game.RunUntil(() => Friend.Me(game).m_strShow == "0", 5f));
			EngineHost.RunFrames(3);
			options.SendMessage("PhotoButton");
			Assert.True(game.RunUntil(() => Friend.Me(game).m_strShow == "1", 5f));
		}
	}

	[Fact]
	public void QaPageFallsBackWhenItsAddressCannotBeFetchedAndTheBugReportSendsTheLogFirst()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			OptionManager options = Options.Open();
			List<string> urls = Options.Watch("Application.OpenURL: ");
			// QaHost becomes the web proxy. With no Page set it answers 404, so the QA button
			// falls back to the fixed page it opens.
			using (QaHost host = new QaHost())
			{
				options.QAButton();
				Assert.True(game.RunUntil(() => urls.Count == 1, 10f));
				// Through a proxy the request line carries the full URL, which QaHost keeps in
				// Asked.
				Assert.Equal("http://www.notice-host.example/game/cs/qa", host.Asked);
				Assert.Equal("http://www.notice-host.example/game/cs/loh/index.php", urls[0]);

				// With a page format set, the bug report fills its five slots with id, server
				// version, build, device model and the bug value.
				host.Page = "https://qa.example/?id={0}&server={1}&build={2}&device={3}&bug={4}";
				options.BugReport();
				Assert.True(game.RunUntil(() => urls.Count == 2, 10f));
			}
			LoginManager lm = LoginManager.Instance;
			Assert.Equal("https://qa.example/?id=" + lm.m_strMyId + "&server=" + lm.getServerVersion + "&build=" + lm.m_strBuildVersion + "&device=" + SystemInfo.deviceModel + "&bug=O", urls[1]);
		}
	}

	[Fact]
	public void CopyIdPutsThePlayersIdOnTheClipboardAndSaysSo()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			// The clipboard calls are seen through the Java log lines the engine host writes.
			List<string> java = Options.Watch("[Java] ");
			Options.Open().CopyID();
			Assert.Contains("android.content.ClipData.newPlainText simple text, " + LoginManager.Instance.m_strMyId, java);
			Assert.Contains(java, line => line.EndsWith(".setPrimaryClip"));
			Assert.NotNull(Title.Dialog("ID has been copied to clipboard."));
		}
	}

	[Fact]
	public void OptionPanelsAndLinksShowTheCreditsHowToPlayAndTutorialAndOpenTheirPages()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			OptionManager options = Options.Open();
			List<string> urls = Options.Watch("Application.OpenURL: ");
			options.SendMessage("ShowCredit");
			// Credit and how-to-play show one page at a time. The back button closes the options,
			// so the next Open starts on the main page.
			Assert.True(options.m_objCredit.activeSelf && !options.m_objOption.activeSelf && !options.m_objHowToPlay.activeSelf);
			options.SendMessage("ShowHowToPlay");
			Assert.True(options.m_objHowToPlay.activeSelf && !options.m_objCredit.activeSelf && !options.m_objOption.activeSelf);
			MainMenu.Instance.BackButton();
			Options.Open();
			Assert.True(options.m_objOption.activeSelf && !options.m_objHowToPlay.activeSelf, "reopened on the main page");
			Assert.False(options.m_myTutorial.gameObject.activeSelf);
			// ReviewTutorial shows the first page and sets isTutorial, but leaves the tutorial's
			// PlayerPrefs key unset.
			options.ReviewTutorial();
			EngineHost.RunFrame();
			Assert.True(options.m_myTutorial.m_objPages[0].activeInHierarchy && MyTutorial.isTutorial);
			Assert.False(PlayerPrefs.HasKey(options.m_myTutorial.m_strTutorialName));

			options.SendMessage("ShowNotice");
			options.SendMessage("ShowReview");
			MainMenu.Instance.MoveFanpage();
			MainMenu.Instance.AdbollButton();
			// The URLs come in the order of the four calls above.
			Assert.Equal(new[] { "https://www.facebook.com/examplegamepage", "market://details?id=com.example.loh",
				"https://fanpage.example/game/", "https://play.google.com/store/apps/details?id=com.example.brickbreaker" }, urls);
			// ShowCrossBanner 0 opens the store page of promotion 0; a wait is needed before it
			// appears.
			options.SendMessage("ShowCrossBanner", 0);
			Assert.True(game.RunUntil(() => urls.Count == 5, 5f));
			Assert.Equal("https://play.google.com/store/apps/details?id=" + LoginManager.Instance.m_Promotions[0].PackageName, urls[4]);
		}
	}

	[Fact]
	public void GuestLinksFacebookWhoseLoginThenOpensTheGuestsAccountAndLogsOutOfIt()
	{
		using (Game game = new Game())
		{
			// Facebook starts logged out, so the guest's Logout button offers the link.
			FB.Logout();
			game.GuestLogin();
			string me = LoginManager.Instance.m_strMyId;
			// 1500 coins are written on the server, so the later Facebook login can be seen to
			// open this same account.
			Home.Account(game).m_nGold = LoginManager.Instance.setGoldCount(1500);	// the guest's coins
			Options.Open().SendMessage("Logout");
			Assert.True(game.RunUntil(() => Title.Dialog("LINK_SNS_COMPLETE") != null, 5f));
			// The server's link maps the Facebook user id to the guest's id.
			Assert.Equal(me, Options.FacebookLinks(game)[FB.UserId]);
			Title.Dialog("LINK_SNS_COMPLETE").OK();
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_title"));
			Assert.False(LoginManager.isLogin);

			Home.FacebookLogin(game, "");	// the linked guest's account
			Assert.Equal(1500, CashManager.GameCoin);
			// On a Facebook account, Logout asks LINK_SNS_LOGOUT, logs out of Facebook and deletes
			// MyUID.
			Options.Open().SendMessage("Logout");
			Title.Dialog("LINK_SNS_LOGOUT").OK();
			Assert.False(FB.IsLoggedIn);
			Assert.False(PlayerPrefs.HasKey("MyUID"));
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_title"));
		}
	}

	[Fact]
	public void GameAccountLogsOutAfterConfirmingBackToTheTitle()
	{
		// Title.Chinese hands a Game to the lambda. The sign-up below makes a game account with
		// id, password and nick, and logs in.
		Title.Chinese(game =>
		{
			Object.FindObjectOfType<LoginButtonCN>().SendMessage("OnClick");
			Object.FindObjectOfType<NewLoginForm>().ShowMember();
			NewMemberForm form = Object.FindObjectOfType<NewMemberForm>();
			form.inputID.value = "cnuser"; form.inputPass.value = "secret"; form.inputNick.value = "Nick";
			form.SignUp();
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_home"));
			EngineHost.RunSeconds(1f);
			Options.Open().SendMessage("Logout");
			Title.Dialog("LOGOUT").OK();
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_title"));
			// The logout must clear both isLogin and isAccount.
			Assert.False(LoginManager.isLogin || LoginManager.isAccount);
		});
	}

	[Fact]
	public void DeletingTheAccountAsksFirstThenRemovesItFromTheServerAndQuits()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			string me = LoginManager.Instance.m_strMyId;
			// titleTutor is set to see that the deletion also removes the local prefs.
			PlayerPrefs.SetInt("titleTutor", 1);
			OptionManager options = Options.Open();
			options.SendMessage("Unregister");
			// Cancel must keep the account on the server.
			Title.Dialog("UNREGISTER").Cancel();
			EngineHost.RunSeconds(1f);
			Assert.True(Friend.Accounts(game).ContainsKey(me));
			options.SendMessage("Unregister");
			// The second confirm opens under the login centre. OK deletes the account on the
			// server and asks the engine to quit.
			Home.Dialog(LoginManager.Instance.m_objCenter).OK();
			Assert.True(game.RunUntil(() => EngineHost.QuitRequested, 5f));
			Assert.False(Friend.Accounts(game).ContainsKey(me));
			Assert.False(PlayerPrefs.HasKey("titleTutor"));
		}
	}

	[Fact]
	public void CrossPromotionOfferOpensTheOtherGamesStorePageOnlyWhenTaken()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			MainMenu menu = MainMenu.Instance;
			List<string> urls = Options.Watch("Application.OpenURL: ");
			// The window is closed first, so ShowPromotion is the call that opens it. Closing
			// opens no URL, and taking the offer opens exactly one store URL.
			menu.m_objPromotionWindow.SetActive(false);
			menu.ShowPromotion();
			Assert.True(menu.m_objPromotionWindow.activeSelf);
			menu.ClosePromotion();
			Assert.False(menu.m_objPromotionWindow.activeSelf);
			menu.ShowPromotion();
			menu.SetPromotion();
			Assert.False(menu.m_objPromotionWindow.activeSelf);
			Assert.True(game.RunUntil(() => urls.Count > 0, 5f));
			Assert.Equal(new[] { "https://play.google.com/store/apps/details?id=" + LoginManager.Instance.m_Promotions[0].PackageName }, urls);
		}
	}

	[Fact]
	public void LeaderboardAndAchievementButtonsSignInAndShowTheirScreens()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			List<string> shown = Options.Watch("Social.");
			SocialButton button = Object.FindObjectOfType<SocialButton>();
			button.ShowLeaderBoard();
			button.ShowAchievement();
			// Both screens are shown in call order, and the local user ends signed in.
			Assert.Equal(new[] { "ShowLeaderboardUI", "ShowAchievementsUI" }, shown);
			Assert.True(Social.localUser.authenticated);
		}
	}

	[Fact]
	public void ZeroDiceHintShowsForTwoSecondsOnlyWithoutDice()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			MainMenu menu = MainMenu.Instance;
			// With BonusCount 0 the hint shows and is gone after 2 s; 2.2 s leaves slack. With one
			// die the same call hides it instead.
			BonusManager.BonusCount = 0;
			menu.ZeroDice();
			Assert.True(menu.m_objZero.activeSelf);
			EngineHost.RunSeconds(2.2f);
			Assert.False(menu.m_objZero.activeSelf);
			BonusManager.BonusCount = 1;
			menu.m_objZero.SetActive(true);
			menu.ZeroDice();
			Assert.False(menu.m_objZero.activeSelf);
		}
	}

	[Fact]
	public void BackKeyOnHomeReturnsToTheMainPanelUnlessAPopupHoldsIt()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			MainMenu menu = MainMenu.Instance;
			menu.OptionButton();
			Assert.True(menu.m_objOptionPopup.activeSelf);
			// Escape from the options goes back to the main panel and hides the options.
			Title.Press(KeyCode.Escape);
			Assert.Equal(MainMenu.ePanel.Main, menu.getShowPanel);
			Assert.False(menu.m_objOptionPopup.activeSelf);
			menu.OptionButton();
			// CheckPopup(true) marks a popup as open, so Escape then leaves the option panel
			// showing.
			menu.CheckPopup(true);
			Title.Press(KeyCode.Escape);
			Assert.Equal(MainMenu.ePanel.Option, menu.getShowPanel);
		}
	}
}

// Helpers of the option tests: log lines the game writes (opened URLs, Java calls), the server's Facebook links, the QA web host.
static class Options
{
	// The options as the menu's option button opens them.
	public static OptionManager Open()
	{
		MainMenu.Instance.OptionButton();
		return Object.FindObjectOfType<OptionManager>();
	}

	// The log lines that start with a prefix, from now to the end of the test (the prefix removed).
	public static List<string> Watch(string prefix)
	{
		List<string> lines = new List<string>();
		// Each call replaces the handler, so only the newest Watch list keeps filling; the lock
		// guards the list against log lines from other threads.
		EngineHost.LogHandler = (type, text) => { if (text.StartsWith(prefix)) lock (lines) lines.Add(text.Substring(prefix.Length)); };
		return lines;
	}

	public static Dictionary<string, string> FacebookLinks(Game game)
	{
		// Reads the server's private link table, keyed by Facebook user id, with the linked player
		// id as value.
		return (Dictionary<string, string>)typeof(GameServer).GetField("m_FacebookLinks", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game.Server);
	}
}

// The QA address host, reached as a proxy on this machine: it answers the page text (a format), or 404 while there is none.
sealed class QaHost : IDisposable
{
	/// <summary>
	/// Port 0 lets the system pick a free port, which is read back after Start.
	/// </summary>
	readonly TcpListener m_Listener = new TcpListener(IPAddress.Loopback, 0);
	/// <summary>
	/// The proxy in place before is kept, so Dispose can put it back.
	/// </summary>
	readonly IWebProxy m_OldProxy = WebRequest.DefaultWebProxy;
	/// <summary>
	/// Page is set by the test thread and read by the serving thread, and Asked goes the other way;
	/// volatile keeps each write visible across the threads.
	/// </summary>
	public volatile string Page, Asked;

	public QaHost()
	{
		m_Listener.Start();
		// Every WebRequest that takes the default proxy now goes to this listener.
		WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)m_Listener.LocalEndpoint).Port + "/");
		// A background thread does not keep the process alive after the tests end.
		new Thread(Serve) { IsBackground = true }.Start();
	}

	void Serve()
	{
		try
		{
			// The loop ends only when an exception leaves it, as when Dispose stops the listener
			// and the pending accept fails.
			while (true)
				using (TcpClient client = m_Listener.AcceptTcpClient())
				{
					NetworkStream stream = client.GetStream();
					System.IO.StreamReader reader = new System.IO.StreamReader(stream, Encoding.ASCII);
					// The request line is method, target and version; through a proxy the target
					// is the full URL.
					Asked = reader.ReadLine().Split(' ')[1];
					// Headers are skipped up to the blank line; no request body is read.
					while (!string.IsNullOrEmpty(reader.ReadLine())) { }
					// Page is read once, so the status line and the body agree even if the test
					// changes it meanwhile.
					string page = Page;
					byte[] body = Encoding.UTF8.GetBytes(page ?? "");
					// Content-Length and Connection: close tell the client the answer is complete;
					// the using block then closes the connection.
					byte[] head = Encoding.ASCII.GetBytes((page == null ? "HTTP/1.1 404 Not Found" : "HTTP/1.1 200 OK") + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
					stream.Write(head, 0, head.Length);
					stream.Write(body, 0, body.Length);
				}
		}
		catch (Exception) { }
	}

	public void Dispose()
	{
		// The old proxy is restored before the listener stops.
		WebRequest.DefaultWebProxy = m_OldProxy;
		m_Listener.Stop();
	}
}
