// Stand-in for the anti-cheat asset's ObscuredPrefs: the values are kept plainly, as key=value lines in a file in the
// working folder, so that they last to the next start as a phone's prefs do. A missing key reads as 0.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace CodeStage.AntiCheat.ObscuredTypes {

	public static class ObscuredPrefs {
		const string file = "ObscuredPrefs.txt";

		static Dictionary<string, string> Read() => File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();

		static string Get(string key) => Read().TryGetValue(key, out string value) ? value : "0";

		static void Set(string key, string value) {
			Dictionary<string, string> values = Read();
			values[key] = value;
			File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
		}

		public static int GetInt(string key) => int.Parse(Get(key), CultureInfo.InvariantCulture);
		public static float GetFloat(string key) => float.Parse(Get(key), CultureInfo.InvariantCulture);
		public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
		public static void SetFloat(string key, float value) => Set(key, value.ToString("R", CultureInfo.InvariantCulture));
	}
}
