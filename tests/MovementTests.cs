/*
 * Checks driving to a target with SetMoveTarget, plus the route helpers: waypoint chains, navmesh
 * paths and BypassGuide detours. Drive steps frames until OnMoveDone or OnCollision. Tests then
 * check those events, the final position and how far the tank strayed sideways.
 */
using System.Collections;
using UnityEngine;
using Xunit;

public class MovementTests {
	private static GameObject Box(string name, Vector3 center, Vector3 size, bool trigger) {
		GameObject go = new GameObject(name);
		go.transform.position = center;
		BoxCollider box = (BoxCollider)go.AddComponent(typeof(BoxCollider));
		box.size = size;
		box.isTrigger = trigger;
		return go;
	}

	/// <summary>A wall across z = 20 from x -16 to 16, with waypoints round its right end and a far one on its left.</summary>
	private static WG_Manager WaypointScene() {
		Kit.Load("Kit");
		// 32 wide at x = 0, the wall spans x -16 to 16 and z 19 to 21.
		Box("Wall", new Vector3(0, 2, 20), new Vector3(32, 4, 2), false);
		foreach (Vector3 p in new[] { new Vector3(22, 0, 10), new Vector3(22, 0, 30), new Vector3(-30, 0, 20) })
			Box("Waypoint", p, new Vector3(2, 4, 2), true).AddComponent(typeof(WG_Waypoint));
		return (WG_Manager)new GameObject("WaypointGuideManager").AddComponent(typeof(WG_Manager));
	}

	/// <summary>Runs frames until the tank sends OnMoveDone or OnCollision; returns the largest x it reached.</summary>
	private static float Drive(TK_TankCtl t, Vector3 target) {
		t.SetMoveTarget(target);
		float maxX = t.transform.position.x;
		for (int i = 0; i < 3000 && Kit.Of(TK_EVENT.OnMoveDone, t.tankID).Count + Kit.Of(TK_EVENT.OnCollision, t.tankID).Count == 0; i++) {
			Host.RunFrames(1);
			// Keeps the x of largest magnitude with its sign, so a detour to the left yields a
			// negative result.
			maxX = Mathf.Abs(t.transform.position.x) > Mathf.Abs(maxX) ? t.transform.position.x : maxX;
		}
		return maxX;
	}

	[Theory]
	[InlineData(0, 30)]
	[InlineData(25, 5)]
	[InlineData(-3, -12)]
	public void SetMoveTargetTurnsDrivesAndStopsNearThePoint(float x, float z) {
		Kit.Load("Kit");
		TK_TankCtl t = Kit.Spawn("P1", "TANK0", Vector3.zero, 0);
		Drive(t, new Vector3(x, 0, z));
		Assert.Single(Kit.Of(TK_EVENT.OnMoveDone, "P1"));
		Assert.InRange(Vector3.Distance(t.transform.position, new Vector3(x, 0, z)), 0, 2);
		Host.RunFrames(100);
		Assert.Equal(0, t.currentVelocity);
	}

	[Fact]
	public void WithWaypointsTheTankFollowsTheShortestChainRoundTheWall() {
		WaypointScene();
		TK_TankCtl t = Kit.Spawn("P1", "TANK0", Vector3.zero, 0);
		float maxX = Drive(t, new Vector3(0, 0, 40));
		Assert.Single(Kit.Of(TK_EVENT.OnMoveDone, "P1"));
		Assert.Empty(Kit.Of(TK_EVENT.OnCollision, "P1"));
		// The tank passes the wall's end at 16 but goes no further than just past the waypoints at
		// x = 22.
		Assert.InRange(maxX, 16, 23);
		Assert.InRange(Vector3.Distance(t.transform.position, new Vector3(0, 0, 40)), 0, 2);
	}

	[Fact]
	public void GetPathGivesTheShortestChainOrFailsWithTheTargetAlone() {
		WG_Manager m = WaypointScene();
		ArrayList list = new ArrayList();
		Assert.True(m.GetPath(Vector3.zero, new Vector3(0, 0, 40), list));
		// The right chain is about 24.2 + 20 + 24.2 = 68.4 long. The left one via (-30,0,20) is
		// about 36.1 + 36.1 = 72.2, so the right chain wins.
		Assert.Equal(new object[] { new Vector3(22, 0, 10), new Vector3(22, 0, 30), new Vector3(0, 0, 40) }, list.ToArray());
		Assert.True(m.GetPath(Vector3.zero, new Vector3(30, 0, 0), list));
		// With a clear line, the list holds the target alone, replacing its earlier contents.
		Assert.Equal(new object[] { new Vector3(30, 0, 0) }, list.ToArray());
		Box("Pen", new Vector3(0, 2, 60), new Vector3(40, 4, 2), false);
		// The pen spans x -20 to 20 at z = 60, leaving no chain to (0,0,70). The call fails yet
		// still leaves the target in the list.
		Assert.False(m.GetPath(Vector3.zero, new Vector3(0, 0, 70), list));
		Assert.Equal(new object[] { new Vector3(0, 0, 70) }, list.ToArray());
	}

	[Fact]
	public void CheckShortCutGivesTheFurthestReachablePoint() {
		WG_Manager m = WaypointScene();
		Vector3[] path = { new Vector3(22, 0, 10), new Vector3(22, 0, 30), new Vector3(0, 0, 40) };
		// From the origin, the line to (22,0,30) crosses z = 20 at x ≈ 14.7, inside the wall, so
		// index 0 is the furthest reachable.
		Assert.Equal(0, m.CheckShortCut(Vector3.zero, path, 0));
		// From (22,0,10), the line to (0,0,40) also crosses z = 20 at x ≈ 14.7, so index 1 is the
		// furthest.
		Assert.Equal(1, m.CheckShortCut(new Vector3(22, 0, 10), path, 0));
		Assert.Equal(2, m.CheckShortCut(new Vector3(22, 0, 22), path, 1));
	}

	[Fact]
	public void OnTheNavMeshTheTankFollowsThePath() {
		Kit.Load("Kit");
		TK_TankCtl t = Kit.Spawn("P1", "TANK0", new Vector3(5, 0, 5), 0);
		t.navMeshOn = true;
		Drive(t, new Vector3(-20, 0, 30));
		Assert.Equal(new[] { new Vector3(5, 0, 5), new Vector3(-20, 0, 30) }, t.path.corners);
		Assert.Single(Kit.Of(TK_EVENT.OnMoveDone, "P1"));
		Assert.InRange(Vector3.Distance(t.transform.position, new Vector3(-20, 0, 30)), 0, 2);
	}

	[Fact]
	public void ABypassGuideLeadsTheTankRoundTheObstacle() {
		Kit.Load("Kit");
		Box("Rock", new Vector3(1, 1.5f, 20), new Vector3(6, 3, 2), false);
		// The guide spans x -5 to 7 round the rock. Its left edge is 5 from the x = 0 track and
		// its right edge 7, so the tank detours left.
		Box("Guide", new Vector3(1, 1.5f, 20), new Vector3(12, 3, 8), false).AddComponent(typeof(BypassGuide));
		TK_TankCtl t = Kit.Spawn("P1", "TANK0", Vector3.zero, 0);
		float maxX = Drive(t, new Vector3(0, 0, 40));
		Assert.Single(Kit.Of(TK_EVENT.OnMoveDone, "P1"));
		Assert.Empty(Kit.Of(TK_EVENT.OnCollision, "P1"));
		Assert.InRange(maxX, -8, -5);
	}

	[Fact]
	public void GetBypassPathTakesTheShorterSideInTheOrderOfTravel() {
		Kit.Load("Kit");
		BypassGuide g = (BypassGuide)Box("Guide", new Vector3(0, 1, 0), new Vector3(4, 2, 10), false).AddComponent(typeof(BypassGuide));
		// The corners lie 1 unit outside the 4 × 10 box, at x ±3 and z ±6. Going +z at x = -1
		// takes the x = -3 side. Going -z at x = 1 takes x = 3, listed from z 6 to -6. Going -x at
		// z = -4 takes z = -6, from x 3 to -3.
		Assert.Equal(new[] { new Vector3(-3, 0, -6), new Vector3(-3, 0, 6) }, g.GetBypassPath(new Vector3(-1, 0, -20), new Vector3(-1, 0, 20)));
		Assert.Equal(new[] { new Vector3(3, 0, 6), new Vector3(3, 0, -6) }, g.GetBypassPath(new Vector3(1, 0, 20), new Vector3(1, 0, -20)));
		Assert.Equal(new[] { new Vector3(3, 0, -6), new Vector3(-3, 0, -6) }, g.GetBypassPath(new Vector3(20, 0, -4), new Vector3(-20, 0, -4)));
	}

	[Fact]
	public void TouchingAnythingElseStopsTheMoveWithOnCollision() {
		Kit.Load("Kit");
		Box("Wall", new Vector3(0, 2, 20), new Vector3(24, 4, 2), false);
		TK_TankCtl t = Kit.Spawn("P1", "TANK0", Vector3.zero, 0);
		Drive(t, new Vector3(0, 0, 40));
		Host.RunFrames(5);
		Assert.Equal("Wall", Kit.Of(TK_EVENT.OnCollision, "P1")[0].go.name);
		Assert.Empty(Kit.Of(TK_EVENT.OnMoveDone, "P1"));
		Assert.False(t.moveFlag);
		Host.RunFrames(150);
		Assert.Equal((0, 0f), (t.gearStatus, t.currentVelocity));
	}

	[Fact]
	public void CalcSlidingDistanceSumsTheBrakingSteps() {
		Kit.Load("Kit");
		TK_TankCtl t = Kit.Spawn("P1", "TANK0", Vector3.zero, 0);
		t.acceleration = 10;
		foreach (float v in new[] { 2f, -2f }) {
			t.currentVelocity = v;
			// The same result for 2 and -2 shows that the sign is ignored; zero speed slides 0.
			Assert.Equal(0.22f, t.CalcSlidingDistance(), 4);
		}
		t.currentVelocity = 0;
		Assert.Equal(0f, t.CalcSlidingDistance());
	}

	[Theory]
	[InlineData(10, 1)]
	[InlineData(20, 0)]
	[InlineData(-160, 0)]
	[InlineData(170, -1)]
	public void CheckBodyMoveTurnsOnTheSpotBetween15And165Degrees(float angle, int gear) {
		Kit.Load("Kit");
		TK_TankCtl t = Kit.Spawn("P1", "TANK0", Vector3.zero, 0);
		t.moveFlag = true;
		// Angles from straight ahead: at 10 the tank drives forward, at 20 and -160 it turns on
		// the spot, and at 170 it reverses.
		t.moveTarget = t.finalMoveTarget = Quaternion.Euler(0, angle, 0) * new Vector3(0, 0, 30);
		t.CheckBodyMove();
		Assert.Equal(gear, t.gearStatus);
	}
}
