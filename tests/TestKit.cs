using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is shared state: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Scenes as the example builds them, with no saved preferences, and a record of tank events.</summary>
public static class Kit {
	public static readonly List<(TK_EVENT eid, TK_TankCtl tank, GameObject go, string param)> Events = new List<(TK_EVENT, TK_TankCtl, GameObject, string)>();

	public static void Load(string scene) {
		File.Delete("PlayerPrefs.txt");
		Events.Clear();
		if (System.Array.IndexOf(Scenes.Names, scene) >= 0) Scenes.Load(scene);
		else Host.LoadScene(scene, () => Scenes.BuildKit());
	}

	public static TK_Manager Manager { get { return (TK_Manager)GameObject.Find("TankKitManager").GetComponent(typeof(TK_Manager)); } }

	public static T Demo<T>() where T : Component { return (T)GameObject.Find("DemoCtl").GetComponent(typeof(T)); }

	public static void Record(TK_EVENT eid, TK_TankCtl tkCtl, GameObject go, string param) { Events.Add((eid, tkCtl, go, param)); }

	/// <summary>The recorded events of that kind from the tank with that tankID.</summary>
	public static List<(TK_EVENT eid, TK_TankCtl tank, GameObject go, string param)> Of(TK_EVENT eid, string tankID) {
		return Events.FindAll(e => e.eid == eid && e.tank.tankID == tankID);
	}

	/// <summary>What the action prints (Debug.Log).</summary>
	public static string Output(System.Action action) {
		TextWriter was = System.Console.Out;
		StringWriter output = new StringWriter();
		System.Console.SetOut(output);
		try { action(); } finally { System.Console.SetOut(was); }
		return output.ToString();
	}

	/// <summary>The tank in the scene with that tankID, else null.</summary>
	public static TK_TankCtl Tank(string tankID) {
		foreach (GameObject go in Host.Roots) {
			TK_TankCtl t = (TK_TankCtl)go.GetComponent(typeof(TK_TankCtl));
			if (t && t.tankID == tankID) return t;
		}
		return null;
	}

	/// <summary>Spawns a tank that records its events, and runs a frame so that it sets itself up.</summary>
	public static TK_TankCtl Spawn(string tankID, string tankInfoID, Vector3 pos, float heading) {
		TK_TankCtl tank = Manager.SpawnTank(tankID, "Team" + tankID, tankInfoID, pos, Quaternion.Euler(0, heading, 0));
		tank.CallBackFunction = Record;
		Host.RunFrames(1);
		return tank;
	}
}
