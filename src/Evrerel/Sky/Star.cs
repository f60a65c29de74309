/*
 * Holds one star's catalogue data in a SQLite-mapped row, and derives what the star shows on
 * screen. The stored data are the B-V index, spectral type and the indexed HR, HIP and HD numbers;
 * properties marked Ignore are computed instead of stored. From these it builds info-panel values
 * by key, search terms, a catalogue comment and a sort key. Title and priorityString stay null
 * until UpdateDerivedFields fills them, which Compare and Title trigger on first use.
 */
using UnityEngine;
using System.Collections.Generic;
using SQLite;
using System;

namespace Evrerel.Sky {
	public class Star : StaticObject, IInfoObject, IComparable<Star> {

		public Star() : base() {
		}

		public float bv {
			get;
			set;
		}

		[Ignore]
		public Color color {
			get {
				return SkyUtils.ColorFromBV(bv);
			}
		}
		
		public string spectralType {
			get;
			set;
		}
		
		[Indexed]
		public int HR {
			get;
			set;
		}


		[Indexed]
		public int HIP {
			get;
			set;
		}

		[Indexed]
		public int HD {
			get;
			set;
		}

		/// <summary>
		/// Sorts by the prefixed display key from UpdateDerivedFields, unlike CompareTo, which
		/// orders by id. Each star's key is built first if it is still missing.
		/// </summary>
		public static int Compare(Star a, Star b) {
			if (a.priorityString == null) a.UpdateDerivedFields();
			if (b.priorityString == null) b.UpdateDerivedFields();

			return string.Compare(a.priorityString, b.priorityString);
		}

		public int CompareTo(Star other) {
			// A null star sorts before any star.
			if (other == null) return 1;
			return this.id.CompareTo(other.id);
		}

		public override SkyObjectType type {
			get {
				return SkyObjectType.Star;
			}
		}

		public override string tag {
			get {
				return "hr" + this.HR;
			}
		}

		public override double targetFov {
			get {
				return 4;
			}
		}

		public override double fakeDistance {
			get {
				// A zero distance gets the farthest value, and known distances are capped at the
				// same 1e12. For example, a distance of 10 gives 5e8.
				if (distance == 0) return 1e12;
				return Math.Min(distance*5e7, 1e12);
			}
		}

		public string[] GetFactsIdentifiers() {
			return new string[] { "Star" };
		}

		public string GetFiguresKind() {
			return "star";
		}

		public string GetInfographicsKind() {
			return null;
		}

		[Ignore]
		public float MagnitudeIndex {
			get {
				// Brighter stars get larger values, kept within 2 to 32. Magnitude 5 gives
				// 10^-1·50 = 5, while magnitude 0 gives 50, which is clamped to 32.
				return Mathf.Clamp(Mathf.Pow(10, -this.magnitude / 5f) * 50, 2, 32);
			}
		}

		public string GetValueForKey(string key, double JD, SkyObject sun, INavigator navigator) {

			if (key == "RA") {
				return FormatUtils.HourToString(this.ra);
			}
			else if (key == "DEC") {
				return FormatUtils.DegreeToString(this.dec, true);
			}
			else if (key == "VISUAL_MAGNITUDE") {
				return FormatUtils.FormatValue(this.magnitude);
			}
			else if (key == "ABSOLUTE_MAGNITUDE") {
				return this.distance != 0 ? FormatUtils.FormatValue(this.magnitude + 5 * (1 + Math.Log10(1 / this.distance))) : "-";
			}
			else if (key == "AZM") {
				return FormatUtils.DegreeToString(GetAzimuth(JD, navigator), true);
			}
			else if (key == "ALT") {
				return FormatUtils.DegreeToString(GetAltitude(JD, navigator), true);
			}
			else if (key == "CONSTELLATION") {
				return this.constellation != null ? Localization.Localize("name_"+this.constellation, category: "name") : null;
			}
			else if (key == "DISTANCE_FROM_SUN") {
				return this.distance != 0 ? FormatUtils.FormatDistanceLY(FormatUtils.PC2LY * this.distance) : "-";
			}
			else if (key == "OTHER_CATALOG") {
				return this.Comment;
			}
			else if (key == "SPECTRAL_CLASS") {
				return this.spectralType;
			}
			
			return null;
		}

		public string galleryTag {
			get {
				return this.tag;
			}
		}

		public bool Allowed3D {
			get {
				return true;
			}
		}

		public bool AtlasAvailability {
			get {
				return false;
			}
		}

		public List<string> Missions {
			get {
				return null;
			}
		}

		void UpdateDerivedFields() {
			var key = "name_"+this.tag;
			var localName = Localization.Localize(key, category: "name");
			// The code treats getting the key itself back as the sign that no translation exists.
			if (key == localName) {
				// We don't have a localized name
				if (this.name == null) {
					// Some of the stars doesn't have a name (only HIP or HR if less than 10000)
					if ((this.HR > 0) && (this.HR < 10000))
						this.name = "HR " + this.HR;
					else
						this.name = "HIP " + this.HIP;
					this.priorityString = this.name;
					this.title = this.name;
				}
				else {
					var constellationTranslated = Localization.Localize("name_"+this.constellation, category: "name");
					// Names starting with a digit or a lower code are joined with no space. For
					// example, "61" with "Cygnus" gives " Cygnus61", and the single leading space
					// separates these keys from the two-space localized ones.
					this.priorityString = " " + constellationTranslated + (name[0] <= '9' ? string.Empty : " ") + name;
					this.title = this.name + " " + constellationTranslated;
				}
			}
			else {
				// Localized names get two leading spaces, unlike the one space used for
				// constellation-based names.
				this.priorityString = "  " + localName;
				this.title = localName;
			}
		}

		public override string Title {
			get {
				if (this.title == null)
					UpdateDerivedFields();
				return this.title;
			}
		}

		public override IList<string> Search {
			get {
				// The list is built once and then cached. It holds the title, each catalogue
				// number both bare and prefixed, and the localized word for stars.
				if (this.search == null) {
					this.search = new List<string>();
					this.search.Add(Title);
					if (this.HIP > 0) {
						this.search.Add(this.HIP.ToString());
						this.search.Add("HIP " + this.HIP);
					}
					if ((this.HR > 0) && (this.HR < 10000)) {
						this.search.Add(this.HR.ToString());
						this.search.Add("HR " + this.HR);
					}
					if (this.HD > 0) {
						this.search.Add(this.HD.ToString());
						this.search.Add("HD " + this.HD);
					}
					this.search.Add(Localization.Localize("Stars"));
				}
				return this.search;
			}
		}

		public override string Comment {
			get {
				// Joins the present catalogue numbers with ", ". For example, HIP 5 and HD 9 give
				// "HIP 5, HD 9". When no number is present the comment stays null, so it is
				// rebuilt on every call.
				if (comment == null) {
					if (this.HIP > 0) {
						this.comment = "HIP " + this.HIP;
						if (((this.HR > 0) && (this.HR < 10000)) || (this.HD > 0)) this.comment += ", ";
					}
					if ((this.HR > 0) && (this.HR < 10000)) {
						this.comment += "HR " + this.HR;
						if (this.HD > 0) this.comment += ", ";
					}
					if (this.HD > 0) {
						this.comment += "HD " + this.HD;
					}
				}
				return comment;
			}
		}

        [Ignore]
        public string priorityString {
            get; set;
        }

		public override Texture Icon {
			get {
				// Screens with a pixel scale of 2 or more load the "@2x" texture.
				var densityString = Utils.PixelScale(1) >= 2 ? "@2x" : string.Empty;
				return Resources.Load("Textures/Interface/Search/Stars/Star"+densityString) as Texture;
			}
		}

		public override string ToString() {
			return string.Format("[Star: id={0}, constellation={1}, HR={2}, HIP={3}]",
			                     this.id, this.constellation, this.HR, this.HIP);
		}
    }
}
