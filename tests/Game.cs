// Test helper: the game as the player starts it, against the game server stand-in on this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Game : IDisposable
{
	public readonly GameServer Server;
	readonly List<string> m_Settings = new List<string>();

	public Game()
	{
		EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(EngineHost.PersistentDataPath);
		Server = GameServer.Start(0);
		Restart();
	}

	// The game (re)started on this device against the same game server: loads the title.
	public void Restart()
	{
		EngineHost.Reset();
		// A fresh start's static state where an earlier test's run leaves its mark.
		LoginManager.isLogin = LoginManager.isSingle = LoginManager.isAccount = LoginManager.isFirst = false;
		MyAndroidBackKey.isInactive = MyWebView.g_bWebView = false;
		CamControl.g_nViewNum = 0;
		StartManager.g_bReady = StartManager.g_bOpenFacebook = StartManager.g_bOpenTanMap = StartManager.g_bCouponEvent = false;
		FB.Logout();
		typeof(MyAndroidBackKey).GetField("isBackKey", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		typeof(GameManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);	// no race has run
		SceneTable.Register();
		SceneTable.PointAtThisMachine(Server.Port);
		Application.LoadLevel(0);
		EngineHost.RunFrames(2);
	}

	public bool RunUntil(Func<bool> done, float seconds = 20f) { return EngineHost.RunUntil(done, seconds); }

	// The guest login of the title scene: GuestLogin, its confirm (SingleLogin), then Scene_home.
	public void GuestLogin()
	{
		LoginManager.Instance.GuestLogin();
		EngineHost.RunFrames(2);
		if (!LoginManager.isLogin) LoginManager.Instance.SingleLogin();
		Assert.True(RunUntil(() => Application.loadedLevelName == "Scene_home"), "login did not reach Scene_home");
		EngineHost.RunSeconds(1f);
	}

	// A game server setting (env, read at each login) for this test only.
	public void Setting(string name, string value)
	{
		Environment.SetEnvironmentVariable(name, value);
		m_Settings.Add(name);
	}

	public void Dispose()
	{
		EngineHost.Reset();
		Server.Stop();
		foreach (string name in m_Settings) Environment.SetEnvironmentVariable(name, null);
	}
}
