using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using UnityEngine;

namespace Evrerel.Service {
	/// <summary>
	/// Notices the server defines for the app, each bound to a tag (a screen, or "launch"): the
	/// document at url/appId is fetched once, and a notice marked "once" is not shown again.
	/// </summary>
	public class ServerNotificationCenter {
		public delegate void AlertHandler(string identifier, string title, string text, string okTitle, string cancelTitle, Action<string> onAlert);

		readonly string url;
		readonly string shownPath;
		JsonElement[] notices;

		public ServerNotificationCenter(string appId, string url) {
			this.url = url + "/" + appId;
			shownPath = Path.Combine(Application.persistentDataPath, "notices-shown.txt");
		}

		/// <summary>
		/// Shows the tag's notices through the handler; true when one was shown.
		/// </summary>
		public bool TryShowAlert(string tag, AlertHandler handler) {
			var shown = new List<string>(File.Exists(shownPath) ? File.ReadAllLines(shownPath) : new string[0]);
			var any = false;
			foreach (var notice in Notices) {
				var id = notice.GetProperty("id").GetString();
				var once = notice.TryGetProperty("once", out var o) && o.GetBoolean();
				if (notice.GetProperty("tag").GetString() != tag || once && shown.Contains(id)) {
					continue;
				}
				if (once) {
					File.AppendAllLines(shownPath, new[] { id });
				}
				handler(id, Text(notice, "title"), Text(notice, "text"), Text(notice, "ok"), Text(notice, "cancel"), null);
				any = true;
			}
			return any;
		}

		static string Text(JsonElement notice, string name) {
			JsonElement value;
			return notice.TryGetProperty(name, out value) ? value.GetString() : null;
		}

		JsonElement[] Notices {
			get {
				if (notices == null) {
					notices = new JsonElement[0];
					try {
						using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) }) {
							var document = JsonDocument.Parse(client.GetStringAsync(url).Result);
							var list = new List<JsonElement>();
							foreach (var notice in document.RootElement.GetProperty("notices").EnumerateArray()) {
								list.Add(notice.Clone());
							}
							notices = list.ToArray();
						}
					} catch (Exception e) {
						Debug.Log("No server notices: " + e.Message);
					}
				}
				return notices;
			}
		}
	}
}
