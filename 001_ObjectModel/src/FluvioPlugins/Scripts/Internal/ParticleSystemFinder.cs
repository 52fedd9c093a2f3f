using UnityEngine;

namespace BrireTix.Fluvio
{
	/// <summary>
	/// Particle system finder.
	/// </summary>
	[AddComponentMenu("")]
	public class ParticleSystemFinder : FluvioBase
	{

		/// <summary>
		/// Gets the particle system.
		/// </summary>
		/// <value>
		/// The particle system (native)
		/// </value>
		public ParticleSystem pSystem
		{
			// Null when this GameObject has no ParticleSystem component.
			get { return particleSystem; }
		}
	}
}
