// Stand-in for the UnityScript runtime library (UnityScript.Lang): only what the scripts call.
using System.Collections.Generic;
using System.Globalization;

namespace UnityScript.Lang {
	/// <summary>UnityScript's growable array of objects.</summary>
	public class Array {
		private readonly List<object> items = new List<object>();

		public int length { get { return items.Count; } }

		public object this[int index] {
			get { return items[index]; }
			set { items[index] = value; }
		}

		public void Push(object item) { items.Add(item); }
	}

	/// <summary>UnityScript's global functions.</summary>
	public static class UnityBuiltins {
		public static int parseInt(string value) { return int.Parse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture); }

		public static float parseFloat(string value) { return float.Parse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture); }
	}
}
