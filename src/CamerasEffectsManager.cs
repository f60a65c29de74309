/*
 * Renders a registered set of cameras by hand into temporary render targets, so that post effects
 * can be applied and a blurred copy of the frame can be handed to shaders. Each Update,
 * UpdateVisualEffectSupport picks one mode from the quality switches in FeatureAvailability and
 * the effect components found in Awake. The modes are HDR (bloom and tonemapping, then blur), blur
 * only, or none. When a mode is entered, the registered cameras are disabled and the BLUR_ON
 * keyword is set. OnPreRender then draws the main cameras first and the pre-blur cameras over
 * them, blits the result to the screen and blurs it into _BluredTargetTexture.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class CamerasEffectsManager : MonoBehaviour
{
    /// <summary>
    /// Temporary targets from RenderTexture.GetTemporary, owned here and given back with
    /// ReleaseTemporary; rtHDR and rtLDR are always allocated and released as a pair, and rt is
    /// used only by the blur-only mode.
    /// </summary>
    public RenderTexture rtHDR = null;
    public RenderTexture rtLDR = null;
    public RenderTexture rt = null;
    private BloomOptimized bloomEffect;
    private Tonemapping tonemappingEffect;
    private BlurOptimized blurEffect;
    /// <summary>
    /// Both lists are kept in ascending depth order, so lower-depth cameras render first and later
    /// ones draw over them.
    /// </summary>
    public List<Camera> mainCameras = new List<Camera>();
    public List<Camera> preBlurCameras = new List<Camera>();
    /// <summary>
    /// Mode applied by the last UpdateVisualEffectSupport; at most one of the two is true, because
    /// blur mode requires HDR mode to be unavailable.
    /// </summary>
    private bool isVisualEffectsActiveHDR = false;
    private bool isVisualEffectsActiveBlur = false;
    /// <summary>
    /// Set only by CheckVisualEffectSupport, which runs once in Awake.
    /// </summary>
    private bool canUseBloomEffect = false;
    private bool canUseTonemappingEffect = false;
    private bool canUseBlurEffect = false;
    /// <summary>
    /// Set in Awake; when several managers exist, the last one to wake is the one returned.
    /// </summary>
    private static CamerasEffectsManager instance;
    public Material simpleMat;
    
    public void CheckVisualEffectSupport()
    {
        // Bloom and tonemapping are switched together because the HDR path runs one after the
        // other; if either component is missing or fails CheckResources, both are off.
        if (bloomEffect != null && bloomEffect.CheckResources() &&
            tonemappingEffect != null && tonemappingEffect.CheckResources())
        {
            canUseBloomEffect = true;
            canUseTonemappingEffect = true;
        }
        else
        {
            canUseBloomEffect = false;
            canUseTonemappingEffect = false;
        }
        
        if (blurEffect != null && blurEffect.CheckResources())
        {
            canUseBlurEffect = true;
        }
        else
        {
            canUseBlurEffect = false;
        }
    }

    public void UpdateVisualEffectSupport()
    {
        // HDR wins whenever it is available, and blur is considered only otherwise, so both flags
        // never come out true. For example, quality 5 gives no HDR and SupportInterfaceBlur 3, so
        // blur-only mode is chosen if the blur component is usable.
        bool hdrSupport = FeatureAvailability.SupportHDRVisualEffects &&
            canUseBloomEffect && canUseTonemappingEffect;
        bool blurSupport = !hdrSupport && FeatureAvailability.SupportInterfaceBlur > 0 &&
            canUseBlurEffect;
        
        // Targets of a mode being left are freed first, and cameras are touched only when the
        // overall on/off state flips below. Switching from HDR to blur therefore releases rtHDR
        // and rtLDR but leaves the cameras disabled, and rt is allocated on the next OnPreRender.
        if (!hdrSupport && isVisualEffectsActiveHDR)
        {
            DisableHDREffects();
        }
        if (!blurSupport && isVisualEffectsActiveBlur)
        {
            DisableBlurEffects();
        }
        if ((hdrSupport || blurSupport) != (isVisualEffectsActiveHDR || isVisualEffectsActiveBlur))
        {
            if (hdrSupport || blurSupport)
            {
                EnableEffects();
            }
            else
            {
                DisableAllEffects();
            }
        }
            
        // Stored only after the calls above, which compare against the previous mode.
        isVisualEffectsActiveBlur = blurSupport;
        isVisualEffectsActiveHDR = hdrSupport;
    }
    
    public static CamerasEffectsManager Instance { get { return instance; } }
    
    public static bool HDRSupported
    {
        get
        {
            // The HDR path renders the scene into an ARGBHalf texture, so that format must be
            // supported.
            return SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGBHalf);
        }
    }

    private void Awake()
    {
        instance = this;
        
        // The effect components are looked up on this GameObject only; a missing one turns its
        // flags off in CheckVisualEffectSupport.
        bloomEffect = gameObject.GetComponent<BloomOptimized>();
        tonemappingEffect = gameObject.GetComponent<Tonemapping>();
        blurEffect = gameObject.GetComponent<BlurOptimized>();
        CheckVisualEffectSupport();
    }

    private void Update()
    {
        UpdateVisualEffectSupport();
    }

    /// <summary>
    /// Releases the targets and hands the cameras back; the next Update after a re-enable starts
    /// the effects again.
    /// </summary>
    private void OnDisable()
    {
        DisableHDREffects();
        DisableBlurEffects();
        // Cameras are restored only when a mode was active, since otherwise they were never
        // disabled here.
        if (isVisualEffectsActiveHDR || isVisualEffectsActiveBlur)
        {
            DisableAllEffects();
        }
        // Clearing both flags makes the next Update see a state change and call EnableEffects
        // again.
        isVisualEffectsActiveHDR = false;
        isVisualEffectsActiveBlur = false;
    }

    /// <summary>
    /// Registered cameras are disabled so Unity no longer draws them itself; OnPreRender renders
    /// them by hand in depth order instead. Cameras destroyed since they were registered are
    /// dropped first.
    /// </summary>
    private void EnableEffects()
    {
        mainCameras.RemoveAll(camera => camera == null);
        preBlurCameras.RemoveAll(camera => camera == null);
        foreach (var camera in mainCameras)
        {
            camera.enabled = false;
        }
        foreach (var camera in preBlurCameras)
        {
            camera.enabled = false;
        }
        
        // Sorting again here also covers cameras whose depth changed after they were added.
        mainCameras.Sort((Camera x, Camera y) => { return x.depth.CompareTo(y.depth); });
        preBlurCameras.Sort((Camera x, Camera y) => { return x.depth.CompareTo(y.depth); });
        // A global keyword, so every shader with a BLUR_ON variant switches at once.
        Shader.EnableKeyword("BLUR_ON");
    }

    private void DisableHDREffects()
    {
        // rtLDR is not checked on its own because it is always allocated and released together
        // with rtHDR.
        if(rtHDR != null)
        {
            RenderTexture.ReleaseTemporary(rtHDR);
            RenderTexture.ReleaseTemporary(rtLDR);
            rtHDR = null;
            rtLDR = null;
        }
    }
    
    private void DisableBlurEffects()
    {
        if(rt != null)
        {
            RenderTexture.ReleaseTemporary(rt);
            rt = null;
        }
    }
    
    
    private void DisableAllEffects()
    {
        foreach (var camera in mainCameras)
        {
            if (camera != null)
            {
                camera.enabled = true;
                // Clearing targetTexture sends the camera back to the screen, undoing the target
                // the render methods left on the main cameras.
                camera.targetTexture = null;
            }
        }
        foreach (var camera in preBlurCameras)
        {
            if (camera != null)
            {
                camera.enabled = true;
                camera.targetTexture = null;
            }
        }
        
        Shader.DisableKeyword("BLUR_ON");
    }

    private void RenderCamerasOnlyBlur()
    {
        // SupportInterfaceBlur is 2 or 3 whenever this mode is active, and it is used directly as
        // the blur downsample setting.
        blurEffect.downsample = FeatureAvailability.SupportInterfaceBlur;
        
        int width = Screen.width;
        int height = Screen.height;
        // The target is kept across frames and reallocated only when the screen size changes, for
        // example on a resize from 1280x720 to 1920x1080.
        if (rt != null)
        {
            if (width != rt.width || height != rt.height)
            {
                RenderTexture.ReleaseTemporary(rt);
                rt = RenderTexture.GetTemporary(width, height, 24);
            }
        }
        else
        {
            rt = RenderTexture.GetTemporary(width, height, 24);
        }
        // Marks the old contents as not needed, so the main cameras draw into a target whose
        // previous frame need not be preserved.
        rt.DiscardContents(true, true);
        rt.DiscardContents();

        for(int i = 0; i != mainCameras.Count; ++i)
        {
            var camera = mainCameras[i];
            camera.targetTexture = rt;        
            camera.Render();
        }
        
        Rect fullRect = new Rect(0, 0, width, height);
        for (int i = 0; i != preBlurCameras.Count; ++i)
        {
            Camera camera = preBlurCameras[i];
            // A camera covering only part of the screen is rendered at its own pixel size into a
            // scratch texture with a full viewport, then pasted as a quad at its pixel rect. For
            // example, a 400x300 camera at (100,50) gets a 400x300 scratch texture drawn over the
            // rect from (100,50) to (500,350). A full-screen camera renders straight into the
            // shared buffers.
            if (camera.pixelRect != fullRect)
            {
                RenderTexture tmp = RenderTexture.GetTemporary(camera.pixelWidth, camera.pixelHeight, 0);
                tmp.DiscardContents(true, false);
                Rect rectTmp = camera.pixelRect;
                Rect viewportTmp = camera.rect;
                camera.rect = new Rect(0, 0, 1, 1);
                camera.targetTexture = tmp;
                camera.Render();
                // Viewport and target are put back right after rendering, so the camera's own
                // settings are unchanged for the next frame.
                camera.rect = viewportTmp;
                camera.targetTexture = null;
                Graphics.SetRenderTarget(rt.colorBuffer, rt.depthBuffer);
                GL.PushMatrix();
                // Pixel-space projection, so rectTmp, given in screen pixels, maps directly onto
                // the target.
                GL.LoadPixelMatrix(0, width, 0, height);
                simpleMat.mainTexture = tmp;
                simpleMat.SetPass(0);
                GLExt.DrawQuad(rectTmp);
                GL.PopMatrix();
                RenderTexture.ReleaseTemporary(tmp);
            }
            else
            {
                camera.SetTargetBuffers(rt.colorBuffer, rt.depthBuffer);        
                camera.Render();
                camera.targetTexture = null;
            }
        }
        
        // The screen receives the unblurred frame; only then is rt blurred in place and published
        // for shaders that sample the blurred background.
        Graphics.Blit(rt, null as RenderTexture);
        if (canUseBlurEffect)
        {
            blurEffect.OnRenderImage(rt, rt);
            Shader.SetGlobalTexture("_BluredTargetTexture", rt);
        }
    }

    private void RenderCameras()
    {
        int width = Screen.width;
        int height = Screen.height;
        if (rtHDR != null)
        {
            if (width != rtHDR.width || height != rtHDR.height)
            {
                RenderTexture.ReleaseTemporary(rtHDR);
                RenderTexture.ReleaseTemporary(rtLDR);
                // The HDR target carries 24-bit scene depth; the LDR target has none and borrows
                // rtHDR's depth buffer below.
                rtHDR = RenderTexture.GetTemporary(width, height, 24, RenderTextureFormat.ARGBHalf);
                rtLDR = RenderTexture.GetTemporary(width, height, 0);
            }
        }
        else
        {
            rtHDR = RenderTexture.GetTemporary(width, height, 24, RenderTextureFormat.ARGBHalf);
            rtLDR = RenderTexture.GetTemporary(width, height, 0);
        }
        rtHDR.DiscardContents(true, true);
        rtLDR.DiscardContents();

        for(int i = 0; i != mainCameras.Count; ++i)
        {
            var camera = mainCameras[i];
            camera.targetTexture = rtHDR;        
            camera.Render();
        }
        
        // Bloom works in place on the HDR image, and tonemapping then writes the result into
        // rtLDR, on which the pre-blur cameras draw.
        if (canUseBloomEffect && canUseTonemappingEffect)
        {
            bloomEffect.OnRenderImage(rtHDR, rtHDR);
            tonemappingEffect.OnRenderImage(rtHDR, rtLDR);
        }
        
        Rect fullRect = new Rect(0, 0, width, height);
        for (int i = 0; i != preBlurCameras.Count; ++i)
        {
            Camera camera = preBlurCameras[i];
            if (camera.pixelRect != fullRect)
            {
                RenderTexture tmp = RenderTexture.GetTemporary(camera.pixelWidth, camera.pixelHeight, 0);
                tmp.DiscardContents();        
                Rect rectTmp = camera.pixelRect;
                Rect viewportTmp = camera.rect;
                camera.rect = new Rect(0, 0, 1, 1);
                camera.targetTexture = tmp;
                camera.Render();
                camera.rect = viewportTmp;
                camera.targetTexture = null;
                // LDR colour with HDR depth lets the pre-blur cameras depth-test against the main
                // scene while drawing after tonemapping.
                Graphics.SetRenderTarget(rtLDR.colorBuffer, rtHDR.depthBuffer);
                GL.PushMatrix();
                GL.LoadPixelMatrix(0, width, 0, height);
                simpleMat.mainTexture = tmp;
                simpleMat.SetPass(0);
                GLExt.DrawQuad(rectTmp);
                GL.PopMatrix();
                RenderTexture.ReleaseTemporary(tmp);
            }
            else
            {
                camera.SetTargetBuffers(rtLDR.colorBuffer, rtHDR.depthBuffer);        
                camera.Render();
                camera.targetTexture = null;
            }
        }
        
        Graphics.Blit(rtLDR, null as RenderTexture);
        if (canUseBlurEffect)
        {
            blurEffect.OnRenderImage(rtLDR, rtLDR);
            Shader.SetGlobalTexture("_BluredTargetTexture", rtLDR);
        }
    }

    /// <summary>
    /// Unity calls this before the camera on this GameObject renders, so the hand-rendered frame is
    /// produced ahead of it; HDR takes priority, and with no mode active nothing is drawn here.
    /// </summary>
    private void OnPreRender()
    {
        if(isVisualEffectsActiveHDR)
        {
            RenderCameras();
        }
        else if (isVisualEffectsActiveBlur)
        {
            RenderCamerasOnlyBlur();
        }
    }
    
    /// <summary>
    /// Registered main cameras stay disabled while an effect mode is active, and draw themselves
    /// otherwise; the list is kept in depth order so later cameras draw over earlier ones.
    /// </summary>
    public void AddMainCamera(Camera camera)
    {
        camera.enabled = !(isVisualEffectsActiveHDR || isVisualEffectsActiveBlur);
        mainCameras.Add(camera);
        mainCameras.Sort((Camera x, Camera y) => { return x.depth.CompareTo(y.depth); });
    }
    
    public void RemoveMainCamera(Camera camera)
    {
        // Re-enabled regardless of mode, so a camera leaving the list draws itself again.
        camera.enabled = true;
        mainCameras.Remove(camera);
    }
    
    public void AddPreBlurCamera(Camera camera)
    {
        // Its enabled state is left as it is; EnableEffects disables pre-blur cameras when a mode
        // is entered.
        preBlurCameras.Add(camera);
        preBlurCameras.Sort((Camera x, Camera y) => { return x.depth.CompareTo(y.depth); });
    }
    
    public void RemovePreBlurCamera(Camera camera)
    {
        preBlurCameras.Remove(camera);
    }
}
