using UnityEngine;

namespace FG
{
    public static class TransformExtensions
    {
        /// <summary>
        /// Puts child under parent with its local position and rotation reset.
        /// </summary>
        public static void AddChildNormalized(this Transform parent, Transform child, bool worldPositionStays)
        {
            child.SetParent(parent, worldPositionStays);
            child.localPosition = Vector3.zero;
            child.localRotation = Quaternion.identity;
        }
    }
}
