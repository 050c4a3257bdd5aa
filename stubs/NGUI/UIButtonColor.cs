// Stand-in for NGUI's UIButtonColor: tints the widget on its object while toggled; a click flips
// isToggled.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public Color pressed = new Color(0.7f, 0.7f, 0.7f, 1f);
    public bool isToggled;

    Color mNormal;
    bool mHasNormal;

    void OnClick()
    {
        isToggled = !isToggled;
        UIWidget w = GetComponent<UIWidget>();
        if (w == null) return;
        // The widget's colour before the first change is its normal colour.
        if (!mHasNormal)
        {
            mNormal = w.color;
            mHasNormal = true;
        }
        w.color = isToggled ? pressed : mNormal;
    }
}
