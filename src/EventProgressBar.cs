/*
 * Drives the big alert's slider from the truck's remaining z-distance to Target, reports a
 * three-child target's active light colour to EventManager each frame, and hides the panel when
 * done.
 */
using UnityEngine;

public class EventProgressBar : MonoBehaviour
{
    static GameObject Alertes;

    static GameObject AlerteProgressBar;

    public Transform Truck;
    public Transform Target;
    float TotalDistance;

    public void Start()
    {
        Alertes = gameObject;
        AlerteProgressBar = Alertes.transform.Find("AlerteProgressBar").gameObject;
        TotalDistance = Target.position.z - Truck.position.z;
    }

	void Update ()
    {
        // Hides the panel once the slider reaches 0 or the truck is more than 1 unit further back
        // than at Start.
        if ((AlerteProgressBar.GetComponent<UISlider>().sliderValue == 0.0f) || (Target.position.z - Truck.position.z > TotalDistance + 1.0f))
        {
            enabled = false;
            Alertes.SetActiveRecursively(false);
        }
        else
        {
            if (Target.childCount == 3)
            {
                if (Target.Find("feu-tricolore_vert_perspective").gameObject.active)
                    EventManager.DisplayEventBig(EventMessage.AlerteFeuVert);
                else if (Target.Find("feu-tricolore_rouge_perspective").gameObject.active)
                    EventManager.DisplayEventBig(EventMessage.AlerteFeuRouge);
                else if (Target.Find("feu-tricolore_orange_perspective").gameObject.active)
                    EventManager.DisplayEventBig(EventMessage.AlerteFeuOrange);
            }
            // Fraction of the starting distance left; for example TotalDistance 40 with the truck
            // 10 units short gives 0.25.
            AlerteProgressBar.GetComponent<UISlider>().sliderValue = (Target.position.z - Truck.position.z) / TotalDistance;
        }
    }
}
