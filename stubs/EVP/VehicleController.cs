// Stand-in for the vehicle package's VehicleController: a plain drive along its forward axis from
// throttle and brake, its forward speed, its progress along the track and a reset onto the track.
using UnityEngine;

namespace EVP
{
    public class VehicleController : MonoBehaviour
    {
        public float steerInput;
        public float throttleInput;
        public float brakeInput;
        public float m_speed;

        [SerializeField] float maxDriveForce = 10f;   // per unit of mass, at full input
        [SerializeField] Transform track;             // its children are the track's points, in order

        Vector3 _startPosition;
        Quaternion _startRotation = Quaternion.identity;

        void Start()
        {
            KeepStartPose();
        }

        void FixedUpdate()
        {
            Rigidbody rb = GetComponent<Rigidbody>();
            if (rb == null) return;
            // Held on the grid: that pose is where a reset without track puts it back.
            if (rb.constraints == RigidbodyConstraints.FreezeAll) KeepStartPose();

            m_speed = transform.InverseTransformDirection(rb.velocity).z;
            float drive = throttleInput - brakeInput;
            // The brake stops the vehicle but does not drive it backwards.
            if (drive < 0f && m_speed <= 0f) drive = 0f;
            rb.AddForce(transform.forward * (drive * maxDriveForce * rb.mass));
        }

        // The index of the nearest track point, or the whole metres along z without a track.
        public int GetCurvePositionID()
        {
            if (track == null || track.childCount == 0) return Mathf.FloorToInt(transform.position.z);
            int nearest = 0;
            float best = float.MaxValue;
            for (int i = 0; i < track.childCount; i++)
            {
                float d = Vector3.Distance(transform.position, track.GetChild(i).position);
                if (d < best)
                {
                    best = d;
                    nearest = i;
                }
            }
            return nearest;
        }

        public void ResetVehicle()
        {
            if (track != null && track.childCount > 0)
            {
                Transform point = track.GetChild(GetCurvePositionID());
                transform.position = point.position;
                transform.rotation = point.rotation;
            }
            else
            {
                transform.position = _startPosition;
                transform.rotation = _startRotation;
            }
            Rigidbody rb = GetComponent<Rigidbody>();
            if (rb != null) rb.velocity = Vector3.zero;
            m_speed = 0f;
        }

        void KeepStartPose()
        {
            _startPosition = transform.position;
            _startRotation = transform.rotation;
        }
    }
}
