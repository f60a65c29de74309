/*
 * Exposes three static read-only strings named for install conversion tracking, each initialized
 * empty.
 */
using UnityEngine;
public static class AdWordsIDs{
	public static readonly string installConversionID = string.Empty;
	public static readonly string installLabel = string.Empty;
	public static readonly string installValue = string.Empty;
}
