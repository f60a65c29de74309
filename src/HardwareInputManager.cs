using System;
using UnityEngine;

/// <summary>
/// Polls the hardware keys; the back key arrives as Escape.
/// </summary>
public static class HardwareInputManager
{
    public static event Action BackPressed;

    public static void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            BackPressed.Raise();
    }
}
