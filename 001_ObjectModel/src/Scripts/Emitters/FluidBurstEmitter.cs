using UnityEngine;

namespace BrireTix.Fluvio.Emitters
{
	public class FluidBurstEmitter : FluidEmitter
	{
		/// <summary>
		/// The position of this emitter, offset by the transform
		/// </summary>
		public Vector3		position = Vector3.zero;

		/// <summary>
		/// The world position of this emitter.
		/// </summary>
		public Vector3		worldPosition
		{
			get { return transform.TransformPoint(position); }
			set { position = transform.InverseTransformPoint(value); }
		}

		/// <summary>
		/// Radius of the burst.
		/// </summary>
		public float		radius = 5;

		public FluidAxes	emitterAxes;

        private Vector3 randV;
        private Vector3 r;

		/// <summary>
		/// Gets the angle based emission direction of the particle(s)
		/// </summary>
		/// <returns>
		/// The changed emit position.
		/// </returns>
		protected override Vector3 ChangeEmitPosition()
		{
			// Random point inside a sphere of the given radius. Planar axes zero the off-plane
			// component so bursts stay in that plane.
			randV = Random.insideUnitSphere * radius;

			r = randV; 
			
			if(emitterAxes == FluidAxes.XY)
				r = new Vector3(randV.x, randV.y, 0);
			else if(emitterAxes == FluidAxes.XZ)
				r = new Vector3(randV.x, 0, randV.z);
			else if(emitterAxes == FluidAxes.YZ)
				r = new Vector3(0, randV.y, randV.z);
			
			return worldPosition + r;
		}
		
		/// <summary>
		/// Gets the force of the particle(s)
		/// </summary>
		/// <returns>
		/// The emit force.
		/// </returns>
		protected override Vector3 ChangeEmitForce()
		{
			// Reuses r from the preceding ChangeEmitPosition call, so each particle is pushed
			// outward along its own offset. The position must be computed first.
			return r * forceMultiplier;
        }

		protected override Vector3 GetEmissionCenter ()
		{
			return worldPosition;
		}
	}
}
