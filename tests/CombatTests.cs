/*
 * Checks firing, shell hits, damage, auto-aim, radars and item pickup end to end. Each test calls
 * Kit.Load first, which wipes saved prefs and Kit.Events. It spawns tanks with Kit.Spawn so their
 * callbacks land in Kit.Events, and advances the shared engine with Host.RunFrames. It then checks
 * events filtered by kind and tankID, together with armor and positions.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CombatTests {
	/// <summary>What a caller of SpawnTankSafe hands in: it keeps each callback's arguments.</summary>
	private class Answers : Boo.Lang.ICallable {
		public readonly List<object[]> calls = new List<object[]>();

		public object Call(object[] args) { calls.Add(args); return null; }
	}

	/// <summary>
	/// Find returns only one "Ball(Clone)", so callers use this right after a single shot.
	/// </summary>
	private static TK_Ball Shell() { return (TK_Ball)GameObject.Find("Ball(Clone)").GetComponent(typeof(TK_Ball)); }

	[Fact]
	public void SpawnTankSafeCallsBackTrueOnOpenGroundAndFalseWhereATankStands() {
		Kit.Load("Kit");
		Kit.Spawn("P1", "TANK0", Vector3.zero, 0);
		Answers answers = new Answers();
		Kit.Manager.SpawnTankSafe("E1", "Enemy", "TANK3", new Vector3(30, 0, 0), Quaternion.identity, answers);
		// (1,0,1) lies on P1 at the origin, while (30,0,0) is open ground.
		Kit.Manager.SpawnTankSafe("E2", "Enemy", "TANK3", new Vector3(1, 0, 1), Quaternion.identity, answers);
		Host.RunFrames(3);
		Assert.Equal(2, answers.calls.Count);
		// Argument 0 is the success flag, 1 the tankID, 3 the tankInfoID and 4 the position; index
		// 2 is not checked.
		Assert.Contains(answers.calls, c => (bool)c[0] && (string)c[1] == "E1" && (string)c[3] == "TANK3" && (Vector3)c[4] == new Vector3(30, 0, 0));
		Assert.Contains(answers.calls, c => !(bool)c[0] && (string)c[1] == "E2");
		Assert.Null(GameObject.Find("DummyTank(Clone)"));
	}

	[Fact]
	public void FireLaunchesAShellAfterEachReloadRecoilsInPlaceAndTheShellBurstsAtItsRange() {
		Kit.Load("Kit");
		TK_TankCtl t = Kit.Spawn("P1", "TANK0", Vector3.zero, 0);
		t.currentShellCount = 2;
		Vector3 at = t.transform.position, muzzle = t.spawnPoint.position;
		Assert.True(t.Fire());
		Assert.Equal((muzzle, 1), (Shell().transform.position, t.currentShellCount));
		// The shot is refused during the reload and spends no shell, since the later shot still
		// leaves the count at 0.
		Assert.False(t.Fire());
		Host.RunFrames(1);
		// Recoil moves the body for a moment; after 130 frames it is back exactly where it stood.
		Assert.NotEqual(at, t.transform.position);
		Host.RunFrames(130);
		Assert.Equal(at, t.transform.position);
		// One OnReadyToFire came with the tank's setup on spawn, the other when this reload ended.
		Assert.Equal(2, Kit.Of(TK_EVENT.OnReadyToFire, "P1").Count);
		Assert.Empty(Kit.Of(TK_EVENT.OnOutOfAmmo, "P1"));
		Assert.True(t.Fire());
		Assert.Equal((0, 1), (t.currentShellCount, Kit.Of(TK_EVENT.OnOutOfAmmo, "P1").Count));
		Host.RunFrames(130);
		Assert.False(t.Fire());
		Host.RunFrames(10);
		Vector3 burst = GameObject.Find("Explosion(Clone)").transform.position;
		Assert.InRange(burst.z - muzzle.z, 400, 402);
	}

	[Fact]
	public void Tutorial2ShellsHitTheEnemyUntilItIsAWreckAndThenGone() {
		Kit.Load("Tutorial_2");
		Host.RunFrames(2);
		TK_TankCtl me = Kit.Demo<TKD_Tutorial_2>().myTankCtl;
		Host.Click(512, 660, 1);
		Host.RunFrames(1);
		TK_TankCtl enemy = Kit.Tank("EnemyTank");
		// The demo spawned this tank, so only this assignment routes its events to Kit.Events.
		enemy.CallBackFunction = Kit.Record;
		// Armor starts just above half of maxArmor, and damage smoke is expected after the hit.
		int start = enemy.maxArmor / 2 + 10;
		enemy.currentArmor = start;
		Host.HoldKey(KeyCode.Space, 1);
		Host.RunFrames(15);
		string[] hit = Kit.Of(TK_EVENT.OnHit, "EnemyTank")[0].param.Split(',');
		Assert.Equal("Front", hit[1]);
		float damage = Kit.Manager.damageByPartInfo.CalcDamageByPart(me.shellInfo.damage, System.Enum.Parse<TK_HIT_PART>(hit[0]), TK_HIT_REGION.Front);
		// Armor is truncated to int: a start of 60 and damage of 25.5 leave 34.
		Assert.Equal((int)(start - damage), enemy.currentArmor);
		Assert.NotNull(enemy.damageSmokeObj);
		Assert.Equal(me.maxArmor, me.currentArmor);
		enemy.currentArmor = 1;
		Host.RunFrames(120);
		Host.HoldKey(KeyCode.Space, 1);
		Host.RunFrames(15);
		Assert.Equal((0, true), (enemy.currentArmor, enemy.destroyedFlag));
		Assert.Single(Kit.Of(TK_EVENT.OnBye, "EnemyTank"));
		// The enemy may be the same tank as the player's: a new name keeps Find off the player's tank.
		string myName = me.name;
		me.name = "Me";
		Assert.NotNull(GameObject.Find(enemy.name + "/" + enemy.name + "_damaged(Clone)"));
		Assert.Null(GameObject.Find(enemy.name + "/" + enemy.name + "_Model_Track"));
		Assert.NotNull(GameObject.Find("Me/" + myName + "_Model_Track"));
		me.name = myName;
		// A hit on the wreck still sends OnHit.
		enemy.ProcessHit(me, 50, TK_HIT_PART.Body, TK_HIT_REGION.Front);
		Assert.Equal(2, Kit.Of(TK_EVENT.OnHit, "EnemyTank").Count);
		Host.RunFrames(390);
		// Unity's == reports a destroyed object as null while the reference stays set, hence not
		// Assert.Null. The wreck lasts past 390 frames and is gone by 410.
		Assert.True(enemy != null);
		Host.RunFrames(20);
		Assert.True(enemy == null);
	}

	[Theory]
	[InlineData(180, "Front")]
	[InlineData(0, "Rear")]
	[InlineData(90, "Right")]
	[InlineData(270, "Left")]
	public void TheHitRegionAndDamageFollowWhereTheShellStrikes(float enemyHeading, string region) {
		Kit.Load("Kit");
		TK_TankCtl me = Kit.Spawn("P1", "TANK0", Vector3.zero, 0);
		// The shooter faces +z with the enemy 30 ahead. Heading 180 turns the enemy's front to the
		// shell and 0 its rear. Heading 90 points it along +x so its right side faces -z, and 270
		// shows its left.
		TK_TankCtl enemy = Kit.Spawn("E1", "TANK4", new Vector3(0, 0, 30), enemyHeading);
		me.Fire();
		Host.RunFrames(15);
		string[] hit = Kit.Of(TK_EVENT.OnHit, "E1")[0].param.Split(',');
		Assert.Equal(region, hit[1]);
		float damage = Kit.Manager.damageByPartInfo.CalcDamageByPart(25, System.Enum.Parse<TK_HIT_PART>(hit[0]), System.Enum.Parse<TK_HIT_REGION>(region));
		Assert.Equal((int)(enemy.maxArmor - damage), enemy.currentArmor);
	}

	[Fact]
	public void DamageByPartScalesEachPartAndSide() {
		// Unset multipliers act as 1, so Body/Front leaves 40 unchanged.
		DamageByPartInfo d = new DamageByPartInfo { body_rear = 1.5f, turret_left = 0.5f, track = 2f };
		Assert.Equal(60f, d.CalcDamageByPart(40, TK_HIT_PART.Body, TK_HIT_REGION.Rear));
		Assert.Equal(40f, d.CalcDamageByPart(40, TK_HIT_PART.Body, TK_HIT_REGION.Front));
		Assert.Equal(20f, d.CalcDamageByPart(40, TK_HIT_PART.Turret, TK_HIT_REGION.Left));
		// A track hit uses track on either side: 40 × 2 = 80. Unknown is not scaled.
		Assert.Equal(80f, d.CalcDamageByPart(40, TK_HIT_PART.RightTrack, TK_HIT_REGION.Front));
		Assert.Equal(40f, d.CalcDamageByPart(40, TK_HIT_PART.Unknown, TK_HIT_REGION.Rear));
	}

	[Fact]
	public void ASecondCollisionOfTheSameShellDealsNoDamage() {
		Kit.Load("Kit");
		TK_TankCtl me = Kit.Spawn("P1", "TANK0", Vector3.zero, 0);
		TK_TankCtl e1 = Kit.Spawn("E1", "TANK0", new Vector3(10, 0, 30), 0), e2 = Kit.Spawn("E2", "TANK0", new Vector3(-10, 0, 30), 0);
		me.Fire();
		TK_Ball shell = Shell();
		shell.OnCollisionEnter(new Collision { gameObject = e1.gameObject });
		shell.OnCollisionEnter(new Collision { gameObject = e2.gameObject });
		// Only the first collision deals a hit; the search spans every tank's events.
		Assert.Single(Kit.Events.FindAll(e => e.eid == TK_EVENT.OnHit));
	}

	[Fact]
	public void AShellNeverHarmsItsOwnTank() {
		Kit.Load("Kit");
		TK_TankCtl me = Kit.Spawn("P1", "TANK0", Vector3.zero, 0);
		TK_Ball ball = (TK_Ball)((GameObject)Object.Instantiate(Kit.Manager.GetGameObjectByName("TankKit Resource/Etc/Ball"), new Vector3(0, 1.5f, -4), Quaternion.identity)).GetComponent(typeof(TK_Ball));
		ball.motherTankCtl = me;
		ball.shellInfo = me.shellInfo;
		Host.RunFrames(5);
		Assert.Equal(me.maxArmor, me.currentArmor);
		// Placed behind the tank at z = -4 without any Fire call, the shell passes through to z >
		// 5 without costing armor.
		Assert.True(ball != null && ball.transform.position.z > 5);
	}

	[Theory]
	[InlineData("TANK0")]
	[InlineData("TANK8")]
	public void AutoAimTurnsTheTurretOrWithNoTurretTheBodyAndTheGunToTheTargetAndFires(string tankInfoID) {
		Kit.Load("Kit");
		TK_TankCtl me = Kit.Spawn("P1", tankInfoID, Vector3.zero, 0);
		TK_TankCtl target = Kit.Spawn("E1", "TANK4", new Vector3(30, 0, 30), 0);
		me.aimTarget = target.transform;
		me.autoFireFlag = true;
		Host.RunFrames(300);
		// TANK8 has no turret, so its body does the aiming; with a turret the body keeps facing
		// +z.
		Transform aimer = me.turretObj ? me.turretObj.transform : me.transform;
		Assert.InRange(Vector3.Angle(aimer.forward, new Vector3(1, 0, 1)), 0, 3);
		if (me.turretObj) Assert.Equal(Vector3.forward, me.transform.forward);
		Assert.NotEmpty(Kit.Of(TK_EVENT.OnHit, "E1"));
	}

	private static GameObject Item(Vector3 pos, int gold) {
		GameObject go = new GameObject("Gold");
		go.transform.position = pos;
		((TK_ItemCtl)go.AddComponent(typeof(TK_ItemCtl))).gold = gold;
		((SphereCollider)go.AddComponent(typeof(SphereCollider))).isTrigger = true;
		return go;
	}

	[Fact]
	public void RadarsDetectTanksInsideHawkeyeAndItemsInsideMagnetButNeverTheirOwnTank() {
		Kit.Load("Kit");
		TK_TankCtl me = Kit.Spawn("P1", "TANK0", Vector3.zero, 0);
		TK_TankCtl near = Kit.Spawn("Near", "TANK0", new Vector3(0, 0, 10), 0);
		Kit.Spawn("Mid", "TANK0", new Vector3(30, 0, 0), 0);
		Kit.Spawn("Far", "TANK0", new Vector3(60, 0, -20), 0);
		// The tanks lie 10, 30 and √(60²+20²) ≈ 63.2 away, and the items 8 and 25. Only the tanks
		// at 10 and 30 and the item at 8 are expected, and never P1 itself.
		GameObject gold = Item(new Vector3(-8, 1, 0), 50);
		Item(new Vector3(-25, 1, 0), 50);
		Host.RunFrames(1);
		List<string> tanks = Kit.Of(TK_EVENT.OnDetectTank, "P1").ConvertAll(e => ((TK_TankCtl)e.go.GetComponent(typeof(TK_TankCtl))).tankID);
		// Sorted because the order of detection is not fixed.
		tanks.Sort();
		Assert.Equal(new[] { "Mid", "Near" }, tanks);
		Assert.Equal(new[] { gold }, Kit.Of(TK_EVENT.OnDetectItem, "P1").ConvertAll(e => e.go));
	}

	[Fact]
	public void AnItemFliesToItsTargetTankWhichSendsOnGetItem() {
		Kit.Load("Kit");
		TK_TankCtl me = Kit.Spawn("P1", "TANK0", Vector3.zero, 0);
		GameObject gold = Item(new Vector3(-30, 1, 0), 70);
		((TK_ItemCtl)gold.GetComponent(typeof(TK_ItemCtl))).target = me.transform;
		Host.RunFrames(100);
		// Pickup sends one OnGetItem with param "gold;<amount>" and destroys the item.
		Assert.Equal(new[] { "gold;70" }, Kit.Of(TK_EVENT.OnGetItem, "P1").ConvertAll(e => e.param));
		Assert.True(gold == null);
	}
}
