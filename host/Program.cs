using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Evrerel;
using Evrerel.Interface;
using UnityEngine;

/// <summary>
/// The start: does the engine's part. It builds the splash scene, which loads "Main", runs frames,
/// and reads typed commands, one a line; after each it prints what the screen shows. Outside
/// actions (URLs, the store, mail, ads, analytics) are printed as they happen.
/// </summary>
public static class Program {
	const int FramesPerSecond = 60;

	public static int Main(string[] args) {
		Start();
		Print();
		string line;
		while ((line = Console.ReadLine()) != null) {
			var words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) {
				continue;
			}
			Console.WriteLine("> " + line.Trim());
			var rest = words.Length > 1 ? words[1] : string.Empty;
			switch (words[0]) {
				case "tap":
					Tap(rest);
					break;
				case "drag":
					var n = rest.Split(' ').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
					Drag(new Vector2(n[0], n[1]), new Vector2(n[2], n[3]));
					break;
				case "back":
					Back();
					break;
				case "wait":
					Run(float.Parse(rest, CultureInfo.InvariantCulture));
					break;
				case "pause":
					PlayerLoop.Broadcast("OnApplicationPause", true);
					Run(0.5f);
					break;
				case "resume":
					PlayerLoop.Broadcast("OnApplicationPause", false);
					Run(1);
					break;
				case "push":
					AndroidJavaObject.UnitySendMessage("NotificationScript", "OnPushReceived", rest);
					Run(0.5f);
					break;
				case "lowmemory":
					AndroidJavaObject.UnitySendMessage("MemoryWarningListener", "WarningCallback", "low memory");
					Run(0.5f);
					break;
				case "install":
					AndroidJavaObject.installed.Add(rest);
					break;
				case "quit":
					return 0;
				default:
					Console.WriteLine("unknown command: " + words[0]);
					continue;
			}
			Print();
			if (Application.actions.Contains("quit")) {
				return 0;
			}
		}
		return 0;
	}

	/// <summary>
	/// Starts the app on the splash, as the device does, and runs its first three seconds.
	/// </summary>
	public static void Start() {
		Registry.Register();
		Application.identifier = "org.example.signs";
		Application.version = "1.0";
		Application.productName = "Twelve Signs";
		Application.LoadLevelAdditiveAsync("Splash");
		Run(3);
	}

	public static void Run(float seconds) {
		for (int i = 0; i < seconds * FramesPerSecond; i++) {
			PlayerLoop.Frame();
		}
	}

	/// <summary>
	/// Presses the button, menu row or alert button of that name with a touch at its centre.
	/// </summary>
	public static void Tap(string name) {
		var button = UnityEngine.Object.FindObjectsOfType<Button>().LastOrDefault(b => string.Equals(b.name, name, StringComparison.OrdinalIgnoreCase));
		if (button == null) {
			Console.WriteLine("no button " + name);
			return;
		}
		var point = button.GetPosition();
		Touch(point, TouchPhase.Began);
		Touch(point, TouchPhase.Ended);
		Run(1.5f);
	}

	public static void Drag(Vector2 from, Vector2 to) {
		Touch(from, TouchPhase.Began);
		for (int i = 1; i <= 10; i++) {
			Touch(from + (to - from) * (i / 10f), TouchPhase.Moved);
		}
		Touch(to, TouchPhase.Ended);
		Run(0.5f);
	}

	public static void Back() {
		Input.keysDown.Add(KeyCode.Escape);
		PlayerLoop.Frame();
		Input.keysDown.Clear();
		Run(1);
	}

	static void Touch(Vector2 point, TouchPhase phase) {
		Input.touches = new[] { new Touch { position = point, phase = phase } };
		PlayerLoop.Frame();
		Input.touches = new Touch[0];
	}

	/// <summary>
	/// The visible texts, the open panels and alerts.
	/// </summary>
	static void Print() {
		foreach (var text in UnityEngine.Object.FindObjectsOfType<SpriteText>()) {
			if (!string.IsNullOrEmpty(text.Text) && text.alpha > 0) {
				Console.WriteLine("  " + Path(text.transform) + ": " + text.Text.Replace("\n", " / "));
			}
		}
		foreach (var panel in UnityEngine.Object.FindObjectsOfType<Panel>()) {
			if (!panel.IsClosed) {
				Console.WriteLine("  [open] " + panel.name);
			}
		}
	}

	static string Path(Transform transform) {
		return transform.parent == null || transform.parent.name == "Screen" ? transform.name : transform.parent.name + "/" + transform.name;
	}
}
