/*
 * Builds a planet's features and categories, each in file order, from one text file. A feature's
 * kind is the category index as written, and nothing checks it against the categories read.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Evrerel.MathLib;

namespace Evrerel.Sky.Atlas {
	/// <summary>
	/// Reads a planet's atlas from StreamingAssets/Atlas/&lt;planet&gt;.txt: lines
	/// "category,&lt;name&gt;", then "feature,&lt;category index&gt;,&lt;lon&gt;,&lt;lat&gt;,&lt;size km&gt;,&lt;name&gt;".
	/// </summary>
	public static class LocationConverter {
		public static void LoadDataBinary(string planetName, out FeatureData[] features, out Category[] categories) {
			var path = Path.Combine(Application.streamingAssetsPath, "Atlas", planetName + ".txt");
			if (!File.Exists(path)) {
				throw new FileLoadException("No atlas for " + planetName, path);
			}
			var featureList = new List<FeatureData>();
			var categoryList = new List<Category>();
			foreach (var line in File.ReadAllLines(path)) {
				// The split limit of 6 keeps any commas in the name, so
				// "feature,2,10.5,-3.25,120,Foo, Bar" gives the name "Foo, Bar". Lines with any
				// other first field are skipped.
				var fields = line.Split(new[] { ',' }, 6);
				if (fields[0] == "category") {
					categoryList.Add(new Category { name = fields[1] });
				} else if (fields[0] == "feature") {
					// The invariant culture makes '.' the decimal point on every device locale.
					var lon = float.Parse(fields[2], CultureInfo.InvariantCulture);
					var lat = float.Parse(fields[3], CultureInfo.InvariantCulture);
					// drawSize is not read from the file and stays 0, and no category's fdIndexes
					// is filled here.
					featureList.Add(new FeatureData {
						kind = int.Parse(fields[1], CultureInfo.InvariantCulture),
						lon = lon,
						lat = lat,
						realSize = float.Parse(fields[4], CultureInfo.InvariantCulture),
						name = fields[5],
						loc = MathEx.LonLatDegToDecart(lon, lat)
					});
				}
			}
			features = featureList.ToArray();
			categories = categoryList.ToArray();
		}
	}
}
