/*
 * Shows a splash while the main scene loads. It creates the loading camera from a prefab and,
 * after the first frame ends, starts an additive asynchronous load of "Main". It then fades the
 * logo and background out, and finally hides the loading camera and destroys its own object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Evrerel;
using Evrerel.MathLib;

public class RunApplication : MonoBehaviour 
{
    /// <summary>
    /// Static reference used to destroy this object once the fade has finished.
    /// </summary>
    static RunApplication instance;
    LoadingCamera loadingCam;

    bool loading = false;
    bool cameraDontClear = false;
    float splashAlpha = 1;

    void Awake()
    {
        Object prefabCam = Resources.Load("LoadingScreen/LoadingCamera");
        GameObject loadingCamInstance = (GameObject) Instantiate(prefabCam);
        loadingCamInstance.name = "LoadingCamera";
        loadingCam = loadingCamInstance.GetComponent<LoadingCamera>();
    }

    // Use this for initialization
    IEnumerator Start () 
    {
        instance = this;
        Application.backgroundLoadingPriority = ThreadPriority.High;
        // The splash runs at 10 fps with high loading priority so the scene load gets the device's
        // time; the main scene raises the frame rate to 60.
        Application.targetFrameRate = 10;
        yield break;
    }

    IEnumerator Wait()
    {
        // Waiting for the end of the frame lets the first splash frame be rendered before loading
        // begins.
        yield return new WaitForEndOfFrame();
        StartCoroutine(LoadLevel());
    }

    IEnumerator LoadLevel()
    {
        Application.LoadLevelAdditiveAsync("Main");
        yield break;
    }	

    void Update()
    {
        if(!loading)
        {
            // The flag makes sure the load starts only once.
            loading = true;
            StartCoroutine(Wait());
        }

        if(!cameraDontClear && loadingCam != null)
        {
            Camera cam = loadingCam.GetComponent<Camera>();
            // Done once: after this the loading camera stops clearing the screen.
            cam.clearFlags = CameraClearFlags.Nothing;


            cameraDontClear = true;
        }

        if(splashAlpha == 0)
        {
            if(loadingCam != null)
                loadingCam.gameObject.SetActive(false);

            // Hides the loading camera, then removes this object together with its splash logic.
            DestroyImmediate(instance.gameObject);
            instance = null;
        }
        else
        {
            // The step passed to go_to is capped at 0.03, so a 0.1 s frame at 10 fps still moves
            // the fade by only 0.03.
            float k = Mathf.Clamp(Time.deltaTime, 0.0f, 0.03f);

            MathEx.go_to(ref splashAlpha, 0, k);

            if(loadingCam != null)
            {
                // Sine easing: a splashAlpha of 0.5 shows as about 0.71 and 0.1 as about 0.16, so
                // the fade drops fastest near the end.
                float gradualAlpha =  Mathf.Sin(splashAlpha * Mathf.PI / 2);
                loadingCam.background.alpha = gradualAlpha;
                loadingCam.logo.alpha = gradualAlpha;
            }
        }
    }	
}
