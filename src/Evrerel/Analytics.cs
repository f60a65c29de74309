/*
 * Turns analytics calls into one line each: category and action, an optional label, and " (timed)"
 * when timed is true. For example, LogEvent("menu", "open", "x", true) gives "menu/open/x
 * (timed)". Screens log as "screen " plus the name. Every overload funnels through Log, which
 * appends to the shared Events list in call order and prints with an "[analytics]" prefix.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Evrerel {
	/// <summary>
	/// Stand-in for the analytics backends: the events and screens are recorded and printed
	/// instead of sent.
	/// </summary>
	public static class Analytics {
		public static readonly List<string> Events = new List<string>();

		public static void LogEvent(string category, string action) {
			Log(category + "/" + action);
		}

		public static void LogEvent(string category, string action, string label) {
			Log(category + "/" + action + "/" + label);
		}

		public static void LogEvent(string category, string action, bool timed) {
			Log(category + "/" + action + (timed ? " (timed)" : string.Empty));
		}

		public static void LogEvent(string category, string action, string label, bool timed) {
			Log(category + "/" + action + "/" + label + (timed ? " (timed)" : string.Empty));
		}

		public static void LogScreen(string screenName) {
			Log("screen " + screenName);
		}

		static void Log(string line) {
			Events.Add(line);
			System.Console.WriteLine("[analytics] " + line);
		}
	}
}
