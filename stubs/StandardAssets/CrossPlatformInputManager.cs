// Stand-in for Standard Assets' CrossPlatformInputManager: named virtual axes that touch buttons
// and tilt set and the vehicle input reads.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
    /// <summary>
    /// Axes live in one static dictionary; registering a name again replaces the earlier axis, and
    /// GetAxis reads 0 for a name never registered.
    /// </summary>
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, VirtualAxis> s_Axes = new Dictionary<string, VirtualAxis>();

        public class VirtualAxis
        {
            float m_Value;

            public VirtualAxis(string name)
            {
                this.name = name;
            }

            public string name { get; private set; }

            public float GetValue
            {
                get { return m_Value; }
            }

            public void Update(float value)
            {
                m_Value = value;
            }

            public void Remove()
            {
                UnRegisterVirtualAxis(name);
            }
        }

        public static bool AxisExists(string name)
        {
            return s_Axes.ContainsKey(name);
        }

        public static void RegisterVirtualAxis(VirtualAxis axis)
        {
            s_Axes[axis.name] = axis;
        }

        public static VirtualAxis VirtualAxisReference(string name)
        {
            VirtualAxis axis;
            s_Axes.TryGetValue(name, out axis);
            return axis;
        }

        public static float GetAxis(string name)
        {
            VirtualAxis axis;
            return s_Axes.TryGetValue(name, out axis) ? axis.GetValue : 0f;
        }

        public static void UnRegisterVirtualAxis(string name)
        {
            s_Axes.Remove(name);
        }
    }
}
