using System.Collections.Generic;

namespace Evrerel.Sky {
	/// <summary>
	/// An object with an info panel: facts, figures and the values shown for each key.
	/// </summary>
	public interface IInfoObject {
		string[] GetFactsIdentifiers();
		string GetFiguresKind();
		string GetInfographicsKind();
		/// <summary>
		/// The formatted value of a key, or null when the key is not shown.
		/// </summary>
		string GetValueForKey(string key, double JD, SkyObject sun, INavigator navigator);
		string galleryTag { get; }
		bool Allowed3D { get; }
		bool AtlasAvailability { get; }
		List<string> Missions { get; }
	}
}
