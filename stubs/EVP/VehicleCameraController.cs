// Stand-in for the vehicle package's VehicleCameraController: only its camera mode.
using UnityEngine;

namespace EVP
{
    public class VehicleCameraController : MonoBehaviour
    {
        public enum Mode { AttachTo, SmoothFollow }

        public Mode mode;
    }
}
