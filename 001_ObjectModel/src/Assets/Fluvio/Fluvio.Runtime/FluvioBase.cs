using System;
using UnityEngine;

using Object = UnityEngine.Object;

namespace BrireTix.Fluvio
{
    // Base of every Fluvio behaviour: the shortcuts and scene queries the plug-in uses beside the engine's own.
    public class FluvioBase : MonoBehaviour
    {
        public ParticleSystem particleSystem
        {
            get { return GetComponent<ParticleSystem>(); }
        }

        // Every loaded object of the type, in an array of that type (so it casts to the type's or its interfaces' arrays).
        public static new Object[] FindSceneObjectsOfType(Type type)
        {
            Object[] found = FindObjectsOfType(type);
            Array typed = Array.CreateInstance(type, found.Length);
            Array.Copy(found, typed, found.Length);
            return (Object[])typed;
        }
    }
}
