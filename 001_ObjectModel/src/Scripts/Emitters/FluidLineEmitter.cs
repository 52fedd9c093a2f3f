using UnityEngine;

namespace BrireTix.Fluvio.Emitters
{
	public class FluidLineEmitter : FluidEmitter
	{
		private int 		diff = 1;
		/// <summary>
		/// count steps the lerp parameter in units of spacing, and diff holds its direction.
		/// </summary>
		private float 		count;

		/// <summary>
		/// The initial position of this emitter.
		/// </summary>
		public Vector3		position = new Vector3(-5, 0, 0);
		/// <summary>
		/// The world initial position of this emitter.
		/// </summary>
		public Vector3		worldPosition
		{
			get { return transform.TransformPoint(position); }
			set { position = transform.InverseTransformPoint(value); }
		}

		/// <summary>
		/// Position of the end of the emitter
		/// </summary>
		public Vector3		endPosition = new Vector3(5, 0, 0);
		/// <summary>
		/// The world position of this emitter.
		/// </summary>
		public Vector3		worldEndPosition
		{
			get { return transform.TransformPoint(endPosition); }
			set { endPosition = transform.InverseTransformPoint(value); }
		}
		
		/// <summary>
		/// Force of particle(s)
		/// </summary>
		public Vector3		force;
		/// <summary>
		/// The world force of this emitter.
		/// </summary>
		public Vector3		worldForce
		{
			get { return transform.TransformDirection(force); }
			set { force = transform.InverseTransformDirection(value); }
		}

		public bool			uniform;
		public float		spacing;		

		/// <summary>
		/// Gets the angle based emission direction of the particle(s)
		/// </summary>
		/// <returns>
		/// The changed emit position.
		/// </returns>
		protected override Vector3 ChangeEmitPosition()
		{
			if(uniform == true)
			{

				// Uniform mode ping-pongs along the line with t = spacing * count and reverses at
				// either end. Spacing 0.25 gives t = 0, 0.25, 0.5, 0.75, 1, 0.75 and back to 0,
				// with each end hit once per sweep.
				if(spacing * count >= 1)
					diff = -1;
				else if(spacing * count <= 0)
					diff = 1;
				
				Vector3 r = Vector3.Lerp(worldPosition, worldEndPosition, spacing * count);
				count += diff;
				return r;
				
			}
				
			// Random mode picks any point on the segment with equal chance.
			return Vector3.Lerp(worldPosition, worldEndPosition, Random.Range(0f, 1f));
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

		protected override Vector3 GetEmissionCenter()
		{
			return Vector3.Lerp(worldPosition, worldEndPosition, 0.5f);
		}
	}
}
