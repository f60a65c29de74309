/*
 * Holds one elliptical orbit record as a plain property bag that sqlite-net maps to a table row,
 * with orbital elements, derived orbit values and display settings, and no logic of its own.
 */
using System;
using SQLite;

namespace Evrerel.Sky
{
	/// <summary>
	/// Represents one elliptical object in the database
	/// </summary>
	public class EllipticalObject
	{
        /// <summary>
        /// sqlite-net uses id as the table's primary key, so two rows cannot share the same id.
        /// </summary>
        [PrimaryKey]
        public int id { get; set; }

        public SkyObjectType type { get; set; }
        public string name { get; set; }
        
		// Firdt order variables
        public double epoch { get; set; }
		public double period { get; set; }
		public double semiMajorAxis { get; set; }
		public double eccentricity { get; set; }
		public double inclination { get; set; }
		public double ascendingNode { get; set; }
		public double argOfPericenter { get; set; }

		// Second order variables
		public double meanAnomaly { get; set; }
		/// <summary>
		/// These derived values are stored as given; no code here computes them from the
		/// first-order elements or keeps the two sets in step.
		/// </summary>
		public double pericenterDistance { get; set; }
		public double timeOfPericenter { get; set; }
		public double meanMotion { get; set; }
		public double trueAnomaly { get; set; }
		public double apocenterDistance { get; set; }
		
		// 3D model
		public int hasModel { get; set; }
        
		/// <summary>
		/// Unlike hasModel, which is an int, this flag is a bool, so callers test the two
		/// differently.
		/// </summary>
		public bool hasTexture { get; set; }

        public float radius { get; set; }
        public float fakeRadiusScale { get; set; }
        public float albedo { get; set; }

        public String descriptionURL { get; set; }
        public String info { get; set; }
        public bool fromServer { get; set; }
	}
}
