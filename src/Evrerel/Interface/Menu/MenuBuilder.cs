using UnityEngine;

namespace Evrerel.Interface.Menu {
	/// <summary>
	/// Makes the rows of a menu from the menu's row template.
	/// </summary>
	public class MenuBuilder {
		static readonly MenuBuilder instance = new MenuBuilder();

		public static MenuBuilder Instance {
			get { return instance; }
		}

		/// <summary>
		/// A copy of the template under parent, named after the row's id so it can be found by
		/// name, with the title as its label and the given height in design units.
		/// </summary>
		public Button CreateRow(Button template, Control parent, string id, string title, float height) {
			var row = Object.Instantiate(template, parent.transform);
			row.name = id;
			row.DesignSize.y = height;
			Label(row.normalControl, title);
			Label(row.pressedControl, title);
			row.SetActive(true);
			return row;
		}

		static void Label(Control control, string title) {
			var text = control as SpriteText;
			if (text != null) {
				text.Text = title;
			}
		}
	}
}
