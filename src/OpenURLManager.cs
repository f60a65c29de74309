using UnityEngine;

/// <summary>
/// Opens the system pages of this app.
/// </summary>
public class OpenURLManager : MonoBehaviour
{
    public bool CanOpenSettings()
    {
        return Application.platform == RuntimePlatform.Android;
    }

    /// <summary>
    /// The system's notification settings of this app.
    /// </summary>
    public void OpenSettings()
    {
        Application.Record("open notification settings of " + Application.identifier);
    }
}
