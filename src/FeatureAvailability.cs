/*
 * Maps the device quality level from Evrerel.Device.Quality to feature switches and sizes, each by
 * fixed thresholds, for rendering code such as CamerasEffectsManager.
 */
using Evrerel.Sky;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public static class FeatureAvailability
{
    static public bool SupportStarTwinkle
    {
        get { return Evrerel.Device.Quality > 1; }
    }
    
    static public bool SupportStarTrails
    {
        get { return Evrerel.Device.Quality > 2; }
    }
    
    static public int SupportInterfaceBlur
    {
        // Returns a blur downsample level, where 0 means off. Quality above 5 gives 2, and quality
        // above 3 gives 3; for example, quality 4 blurs at level 3. Above 5 the HDR path is
        // preferred, so blur-only mode applies there only when HDR is unavailable.
        get
        {
            if (Evrerel.Device.Quality > 5)
            {
                return 2;
            }
            else if (Evrerel.Device.Quality > 3)
            {
                return 3;
            }
            else
            {
                return 0;
            }
        }
    }
    
    static public bool SupportPreloadSelectedObject
    {
        get
        {
            return true;
        }
    }
    
    static public int StarCoronaResolution
    {
        get
        {
            if (Evrerel.Device.Quality > 8)
            {
                return 1024;
            }
            else
            {
                return 256;
            }
        }
    }
    
    static public int TextureMaxLod
    {
        get
        {
            // Quality above 7 gives 5, above 5 gives 4, and anything else gives 3.
            if (Evrerel.Device.Quality > 7)
            {
                return 5;
            }
            else if (Evrerel.Device.Quality > 5)
            {
                return 4;
            }
            else
            {
                return 3;
            } 
        }
    }
    
    static public bool SupportAtmosphereScatteringInPixel
    {
        get
        {
            return Evrerel.Device.Quality > 8;
        }
    }

    static public bool SupportHDRVisualEffects
    {
        // Requires both quality above 5 and ARGBHalf render-texture support.
        get { return Evrerel.Device.Quality > 5 && CamerasEffectsManager.HDRSupported; }
    }

    static public bool SupportHIEarth
    {
        get { return Evrerel.Device.Quality > 4; }
    }

    static public bool SupportShadows
    {
        get { return Evrerel.Device.Quality > 5; }
    }
}
