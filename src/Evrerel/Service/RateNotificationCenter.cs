using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using UnityEngine;

namespace Evrerel.Service {
	/// <summary>
	/// When to ask the user to rate the app: the server's rules (document at url/appId) give, per
	/// tag, how many times the tag must come up before the prompt; the user's answer is kept, and
	/// once the user has rated, or sent feedback, the prompt does not come again.
	/// </summary>
	public class RateNotificationCenter {
		public enum UserActionType {
			Like,
			NoFeedback,
			WithFeedback,
			Ignore
		}

		readonly string url;
		readonly string statePath;
		Dictionary<string, int> rules;

		public bool? filteringEnabled { get; private set; }

		public RateNotificationCenter(string appId, string url) {
			this.url = url + "/" + appId;
			statePath = Path.Combine(Application.persistentDataPath, "rate-state.txt");
		}

		/// <summary>
		/// Counts the tag's coming up, and calls show when its rule is met; true when it did.
		/// </summary>
		public bool TryShow(string tag, Action show) {
			var state = ReadState();
			if (state.ContainsKey(UserActionType.Like.ToString()) || state.ContainsKey(UserActionType.WithFeedback.ToString())) {
				return false;
			}
			int needed;
			if (tag == null || !Rules.TryGetValue(tag, out needed)) {
				return false;
			}
			int count;
			state.TryGetValue(tag, out count);
			state[tag] = ++count;
			var due = count >= needed;
			if (due) {
				state.Remove(tag);
			}
			WriteState(state);
			if (due) {
				show();
			}
			return due;
		}

		/// <summary>
		/// Keeps the user's answer to the prompt.
		/// </summary>
		public void ChangeState(UserActionType action) {
			var state = ReadState();
			state[action.ToString()] = 1;
			WriteState(state);
		}

		Dictionary<string, int> Rules {
			get {
				if (rules == null) {
					rules = new Dictionary<string, int>();
					try {
						using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) }) {
							var document = JsonDocument.Parse(client.GetStringAsync(url).Result).RootElement;
							JsonElement filtering;
							if (document.TryGetProperty("filtering", out filtering)) {
								filteringEnabled = filtering.GetBoolean();
							}
							foreach (var rule in document.GetProperty("rules").EnumerateArray()) {
								rules[rule.GetProperty("tag").GetString()] = rule.GetProperty("after").GetInt32();
							}
						}
					} catch (Exception e) {
						Debug.Log("No rate rules: " + e.Message);
					}
				}
				return rules;
			}
		}

		Dictionary<string, int> ReadState() {
			var state = new Dictionary<string, int>();
			if (File.Exists(statePath)) {
				foreach (var line in File.ReadAllLines(statePath)) {
					var at = line.LastIndexOf('=');
					state[line.Substring(0, at)] = int.Parse(line.Substring(at + 1));
				}
			}
			return state;
		}

		void WriteState(Dictionary<string, int> state) {
			var lines = new List<string>();
			foreach (var entry in state) {
				lines.Add(entry.Key + "=" + entry.Value);
			}
			File.WriteAllLines(statePath, lines);
		}
	}
}
