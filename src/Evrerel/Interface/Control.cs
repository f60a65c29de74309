using System;
using UnityEngine;

namespace Evrerel.Interface
{
    /// <summary>
    /// Resolution-independent layout node. Sizes and borders are in design units, scaled by
    /// PixelScale into pixels. Positions are in pixels with y up, the centre relative to the
    /// parent's centre, and are written to the transform's local position.
    /// </summary>
    public class Control : MonoBehaviour
    {
        /// <summary>
        /// MIN_SIDE measures BorderMin from the parent's left or bottom edge, CENTER shifts the
        /// centre by BorderMin, and MAX_SIDE measures it inwards from the right or top edge.
        /// </summary>
        public enum anchor { MIN_SIDE, CENTER, MAX_SIDE }

        /// <summary>
        /// NONE keeps the design size; PARENT takes the parent's size. finalScaleType is the value
        /// plus one.
        /// </summary>
        public enum Scale { NONE = -1, PARENT = 0 }

        public Vector2 DesignSize;
        public anchor[] Anchor = new anchor[] { anchor.CENTER, anchor.CENTER };
        public Vector2 BorderMin;
        public Scale relativeScale = Scale.NONE;
        public float alpha = 1f;
        public string colorTag;

        public Vector2 size;
        public Vector2 position;
        public Vector3 local_position;
        public int finalScaleType;
        public float finalAlpha;

        Control layoutParent;

        public static float PixelScale
        {
            get { return Utils.PixelScale(1); }
        }

        public virtual void Awake()
        {
            local_position = transform.localPosition;
        }

        /// <summary>
        /// Lays out this control as the whole screen, then its children. The control's own
        /// transform is not moved.
        /// </summary>
        public void Layout()
        {
            layoutParent = null;
            finalAlpha = alpha;
            size = new Vector2(Screen.width, Screen.height);
            position = Vector2.zero;
            OnLayout();
            LayoutChildren();
        }

        /// <summary>
        /// Lays out this control inside the parent, or inside the screen when the parent is null,
        /// then its children.
        /// </summary>
        public virtual void Layout(Control parent)
        {
            layoutParent = parent;
            Vector2 psize = parent != null ? parent.size : new Vector2(Screen.width, Screen.height);
            finalAlpha = alpha * (parent != null ? parent.finalAlpha : 1f);
            finalScaleType = Math.Min(1, Math.Max(0, (int)relativeScale + 1));
            size = finalScaleType == 1 ? psize : DesignSize*PixelScale;
            position = new Vector2(Offset(Anchor[0], psize.x, size.x, BorderMin.x), Offset(Anchor[1], psize.y, size.y, BorderMin.y));

            Vector3 positionWithZ = new Vector3(position.x, position.y, transform.localPosition.z);
            if (local_position != positionWithZ)
            {
                local_position = positionWithZ;
                transform.localPosition = positionWithZ;
            }

            OnLayout();
            LayoutChildren();
        }

        static float Offset(anchor side, float parentSize, float mySize, float border)
        {
            switch (side)
            {
                case anchor.MIN_SIDE:
                    return -parentSize/2 + mySize/2 + border*PixelScale;
                case anchor.MAX_SIDE:
                    return parentSize/2 - mySize/2 - border*PixelScale;
                default:
                    return border*PixelScale;
            }
        }

        void LayoutChildren()
        {
            LayoutChildren(transform, this);
        }

        /// <summary>
        /// Lays out the active controls right under the transform inside the parent, or inside
        /// the screen when the parent is null.
        /// </summary>
        public static void LayoutChildren(Transform transform, Control parent)
        {
            foreach (Transform child in transform)
            {
                Control control = child.GetComponent<Control>();
                if (control != null && child.gameObject.activeSelf)
                    control.Layout(parent);
            }
        }

        /// <summary>
        /// Called after each layout of this control, before its children.
        /// </summary>
        public virtual void OnLayout()
        {
        }

        public Vector2 GetSize()
        {
            return size;
        }

        /// <summary>
        /// The centre in screen pixels, from the bottom-left corner, as touches are given.
        /// </summary>
        public Vector2 GetPosition()
        {
            Vector2 origin = layoutParent != null ? layoutParent.GetPosition() : new Vector2(Screen.width, Screen.height)/2;
            return origin + position;
        }

        public void SetActive(bool value)
        {
            gameObject.SetActive(value);
        }
    }
}
