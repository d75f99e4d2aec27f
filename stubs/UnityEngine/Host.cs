// Stand-in for the Unity engine (UnityEngine): the host's part. What only the host (in Unity, the
// editor pressing Play) calls: load a scene, make prefab assets, run frames, press keys, click,
// read what the screen shows.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Host {
		public const float FrameTime = 0.02f;

		/// <summary>Clears the scene, lets build fill it (every field set before any Awake), then sends Awake.</summary>
		public static void LoadScene(string name, Action build) {
			foreach (GameObject go in Scene.objects) { go.destroyed = true; go.inScene = false; }
			Scene.objects.Clear();
			Scene.destroyQueue.Clear();
			Physics.Reset();
			Input.held.Clear();
			Input.buttonDown = -1;
			GUI.drawn.Clear();
			Application.levelToLoad = null;
			Application.loadedLevelName = name;
			Scene.loading = true;
			try { build(); } finally { Scene.loading = false; }
			foreach (MonoBehaviour s in Scene.Scripts()) Scene.Awake(s);
		}

		/// <summary>Takes an object and its children out of the scene: a prefab asset, never found or sent messages.</summary>
		public static GameObject MakePrefab(GameObject go) {
			foreach (GameObject g in Scene.objects.FindAll(o => IsIn(o.transform, go.transform))) { g.inScene = false; Scene.objects.Remove(g); }
			return go;
		}

		private static bool IsIn(Transform t, Transform root) {
			for (; t != null; t = t.parent) if (t == root) return true;
			return false;
		}

		/// <summary>One frame: FixedUpdate, the physics step, Update, OnGUI, then the frame's destroys.</summary>
		public static void RunFrames(int count) {
			for (int i = 0; i < count; i++) {
				Time.time += FrameTime;
				Time.deltaTime = FrameTime;
				Scene.RunStarts();
				Scene.Broadcast("FixedUpdate");
				Physics.Step();
				Scene.RunStarts();
				Scene.Broadcast("Update");
				GUI.drawn.Clear();
				Scene.Broadcast("OnGUI");
				Scene.FlushDestroyed();
				Input.buttonDown = -1;
			}
		}

		/// <summary>Runs frames with the key held down.</summary>
		public static void HoldKey(KeyCode key, int frames) {
			Input.held.Add(key);
			try { RunFrames(frames); } finally { Input.held.Remove(key); }
		}

		/// <summary>Runs one frame in which a mouse button goes down at a GUI point (pixels, origin top left).</summary>
		public static void Click(float x, float y, int button) {
			Input.mousePosition = new Vector3(x, Screen.height - y, 0);
			Input.buttonDown = button;
			RunFrames(1);
		}

		/// <summary>The labels and buttons that the last frame drew.</summary>
		public static List<string> Drawn { get { return new List<string>(GUI.drawn); } }

		/// <summary>The active objects with no parent.</summary>
		public static List<GameObject> Roots { get { return Scene.Active().FindAll(go => go.transform.parent == null); } }

		/// <summary>The scene that a script asked for with Application.LoadLevel, else null.</summary>
		public static string LevelToLoad { get { return Application.levelToLoad; } }
	}
}
