/*
 * Checks sound, tank setup, keyboard driving, fuel, gear rules, turret limits, upgrades, the
 * floating label, and the demo and setting scenes. Demo scenes run a frame or two before their
 * controller's tank is read. Clicks at fixed screen points press their buttons. Host.Drawn holds
 * what the GUI drew, and Host.LevelToLoad holds the scene a button asked for.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SceneTests {
	[Fact]
	public void SoundPlaysBgmLeavesTaggedSourcesAndKeepsVolumes() {
		Kit.Load("Kit");
		TK_Manager m = Kit.Manager;
		m.LoadVolumes();
		// With no saved prefs, the BGM volume starts at 0.5.
		Assert.Equal(0.5f, m.currentBGMVol);
		m.PlayBGM(0);
		Assert.True(m.audio.isPlaying && m.audio.loop && m.audio.clip == m.bgmClip[0]);
		Assert.Equal(0.5f, m.audio.volume);
		m.StopBGM();
		Assert.False(m.audio.isPlaying);
		AudioSource s = m.PlaySoundAtPositionWithTag(1, new Vector3(1, 2, 3), "Boom");
		Assert.True(s.isPlaying && s.clip == m.soundClip[1]);
		Assert.Single(GameObject.FindGameObjectsWithTag("Boom"));
		m.ClearObjectsByTag("Boom");
		// Destroy takes effect at the end of a frame, hence the frame before checking.
		Host.RunFrames(1);
		Assert.Empty(GameObject.FindGameObjectsWithTag("Boom"));
		m.currentBGMVol = 0.2f;
		m.currentSFXVol = 0.7f;
		m.SaveVolumes();
		// SaveVolumes applies the new BGM volume to the playing source at once.
		Assert.Equal(0.2f, m.audio.volume);
		m.currentBGMVol = m.currentSFXVol = 1;
		m.LoadVolumes();
		// LoadVolumes reads the saved values back over the 1s set just before.
		Assert.Equal((0.2f, 0.7f), (m.currentBGMVol, m.currentSFXVol));
	}

	[Fact]
	public void SpawnedTankTakesItsSpecsAndSetsItselfUp() {
		Kit.Load("Kit");
		TK_TankCtl t = Kit.Spawn("P1", "TANK4", new Vector3(5, 0, 5), 90);
		// Spawn sends OnHello and then OnReadyToFire, in that order.
		Assert.Equal(new[] { TK_EVENT.OnHello, TK_EVENT.OnReadyToFire }, Kit.Events.ConvertAll(e => e.eid));
		// TANK4 gives an object named HeavyTank with 150 armor, a mass of 40000 and shell SHELL1.
		Assert.Equal(("HeavyTank", 150, 40000f, "SHELL1"), (t.name, t.currentArmor, t.rigidbody.mass, t.shellInfo.id));
		Assert.Equal(("Turret", "Cannon", "FirePoint"), (t.turretObj.name, t.gunObj.name, t.spawnPoint.name));
		Assert.True(t.leftTrack.onGroundFlag && t.rightTrack.onGroundFlag);
		Assert.NotNull(t.leftTrackPaticle);
		// The HawkEye sphere reaches 50 and the Magnet sphere 10.
		Assert.Equal(50f, ((SphereCollider)GameObject.Find("HeavyTank/HawkEye").GetComponent(typeof(SphereCollider))).radius);
		Assert.Equal(10f, ((SphereCollider)GameObject.Find("HeavyTank/Magnet").GetComponent(typeof(SphereCollider))).radius);
		Assert.Equal("HeavyTank", ((GUIText)t.flowTextObj.GetComponent(typeof(GUIText))).text);
		TK_TankCtl noTurret = Kit.Spawn("P2", "TANK8", new Vector3(-20, 0, 5), 0);
		// TANK8 has no turret, yet still has a gun and a fire point.
		Assert.True(noTurret.turretObj == null);
		Assert.Equal(("Cannon", "FirePoint"), (noTurret.gunObj.name, noTurret.spawnPoint.name));
	}

	[Fact]
	public void SimpleDemoDrivesTheTankFromTheKeyboardAndGoesToTheMenu() {
		Kit.Load("SimpleDemo");
		Host.RunFrames(2);
		TK_TankCtl t = Kit.Demo<TKD_SimpleDemoCtl>().myTankCtl;
		Host.HoldKey(KeyCode.W, 150);
		// After 150 frames of W the speed sits at maxSpeed, over by at most one frame's
		// acceleration.
		Assert.InRange(t.currentVelocity, t.maxSpeed, t.maxSpeed + t.acceleration * Host.FrameTime);
		Assert.InRange(t.transform.position.z, -35, -25);
		Assert.InRange(t.currentFuel, 116.9f, 117.1f);
		Assert.True(t.leftTrackPaticle.enableEmission);
		Assert.InRange(t.audioCtl.volume, 1.19f, 1.21f);
		int frame = t.leftTrack.currentTTIdx;
		Host.HoldKey(KeyCode.W, 1);
		// The track texture cycles through 3 frames, one step per frame of movement.
		Assert.Equal((frame + 1) % 3, t.leftTrack.currentTTIdx);
		Host.RunFrames(150);
		Assert.Equal(0, t.currentVelocity);
		Assert.False(t.leftTrackPaticle.enableEmission);
		float z = t.transform.position.z;
		Host.HoldKey(KeyCode.S, 50);
		// Reversing gives negative speed and a rising z, so the tank faces -z here.
		Assert.True(t.currentVelocity < 0 && t.transform.position.z > z);
		Host.RunFrames(100);
		Host.HoldKey(KeyCode.D, 50);
		// 50 frames of D turn the body about rotationSpeed degrees away from -z.
		Assert.InRange(Vector3.Angle(t.transform.forward, -Vector3.forward), t.rotationSpeed - 1, t.rotationSpeed + 1);
		Host.Click(512, 575, 0);
		Assert.Equal("Menu", Host.LevelToLoad);
	}

	[Fact]
	public void FuelRunsOutWithOnOutOfGasAndTheTankStops() {
		Kit.Load("SimpleDemo");
		Host.RunFrames(2);
		TK_TankCtl t = Kit.Demo<TKD_SimpleDemoCtl>().myTankCtl;
		t.CallBackFunction = Kit.Record;
		t.currentFuel = 0.5f;
		Host.HoldKey(KeyCode.W, 40);
		// The fuel stops at exactly 0 and does not go below.
		Assert.Equal(0, t.currentFuel);
		Assert.NotEmpty(Kit.Of(TK_EVENT.OnOutOfGas, "PlayerTank"));
		Host.RunFrames(100);
		Assert.Equal(0, t.currentVelocity);
	}

	[Fact]
	public void AfterACollisionGearsAreRefusedUntilGearZero() {
		Kit.Load("Kit");
		BoxCollider wall = (BoxCollider)new GameObject("Wall").AddComponent(typeof(BoxCollider));
		// The collider's centre places the wall 12 ahead of its object at the origin.
		wall.center = new Vector3(0, 1, 12);
		wall.size = new Vector3(10, 2, 1);
		TK_TankCtl t = Kit.Spawn("P1", "TANK0", Vector3.zero, 0);
		t.SetGear(1);
		// Drives until collisionFlag is set, for at most 300 frames.
		for (int i = 0; i < 300 && !t.collisionFlag; i++) Host.RunFrames(1);
		Assert.Equal("Wall", Kit.Of(TK_EVENT.OnCollision, "P1")[0].go.name);
		t.SetGear(1);
		// Forward is refused after the collision. Only gear 0 lifts the block, after which reverse
		// is accepted.
		Assert.Equal(0, t.gearStatus);
		t.SetGear(0);
		t.SetGear(-1);
		Assert.Equal(-1, t.gearStatus);
	}

	[Fact]
	public void Tutorial1TurnsTheTurretAndKeepsTheGunWithinItsLimits() {
		Kit.Load("Tutorial_1");
		Host.RunFrames(2);
		TK_TankCtl t = Kit.Demo<TKD_Tutorial_1>().myTankCtl;
		Host.HoldKey(KeyCode.RightArrow, 50);
		// 50 frames of the right arrow turn the turret about 50° from the body.
		Assert.InRange(Vector3.Angle(t.transform.forward, t.turretObj.transform.forward), 49, 51);
		// The gun may end up to one frame of gun motion past each limit.
		float step = t.gunSpeed * Host.FrameTime;
		Host.HoldKey(KeyCode.UpArrow, 200);
		Assert.InRange(t.gunCurRotation, t.elevationAngleLimit, t.elevationAngleLimit + step);
		Host.HoldKey(KeyCode.DownArrow, 400);
		Assert.InRange(t.gunCurRotation, t.depressionAngleLimit - step, t.depressionAngleLimit);
		Host.HoldKey(KeyCode.Space, 1);
		Assert.Equal(t.shellCapacity - 1, t.currentShellCount);
		TK_TankCtl noTurret = Kit.Spawn("P2", "TANK8", new Vector3(20, 0, 0), 0);
		// TurnTurret on a turretless tank prints a message containing "no turret".
		Assert.Contains("no turret", Kit.Output(() => noTurret.TurnTurret(1)));
		Host.Click(512, 575, 0);
		Assert.Equal("Menu", Host.LevelToLoad);
	}

	[Fact]
	public void ApplyUpgradeInfoRaisesTheSpecsFromTheBaseValues() {
		Kit.Load("Kit");
		TK_TankCtl t = Kit.Spawn("P1", "TANK0", Vector3.zero, 0);
		UserUpgradeInfo up = new UserUpgradeInfo { id = "p" };
		foreach (KeyValuePair<string, int> kv in new Dictionary<string, int> { { "SHELL", 2 }, { "RELOAD", 4 }, { "ENGINE", 2 }, { "ARMOR", 1 }, { "GREASE", 3 } })
			up.SetUpgradeValByKey(kv.Key, kv.Value);
		for (int i = 0; i < 2; i++) {
			// Applying the upgrades twice gives the same results, so the specs come from the base
			// values and not from the previous upgrade.
			Kit.Manager.ApplyUpgradeInfo(up, t);
			Assert.Equal(("SHELL2", 100, 100, 120f), (t.shellInfo.id, t.maxArmor, t.currentArmor, t.currentFuel));
			Assert.Equal(1.3f, t.reloadTime, 3);
			Assert.Equal((9f, 16.94f, 33.88f), (t.acceleration, (float)System.Math.Round(t.maxSpeed, 2), (float)System.Math.Round(t.rotationSpeed, 2)));
			Assert.Equal((68f, 18f), (t.turretSpeed, t.gunSpeed));
		}
	}

	[Fact]
	public void FlowTextFollowsTheTankAndGoesWithIt() {
		Kit.Load("Kit");
		TK_TankCtl t = Kit.Spawn("P1", "TANK0", new Vector3(10, 0, 0), 0);
		t.transform.position = new Vector3(-20, 0, 10);
		Host.RunFrames(1);
		// After a frame, the label sits at the tank's viewport point.
		Assert.Equal(Camera.main.WorldToViewportPoint(t.transform.position), t.flowTextObj.transform.position);
		t.SetFlowText("Hi");
		Assert.Equal("Hi", ((GUIText)t.flowTextObj.GetComponent(typeof(GUIText))).text);
		GameObject label = t.flowTextObj;
		Object.Destroy(t.gameObject);
		Host.RunFrames(1);
		// Destroying the tank takes its label with it; == is used because Unity reports destroyed
		// objects as null.
		Assert.True(label == null);
	}

	[Fact]
	public void Tutorial2LogsEventsAndSpawnsAnEnemyWhereTheGroundIsRightClicked() {
		Kit.Load("Tutorial_2");
		string log = Kit.Output(() => { Host.RunFrames(2); Host.Click(612, 484, 1); Host.RunFrames(2); });
		TK_TankCtl enemy = Kit.Tank("EnemyTank");
		// The click's y counts from the top of a 768-pixel screen, so the ray uses 768 - 484 =
		// 284.
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(612, 768 - 484, 0));
		// Scaling the direction by origin.y / -direction.y brings the ray down to y = 0, where the
		// enemy must stand.
		Assert.Equal(ray.origin + ray.direction * (ray.origin.y / -ray.direction.y), enemy.transform.position);
		// Any tank type from TANK0 to TANK11.
		Assert.Matches("^TANK([0-9]|1[01])$", enemy.tankInfoID);
		Assert.True(enemy.autoFireFlag);
		Assert.Contains("Tank OnHello : LightTank", log);
		Assert.Contains("Tank OnHello : " + enemy.name, log);
		Assert.Contains("Tank OnDetectTank : LightTank with tank " + enemy.name, log);
	}

	[Fact]
	public void SettingBrowsesBuysSwitchesLanguageResetsAndRemembersTheTank() {
		Kit.Load("Setting");
		Host.RunFrames(1);
		TKD_SettingCtl ctl = Kit.Demo<TKD_SettingCtl>();
		int first = ctl.myTankIdx;
		HashSet<string> seen = new HashSet<string>();
		for (int i = 0; i < 12; i++) {
			seen.Add(ctl.myTankID);
			string name = Kit.Manager.ip_I18NObj.GetGlobalString(Kit.Manager.GetTankInfoByID(ctl.myTankID).name);
			// Each tank's localized name is drawn in quotes.
			Assert.Contains(Host.Drawn, d => d.Contains("\"" + name + "\""));
			Host.Click(874, 75, 0);
		}
		// Twelve forward clicks visit every tank and return to the first.
		Assert.Equal((12, first), (seen.Count, ctl.myTankIdx));
		Host.Click(150, 75, 0);
		// One back click: from index 0 this gives 11.
		Assert.Equal((first + 11) % 12, ctl.myTankIdx);
		Host.Click(20, 180, 0);
		// One shell upgrade costs 1000 of the 100000 starting gold.
		Assert.Equal((99000, 1), (ctl.upgradeInfo.GetUpgradeValByKey("GOLD"), ctl.upgradeInfo.GetUpgradeValByKey("SHELL")));
		Host.Click(964, 180, 0);
		Host.RunFrames(1);
		Assert.Contains("Label [392,10,240,50] \"전차 설정\"", Host.Drawn);
		Host.Click(964, 180, 0);
		Host.RunFrames(1);
		Assert.Contains("Label [392,10,240,50] \"Tank Setting\"", Host.Drawn);
		Host.Click(964, 224, 0);
		// Reset restores 100000 gold and level 0.
		Assert.Equal((100000, 0), (ctl.upgradeInfo.GetUpgradeValByKey("GOLD"), ctl.upgradeInfo.GetUpgradeValByKey("SHELL")));
		string chosen = ctl.myTankID;
		Scenes.Load("Setting");
		Host.RunFrames(1);
		// Reloading with Scenes.Load keeps the prefs, so the chosen tank comes back.
		Assert.Equal(chosen, Kit.Demo<TKD_SettingCtl>().myTankCtl.tankInfoID);
	}

	[Fact]
	public void APurchaseIsRefusedWithoutMoreGoldThanTheCostOrAtTheMaxLevel() {
		Kit.Load("Setting");
		Host.RunFrames(1);
		UserUpgradeInfo up = Kit.Demo<TKD_SettingCtl>().upgradeInfo;
		up.SetUpgradeValByKey("GOLD", 1000);
		Host.Click(20, 180, 0);
		// Gold equal to the cost is refused, so more gold than the cost is required.
		Assert.Equal((1000, 0), (up.GetUpgradeValByKey("GOLD"), up.GetUpgradeValByKey("SHELL")));
		up.SetUpgradeValByKey("GOLD", 100000);
		up.SetUpgradeValByKey("SHELL", 3);
		Host.Click(20, 180, 0);
		// Level 3 is the max, so even 100000 gold buys nothing and the cost reads max.
		Assert.Equal((100000, 3), (up.GetUpgradeValByKey("GOLD"), up.GetUpgradeValByKey("SHELL")));
		Assert.Contains(Host.Drawn, d => d.Contains("(Cost : max)"));
	}
}
