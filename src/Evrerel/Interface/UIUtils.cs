using System;
using UnityEngine;

namespace Evrerel.Interface
{
    public static class UIUtils
    {
        /// <summary>
        /// Colours the controls under root, and gives each text with a fontTag its size; a size of
        /// 0 leaves the text's own.
        /// </summary>
        public static void ChangeStyleRecursively(Transform root, Func<string, Color> colorByKey, Func<string, int> fontSizeByKey)
        {
            ColorizeRecursively(root, colorByKey);
            foreach (SpriteText text in root.GetComponentsInChildren<SpriteText>(true))
            {
                if (string.IsNullOrEmpty(text.fontTag))
                    continue;
                int fontSize = fontSizeByKey(text.fontTag);
                if (fontSize > 0)
                {
                    text.characterSize = fontSize;
                    // Measures the text again at its new size.
                    text.Text = text.Text;
                }
            }
        }

        /// <summary>
        /// Gives each text and sprite under root with a colorTag the colour of its tag.
        /// </summary>
        public static void ColorizeRecursively(Transform root, Func<string, Color> colorByKey)
        {
            foreach (Control control in root.GetComponentsInChildren<Control>(true))
            {
                if (string.IsNullOrEmpty(control.colorTag))
                    continue;
                if (control is SpriteText)
                    ((SpriteText)control).color = colorByKey(control.colorTag);
                else if (control is Sprite)
                    ((Sprite)control).color = colorByKey(control.colorTag);
            }
        }
    }
}
