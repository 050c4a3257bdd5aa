// Stand-in for NGUI's UISlider: a value from 0 to 1; a change sends OnSliderChange(value) to
// eventReceiver.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    public GameObject eventReceiver;

    [SerializeField] float rawValue = 1f;

    public float sliderValue
    {
        get { return rawValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == rawValue) return;
            rawValue = v;
            if (eventReceiver != null) eventReceiver.SendMessage("OnSliderChange", rawValue);
        }
    }
}
