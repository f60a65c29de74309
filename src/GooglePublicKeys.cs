/*
 * Holds three assignable static strings for Base64-encoded public key parts.
 */
using UnityEngine;
using System;

public static class GooglePublicKeys
{
	public static string ModulusBase64 = String.Empty;
	public static string ExponentBase64 = String.Empty;
	public static string PublicBase64 = String.Empty;
}
