/*
 * Component holding one public Color value for other scripts to read.
 */
using UnityEngine;

public class ColorSelector : MonoBehaviour
{
    public Color color;
}
