using UnityEngine;

namespace GO.Battle
{
    public class VehicleTrails : OptimizedTrailRenderer 
    {
        /// <summary>
        /// When the trails option is off or the component starts disabled, removes the whole
        /// GameObject, not just this component.
        /// </summary>
        void Awake ()
        {
            if (!Settings.vehicleTrails || !enabled) {
                Destroy(gameObject);
                return;
            }
            transform.rotation = Quaternion.Euler (0.0f, 0.0f, 90.0f);
        }
    }
}
