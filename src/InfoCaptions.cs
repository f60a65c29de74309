/*
 * Shows names for the three brightest stars of a StarGraph and keeps them readable.
 * RecreateCaptions builds the caption objects. Each Update projects every star to screen pixels
 * and hides captions behind the viewer or off screen. It then sorts the captions nearest first and
 * hides any that overlap a nearer visible one, before fading each toward its target alpha and
 * laying it out. FindCaptionedObject hit-tests in the same nearest-first order.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Evrerel.Sky;
using Evrerel.MathLib;
using Evrerel.Interface;

public class InfoCaptions : Control
{
    /// <summary>
    /// Shifts captions 12 design pixels below their star on screen; set in Start because it depends
    /// on PixelScale.
    /// </summary>
    Vector3 captionOffset;
    List<Caption> sorted = new List<Caption>();
    List<Star> namedObjects;
    StarGraph starGraph;
    void Start()
    {
        captionOffset = new Vector3(0, 12*PixelScale, 0);
    }
    public void RecreateCaptions(StarGraph graph)
    {
        // Old captions are destroyed even when no new ones are built below, so no captions are
        // shown while an animation runs.
        foreach (Caption c in sorted)
            UnityEngine.Object.Destroy(c.gameObject);             
        sorted.Clear();

        if (InfoState.IsAnimating) return;

        starGraph = graph;
        namedObjects = graph.GetStars();
        if(namedObjects == null || namedObjects.Count == 0)
            return;
        // Lower magnitude means brighter, so ascending order puts the brightest stars first;
        // IsBrighter returns the sign of the difference, for example -1 for magnitudes 0.5 and
        // 1.2.
        namedObjects.Sort((Star x, Star y) => { return IsBrighter(x, y); });
        
        for (int i = 0; i != Math.Min(3, namedObjects.Count); ++i)
        {
            Star star = namedObjects[i];
            Caption captionText = ((GameObject)Instantiate(Resources.Load("Prefabs/Captions/CaptionText"))).GetComponent<Caption>();
            captionText.transform.parent = transform;
            captionText.transform.position = Vector3.zero;
            captionText.gameObject.SetActive(true);
            captionText.Text = star.Title;
            captionText.colorTag = "infoCaption";
            UIUtils.ColorizeRecursively(captionText.transform,
                new Func<string, Color>((string name) =>
                {
                    return Styles.Instance.ColorByKey(name);
                }));
            // Starts transparent, so the caption fades in once Update sets its target.
            captionText.Alpha = 0f;
            captionText.captionedObject = star;
            sorted.Add(captionText);
        }

        // Positions the new captions at once instead of waiting for the next frame.
        Update();
    }

    void Update()
    {
        foreach (Caption s in sorted)
        {
            Star obj = s.captionedObject as Star;
            Vector3 center = (Vector3)CalculateCaptionCenter(obj) - captionOffset;
            s.captionedObject = obj;
            s.center = center;
            s.dstAlpha = 1f;
            // Negative z means the star is behind the viewer.
            if (center.z < 0)
            {
                s.dstAlpha = 0;
            }
            if (center.x < 0 || center.y < 0 || center.x > Screen.width || center.y > Screen.height)
            {
                s.dstAlpha = 0;
            }
            Vector2 fullArea = s.DesignSize;
            // Chosen so Caption.Layout centres the caption on center: with screen 800x600 and
            // center (500,400), its position works out to (100,100) from the screen centre.
            s.BorderMin = new Vector2(center.x, center.y) / PixelScale - fullArea / 2;
        }

        // Nearest first, so in the loop below each caption only has to yield to those before it.
        sorted.Sort((Caption x, Caption y) => { return IsCloserCaptionedObject(x.captionedObject, y.captionedObject); });

        for (int i = 0; i < sorted.Count; ++i)
        {
            Vector3 iCenter = sorted[i].center;
            // Alpha reads the target alpha, which is already settled for every earlier caption, so
            // hidden ones are skipped on both sides.
            float iAlpha = sorted[i].Alpha;
            if (iAlpha == 0)
                continue;

            Vector2 iArea = sorted[i].HalfCaptionArea;
            for (int j = 0; j < i; ++j)
            {
                Vector3 jCenter = sorted[j].center;
                float jAlpha = sorted[j].Alpha;

                if (jAlpha == 0)
                    continue;

                Vector2 jArea = sorted[j].HalfCaptionArea;
                // Converted to design units to match HalfCaptionArea. Two 100x20 captions have
                // half areas of 60x12; with centres 100 apart in x and 10 in y they overlap (100 ≤
                // 120, 10 ≤ 24), so the farther one is hidden.
                Vector3 delta = (iCenter - jCenter) / (PixelScale);

                float dy = Mathf.Abs(delta.y);
                if (dy > (iArea.y + jArea.y))
                {
                    continue;
                }
                float dx = Mathf.Abs(delta.x);
                if (dx > (iArea.x + jArea.x))
                {
                    continue;
                }
                if (sorted[j].dstAlpha != 0)
                {
                    sorted[i].dstAlpha = 0;
                    break;
                }

            }
        }
        foreach (Caption s in sorted)
        {
            // Moves the shown alpha toward the target decided above, then lays the caption out
            // with it.
            MathEx.go_to(ref s.alpha, s.dstAlpha, 2*Time.deltaTime);
            s.Layout(null);
        }
    }

    private Vector3D CalculateCaptionCenter(Star obj)
    {
        Vector3D dir = (starGraph.GetStarPos(obj) - SkyCoreBase.Viewer.Position).normalized;
        // The projection is relative to the screen centre; adding half the screen gives pixel
        // coordinates from the corner, matching the bounds checks in Update.
        return SkyCoreBase.Viewer.WorldToScreenCenteredPoint(ref dir) + new Vector3D(Screen.width/2, Screen.height/2, 0);
    }

    public SkyObject FindCaptionedObject(Vector2 pos)
    {
        foreach (Caption cpt in sorted)
        {
            // The first hit in nearest-first order wins, and only fully opaque captions can be
            // hit.
            if(cpt.Contains(pos))
                return cpt.captionedObject;
        }

        return null;
    }

    public int IsBrighter(Star obj1, Star obj2)
    {
        return Math.Sign(obj1.magnitude - obj2.magnitude);
    }

    public int IsCloserCaptionedObject(SkyObject obj1, SkyObject obj2)
    {
        Star star1 = obj1 as Star;
        Star star2 = obj2 as Star;
        // Objects that are not stars compare as equal.
        if (star1 == null || star2 == null)
            return 0;
        // Squared distances keep the order without a square root; NavigatorPosition is added to
        // both positions alike.
        Vector3D pos1 = starGraph.GetStarPos(star1) - SkyCoreBase.Viewer.Position + SkyCoreBase.NavigatorPosition;
        double dist1 = pos1.sqrMagnitude;
        double dist2 = (starGraph.GetStarPos(star2) - SkyCoreBase.Viewer.Position + SkyCoreBase.NavigatorPosition).sqrMagnitude;

        if (dist1 == dist2)
            return 0;
        
        if (dist1 < dist2)
            return -1;

        return 1;
    }
}
