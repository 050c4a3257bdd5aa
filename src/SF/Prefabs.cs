using UnityEngine;

namespace SF
{
    public static class Prefabs
    {
        /// <summary>
        /// Instantiates the prefab at that Resources path and returns its T.
        /// </summary>
        public static T Instantiate<T>(string path) where T : Component
        {
            GameObject prefab = Resources.Load(path, typeof(GameObject)) as GameObject;
            return (Object.Instantiate(prefab) as GameObject).GetComponent<T>();
        }
    }
}
