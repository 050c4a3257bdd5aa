// Stand-in for NGUI's UIButtonColor: tints the widget on its object while hovered, pressed or
// toggled; a click flips isToggled.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public Color hover = new Color(0.9f, 0.9f, 0.9f, 1f);
    public Color pressed = new Color(0.7f, 0.7f, 0.7f, 1f);
    public bool isToggled;

    Color mNormal;
    bool mHasNormal;

    void OnClick()
    {
        isToggled = !isToggled;
        Apply(isToggled, pressed);
    }

    void OnPress(bool isPressed)
    {
        Apply(isPressed || isToggled, pressed);
    }

    void OnHover(bool isOver)
    {
        Apply(isOver || isToggled, isToggled ? pressed : hover);
    }

    // The widget's colour before the first change is its normal colour.
    void Apply(bool tinted, Color tint)
    {
        UIWidget w = GetComponent<UIWidget>();
        if (w == null) return;
        if (!mHasNormal)
        {
            mNormal = w.color;
            mHasNormal = true;
        }
        w.color = tinted ? tint : mNormal;
    }
}
