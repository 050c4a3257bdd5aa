// Stand-in for the vehicle package's VehicleMaterials: Init puts the body and window materials on
// their renderers.
using UnityEngine;

namespace EVP
{
    public class VehicleMaterials : MonoBehaviour
    {
        [SerializeField] Renderer _body;
        [SerializeField] Renderer _window;

        public void Init(Material body, Material window)
        {
            if (_body != null) _body.material = body;
            if (_window != null) _window.material = window;
        }
    }
}
