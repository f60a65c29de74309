/*
 * A caption text sprite anchored at its minimum sides, placed from BorderMin in design units and
 * hit-tested only when fully opaque. InfoCaptions sets its target alpha, BorderMin and center each
 * frame and then calls Layout.
 */
using System;
using System.Linq;
using UnityEngine;
using Evrerel.Sky;
using Evrerel.Interface;
using Evrerel.MathLib;

public class Caption : SpriteText
{
    public Vector3 center;
    public SkyObject captionedObject;
    public float screenPosAlphaMultiplier;
    public Vector2 halfArea;
    public float dstAlpha;
    
    public override void Awake()
    {
        base.Awake();
        Anchor[0] = Control.anchor.MIN_SIDE;
        Anchor[1] = Control.anchor.MIN_SIDE;

        base.Awake();          
    }
    
    public override void Layout(Control parent)
    {
        // A caption that is invisible, and was invisible at its last layout, is not repositioned.
        float a = alpha;
        if ((finalAlpha == 0f) && (a == 0f))
            return;

        finalAlpha = a;

        int auto_add = 1;
        Vector2 psize = new Vector2(Screen.width, Screen.height);
        Vector2 ppos = Vector2.zero;

        finalScaleType = Math.Min(1, Math.Max(0, (int)relativeScale + auto_add));
        size = DesignSize*PixelScale;
        Vector2 my = size;
        // Position is relative to the screen centre: with screen 800x600, size 100x20, zero
        // BorderMin and PixelScale 1, position is (-350,-290), putting the caption's corner at the
        // screen's corner.
        Vector2 border_add = -psize/2 + my/2 + BorderMin*PixelScale;

        position = ppos + border_add;

        Vector3 positionWithZ = new Vector3(position.x, position.y, transform.localPosition.z);
        if (local_position != positionWithZ)
        {
            local_position = positionWithZ;
            transform.localPosition = positionWithZ;
        }

        OnLayout();
    }
    public bool Contains(Vector2 pos)
    {
        // Alpha returns the target alpha, so a caption that is fading out can't be hit.
        if (Alpha != 1f) return false;
        const float BORDER = 5;
        float w = PixelScale*BORDER;
        float h, wt;
        Rect rt;
        wt = GetSize().x;
        h = GetSize().y;
        // The hit box is the caption's size padded by 5 design pixels on every side, centred on
        // its position.
        rt = new Rect(GetPosition().x - wt*0.5f - w, GetPosition().y - h*0.5f - w, wt + w*2, h + w*2);
        if (rt.Contains(pos))
        {
            Debug.Log(Text + " hit");
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Setting snaps both the current and the target alpha; reading gives the target.
    /// </summary>
    public float Alpha { get{ return dstAlpha; } set { alpha = value; dstAlpha = value; } }
    /// <summary>
    /// Slightly more than half the design size, so the overlap test in InfoCaptions keeps a small
    /// gap between captions.
    /// </summary>
    public Vector2 HalfCaptionArea { get { return DesignSize*0.6f; } }
}
