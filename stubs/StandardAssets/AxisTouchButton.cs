// Stand-in for Standard Assets' AxisTouchButton: while pressed its virtual axis holds axisValue,
// on release 0. Pointer down/up are sent by the host (by call or SendMessage).
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public class AxisTouchButton : MonoBehaviour
    {
        public string axisName = "Horizontal";
        public float axisValue = 1f;
        public bool isPressed;

        void OnEnable()
        {
            Axis();
        }

        public void OnPointerDown()
        {
            isPressed = true;
            Axis().Update(axisValue);
        }

        public void OnPointerUp()
        {
            isPressed = false;
            Axis().Update(0f);
        }

        // The axis of that name, registered first when missing.
        CrossPlatformInputManager.VirtualAxis Axis()
        {
            if (!CrossPlatformInputManager.AxisExists(axisName))
                CrossPlatformInputManager.RegisterVirtualAxis(new CrossPlatformInputManager.VirtualAxis(axisName));
            return CrossPlatformInputManager.VirtualAxisReference(axisName);
        }
    }
}
