/*
 * Exposes one static read-only string holding the Flurry API key.
 */
using UnityEngine;
public static class FlurryID{	
	public static readonly string flurryID = "YOUR_FLURRY_API_KEY";
}
