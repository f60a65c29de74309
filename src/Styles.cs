using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The app's theme: colours and font sizes by key, read from Resources/Styles/Default, each line
/// "key = #RRGGBBAA" or "key = size".
/// </summary>
public class Styles {
	static Styles instance;

	readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
	readonly Dictionary<string, int> fontSizes = new Dictionary<string, int>();

	public static Styles Instance {
		get {
			if (instance == null) {
				instance = new Styles();
			}
			return instance;
		}
	}

	Styles() {
		var asset = Resources.Load("Styles/Default") as TextAsset;
		foreach (var line in asset.text.Split('\n')) {
			var at = line.IndexOf('=');
			if (at < 0) {
				continue;
			}
			var key = line.Substring(0, at).Trim();
			var value = line.Substring(at + 1).Trim();
			if (value.StartsWith("#")) {
				colors[key] = Evrerel.Interface.SpriteText.ParseColor(value.Substring(1));
			} else {
				fontSizes[key] = int.Parse(value, CultureInfo.InvariantCulture);
			}
		}
	}

	/// <summary>
	/// The colour of the key; white when the theme has none.
	/// </summary>
	public Color ColorByKey(string key) {
		Color color;
		return colors.TryGetValue(key, out color) ? color : Color.white;
	}

	/// <summary>
	/// The colour of the key, or else of the default key.
	/// </summary>
	public Color ColorByKey(string key, string defaultKey) {
		return colors.ContainsKey(key) ? colors[key] : ColorByKey(defaultKey);
	}

	/// <summary>
	/// The font size of the key; 0 when the theme has none, which leaves a text's own size.
	/// </summary>
	public int FontSizeByKey(string key) {
		int size;
		return fontSizes.TryGetValue(key, out size) ? size : 0;
	}
}
