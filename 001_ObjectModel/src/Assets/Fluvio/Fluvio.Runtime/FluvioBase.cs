using UnityEngine;

namespace BrireTix.Fluvio
{
    // Base of every Fluvio behaviour: the shortcuts the plug-in uses beside the engine's own.
    public class FluvioBase : MonoBehaviour
    {
        public ParticleSystem particleSystem
        {
            get { return GetComponent<ParticleSystem>(); }
        }
    }
}
