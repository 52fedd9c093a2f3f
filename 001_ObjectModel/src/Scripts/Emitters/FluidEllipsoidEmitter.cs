using UnityEngine;

namespace BrireTix.Fluvio.Emitters
{
	public class FluidEllipsoidEmitter : FluidEmitter
	{
		/// <summary>
		/// The position of this emitter.
		/// </summary>
		public Vector3		position;
		/// <summary>
		/// The world position of this emitter.
		/// </summary>
		public Vector3		worldPosition
		{
			get { return transform.TransformPoint(position); }
			set { position = transform.InverseTransformPoint(value); }
		}

		/// <summary>
		/// Dimensions of the ellipsoid
		/// </summary>
		public Vector3		dimensions = Vector3.one;

		/// <summary>
		/// Force of particle(s)
		/// </summary>
		public Vector3		force = Vector3.zero;
		
		/// <summary>
		/// The world force of this emitter.
		/// </summary>
		public Vector3		worldForce
		{
			get { return transform.TransformDirection(force); }
			set { force = transform.InverseTransformDirection(value); }
		}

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
			randV = Random.insideUnitSphere;

			// Scaling a unit-sphere sample per axis gives a point inside an ellipsoid whose
			// semi-axes are the dimensions. Dimensions (2,1,1) spread x over -2 to 2.
			r = new Vector3(randV.x * dimensions.x, randV.y * dimensions.y, randV.z * dimensions.z);
			
			// The offset is added in local space, so the transform's rotation and scale apply to
			// the ellipsoid too.
			return transform.TransformPoint(position + r);
		}
		
		/// <summary>
		/// Gets the force of the particle(s)
		/// </summary>
		/// <returns>
		/// The emit force.
		/// </returns>
		protected override Vector3 ChangeEmitForce()
		{
			return worldForce * forceMultiplier;
		}

		protected override Vector3 GetEmissionCenter ()
		{
			return worldPosition;
		}
	}
}
