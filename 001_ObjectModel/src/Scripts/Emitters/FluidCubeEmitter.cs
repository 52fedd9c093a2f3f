using UnityEngine;

namespace BrireTix.Fluvio.Emitters
{
	public class FluidCubeEmitter : FluidEmitter
	{
		/// <summary>
		/// Cube dimensions
		/// </summary>
		public Vector3		dimensions = Vector3.one;
		/// <summary>
		/// Grid cursor in normalized units per axis, from -0.5 up to 0.5, scaled by dimensions when
		/// used.
		/// </summary>
		private float 		x = -0.5f, y = -0.5f, z = -0.5f;
		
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
			// Uniform mode walks a grid with x fastest, then y, then z, and wraps to the first
			// corner once z passes 0.5. The -0.5 face is skipped, so spacing 0.25 with dimension 1
			// gives x values -0.25, 0 and 0.25.
			if(uniform == true)
			{
				if(dimensions.x != 0)
					x = x + spacing / dimensions.x;
				if(x >= 0.5f)
				{
					x = -0.5f;
					y = y + spacing / dimensions.y;
					
					if(y >= 0.5f)
					{
						y = -0.5f;
						z = z + spacing / dimensions.z;

						if(z >= 0.5f)
						{
							x = -0.5f;
							y = -0.5f;
							z = -0.5f;
						}
					}
				}
				
				if(x == -0.5f && dimensions.x != 0)
					x = x + spacing / dimensions.x;
				if(y == -0.5f && dimensions.y != 0)
					y = y + spacing / dimensions.y;
				if(z == -0.5f && dimensions.z != 0)
					z = z + spacing / dimensions.z;

				Vector3 r = new Vector3(dimensions.x * x, dimensions.y * y, dimensions.z * z);
				
				return transform.TransformPoint(r);
			}
			
			// Otherwise a random point anywhere in the box, in local space.
			return transform.TransformPoint(new Vector3(Random.Range(dimensions.x * -0.5f, dimensions.x * 0.5f), Random.Range(dimensions.y * -0.5f, dimensions.y * 0.5f), Random.Range(dimensions.z * -0.5f, dimensions.z * 0.5f)));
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
	}
}
