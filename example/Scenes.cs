using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Builds the four demo scenes as their Unity scenes hold them: a Main Camera, a flat Terrain, the
/// TankKitManager with its inspector fields set (data files, blank sounds and blank placeholder
/// prefabs) and the object with the scene's TKD_* controller.
/// </summary>
public static class Scenes {
	public static readonly string[] Names = { "SimpleDemo", "Tutorial_1", "Tutorial_2", "Setting" };
	private static readonly Type[] Controllers = { typeof(TKD_SimpleDemoCtl), typeof(TKD_Tutorial_1), typeof(TKD_Tutorial_2), typeof(TKD_SettingCtl) };

	public static void Load(string scene) {
		int idx = Array.IndexOf(Names, scene);
		if (idx < 0) throw new ArgumentException("There is no scene " + scene + "; the scenes are " + string.Join(", ", Names) + ".");
		Host.LoadScene(scene, () => {
			BuildKit();
			new GameObject("DemoCtl").AddComponent(Controllers[idx]);
		});
	}

	/// <summary>The camera, the ground and the TankKitManager that every scene holds.</summary>
	public static TK_Manager BuildKit() {
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent(typeof(Camera));
		// High above the origin looking straight down: screen up is world +z.
		cam.transform.position = new Vector3(0, 60, 0);
		cam.transform.rotation = Quaternion.Euler(90, 0, 0);

		BoxCollider ground = (BoxCollider)new GameObject("Terrain").AddComponent(typeof(BoxCollider));
		ground.center = new Vector3(0, -5, 0);
		ground.size = new Vector3(2000, 10, 2000);

		TK_Manager mng = (TK_Manager)new GameObject("TankKitManager").AddComponent(typeof(TK_Manager));
		mng.tankInfoTextData = new TextAsset(Data("TankConfig.txt"));
		mng.languageSet = new TextAsset[] { new TextAsset(Data("Language_English.txt")), new TextAsset(Data("Language_Korean.txt")) };
		mng.soundClip = Blanks<AudioClip>("Sound", 4);
		mng.bgmClip = Blanks<AudioClip>("BGM", 1);
		mng.tankModels = new GameObject[] { Tank("LightTank", true), Tank("HeavyTank", true), Tank("TankDestroyer", false), DummyTank() };
		mng.damagedTankModels = new GameObject[] { Host.MakePrefab(new GameObject("LightTank_damaged")),
			Host.MakePrefab(new GameObject("HeavyTank_damaged")), Host.MakePrefab(new GameObject("TankDestroyer_damaged")) };
		mng.EtcPrefabs = new GameObject[] { Particles("Tank_SmokeTrail"), Particles("Tank_DamageSmoke"), Host.MakePrefab(new GameObject("FireEffect")), Ball() };
		return mng;
	}

	private static string Data(string file) { return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", file)); }

	private static T[] Blanks<T>(string name, int count) where T : UnityEngine.Object, new() {
		T[] list = new T[count];
		for (int i = 0; i < count; i++) list[i] = new T { name = name + i };
		return list;
	}

	private static GameObject Child(GameObject parent, string name, Vector3 localPosition) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = localPosition;
		return go;
	}

	/// <summary>A blank mesh of the given bounds, with its renderer.</summary>
	private static GameObject Part(GameObject parent, string name, Vector3 localPosition, Vector3 center, Vector3 size) {
		GameObject go = Child(parent, name, localPosition);
		((MeshFilter)go.AddComponent(typeof(MeshFilter))).mesh = new Mesh { name = name, bounds = new Bounds(center, size) };
		go.AddComponent(typeof(MeshRenderer));
		return go;
	}

	/// <summary>
	/// X (TK_TankCtl, Rigidbody) > X_Model_Track > LeftTrack, RightTrack, Body and Turret > Cannon >
	/// FirePoint; with no turret the Cannon stands right under X_Model_Track. The fire point lies
	/// in front of every collider of the tank.
	/// </summary>
	private static GameObject Tank(string name, bool turret) {
		GameObject root = new GameObject(name);
		root.AddComponent(typeof(TK_TankCtl));
		root.AddComponent(typeof(Rigidbody));
		GameObject model = Child(root, name + "_Model_Track", Vector3.zero);
		foreach (string side in new string[] { "LeftTrack", "RightTrack" }) {
			GameObject track = Part(model, side, new Vector3(side == "LeftTrack" ? -1.5f : 1.5f, 0, 0), new Vector3(0, 0.5f, 0), new Vector3(0.8f, 1, 6));
			((TK_MoveTrack)track.AddComponent(typeof(TK_MoveTrack))).trackTexturs = Blanks<Texture>(side + "Texture", 3);
		}
		Part(model, "Body", Vector3.zero, new Vector3(0, 1, 0), new Vector3(2.4f, 1, 5.6f));
		GameObject cannon;
		if (turret) cannon = Child(Part(model, "Turret", new Vector3(0, 1.5f, 0), new Vector3(0, 0.4f, 0), new Vector3(2, 0.8f, 2.6f)), "Cannon", new Vector3(0, 0.4f, 1.3f));
		else cannon = Child(model, "Cannon", new Vector3(0, 1.2f, 2.8f));
		Child(cannon, "FirePoint", new Vector3(0, 0, turret ? 4 : 2));
		return Host.MakePrefab(root);
	}

	private static GameObject DummyTank() {
		GameObject go = new GameObject("DummyTank");
		go.AddComponent(typeof(TK_DummyTankCtl));
		go.AddComponent(typeof(Rigidbody));
		BoxCollider box = (BoxCollider)go.AddComponent(typeof(BoxCollider));
		box.center = new Vector3(0, 1, 0);
		box.size = new Vector3(3.8f, 2, 6);
		return Host.MakePrefab(go);
	}

	private static GameObject Particles(string name) {
		GameObject go = new GameObject(name);
		go.AddComponent(typeof(ParticleSystem));
		return Host.MakePrefab(go);
	}

	private static GameObject Ball() {
		GameObject go = new GameObject("Ball");
		TK_Ball ball = (TK_Ball)go.AddComponent(typeof(TK_Ball));
		((SphereCollider)go.AddComponent(typeof(SphereCollider))).isTrigger = true;
		go.AddComponent(typeof(Rigidbody));
		ball.ExploPtcl = Host.MakePrefab(new GameObject("Explosion"));
		return Host.MakePrefab(go);
	}

	/// <summary>What the screen shows: the frame's labels and buttons, then each root object (a tank with its armor, fuel and shells).</summary>
	public static List<string> Screen() {
		List<string> lines = Host.Drawn;
		foreach (GameObject go in Host.Roots) {
			Vector3 f = go.transform.forward;
			string line = string.Format(CultureInfo.InvariantCulture, "{0} at {1} heading {2:F0}", go.name, go.transform.position, Mathf.Repeat(Mathf.Atan2(f.x, f.z) * Mathf.Rad2Deg, 360));
			TK_TankCtl tank = (TK_TankCtl)go.GetComponent(typeof(TK_TankCtl));
			if (tank) line += string.Format(CultureInfo.InvariantCulture, " armor {0}/{1} fuel {2:F1} shells {3}", tank.currentArmor, tank.maxArmor, tank.currentFuel, tank.currentShellCount);
			GUIText text = (GUIText)go.GetComponent(typeof(GUIText));
			if (text) line += " text \"" + text.text + "\"";
			lines.Add(line);
		}
		return lines;
	}
}
