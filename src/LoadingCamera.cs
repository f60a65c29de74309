/*
 * Each frame, sets the loading camera's orthographic size to half the screen height, places the
 * camera at the origin, and lays out the logo and background.
 */
using UnityEngine;
using Evrerel.Interface;
using Evrerel.Sky;

public class LoadingCamera : Control
{
    public Evrerel.Interface.Sprite logo;
    public Evrerel.Interface.Sprite background;
    
    private Camera loadingCamera;

    void Update()
    {
        if(null == loadingCamera)
            loadingCamera = GetComponent<Camera>();

        loadingCamera.orthographicSize = Screen.height / 2f;
        loadingCamera.transform.position = new Vector3(0, 0, 0);
        Layout();
    }
}
