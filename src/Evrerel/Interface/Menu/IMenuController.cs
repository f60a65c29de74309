namespace Evrerel.Interface.Menu {
	/// <summary>
	/// What a menu asks of the app: it runs the named actions of its rows and reads and writes the
	/// settings its rows show.
	/// </summary>
	public interface IMenuController {
		void PerformAction(string name, string parameter);
		bool PerformResultAction(string name, string parameter);
		bool IsItemEnabled(string name);
		void PlayClick();
		float DefaultItemHeight { get; }
		bool GetBoolean(string name);
		void SetBoolean(string name, bool value);
		string GetString(string name);
		void SetString(string name, string value);
		float GetFloat(string name);
		void SetFloat(string name, float value);
	}
}
