/*
 * Once per second at most, a 2-unit downward ray on the road layer sets IsOutOfRoad to whether the
 * hit object's name starts with "OffRoad_".
 */
using UnityEngine;

public class CheckVehicleOutOfRoad : MonoBehaviour
{
    private float checkTime;

    public EventData<bool> IsOutOfRoad = new EventData<bool>();
    private int _roadLayer = 1 << 10;

    private void Awake()
    {
        IsOutOfRoad = new EventData<bool>();
    }

    private void FixedUpdate()
    {
        RaycastHit hit;
        if(checkTime < Time.time && Physics.Raycast(transform.position, Vector3.down, out hit, 2f, _roadLayer))
        {
            // Only a hit arms the one-second delay, so a miss is retried on the next physics step.
            checkTime = Time.time + 1;
            IsOutOfRoad.Value = hit.collider.transform.name.StartsWith("OffRoad_");
        }
    }
}
