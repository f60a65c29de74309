using UnityEngine;

/// <summary>
/// A full-screen overlay in color over the camera's picture: its alpha is the cover (1 hides the
/// scene), and it is drawn only while enabled.
/// </summary>
public class CameraFadeScript : MonoBehaviour
{
    public Color color;
}
