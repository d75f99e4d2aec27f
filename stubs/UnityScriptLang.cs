// Stand-in for the UnityScript runtime library (UnityScript.Lang): only what the scripts call.
using System.Collections;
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

	/// <summary>What compiled UnityScript calls to run a for-in loop.</summary>
	public static class UnityRuntimeServices {
		public static IEnumerator GetEnumerator(object collection) { return ((IEnumerable)collection).GetEnumerator(); }

		/// <summary>Writes a changed loop value back to a collection of value types; references need nothing.</summary>
		public static void Update(IEnumerator enumerator, object value) { }
	}
}
