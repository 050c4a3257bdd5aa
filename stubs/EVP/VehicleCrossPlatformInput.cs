// Stand-in for the vehicle package's VehicleCrossPlatformInput: the virtual axes drive the
// VehicleController on its object (Horizontal steers, Vertical's positive part throttles and its
// negative part brakes).
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace EVP
{
    public class VehicleCrossPlatformInput : MonoBehaviour
    {
        void FixedUpdate()
        {
            VehicleController vehicle = GetComponent<VehicleController>();
            if (vehicle == null) return;
            float vertical = CrossPlatformInputManager.GetAxis("Vertical");
            vehicle.steerInput = CrossPlatformInputManager.GetAxis("Horizontal");
            vehicle.throttleInput = Mathf.Max(vertical, 0f);
            vehicle.brakeInput = Mathf.Max(-vertical, 0f);
        }
    }
}
