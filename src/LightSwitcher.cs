/*
 * Cycles three light objects like a traffic signal: orange turns red after 2 seconds, and green
 * turns orange or red turns green after 10.
 */
using UnityEngine;

public class LightSwitcher : MonoBehaviour
{

    private float timer;
    public GameObject redLight, orangeLight, greenLight;

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        if (timer > 2 && orangeLight.active == true)
        {
            redLight.active = true;
            orangeLight.active = false;
            // Resetting here stops the 10-second check below from firing in the same frame.
            timer = 0;
        }
        if (timer > 10)
        {
            if (greenLight.active == true){
                orangeLight.active = true;
                greenLight.active = false;
            }
            else if (redLight.active == true){
                greenLight.active = true;
                redLight.active = false;
            }
            // Resets even when no light changed.
            timer = 0;
        }
    }
}
