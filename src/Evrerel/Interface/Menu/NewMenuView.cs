using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Evrerel.Interface.Menu {
	/// <summary>
	/// The menu screen, built from a JSON file: {"root": id, "items": {id: {"title": key, "rows":
	/// [{"id", "title", "action", "parameter"}]}}}. Titles are keys of the "menu" strings. It shows
	/// one item at a time, its title on top and its rows below; tapping a row runs the row's
	/// action on the controller. Back returns to the item it came from, and closes at the root.
	/// </summary>
	public class NewMenuView : Panel {
		public SpriteText titleText;
		public Control content;
		public Button rowTemplate;

		IMenuController controller;
		MenuBuilder builder;
		JsonElement items;
		readonly List<string> opened = new List<string>();
		readonly List<Button> rows = new List<Button>();
		int scrollRow;

		public void Init(IMenuController controller, MenuBuilder builder, string menuJsonPath) {
			this.controller = controller;
			this.builder = builder;
			var menu = JsonSerializer.Deserialize<JsonElement>(Utils.LoadTextFromStreamingAssets(menuJsonPath));
			items = menu.GetProperty("items");
			OpenItem(menu.GetProperty("root").GetString(), null, false);
			// A closed menu opens again at its root.
			OnDidClose += _ => {
				if (opened.Count > 1) {
					opened.RemoveRange(1, opened.Count - 1);
					Show(opened[0]);
				}
			};
		}

		/// <summary>
		/// Shows the item's rows at once; arg and animated are not used.
		/// </summary>
		public void OpenItem(string itemId, object arg, bool animated) {
			Show(itemId);
			opened.Add(itemId);
		}

		/// <summary>
		/// Scrolls the rows so that this one is at the top.
		/// </summary>
		public void ScrollToRow(int row) {
			scrollRow = Math.Max(0, Math.Min(row, rows.Count - 1));
			LayoutRows();
		}

		public override void OnBackButtonPressed() {
			if (opened.Count > 1) {
				opened.RemoveAt(opened.Count - 1);
				Show(opened[opened.Count - 1]);
			} else {
				Close();
			}
		}

		void Show(string itemId) {
			JsonElement item;
			if (!items.TryGetProperty(itemId, out item)) {
				throw new ArgumentException("No menu item: " + itemId);
			}
			foreach (var row in rows) {
				row.SetActive(false);
				Destroy(row.gameObject);
			}
			rows.Clear();
			titleText.Text = Localization.Localize(item.GetProperty("title").GetString(), "menu");
			foreach (var r in item.GetProperty("rows").EnumerateArray()) {
				var id = r.GetProperty("id").GetString();
				if (!controller.IsItemEnabled(id)) {
					continue;
				}
				var title = Localization.Localize(r.GetProperty("title").GetString(), "menu");
				var row = builder.CreateRow(rowTemplate, content, id, title, controller.DefaultItemHeight);
				row.Anchor = new Control.anchor[] { Control.anchor.CENTER, Control.anchor.MAX_SIDE };
				var action = r.GetProperty("action").GetString();
				var parameter = Parameter(r);
				row.OnButtonClick = _ => {
					controller.PlayClick();
					controller.PerformAction(action, parameter);
				};
				rows.Add(row);
			}
			scrollRow = 0;
			LayoutRows();
		}

		static string Parameter(JsonElement row) {
			JsonElement p;
			if (!row.TryGetProperty("parameter", out p) || p.ValueKind == JsonValueKind.Null) {
				return null;
			}
			return p.ValueKind == JsonValueKind.String ? p.GetString() : p.GetRawText();
		}

		/// <summary>
		/// Stacks the rows down from under the title, the scrolled-off ones and those past the
		/// bottom of the screen hidden, and lays them out so they can be pressed.
		/// </summary>
		void LayoutRows() {
			float height = controller.DefaultItemHeight;
			float screen = Screen.height / Control.PixelScale;
			for (int i = 0; i < rows.Count; i++) {
				float top = height * (1 + i - scrollRow);
				rows[i].BorderMin = new Vector2(0, top);
				rows[i].SetActive(i >= scrollRow && top + height <= screen);
			}
			content.alpha = OpenProgress;
			content.Layout();
		}

		protected override void Update() {
			base.Update();
			LayoutRows();
		}
	}
}
