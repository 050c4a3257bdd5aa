// Stand-in for NGUI's TweenColor: Play runs mFactor towards 1 (forward) or 0 (reverse) over
// duration seconds, colours the widget on its object with Color.Lerp(from, to, mFactor), then
// sends callWhenFinished to eventReceiver.
using UnityEngine;

public class TweenColor : MonoBehaviour
{
    public Color from = Color.white;
    public Color to = Color.white;
    public float duration = 1f;
    public float mFactor;
    public string callWhenFinished;
    public GameObject eventReceiver;

    bool mPlaying;
    bool mForward = true;

    public void Play(bool forward)
    {
        mForward = forward;
        mPlaying = true;
        enabled = true;
    }

    void Update()
    {
        if (!mPlaying) return;
        float step = duration > 0f ? Time.deltaTime / duration : 1f;
        mFactor = Mathf.Clamp01(mFactor + (mForward ? step : -step));

        UIWidget w = GetComponent<UIWidget>();
        if (w != null) w.color = Color.Lerp(from, to, mFactor);

        if (mFactor == (mForward ? 1f : 0f))
        {
            mPlaying = false;
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
                eventReceiver.SendMessage(callWhenFinished);
        }
    }
}
