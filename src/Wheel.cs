using UnityEngine;


// Wheel data for a car
public class Wheel
{
    public WheelCollider collider;          //unity components containing footprint-like data
    public Transform      wheelGraphic;     //wheel graphic that are positioned by collider

    /// <summary>
    /// Constructor sets nothing, so both fields stay null until assigned.
    /// </summary>
    public Wheel()
    {
        
    }
}
