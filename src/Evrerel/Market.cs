using UnityEngine;

namespace Evrerel {
	/// <summary>
	/// The app store: opens an app's page, with the campaign that sent the user there when one app
	/// promotes another.
	/// </summary>
	public static class Market {
		public static void OpenMarket(string appId, bool promotion = false, string source = null, string campaign = null) {
			var url = "market://details?id=" + appId;
			if (promotion) {
				url += "&referrer=utm_source%3D" + source + "%26utm_campaign%3D" + campaign;
			}
			Application.OpenURL(url);
		}

		/// <summary>
		/// Whether the device has the app: the package manager knows a launch intent for it.
		/// </summary>
		public static bool IsAppInstalled(string bundleId) {
			using (var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (var activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
			using (var manager = activity.Call<AndroidJavaObject>("getPackageManager"))
			using (var intent = manager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleId)) {
				return intent != null;
			}
		}
	}
}
