using System.Collections.Generic;

namespace Evrerel.Sky.Atlas {
	/// <summary>
	/// A kind of feature, with the indexes of its features in the atlas.
	/// </summary>
	public class Category {
		public string name;
		public List<int> fdIndexes = new List<int>();
	}
}
