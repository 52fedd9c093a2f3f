/*
 * Keeps a plug-in registered with its fluid while the component is enabled: OnEnable registers and
 * OnDisable deregisters.
 */
using BrireTix.Fluvio.ObjectModel;
using UnityEngine;

namespace BrireTix.Fluvio
{
    // Base of a fluid plug-in: sits on the Fluid's GameObject, registers with it and receives its messages
    // (OnTreeUpdate, OnEmission, OnFluidReset) through SendMessage.
    public abstract class FluidPlugin : FluvioBase, IFluidPlugin
    {
        /// <summary>
        /// Serialized, so the flag is saved with the scene.
        /// </summary>
        [SerializeField]
        private bool mActive = true;

        private IFluid mFluid;

        protected virtual void OnEnable()
        {
            // A fluid set through the property before enabling is kept; otherwise the Fluid on the
            // same GameObject is used.
            if (mFluid == null)
            {
                mFluid = GetComponent<Fluid>();
            }

            // Without a fluid nothing is registered, and OnDisable later has nothing to
            // deregister.
            if (mFluid == null)
            {
                Debug.LogError("FluidPlugin (" + GetType() + "): no Fluid defined", transform);
                return;
            }

            mFluid.Register<IFluidPlugin>(this);
        }

        protected virtual void OnDisable()
        {
            if (mFluid != null)
            {
                mFluid.Deregister<IFluidPlugin>(this);
            }
        }

        public IFluid fluid
        {
            get { return mFluid; }
            set { mFluid = value; }
        }

        public bool active
        {
            get { return mActive; }
            set { mActive = value; }
        }
    }
}
