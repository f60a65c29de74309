using System;
using System.Collections.Generic;
using UnityEngine;

namespace Evrerel.Interface
{
    /// <summary>
    /// Two-state button: normalControl shows while it is up, pressedControl while it is held.
    /// MouseManager presses it and calls OnButtonClick when it is released over it.
    /// </summary>
    public class Button : Control
    {
        /// <summary>
        /// The enabled buttons, the latest last.
        /// </summary>
        internal static readonly List<Button> enabledButtons = new List<Button>();

        public Action<Button> OnButtonClick;
        public Control normalControl;
        public Control pressedControl;

        void OnEnable()
        {
            enabledButtons.Add(this);
            Pressed = false;
        }

        void OnDisable()
        {
            enabledButtons.Remove(this);
        }

        internal bool Pressed
        {
            set
            {
                if (normalControl != null)
                    normalControl.SetActive(!value);
                if (pressedControl != null)
                    pressedControl.SetActive(value);
            }
        }

        internal bool Contains(Vector2 point)
        {
            Vector2 half = size/2;
            Vector2 center = GetPosition();
            return new Rect(center.x - half.x, center.y - half.y, size.x, size.y).Contains(point);
        }

        internal void Click()
        {
            if (OnButtonClick != null)
                OnButtonClick(this);
        }
    }
}
