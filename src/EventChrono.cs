/*
 * Hides its game object and children after about two seconds of frame time, and Restart starts a
 * fresh two-second countdown.
 */
using UnityEngine;

public class EventChrono : MonoBehaviour
{
    bool chronoStart = false;
    float chrono = 0;

	// Use this for initialization
	void Start ()
    {
        chrono = 0;
        chronoStart = true;
	}

    public void Restart ()
    {
        // Update stops running once the component is disabled, so this must be re-enabled before
        // the timer can advance again.
        enabled = true;
        chrono = 0;
        chronoStart = true;
    }

    // Update is called once per frame
    void Update ()
    {
        if (chrono >= 2)
        {          
            chrono = 0;
            chronoStart = false;
            enabled = false;
            gameObject.SetActiveRecursively(false);
        }
        else
            chrono += Time.deltaTime;
    }
}
