// Stand-in for the Unity engine (UnityEngine): time, input, screen, GUI, camera, sound, rendering
// placeholders, saved preferences and the log. Written for this project's scripts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine {
	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public static class Random {
		private static readonly System.Random rng = new System.Random();

		public static float value { get { return (float)rng.NextDouble(); } }
		/// <summary>min included, max excluded.</summary>
		public static int Range(int min, int max) { return min < max ? rng.Next(min, max) : min; }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	/// <summary>Kept in PlayerPrefs.txt in the working directory, so a later run sees what an earlier one saved.</summary>
	public static class PlayerPrefs {
		internal const string FileName = "PlayerPrefs.txt";

		private static Dictionary<string, string> Load() {
			Dictionary<string, string> prefs = new Dictionary<string, string>();
			if (File.Exists(FileName))
				foreach (string line in File.ReadAllLines(FileName)) {
					int tab = line.IndexOf('\t');
					if (tab > 0) prefs[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
				}
			return prefs;
		}

		private static void Save(Dictionary<string, string> prefs) {
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in prefs) lines.Add(Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value));
			File.WriteAllLines(FileName, lines);
		}

		private static void Set(string key, string typedValue) {
			Dictionary<string, string> prefs = Load();
			prefs[key] = typedValue;
			Save(prefs);
		}

		/// <summary>The stored text of a key saved with the given type mark, else null.</summary>
		private static string Get(string key, char type) {
			string v;
			return Load().TryGetValue(key, out v) && v.Length > 0 && v[0] == type ? v.Substring(1) : null;
		}

		public static bool HasKey(string key) { return Load().ContainsKey(key); }

		public static void DeleteKey(string key) {
			Dictionary<string, string> prefs = Load();
			if (prefs.Remove(key)) Save(prefs);
		}

		public static void SetInt(string key, int value) { Set(key, "i" + value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, "f" + value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "s" + value); }

		public static int GetInt(string key) { string v = Get(key, 'i'); return v == null ? 0 : int.Parse(v, CultureInfo.InvariantCulture); }
		public static float GetFloat(string key) { string v = Get(key, 'f'); return v == null ? 0 : float.Parse(v, CultureInfo.InvariantCulture); }
		public static string GetString(string key) { return Get(key, 's') ?? string.Empty; }
	}

	public class TextAsset : Object {
		public string text { get; private set; }

		public TextAsset(string text) { this.text = text; }
	}

	public class AudioClip : Object { }

	public class AudioSource : Component {
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public float time;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; time = 0; }

		/// <summary>Plays nothing: there is no sound device here.</summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	public class Texture : Object { }

	public class Material : Object {
		public Texture mainTexture;
	}

	public class Mesh : Object {
		public Bounds bounds;
	}

	public class MeshFilter : Component {
		public Mesh mesh;
	}

	public class Renderer : Component {
		public Material material = new Material();

		/// <summary>The world box round the object's mesh.</summary>
		public Bounds bounds {
			get {
				Bounds mesh = ((MeshFilter)GetComponent(typeof(MeshFilter))).mesh.bounds;
				return BoxCollider.WorldBox(transform, mesh.center, mesh.size);
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class ParticleSystem : Component {
		public bool enableEmission = true;
	}

	/// <summary>A text drawn at its object's position, taken as a viewport point.</summary>
	public class GUIText : Component {
		public string text = string.Empty;
	}

	public class Camera : Component {
		public bool enabled = true;
		public float fieldOfView = 60;

		/// <summary>The enabled camera tagged MainCamera.</summary>
		public static Camera main {
			get {
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera")) {
					Camera c = (Camera)go.GetComponent(typeof(Camera));
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		private float TanHalf { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
		private float Aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>x and y from 0 to 1 across the view (origin bottom left), z the distance ahead.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position) {
			Vector3 p = transform.InverseTransformPoint(position);
			return new Vector3(0.5f + p.x / (p.z * TanHalf * Aspect) / 2, 0.5f + p.y / (p.z * TanHalf) / 2, p.z);
		}

		/// <summary>The ray from the camera through a screen point in pixels (origin bottom left).</summary>
		public Ray ScreenPointToRay(Vector3 position) {
			float x = position.x / Screen.width * 2 - 1, y = position.y / Screen.height * 2 - 1;
			return new Ray(transform.position, transform.TransformDirection(new Vector3(x * TanHalf * Aspect, y * TanHalf, 1)));
		}
	}

	public static class Screen {
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
	}

	public static class Input {
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		internal static int buttonDown = -1;

		public static Vector3 mousePosition { get; internal set; }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		/// <summary>True only in the frame in which the button went down.</summary>
		public static bool GetMouseButtonDown(int button) { return buttonDown == button; }
	}

	public static class GUI {
		/// <summary>All that the frame drew, for the host to print.</summary>
		internal static readonly List<string> drawn = new List<string>();

		private static void Draw(string kind, Rect r, string text) {
			drawn.Add(string.Format(CultureInfo.InvariantCulture, "{0} [{1},{2},{3},{4}] \"{5}\"", kind, r.x, r.y, r.width, r.height, text.Replace("\n", "\\n")));
		}

		public static void Label(Rect position, string text) { Draw("Label", position, text); }

		/// <summary>True in the frame in which the left click lies in the rect (GUI pixels, origin top left).</summary>
		public static bool Button(Rect position, string text) {
			Draw("Button", position, text);
			Vector3 m = Input.mousePosition;
			return Input.buttonDown == 0 && position.Contains(new Vector3(m.x, Screen.height - m.y, 0));
		}
	}

	public static class Application {
		public static string loadedLevelName { get; internal set; }
		internal static string levelToLoad;

		/// <summary>Asks the host to load that scene.</summary>
		public static void LoadLevel(string name) { levelToLoad = name; }
	}
}
