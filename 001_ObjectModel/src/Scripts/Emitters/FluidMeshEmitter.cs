using UnityEngine;

namespace BrireTix.Fluvio.Emitters
{
	[RequireComponent(typeof(MeshFilter))]
	public class FluidMeshEmitter : FluidEmitter
	{
		/// <summary>
		/// Index of the next vertex to emit from. It is kept when the mesh changes and wrapped once
		/// it is out of range.
		/// </summary>
		private	int					pointP;
		/// <summary>
		/// The emitter mesh.
		/// </summary>
		public	Mesh				mesh;

		/// <summary>
		/// The force of the particle
		/// </summary>
		public Vector3				force;
		/// <summary>
		/// The world force of this emitter.
		/// </summary>
		public Vector3				worldForce
		{
			get { return transform.TransformDirection(force); }
			set { force = transform.InverseTransformDirection(value); }
		}

		/// <summary>
		/// Gets the angle based emission direction of the particle(s)
		/// </summary>
		/// <returns>
		/// The changed emit position.
		/// </returns>
		protected override Vector3 ChangeEmitPosition()
		{
			// Without a mesh, particles come from the emitter's origin.
			if(!mesh)
				return transform.position;

			// Vertices are used in order, wrapping to the first after the last, so each emission
			// goes to the next vertex.
			if(pointP >= mesh.vertexCount)
				pointP = 0;

			return transform.TransformPoint(mesh.vertices[pointP++]);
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

		/// <summary>
		/// Gets the vertex count.
		/// </summary>
		/// <returns>
		/// The number of vertices in the mesh
		/// </returns>
		public int GetVertexCount()
		{
			if(mesh == null)
				return 0;

			return mesh.vertexCount;
		}

		/// <summary>
		/// Forces the emitter to refresh its active mesh.
		/// </summary>
		public void Refresh()
		{
			Initialize();
		}

		/// <summary>
		/// Initialize on enable and awake
		/// </summary>
		protected override void Initialize()
		{
			// A missing mesh is only logged. Emission still starts and uses the origin.
			if(!mesh)
			{
				Debug.LogError("FluidMeshEmitter : No mesh specified");
				return;
			}
		}
	}
}
