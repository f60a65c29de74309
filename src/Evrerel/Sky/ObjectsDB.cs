using System.Collections.Generic;
using UnityEngine;
using SQLite;

namespace Evrerel.Sky {
	/// <summary>
	/// The sky catalogue: an SQLite database in memory, built at first use from the SQL text in
	/// Resources/Catalogue/Sky.
	/// </summary>
	public static class ObjectsDB {

		static SQLiteConnection db;

		static SQLiteConnection DB {
			get {
				if (db == null) {
					var connection = new SQLiteConnection(":memory:");
					var script = (TextAsset)Resources.Load("Catalogue/Sky");
					foreach (var statement in script.text.Split(';')) {
						if (statement.Trim().Length > 0) {
							connection.Execute(statement);
						}
					}
					db = connection;
				}
				return db;
			}
		}

		/// <summary>
		/// All constellations, in catalogue order.
		/// </summary>
		public static IEnumerable<Constellation> ConstellationObjects() {
			return DB.Query<Constellation>("select * from Constellation order by id");
		}

		/// <summary>
		/// The stars of a constellation's figure and its lines.
		/// </summary>
		public static Graph<Star> GetStarsPairs(Constellation constellation) {
			var graph = new Graph<Star>();
			var stars = new Dictionary<int, Star>();
			foreach (var star in DB.Query<Star>("select * from Star where id in (select star1 from ConstellationLine where constellation = ? union select star2 from ConstellationLine where constellation = ?) order by id", constellation.name, constellation.name)) {
				stars[star.id] = star;
				graph.vertices.Add(star);
			}
			foreach (var line in DB.Query<ConstellationLine>("select * from ConstellationLine where constellation = ?", constellation.name)) {
				graph.arcs.Add(new KeyValuePair<Star, Star>(stars[line.star1], stars[line.star2]));
			}
			return graph;
		}

		/// <summary>
		/// The satellite's record, or null.
		/// </summary>
		public static SatelliteObject GetSatellite(int id) {
			return DB.Find<SatelliteObject>(id);
		}

		class ConstellationLine {
			public string constellation { get; set; }
			public int star1 { get; set; }
			public int star2 { get; set; }
		}
	}
}
