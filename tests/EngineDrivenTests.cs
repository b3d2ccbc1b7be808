/*
 * Checks behaviour that runs through the engine host rather than one screen: the daily reset at
 * login, the ad count when the player gives up, pausing from the background and from the back key,
 * and the push token sent to a local HTTP listener. Each test opens its own Game in a using block.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class EngineDrivenTests
{
	[Fact]
	public void DailyResetClearsTheDayCountersOnlyOnTheFirstLoginOfTheDay()
	{
		using (Game game = new Game())
		{
			PlayerPrefs.SetInt("GameCountForAD", 7);
			// Counters are seeded before the first login, which must clear them: the ad count goes
			// back to 0 and the free ruby key is removed.
			PlayerPrefs.SetString("Free Ruby2", "0");
			game.GuestLogin();
			Assert.True(game.RunUntil(() => PlayerPrefs.GetInt("GameCountForAD") == 0, 5f));
			Assert.False(PlayerPrefs.HasKey("Free Ruby2"));
			Assert.Equal(1, PlayerPrefs.GetInt("checkDailyFlag"));

			// A second login on the same day must leave the reseeded 7 untouched.
			PlayerPrefs.SetInt("GameCountForAD", 7);
			LoginManager.Instance.onLogoutComplete();
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_title"));
			LoginManager.Instance.GuestLogin();
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_home"));
			EngineHost.RunSeconds(1f);
			Assert.Equal(7, PlayerPrefs.GetInt("GameCountForAD"));
		}
	}

	[Fact]
	public void GivingUpWhenTheAdCountIsDueFlagsOneAdThatTheMapButtonShows()
	{
		using (Game game = new Game())
		{
			Race.Start(game);
			// A count of 3 makes this give-up flag one ad; GoMainMenu sets the flag at once, and
			// opening the map popup clears it.
			PlayerPrefs.SetInt("GameCountForAD", 3);
			Object.FindObjectOfType<PauseButton>().SendMessage("GoMainMenu");
			Assert.Equal(1, PlayerPrefs.GetInt("ShowAdMob"));
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_home", 5f));
			EngineHost.RunSeconds(1f);
			MainMenu.Instance.ShowMapPopup();
			Assert.Equal(0, PlayerPrefs.GetInt("ShowAdMob"));
		}
	}

	[Fact]
	public void TheAppGoingToTheBackgroundPausesTheRace()
	{
		using (Game game = new Game())
		{
			Race.Start(game);
			EngineHost.SendMessageToAll("OnApplicationPause", true);
			// SendMessageToAll acts at once, so the pause is checked without running a frame.
			Assert.True(Object.FindObjectOfType<PauseButton>().isPause);
			Assert.Equal(0f, Time.timeScale);
		}
	}

	[Fact]
	public void BackKeyPausesAndResumesTheRace()
	{
		using (Game game = new Game())
		{
			Race.Start(game);
			PauseButton pause = Object.FindObjectOfType<PauseButton>();
			MyAndroidBackKey key = Object.FindObjectOfType<MyAndroidBackKey>();
			key.eType = MyAndroidBackKey.eActionType.Pause;
			key.Pause = pause;
			LoginManager.Instance.m_MyNoticeWebview.gameObject.SetActive(false);
			Title.Press(KeyCode.Escape);
			Assert.True(pause.isPause);
			Title.Press(KeyCode.Escape);
			Assert.False(pause.isPause);
		}
	}

	// The push plugin hands the device's token to LoginManager (the host sends it, as the plugin would); after login it is
	// posted to the push host (this machine) once.
	[Fact]
	public void ThePushTokenIsRegisteredWithThePushHostOnceAfterLogin()
	{
		using (Game game = new Game())
		using (System.Net.HttpListener push = new System.Net.HttpListener())
		{
			push.Prefixes.Add("http://127.0.0.1:7001/Register/");
			push.Start();
			string form = null;
			// One BeginGetContext serves only the first request, and that request's body is kept
			// in form.
			push.BeginGetContext(r =>
			{
				System.Net.HttpListenerContext c = push.EndGetContext(r);
				form = new System.IO.StreamReader(c.Request.InputStream).ReadToEnd();
				c.Response.Close();
			}, null);
			LoginManager.Instance.SendMessage("SetNotifyToken", "device-token");
			game.GuestLogin();
			Assert.True(game.RunUntil(() => PlayerPrefs.HasKey("RegistNotify"), 6f), "token not registered");
			Assert.Contains("token=device-token", form);
			// The id is escaped with Uri.EscapeDataString, the same way the WWWForm stub encodes
			// urlencoded fields.
			Assert.Contains("phone=" + System.Uri.EscapeDataString(LoginManager.Instance.m_strMyId), form);
		}
	}
}
