// Stand-in for NGUI's UIAnchor: only the offset the scripts set (a field, as they write its x/y).
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
    public Vector2 relativeOffset;
}
