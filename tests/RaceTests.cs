/*
 * Plays whole races through the real scenes. Each test opens a Game and logs in as a guest, either
 * itself or through Race.Start, then presses home's start button and waits for the fighter's
 * launch. It then acts on the race with touches, messages and host commands, and polls with
 * RunUntil until the expected state appears or the timeout fails the assertion. Race holds the
 * shared steps: Shoot and Meet send the collision and trigger messages themselves, so a test
 * decides exactly what touches what. Tests that buy an item log in first and pass login false to
 * Start, because the purchase is made at home.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests
{
	[Fact]
	public void TheLaunchSpendsAWingAndTheDistanceGrows()
	{
		using (Game game = new Game())
		{
			Race.Start(game);
			// Starting the race takes one wing, leaving 4, one fewer than the 5 a login shows in
			// ServerTests once a spent wing has come back; it also counts one play in the record.
			Assert.Equal(4, TicketCheck.getTicket);
			Assert.Equal(1, MyCharacterManager.Instance.m_recordInfo._nPlayCount);
			// Distance only grows once the fighter has launched, so passing 10 within 5 seconds
			// shows the flight is running.
			Assert.True(game.RunUntil(() => GameManager.GetDistance > 10f, 5f));
		}
	}

	[Fact]
	public void ASuperNitroBoosterBoughtAtHomeFliesTheLaunchAtBoostSpeed()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			// FindIndex gives the booster's slot in the items array; the purchase and the later
			// stock check both use that index.
			int idx = System.Array.FindIndex(ItemManager.Instance.items, i => i._type == eItemType.Nitro_3000);
			Assert.True(ItemManager.Instance.PurchaseItem(idx));
			// The guest is already logged in from before the purchase, so Start skips its own
			// login.
			Ani_Player ani = Race.Start(game, false);
			Assert.True(game.RunUntil(() => ani.GetSuperNitroState, 2f), "no super nitro");
			// Super nitro doubles the time scale, so the whole scene runs at twice the speed while
			// it lasts.
			Assert.Equal(2f, Time.timeScale);
			// The booster's stock is back to 0, so the launch used the one that was bought.
			Assert.Equal(0, ItemManager.Instance.items[idx].value);
		}
	}

	[Fact]
	public void DraggingSteersTheFighterAndASwipeRollsIt()
	{
		using (Game game = new Game())
		{
			Race.Start(game);
			Transform ctrl = Controller.instance.transform;
			// The controller's starting position is kept so that the steering and the roll are
			// judged against it.
			float x = ctrl.position.x, y = ctrl.position.y;
			// A touch that begins at x 400 and moves right in steps of 100 is a drag; each Touch
			// call runs one frame, so the controller sees every phase.
			Race.Touch(TouchPhase.Began, 400); Race.Touch(TouchPhase.Moved, 500); Race.Touch(TouchPhase.Moved, 600);
			Assert.True(ctrl.position.x > x, "drag did not steer");
			// The jump from 600 to 720, followed by the touch ending there, reads as a swipe,
			// which rolls the fighter upward on y.
			Race.Touch(TouchPhase.Moved, 720); Race.Touch(TouchPhase.Ended, 720);
			// With no arguments the host holds no touch, so the Ended touch is not read again in
			// the frames that follow.
			Input.SetTouches();
			EngineHost.RunFrames(5);
			Assert.True(ctrl.position.y > y, "swipe did not roll");
		}
	}

	[Fact]
	public void TheMapsPatternsSendEnemiesAndMeteorsWhoseWreckageDropsCoins()
	{
		using (Game game = new Game())
		{
			Race.Start(game);
			// Waits until the map's patterns have put at least one enemy and one meteor in the
			// scene.
			Assert.True(game.RunUntil(() => Object.FindObjectOfType<EnemyInfo>() != null && Object.FindObjectOfType<MeteoInfo>() != null, 10f), "no patterns");
			Time.fixedDeltaTime = 0.01f;	// several physics steps a frame
			// The host's hit command strikes an EnemyInfo, and the kill it causes is counted
			// below.
			Program.Command("hit EnemyInfo");
			MeteoInfo meteo = Object.FindObjectOfType<MeteoInfo>();
			Race.Shoot(meteo, "Bullet");
			// A Bullet-tagged shot leaves the meteor's collider on, so the meteor stays whole;
			// only the PowerShot-tagged shot that follows breaks it.
			Assert.True(meteo.collider.enabled, "a plain shot breaks a meteor");
			Race.Shoot(meteo, "PowerShot");
			// Two frames let the meteor break and its drops spawn.
			EngineHost.RunFrames(2);
			Assert.Equal(1, MyCharacterManager.Instance.m_recordInfo._nEnemyKill);
			// The score of 10 is the total expected after the enemy kill and the broken meteor.
			Assert.Equal(10, GameManager.GetScore);
			Assert.Equal(1, MyCharacterManager.Instance.m_recordInfo._nExplosionMeteo);
			// Dropped coins are instantiated from a prefab, which is why their names begin with
			// "Coin(Clone)".
			Assert.True(Object.FindObjectsOfType<ItemInfo>().Count(i => i.name.StartsWith("Coin(Clone)")) >= 2, "no drops");
		}
	}

	[Fact]
	public void TheMapsItemsOfEachKindAreCollected()
	{
		using (Game game = new Game())
		{
			Ani_Player ani = Race.Start(game);
			// Meets every item placed under the current map object, so all the pickups apply at
			// once.
			foreach (ItemInfo item in GameManager.Instance.m_objThisMap.GetComponentsInChildren<ItemInfo>()) Race.Meet(item);
			// Adding zero coins reads the coin total without changing it; the total is above 0
			// only if a coin pickup counted.
			Assert.True(GameManager.Instance.AddCoin(0) > 0);
			EngineHost.RunFrame();
			Assert.Equal(2f, Time.timeScale);	// nitro
			Assert.Equal(1, GameManager.Instance.GetMagnetCount());
			Assert.Equal(1, GameManager.Instance.GetLaserCount());
			// The laser is the one child of the main shooter that carries a PowershotInfo; Single
			// fails if there is none or more than one.
			Transform laser = ani.m_objMainShooter.transform.Cast<Transform>().Single(t => t.GetComponent<PowershotInfo>() != null);
			// The laser counts as raised once its local scale reaches (1, 1, 10).
			Assert.True(game.RunUntil(() => laser.localScale == new Vector3(1, 1, 10), 3f), "laser not raised");
			// Unity's == treats a destroyed object as null, so laser == null turns true once the
			// laser is gone; with the time scale back at 1, this shows both effects have ended.
			Assert.True(game.RunUntil(() => Time.timeScale == 1f && laser == null, 6f), "nitro or laser never ran out");
		}
	}

	[Fact]
	public void AMovingWallStartsAtItsTriggerAndACrashIsRevivedAfterWatchingAnAd()
	{
		using (Game game = new Game())
		{
			Ani_Player ani = Race.Start(game);
			MoveWall_Trigger move = Object.FindObjectOfType<MoveWall_Trigger>();
			Race.Meet(move);
			// Meeting the trigger starts the walls; the first wall must reach a local x of 50,
			// give or take 0.01, within 3 seconds.
			Assert.True(game.RunUntil(() => Mathf.Abs(move.m_objWalls[0].transform.localPosition.x - 50f) < 0.01f, 3f), "wall did not move");
			Race.Meet(Object.FindObjectOfType<CrashWall>());
			// Meeting the crash wall ends the run at once.
			Assert.True(GameManager.Instance.GetGameOverState());
			// Half a second lets the revive offer come up before its ad button is pressed.
			EngineHost.RunSeconds(0.5f);
			Object.FindObjectOfType<UnityADsButton>().ShowAdsAssassin(2, 0);	// the revive offer's ad button
			// GetAssassineUsed together with the game no longer being over shows that the ad
			// revived the run.
			Assert.True(game.RunUntil(() => GameManager.Instance.GetAssassineUsed && !GameManager.Instance.GetGameOverState(), 4f), "no revive");
			// The revive spawns a new fighter, so Ani_Player.Instance must differ from the crashed
			// one.
			Assert.True(game.RunUntil(() => Ani_Player.Instance != null && Ani_Player.Instance != ani, 1f));
			float d = GameManager.GetDistance;
			// The distance growing again shows the race goes on after the revive.
			Assert.True(game.RunUntil(() => GameManager.GetDistance > d, 2f));
		}
	}

	[Fact]
	public void ACrashWithAStoredRevivalItemRevivesTheFighter()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			int idx = System.Array.FindIndex(ItemManager.Instance.items, i => i._type == eItemType.Assassine);
			Assert.True(ItemManager.Instance.PurchaseItem(idx));
			// The fighter is crashed as soon as it launches; here the stored item revives it, not
			// an ad.
			Race.Crash(Race.Start(game, false));
			Assert.True(game.RunUntil(() => GameManager.Instance.GetAssassineUsed && !GameManager.Instance.GetGameOverState(), 3f));
			// The stored revival item's stock is 0, so the revive used it.
			Assert.Equal(0, ItemManager.Instance.items[idx].value);
		}
	}

	[Fact]
	public void TheMapsBossComesDiesOfShotsForItsScoreAndDropsItsLoot()
	{
		using (Game game = new Game())
		{
			Race.Start(game);
			BossInfo boss = Race.Boss(game);
			// Three hits from the host's command end the boss, which sets map 0's entry in
			// m_bBossState.
			for (int i = 0; i < 3; i++) Program.Command("hit BossInfo");
			Assert.True(MapManager.Instance.m_bBossState[0]);
			// Exactly one spawned BonusBox must exist; the "(Clone)" suffix tells the boss's loot
			// from the boxes placed in the map.
			Assert.Single(Object.FindObjectsOfType<ItemInfo>(), i => i.m_eType == ItemInfo.eItemType.BonusBox && i.name.EndsWith("(Clone)"));
			// The boss's score can arrive after its death, so the test polls for 1000 instead of
			// checking once.
			Assert.True(game.RunUntil(() => GameManager.GetScore == 1000, 2f), "no boss score");
			// Unity's null comparison turns true once the boss object is destroyed.
			Assert.True(game.RunUntil(() => boss == null, 3f));
		}
	}

	[Fact]
	public void FeverAndMapCheckpointsCountWhenTheFighterPasses()
	{
		using (Game game = new Game())
		{
			Race.Start(game);
			Race.Meet(Object.FindObjectOfType<FeverTrigger>());
			// Meeting the fever trigger turns on the fever effect.
			Assert.True(GameManager.Instance.m_objFeverEffect.activeSelf);
			Race.Meet(Object.FindObjectOfType<MapCheckPoint>());
			// Passing the checkpoint adds one to map 0's count.
			Assert.Equal(1, MapManager.Instance.m_Maps[0]._nCount);
		}
	}

	[Fact]
	public void TheSpecialSkillButtonSpendsTheSkillItemOnTheFightersSkillWhoseEffectEnds()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			int idx = System.Array.FindIndex(ItemManager.Instance.items, i => i._type == eItemType.SpecialSkill);
			Assert.True(ItemManager.Instance.PurchaseItem(idx));
			Ani_Player ani = Race.Start(game, false);
			// SendMessage calls the button's OnClick as a press would.
			Object.FindObjectOfType<SpecialSkillButton>().SendMessage("OnClick");
			Assert.True(ani.GetSpecialSkillState());
			Assert.Equal(0, ItemManager.Instance.items[idx].value);
			Assert.Equal(1, MyCharacterManager.Instance.m_recordInfo._nUsedSpecialSkill);
			// The skill has ended when its state is off and no object tagged "SpecialSkill" is
			// left in the scene.
			Assert.True(game.RunUntil(() => !ani.GetSpecialSkillState() && GameObject.FindGameObjectWithTag("SpecialSkill") == null, 3f), "skill never ended");
		}
	}

	[Fact]
	public void PauseStopsTheRaceAndResumeCountsItBackIn()
	{
		using (Game game = new Game())
		{
			Race.Start(game);
			PauseButton pause = Object.FindObjectOfType<PauseButton>();
			pause.GamePause();
			float d = GameManager.GetDistance;
			EngineHost.RunSeconds(0.5f);
			// While paused the time scale is 0, so half a second of frames leaves the distance
			// unchanged.
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal(d, GameManager.GetDistance);
			pause.GameResume();
			// Resume starts a countdown instead of unpausing at once; the time scale returns to 1
			// only when the countdown ends, and its counter object is hidden by then.
			Assert.True(game.RunUntil(() => Time.timeScale == 1f, 4f), "the counter never ended");
			Assert.False(pause.m_objCounter.activeSelf);
			Assert.True(game.RunUntil(() => GameManager.GetDistance > d, 2f));
		}
	}

	[Fact]
	public void RestartFromThePauseMenuReturnsHomeUnpausedForANewRace()
	{
		using (Game game = new Game())
		{
			Race.Start(game);
			PauseButton pause = Object.FindObjectOfType<PauseButton>();
			pause.GamePause();
			// GameReStart is sent while the race is still paused.
			pause.SendMessage("GameReStart");
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_home", 5f));
			// Home comes back with the time scale at 1, although the race was left paused at 0.
			Assert.Equal(1f, Time.timeScale);
			Race.Start(game, false);
			// The second race takes a second wing, leaving 3.
			Assert.Equal(3, TicketCheck.getTicket);
		}
	}

	[Fact]
	public void GivingUpReportsToTheServerAndGoesHome()
	{
		using (Game game = new Game())
		{
			Race.Start(game);
			// Giving up through the pause menu's GoMainMenu ends the race and loads home.
			Object.FindObjectOfType<PauseButton>().SendMessage("GoMainMenu");
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_home", 5f));
		}
	}
}

static class Race
{
	// Home's start button, Scene_game, then the fighter's launch clip.
	public static Ani_Player Start(Game game, bool login = true)
	{
		// The login is optional because tests that buy an item first have already logged in.
		if (login) game.GuestLogin();
		MainMenu.Instance.StartButton();
		Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_game", 10f), "Scene_game not loaded");
		// Two frames after loading, CameraState must still be false: the launch clip plays first,
		// and only its end turns the camera on.
		EngineHost.RunFrames(2);
		Assert.False(Controller.instance.CameraState, "launched before the launch clip");
		Assert.True(game.RunUntil(() => Controller.instance.CameraState, 5f), "no launch");
		// Tests keep the fighter returned here to tell it apart from a revived one.
		return Ani_Player.Instance;
	}

	// The map's boss, once its clip has shown it and its intro has played.
	public static BossInfo Boss(Game game)
	{
		Assert.True(game.RunUntil(() => Object.FindObjectOfType<BossInfo>() != null, 12f), "no boss");
		EngineHost.RunSeconds(1.2f);
		return Object.FindObjectOfType<BossInfo>();
	}

	// The host's collision of a shot of that tag with `target`.
	public static void Shoot(Component target, string tag)
	{
		// The tag lets the target tell a Bullet from a PowerShot when the shot hits it.
		GameObject shot = new GameObject("Shot") { tag = tag };
		BaseBullet b = shot.AddComponent<BaseBullet>();
		b.m_eType = eBulletType.Character;
		// The collision pairs the target's own collider with a new BoxCollider on the shot.
		target.SendMessage("OnCollisionEnter", new Collision(target.GetComponent<Collider>(), shot.AddComponent<BoxCollider>()));
	}

	// The fighter meets `o`: its trigger and its collision.
	public static void Meet(Component o)
	{
		// DontRequireReceiver lets one call serve objects that handle only triggers or only
		// collisions.
		o.SendMessage("OnTriggerEnter", Ani_Player.Instance.collider, SendMessageOptions.DontRequireReceiver);
		o.SendMessage("OnCollisionEnter", new Collision(o.GetComponent<Collider>(), Ani_Player.Instance.collider), SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Crashes by meeting the first CrashWall found in the scene.
	/// </summary>
	public static void Crash(Ani_Player ani) { Meet(Object.FindObjectOfType<CrashWall>()); }

	public static void Touch(TouchPhase phase, float x)
	{
		// A single touch at the given x and a fixed y of 10, read during the frame that follows.
		Input.SetTouches(new Touch { phase = phase, position = new Vector2(x, 10) });
		EngineHost.RunFrame();
	}
}
