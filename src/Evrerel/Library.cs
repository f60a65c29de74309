/*
 * Device gathers platform and screen facts, caching most of them in statics filled on first read.
 * It offers a quality level in which DynamicQuality, when set, overrides the computed value. It
 * also builds the text hardware report that AlertManager attaches to rating feedback emails. The
 * extension classes add a dictionary lookup with a default, a renderer's on-screen rectangle,
 * recursive layer setting and a delegate Raise that does nothing on null.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Evrerel {
public static class Device
{
	/// <summary>
	/// Null in these nullable caches means not yet computed; each is filled once by its property
	/// and then kept.
	/// </summary>
	private static int? _quality;
	private static string _platformName;
	private static bool? _isTablet;
	private static bool? isIpad;
	private static bool? isIpad3;

	public static Func<string> GetDeviceAdditionalDescription;

	public static event  System.Action OnQualityChanged;

	/// <summary>
	/// -1 means no override; any other value is returned by Quality as is.
	/// </summary>
	private static int dynamicQuality = -1;
	public static int DynamicQuality {
		get {
			return dynamicQuality;
		}
		set {
			// The event fires only on a real change, and setting -1 returns Quality to the cached
			// computed value.
			if (dynamicQuality != value)
			{
				dynamicQuality = value;
				if (OnQualityChanged != null)
				{
					OnQualityChanged();
				}
			}
		}
	}

	public static int Quality {
		get {
			if (dynamicQuality != -1)
			{
				return dynamicQuality;
			}

			if (_quality == null) {
				// Computed on first read only; ComputeQuality goes through ComputeAndroidQuality,
				// which returns 100.
				_quality = ComputeQuality ();
			}
			return (int)_quality;
		}
	}

	public static string Model {
	 get {
			return SystemInfo.deviceModel;
		}
	}
	
	private static bool IsAtLeast (string model)
	{
		return Model.CompareTo (model) >= 0;
	}

	public static string Name {
		get {
			return Model;
		}
	}

	public static string PlatformName {
		get {
			// Resolved once. WindowsEditor is grouped with the WSA players, and any platform not
			// listed falls to "MacOSX".
			if (_platformName == null) {
				switch (Application.platform) {
				case RuntimePlatform.IPhonePlayer:
					_platformName = "iOS";
					break;
				case RuntimePlatform.Android:
					_platformName = "Android";
					break;
				case RuntimePlatform.WP8Player:
					_platformName = "WP8";
					break;
				case RuntimePlatform.WindowsEditor:
				case RuntimePlatform.WSAPlayerARM:
				case RuntimePlatform.WSAPlayerX64:
				case RuntimePlatform.WSAPlayerX86:
					_platformName = "WSA";
					break;
				default:
					_platformName = "MacOSX";
					break;
				}
			}
			return _platformName;
		}
	}
	
	public static bool IsTablet {
		get {  	     
			if (_isTablet == null) {                
			  // The shorter side in inches must exceed 4.7, e.g. 1536 px at 264 dpi is about 5.8
			  // and counts as a tablet, while 1080 px at 440 dpi is about 2.45; an unknown dpi of
			  // 0 gives false.
			  _isTablet = dpi != 0 ? Mathf.Min (Screen.width, Screen.height) / dpi > 4.7f : false;
			}
			return (bool)_isTablet;
		}
	}

	public static bool IsPortrait {
		get {
			return Screen.height > Screen.width;
		}
	}

	public static float Aspect
	{
		get {
			// Uses the main display's native resolution rather than the current Screen size, so
			// window size and rotation do not change it.
			return Display.main.systemHeight / (float)Display.main.systemWidth;
		}
	}

	private static float _dpi = -1;
	public static float dpi {
			get {
				// -1 marks "not read yet", so Screen.dpi is queried once and then reused.
				if (_dpi == -1) {
				_dpi = Screen.dpi ;
				}
				return _dpi;
			}
	}
	
	public static string ToString ()
	{
		// Reading Quality, IsTablet and dpi here also fills their caches.
		return string.Format ("[Device:\nModel: {0}\nName: {1}\nQuality: {2}\nIsTablet: {3}\nAspect: {4}\nDPI: {5}]", Model, Name, Quality, IsTablet, Aspect, dpi);
	}
		
	private static int ComputeQuality ()
	{
		return ComputeAndroidQuality ();
	}

	static float ComputeIOSDPI ()
	{
		return Screen.dpi;
	}

	public static bool IsIpad {
		get {
			if (isIpad == null) {
				isIpad = Model.StartsWith ("iPad");
			}
			return (bool)isIpad;
		}
	}

	public static bool IsIpad3 {
		get {
			if (isIpad3 == null) {
				isIpad3 = Model.StartsWith ("iPad3,1") ||
						 Model.StartsWith ("iPad3,2") ||
						 Model.StartsWith ("iPad3,3");
			}
			return (bool)isIpad3;
		}
	}

	public static bool IsInSplitMode {
		get {
			return false;
		}
	}

	private static int ComputeIOSQuality ()
	{
		// Prefixes are checked from the highest tier down, e.g. "iPhone5,2" gives 5, and a model
		// matching none of them gives 100.
		if (Model.StartsWith ("iPhone6") || Model.StartsWith ("iPad4")) {
			return 6;
		}
		if (Model.StartsWith ("iPhone5")) {
			return 5;
		}
		if (Model.StartsWith ("iPhone4") || Model.StartsWith ("iPad2") || Model.StartsWith ("iPad3") || Model.StartsWith ("iPod5")) {
			return 4;
		}
		if (Model.StartsWith ("iPhone3") || Model.StartsWith ("iPad1") || Model.StartsWith ("iPod4")) {
			return 3;
		}
		if (Model.StartsWith ("iPhone2") || Model.StartsWith ("iPod3")) {
			return 2;
		}
		if (Model.StartsWith ("iPhone1") || Model.StartsWith ("iPod2") || Model.StartsWith ("iPod1")) {
			return 1;
		}
		return 100;
	}

	private static int ComputeAndroidQuality ()
	{
		return 100;
	}

	public static bool Is12HourFormat
	{
		get {
			// Each read creates a new Java object, released after the call, and needs the Android
			// plugin class on the device.
			using (AndroidJavaObject res = new AndroidJavaObject( "com.renranix.plugin.AmPlugin")) {
				return !res.Call<bool> ("Is24HourFormat");
			}
		}
	}

	/// <summary>
	/// Each entry is a "Label: value" line; the language lines appear only when set, and
	/// GetDeviceAdditionalDescription's text is appended as is, with no newline added.
	/// </summary>
	public static string GetDeviceDescription()
	{
		string version = GetVersionString();
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		sb.AppendFormat("{0}: {1}\n", "OS", SystemInfo.operatingSystem);
		sb.AppendFormat("{0}: {1}\n", "Model", SystemInfo.deviceModel);
		sb.AppendFormat("{0}: {1}\n", "Version ", version);
		sb.AppendFormat("{0}: {1}\n", "System Memory Size", SystemInfo.systemMemorySize);
		sb.AppendFormat("{0}: {1}\n", "Graphics Memory Size", SystemInfo.graphicsMemorySize);
		sb.AppendFormat("{0}: {1}\n", "Graphics Device ID", SystemInfo.graphicsDeviceID);
		sb.AppendFormat("{0}: {1}\n", "Graphics Device Vendor ID", SystemInfo.graphicsDeviceVendorID);
		sb.AppendFormat("{0}: {1}\n", "Graphics API Version", SystemInfo.graphicsDeviceVersion);
		sb.AppendFormat("{0}: {1}\n", "Graphics ShaderLevel", SystemInfo.graphicsShaderLevel);
		sb.AppendFormat("{0}: {1}\n", "Graphics ComputeShaders", SystemInfo.supportsComputeShaders);
		sb.AppendFormat("{0}: {1}\n", "Graphics RenderTextures", SystemInfo.supportsRenderTextures);
		sb.AppendFormat("{0}: {1}\n", "ProcessorType", SystemInfo.processorType);
		sb.AppendFormat("{0}: {1}\n", "ProcessorCount", SystemInfo.processorCount);
		sb.AppendFormat("{0}: {1}\n", "Accelerometer", SystemInfo.supportsAccelerometer ? "Yes" : "No");
		sb.AppendFormat("{0}: {1}\n", "Gyroscope", SystemInfo.supportsGyroscope ? "Yes" : "No");
		sb.AppendFormat("{0}: {1}\n", "Location Service", SystemInfo.supportsLocationService ? "Yes" : "No");

		if (Localization.activeLanguage != null)
		{
			sb.AppendFormat("{0}: {1}\n", "Active Language", Localization.activeLanguage);
		}
		if (Localization.systemLanguage != null)
		{
			sb.AppendFormat("{0}: {1}\n", "System Language", Localization.systemLanguage);
		}

		if (GetDeviceAdditionalDescription != null)
		{
			sb.Append(GetDeviceAdditionalDescription());
		}

		return sb.ToString();
	}

	public static string GetVersionString()
	{
		// Bundle id, version and git hash, separated by single spaces.
		return string.Format("{0} {1} {2}", Versions.BundleId, Versions.Version, Versions.GitHash);
	}
}
}
public static class DictionaryExtensions 
{
	/// <summary>
	/// A missing key returns defaultValue without inserting it; omitted, that is default(Value),
	/// e.g. null or 0.
	/// </summary>
	public static Value GetOrElse<Key, Value>(this IDictionary<Key, Value> dictionary, Key key, Value defaultValue = default(Value))
	{
		Value value;

		return dictionary.TryGetValue(key, out value) ? value : defaultValue;		
	}
}
public static class GameObjectExtensions 
{
	public static Rect GetObjectScreenRect(this GameObject go, Camera cam, float border)
	{
		Renderer renderer = go.GetComponent<Renderer> ();
		Bounds bound = renderer.bounds;
		Vector3 center = renderer.bounds.center;
		
		var extents = bound.extents;
		var x = extents.x;
		var y = extents.y;
		var z = bound.extents.z;
		
		// All eight box corners are projected, since after rotation or perspective any of them can
		// be the extreme on screen.
		Vector2[] corners2D =new Vector2[8] {
			cam.WorldToScreenPoint(center + new Vector3(-x, y, z)),
			cam.WorldToScreenPoint(center + new Vector3(x, y, z)),
			cam.WorldToScreenPoint(center + new Vector3(x, -y, z)),
			cam.WorldToScreenPoint(center + new Vector3(-x, -y, z)),
			
			cam.WorldToScreenPoint(center + new Vector3(-x, y, -z)),
			cam.WorldToScreenPoint(center + new Vector3(x, y, -z)),
			cam.WorldToScreenPoint(center + new Vector3(x, -y, -z)),
			cam.WorldToScreenPoint(center + new Vector3(-x, -y, -z))
		};
		
		// The minimum trackers start at the far edge and the maximum trackers at 0, so the first
		// corner replaces them; screen y grows upward, so top is the largest y.
		float left = cam.pixelWidth;
		float right = 0;
		float top = 0;
		float bottom = cam.pixelHeight;
		
		foreach (Vector2 corner in corners2D) {
			left = Mathf.Min(left, corner.x);
			right = Mathf.Max(right, corner.x);
			top = Mathf.Max(top, corner.y);
			bottom = Mathf.Min(bottom, corner.y);
		}

		// The border grows the box outward before clamping to the camera's pixels, e.g. corners
		// spanning x 100 to 300 with border 10 give left 90 and right 310.
		left = Mathf.Clamp(left - border, 0, cam.pixelWidth);
		top = Mathf.Clamp(top + border, 0, cam.pixelHeight);
		right = Mathf.Clamp(right + border, 0, cam.pixelWidth);
		bottom = Mathf.Clamp(bottom - border, 0, cam.pixelHeight);

		return new Rect (left, bottom, right - left, top - bottom);
	}

	public static void SetLayerRecursively(this GameObject gameObject, int layer) 
	{
		gameObject.layer = layer;
		// Enumerating a Transform yields its direct children, and the recursion reaches every
		// descendant depth-first.
		foreach (Transform item in gameObject.transform) {
			SetLayerRecursively(item.gameObject, layer);
		}
	}
}

public static class Extensions 
{
	/// <summary>
	/// As an extension method it can be called on a null delegate, which lets AlertManager fire
	/// optional events and callbacks without its own null check.
	/// </summary>
	public static void Raise(this System.Action @event)
	{
		if (@event != null)
			@event();
	}

	public static void Raise<T>(this System.Action<T> @event, T param)
	{
		if (@event != null)
			@event(param);
	}
}
