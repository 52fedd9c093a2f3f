using System;
using System.Collections;

using BrireTix.Fluvio.Solvers;
using BrireTix.Fluvio.ObjectModel;

using UnityEngine;

namespace BrireTix.Fluvio
{
	/// <summary>
	/// Particle component. It tracks its rigidbody's position and velocity, owns a solver chosen
	/// from the fluid's dimensions, and registers itself with its emitter and that emitter's fluid.
	/// </summary>
	[AddComponentMenu("")]
	/// <summary>
	/// Fluid particle class.
	/// </summary>
	public class FluidParticle : FluvioBase, IFluidObject, IFluidParticle
	{
		// Private variables
		[SerializeField]
		private	IFluid		            mFluid;							// 	Parent fluid
		[SerializeField]
		private IFluidEmitter	        mEmitter;						// 	Parent emitter

		[SerializeField]
		private	GameObject				mParticleObject;				// 	The particle object
		[SerializeField]
		private	int						mLayerMask;						// 	Layermask associated with particle's parent fluid

		[SerializeField]
		private	SphereCollider			mCollider;						//	Particle collider
		[SerializeField]
		private	IFluidSolver				mSolver;						// 	Particle solver


		[SerializeField]
		private	Transform				mParticleTransform;				// 	Particle transform
		[SerializeField]
		private	Rigidbody				mParticleRigidbody;				// 	Particle rigidbody
		
		[SerializeField]
		private	Vector3					mPosition = Vector3.zero;		// 	Particle position
		[SerializeField]
		private	Vector3					mVelocity = Vector3.zero;		// 	Particle velocity
		[SerializeField]
		private	float					mParticleLife = Mathf.Infinity;	// 	Particle life
		
		[SerializeField]
		private	float					mPressureGradient;				// 	Pressure gradient
		[SerializeField]
		private	float					mSmoothingDistance;				// 	Smoothing distance
		[SerializeField]
		private	float					mViscosity;						// 	Viscosity
		[SerializeField]
		private	float					mDensity;						// 	Density
		[SerializeField]
		private float                   mColor = 1f;                    //  Color
				
		[SerializeField]
		private	bool					mSurfaceParticle;				// 	Surface particle?
		[SerializeField]
		private	float					mSurfaceTension;				// 	Surface tension if Surface particle
		
		
		[SerializeField]
		private	bool					mInitialized;					// 	Is the particle initialized?

		[SerializeField]
		private	float					mParticleMass = 0.001f;			// 	Particle mass
		[SerializeField]
		private	bool					mTimed;							// 	Is the particle timed?
		[SerializeField]
		private	bool					mIsSleeping;					// Is the particle sleeping?
		
		#region FluvioBase overriden methods

		/// <summary>
		/// Caches Unity objects for fast access.
		/// </summary>
		public void CacheUnityObjects()
		{
			// Cache all the Unity objects that we can
			
			mParticleObject = gameObject;
			
			// This is null when the attached collider is not a SphereCollider. smoothingDistance
			// and Initialize both write to it.
			mCollider = collider as SphereCollider;
			
			mParticleTransform = transform;
			mParticleRigidbody = rigidbody;
			
			mPosition = mParticleTransform.position;
		}

		#endregion
		
		/// <summary>
		/// Sets the particle life on initialization.
		/// </summary>
		/// <param name='particleLife'>
		/// Particle life.
		/// </param>
		/// <param name='particleLifeJitter'>
		/// Particle life jitter.
		/// </param>
		private void SetParticleLife(float particleLife, float particleLifeJitter)
		{
			// Check the life of the particle, and if it has a life modification (such as "jitter"), make it timed, set the life of the particle, making
			// an adjustment if necessary. Otherwise, make the particle infinite.
			
			if(particleLife > 0 || particleLifeJitter != 0)
				mTimed = true;
			else 
			{
				// With no life and no jitter the particle never expires, and Initialize starts no
				// life coroutine.
				mParticleLife = Mathf.Infinity;
				mTimed = false;
				return;
			}
			
			// Jitter is a symmetric random offset, clamped so life never goes negative. Life 2
			// with jitter 0.5 gives 1.5 to 2.5. Life 0 with jitter 0.5 gives 0 to 0.5, and a life
			// of exactly 0 ends on the first coroutine pass.
			mParticleLife = Mathf.Clamp(particleLife + UnityEngine.Random.Range(-particleLifeJitter, particleLifeJitter), 0.0f, Mathf.Infinity);
		}
		/// <summary>
		/// Runs through Invoke from ClearEmitter. It detaches from the emitter and its fluid first,
		/// then stops the solver and zeroes velocity before deactivating the object.
		/// </summary>
		private void ClearEmitter_INTERNAL()
		{
			// Clears the emitter
			
			emitter = null;

			mSolver.enabled = false;
			rigidbody.velocity = Vector3.zero;
			
			// A negative life fails the loop condition in ParticleLifeUpdate.
			mParticleLife = -1;
							
			gameObject.SetActiveRecursively(false);
		}

		/// <summary>
		/// Updates the position of the solver, if available.
		/// </summary>
		private void UpdatePosition()
		{
			// Update the positions if the solver is enabled, and adapt the smoothing distance to the neighbor count.


			if(mSolver.enabled)
			{
				mSolver.UpdatePosition();

				// Moves the smoothing distance one adaptionSpeed step per fixed update toward the
				// fluid's desired neighbour count, clamped to the fluid's range. Distance 1.0,
				// speed 0.05 and too many neighbours gives 0.95. Equal counts leave it unchanged.
				if(mSolver.neighborCount > (mFluid.desiredInteractions))
				    smoothingDistance = Mathf.Clamp(smoothingDistance - mFluid.adaptionSpeed, mFluid.minSmoothingDistance, mFluid.maxSmoothingDistance);					
				else if(mSolver.neighborCount < (mFluid.desiredInteractions))
				    smoothingDistance = Mathf.Clamp(smoothingDistance + mFluid.adaptionSpeed, mFluid.minSmoothingDistance, mFluid.maxSmoothingDistance);
			}
		}

		// GENERALIZED UNITY FUNCTIONS

		/// <summary>
		/// Generalized Unity awake function.
		/// </summary>
		private void Awake()
		{
			// Nothing special happens here.
			
			CacheUnityObjects();
		}
		
		/// <summary>
		/// Generalized Unity start function.
		/// </summary>
		private void Start()
		{
			// Nothing special happens here either.
			
			mPosition = mParticleTransform.position;
			mVelocity = mParticleRigidbody.velocity;
		}
		
		/// <summary>
		/// Generalized Unity update function.
		/// </summary>
		private void Update()
		{
			// The position property returns this cached value, refreshed once per frame.
			mPosition = mParticleTransform.position;
		}

		
		/// <summary>
		/// Generalized Unity fixed update function.
		/// </summary>
		private void FixedUpdate()
		{

			// Without a fluid there is no desired neighbour count, so only velocity and sleep
			// state are tracked.
			if(mFluid != null)
			   UpdatePosition();


			// Velocity is read after the solver step. The sleep test compares squared speeds to
			// avoid a square root, so sleepVelocity 0.1 means a squared speed under 0.01 counts as
			// sleeping.
			mVelocity = mParticleRigidbody.velocity;
			
			// Update whether or not the particle is sleeping at the end of the fixed update

			mIsSleeping = mParticleRigidbody.IsSleeping() || mVelocity.sqrMagnitude < mParticleRigidbody.sleepVelocity * mParticleRigidbody.sleepVelocity;
		}
		
		/// <summary>
		/// Runs a coroutine for calculating the time to live of the particle.
		/// </summary>
		/// <returns>
		/// IEnumerator.
		/// </returns>
		private IEnumerator ParticleLifeUpdate()
		{
			// Keeps the particle alive for a certain amount of time
			
			while(mParticleLife > 0)
			{
				// Counts down once per fixed step, and the loop exits as soon as life reaches zero
				// or below.
				mParticleLife -= Time.deltaTime;
				yield return new WaitForFixedUpdate();
			}
			
			// Die hands destruction to the fluid and does nothing if the particle has no fluid by
			// then.
			Die(0.0f);

		}
		
		/// <summary>
		/// Initialize the particle.
		/// </summary>
		public void Initialize()
		{
			// Set the variables for this particle as defined by the fluid and the emitter associated with this particle
			
			smoothingDistance = mFluid.initialSmoothingDistance;   // Sets the smoothing distance
			// Initialize requires emitter and fluid to be set. The smoothingDistance assignment
			// above goes through the property, so the collider radius follows it.
			mDensity = mFluid.initialDensity;

			mViscosity = mFluid.viscosity;
			// Life values come from the emitter, not the fluid.
			SetParticleLife(emitter.particleLife, emitter.particleLifeJitter);

			mParticleObject.layer = mFluid.layer;
			
			// Single-bit mask for the fluid's layer: layer 8 gives 1 << 8 = 256.
			mLayerMask = 1 << mFluid.layer;
            
			mCollider.material = mFluid.physicMaterial;			
			
			mParticleMass = mFluid.particleMass;
			mParticleRigidbody.mass = mParticleMass;
			// Rotation is frozen and both drags are zeroed, so the body neither spins nor loses
			// speed to Unity's damping.
			mParticleRigidbody.constraints |= RigidbodyConstraints.FreezeRotation;
			mParticleRigidbody.drag = 0.0f;
			mParticleRigidbody.angularDrag = 0.0f;
			mParticleRigidbody.solverIterationCount = 1;
            
			if(!mFluid.simulated)
			{
				// A non-simulated fluid makes its particles kinematic, so physics neither moves
				// them nor applies gravity.
				mParticleRigidbody.isKinematic = true;
				mParticleRigidbody.useGravity = false;
			}
			else
			mParticleRigidbody.useGravity = mFluid.useGravity;

			// Check if we have a solver, and that the scene has 2D enabled. Destroy/remove the current one and create a suitable one if
			// these are met.

            
			if(mSolver == null)
			{

				// Planar axis settings get the 2D solver and XYZ gets the full solver. An existing
				// solver is replaced only when its type no longer matches the fluid's dimensions.
				switch(mFluid.dimensions)
				{
					case FluidAxes.XY: case FluidAxes.XZ: case FluidAxes.YZ:
						mSolver = new FluidSolver2D(this);
					break;
					
					case FluidAxes.XYZ:
						mSolver = new FluidSolver(this as IFluidParticle);
					break;
				}
			}

			else if(mFluid.dimensions != FluidAxes.XYZ && mSolver.GetType() != typeof(FluidSolver2D))
				mSolver = new FluidSolver2D(this);
				
			else if(mFluid.dimensions == FluidAxes.XYZ && mSolver.GetType() == typeof(FluidSolver2D))
				mSolver = new FluidSolver(this as IFluidParticle);

			// Re-enabled on every Initialize because ClearEmitter_INTERNAL disables the solver.
			mSolver.enabled = true;
			
			// Start life coroutine if timed
			
			if(mTimed)
				StartCoroutine(ParticleLifeUpdate());

			// ParticleUpdate runs the solver only once this is set.
			mInitialized = true;
		}
		
		/// <summary>
		/// Runs the solver at the end of the frame.
		/// </summary>
		public void ParticleUpdate()
		{
			// Solve the fluid dynamics at the end of the frame-
		
			if(initialized)
				mSolver.Solve();
		}
		
		#region Timed functions
		
		/// <summary>
		/// Kill the particle.
		/// </summary>
		public void Die(float time)
		{
			// Call destroy on this particle in time seconds.

			if(mFluid != null)
				mFluid.DestroyParticle(this as IFluidParticle, time);
		}
		
		/// <summary>
		/// Clears the emitter associated with this particle.
		/// </summary>
		/// <param name='time'>
		/// Time to delay.
		/// </param>
		public void ClearEmitter(float time)
		{
			// Clear the emitter in time seconds. Deactivate the gameobject afterwards.

			if(gameObject)
				Invoke("ClearEmitter_INTERNAL", time);
		}
		
		/// <summary>
		/// Destroy this particle instantly.
		/// </summary>
		public void DestroyImmediate()
		{
			// Removes the whole GameObject at once, without going through the fluid's
			// DestroyParticle.
			UnityEngine.Object.DestroyImmediate(gameObject);
		}

		/// <summary>
		/// Gets or sets the parameters for the emitter
		/// </summary>
		public IFluidEmitter emitter
		{
			get { return mEmitter; }
			// Deregisters from the old emitter's fluid and the old emitter before registering with
			// the new pair. A null value also clears mFluid.
			set {
				
				if(mEmitter != null)
				{
					if(mEmitter.fluid != null)
					   mEmitter.fluid.Deregister<IFluidParticle>(this);

					mEmitter.Deregister<IFluidParticle>(this);
				}
				
				if(value != null)
				{
					value.Register<IFluidParticle>(this);
					
					if(value.fluid != null)
					{
						mFluid = value.fluid;
						value.fluid.Register<IFluidParticle>(this);
					}
				}
				if(value == null)
					mFluid = null;
				
				mEmitter = value;
			}
		}

		
		/// <summary>
		/// Gets the layer mask of the parent fluid.
		/// </summary>
		/// <value>
		/// Layer mask.
		/// </value>
		public int layerMask
		{
			get { return mLayerMask; }
		}
		
		/// <summary>
		/// Gets the solver for the particle.
		/// </summary>
		/// <value>
		/// Thesolver.
		/// </value>
		public IFluidSolver solver
		{
			get { return mSolver; }
		}
				
		/// <summary>
		/// Gets the particle position.
		/// </summary>
		/// <value>
		/// The particle position.
		/// </value>
		public Vector3 position
		{
			get { return mPosition; }
		}
		
		/// <summary>
		/// Gets the particle velocity.
		/// </summary>
		/// <value>
		/// The particle velocity.
		/// </value>
		public Vector3 velocity
		{
			get { return mVelocity; }
		}

		/// <summary>
		/// Gets the life of the particle.
		/// </summary>
		/// <value>
		/// The particle life.
		/// </value>
		public float particleLife
		{
			get { return mParticleLife; }
		}
		
		/// <summary>
		/// Gets or sets the pressure gradient.
		/// </summary>
		/// <value>
		/// The pressure gradient.
		/// </value>
		public float pressureGradient
		{
			get { return mPressureGradient; }
			set { mPressureGradient = value; }
		}


		/// <summary>
		/// Gets or sets the smoothing distance.
		/// </summary>
		/// <value>
		/// The smoothing distance.
		/// </value>
		public float smoothingDistance
		{
			get { return mSmoothingDistance; }
			set {
				
				// The collider radius is the smoothing distance scaled by the fluid's
				// colliderSize: 0.5 times 2 gives radius 1.
				mSmoothingDistance = value;

				// This setter may run before Awake has cached the collider.
				if(!mCollider)
					CacheUnityObjects();
				
				// Without a fluid the value is stored but the radius is left unchanged.
				if(mFluid != null)
					mCollider.radius = mSmoothingDistance * mFluid.colliderSize;
			}
		}

		/// <summary>
		/// Gets or sets the viscosity.
		/// </summary>
		/// <value>
		/// The viscosity.
		/// </value>
		public float viscosity
		{
			get { return mViscosity; }
			set { mViscosity = value; }
		}
		
		/// <summary>
		/// Gets or sets the density.
		/// </summary>
		/// <value>
		/// The density.
		/// </value>
		public float density
		{
			get { return mDensity; }
			set { mDensity = value; }
		}
		
		/// <summary>
		/// Gets or sets the color.
		/// </summary>
		/// <value>
		/// The color.
		/// </value>
		public float color
		{
			get { return mColor; }
			set { mColor = value; }
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="BrireTix.Fluvio.FluidParticle"/> is surface particle.
		/// </summary>
		/// <value>
		/// <c>true</c> if surface particle; otherwise, <c>false</c>.
		/// </value>
		public bool surfaceParticle
		{
			get { return mSurfaceParticle; }
			set { mSurfaceParticle = value; }
		}
		
		/// <summary>
		/// Gets or sets the surface tension.
		/// </summary>
		/// <value>
		/// The surface tension.
		/// </value>
		public float surfaceTension
		{
			get { return mSurfaceTension; }
			set { mSurfaceTension = value; }
		}
		
		/// <summary>
		/// Gets the particle mass.
		/// </summary>
		/// <value>
		/// The particle mass.
		/// </value>
		public float particleMass
		{
			get { return mParticleMass; }
		}
		
		/// <summary>
		/// Gets a value indicating whether this <see cref="BrireTix.Fluvio.FluidParticle"/> is initialized.
		/// </summary>
		/// <value>
		/// <c>true</c> if initialized; otherwise, <c>false</c>.
		/// </value>
		public bool initialized
		{
			get { return mInitialized; }
		}
		
		/// <summary>
		/// Gets a value indicating whether this <see cref="BrireTix.Fluvio.FluidParticle"/> is sleeping.
		/// </summary>
		/// <value>
		/// <c>true</c> if this is sleeping; otherwise, <c>false</c>.
		/// </value>
		public bool isSleeping
		{
			get { return mIsSleeping; }
		}

		/// <summary>
		/// These explicit members return the references cached in CacheUnityObjects and are null
		/// until it has run.
		/// </summary>
		GameObject IFluidParticle.gameObject
		{
			get { return mParticleObject; }
		}

		SphereCollider IFluidParticle.collider
		{
			get { return mCollider; }
		}

		Transform IFluidParticle.transform
		{
			get { return mParticleTransform; }
		}

		Rigidbody IFluidParticle.rigidbody
		{
			get { return mParticleRigidbody; }
		}

		/// <summary>
		/// Gets or sets the parent fluid.
		/// </summary>
		/// <value>
		/// The fluid.
		/// </value>
		public IFluid fluid
		{
			get { return mFluid; }
			// Sets the fluid directly without registering with it, unlike the emitter setter.
			set { mFluid = value; }
		}
		
		#endregion
	}
}
