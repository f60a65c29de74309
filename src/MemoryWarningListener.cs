/*
 * On a memory warning, unloads unused assets and forces a garbage collection.
 */
using System;
using UnityEngine;

public class MemoryWarningListener : MonoBehaviour
{
	public void WarningCallback(string msg)
	{
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
}
