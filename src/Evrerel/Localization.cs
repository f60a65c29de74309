using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Evrerel {
	/// <summary>
	/// The app's strings, one table a language and category in Resources/Localization/<language>/,
	/// each line "key = value".
	/// </summary>
	public static class Localization {

		public static string activeLanguage = "en";
		public static string systemLanguage = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "iv" ? null : CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;

		static readonly Dictionary<string, Dictionary<string, string>> tables = new Dictionary<string, Dictionary<string, string>>();

		/// <summary>
		/// The string for the key in the category's table, or the key itself when there is none.
		/// </summary>
		public static string Localize(string key, string category = null) {
			string value;
			return Table(category ?? "common").TryGetValue(key, out value) ? value : key;
		}

		static Dictionary<string, string> Table(string category) {
			var path = "Localization/" + activeLanguage + "/" + category;
			Dictionary<string, string> table;
			if (!tables.TryGetValue(path, out table)) {
				table = new Dictionary<string, string>();
				var asset = Resources.Load(path) as TextAsset;
				if (asset != null) {
					foreach (var line in asset.text.Split('\n')) {
						var at = line.IndexOf('=');
						if (at > 0) {
							table[line.Substring(0, at).Trim()] = line.Substring(at + 1).Trim();
						}
					}
				}
				tables[path] = table;
			}
			return table;
		}
	}
}
