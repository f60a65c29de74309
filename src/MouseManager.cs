using UnityEngine;
using Evrerel.Interface;

/// <summary>
/// Per-frame touch and mouse dispatch to the buttons. A press picks the latest enabled button under
/// the pointer; it shows pressed while the pointer stays over it, and its OnButtonClick runs when
/// the pointer is released over it.
/// </summary>
public static class MouseManager
{
    static Button pressed;

    public static void Update()
    {
        Vector2 point = Input.mousePosition;
        if (Input.GetMouseButtonDown(0))
        {
            pressed = null;
            for (int i = Button.enabledButtons.Count - 1; i >= 0; i--)
            {
                if (Button.enabledButtons[i].Contains(point))
                {
                    pressed = Button.enabledButtons[i];
                    pressed.Pressed = true;
                    break;
                }
            }
            return;
        }

        // A button disabled or destroyed while held takes no click.
        if (pressed == null || !Button.enabledButtons.Contains(pressed))
        {
            pressed = null;
            return;
        }

        bool over = pressed.Contains(point);
        if (Input.GetMouseButtonUp(0))
        {
            Button button = pressed;
            pressed = null;
            button.Pressed = false;
            if (over)
                button.Click();
        }
        else
        {
            pressed.Pressed = over;
        }
    }
}
