/*
 * Exposes one static read-only string holding the Google Analytics tracking ID.
 */
using UnityEngine;
public static class GoogleAnalyticsID{
	public static readonly string id = "YOUR_GOOGLE_ANALYTICS_TRACKING_ID";
}
