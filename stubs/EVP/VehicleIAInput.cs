// Stand-in for the vehicle package's AI input: difficulty, helper offsets, sensibility and smooth
// time with their base values; the difficulty sets the throttle of the VehicleController on its
// object.
using UnityEngine;

namespace EVP
{
    public class VehicleIAInput : MonoBehaviour
    {
        int _baseDifficulty;

        public int Difficulty { get; private set; }
        public int Helper1Offset { get; private set; }
        public int Helper2Offset { get; private set; }
        public int Helper3Offset { get; private set; }
        public float SensibilityFactor { get; private set; } = 1f;
        public float SmoothTime { get; private set; } = 1f;

        public void InitIA(int difficulty)
        {
            _baseDifficulty = difficulty;
            ToBaseValue();
        }

        public void ToBaseValue()
        {
            Difficulty = _baseDifficulty;
            Helper1Offset = 0;
            Helper2Offset = 0;
            Helper3Offset = 0;
            SensibilityFactor = 1f;
            SmoothTime = 1f;
        }

        public void SetDifficulty(int value) { Difficulty = value; }
        public void SetHelper1Offset(int value) { Helper1Offset = value; }
        public void SetHelper2Offset(int value) { Helper2Offset = value; }
        public void SetHelper3Offset(int value) { Helper3Offset = value; }
        public void SetSensibilityFactor(float value) { SensibilityFactor = value; }
        public void SetSmoothTime(float value) { SmoothTime = value; }

        void FixedUpdate()
        {
            VehicleController vehicle = GetComponent<VehicleController>();
            if (vehicle != null) vehicle.throttleInput = Mathf.Clamp01(Difficulty / 10f);
        }
    }
}
