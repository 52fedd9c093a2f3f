using System.Collections.Generic;

using BrireTix.Fluvio.ObjectModel;

using UnityEngine;
using System.Collections;
using System;

namespace BrireTix.Fluvio.Emitters
{
	/// <summary>
	/// Fluid emitter.
	/// </summary>
	public abstract class FluidEmitter : FluvioBase, IFluidEmitter, IRegisterable, IResettable
	{
		/// <summary>
		/// Base for all emitters. It keeps the list of particles it created, while subclasses
		/// supply only emit positions, forces and the center.
		/// </summary>
		[SerializeField]
		private	Fluid					mFluid;				// The parent Fluid of this emitter

		[SerializeField]
		private	List<IFluidParticle>	mParticles = new List<IFluidParticle>(100);	// We're storing our particles internally
		[SerializeField]
		private	bool					mEmit = true;		// Is the emitter emitting?
		[SerializeField]
		private	int						mEmission = 1;		// Emission per delay
		[SerializeField]
		private int						mMaxParticles = 100;// Max particles for this emitter
		[SerializeField]
		private	float					mMinEmitTime = 0.01f;// Time between emissions
		[SerializeField]
		private	float					mInitialDelay = 0.1f;// The initial delay which  defines when emission begins
		[SerializeField]
		private bool					mOneShotOnMax;		// Do we emit nothing more when we reach the max number of particles?

		[SerializeField]
		private	float					mEmitterLife;		// Life of the emitter
		[SerializeField]
		private	float					mParticleLife;		// Life of the particle
		[SerializeField]
		private	float					mParticleLifeJitter;// The jitter the particle has on its life
		[SerializeField]
		private	float					mForceMultiplier = 1.0f;// Multiplier on the force of the particle

		/// <summary>
		/// Guards StartEmission so a second EmitterUpdate coroutine is not started while one runs.
		/// </summary>
		private bool					mCoroutine;			// Is the emitter running?
		/// <summary>
		/// Awake and OnEnable both run the setup, and this flag makes the later one return early.
		/// OnDisable clears it so the next enable sets up again.
		/// </summary>
		private bool					mInitialized;		// Is the emitter initialized?
		private	bool					mEmitting;			// Is the class directly emitting?
		protected FluidEmitter()
		{
		}

		#region Unity methods

		/// <summary>
		/// Draws editor gizmos.
		/// </summary>
		private void OnDrawGizmos()
		{
			FluvioGizmos.DrawEmitterGizmo(transform.position);
		}

		/// <summary>
		/// Disables the emitter on event.
		/// </summary>
		private void OnDisable()
		{
			// Destroy all particles and stop the emission.

			if(mEmit)
				StopEmission();

			// Particles are destroyed through the fluid and the list is then cleared, so
			// re-enabling starts from an empty emitter.
			foreach(var p in mParticles)
			{
				fluid.DestroyParticle(p);
			}

			mParticles.Clear ();
			mInitialized = false;
		}

		private void OnEnable()
		{
			// Get the fluid if it has been deleted or hasn't been set.

			if (mInitialized)
				return;

			// Falls back to a Fluid on the same GameObject. Without one, the emitter logs an error
			// and stays uninitialized.
			if(mFluid == null)
				mFluid = GetComponent<Fluid>();
			
			if(mFluid == null)
			{
				Debug.LogError("FluidPlugin (" + GetType() + "): no Fluid defined", transform);
				
				return;
			}
			
			// The emitter object takes the fluid's layer.
			gameObject.layer = fluid.layer;
			
			fluid.Register<IFluidEmitter>(this);
			
			Initialize();
			
			if(mEmit)
				StartEmission();

			mInitialized = true;
		}
		/// <summary>
		/// Awake this instance.
		/// </summary>
		private void Awake()
		{
			if (mInitialized)
				return;

			// Get the fluid if it has been deleted or hasn't been set.
			
			if(mFluid == null)
				mFluid = GetComponent<Fluid>();

			// Same setup as OnEnable, and whichever runs first performs it.
			if(mFluid == null)
			{
				Debug.LogError("FluidPlugin (" + GetType() + "): no Fluid defined", transform);
				
				return;
			}
			
			gameObject.layer = fluid.layer;

			fluid.Register<IFluidEmitter>(this);
			
			Initialize();

			if(mEmit)
				StartEmission();

			mInitialized = true;
		}
		
		/// <summary>
		/// Called upon destruction
		/// </summary>
		private void OnDestroy()
		{
			// If this isn't in the playmode or being destroyed, we need to manually destroy the particles and reset the fluid manager to allow re-registration of the particles
			// on the next instantiation.

			if(gameObject.active == true && !Application.isPlaying)
			{
				
				// Reached only when an active emitter is destroyed outside play mode. Particles
				// are removed by hand and the fluid manager is reset so particles can register
				// again on the next instantiation.
				if(mEmit)
					StopEmission();

				// When not playing, manually destroy all particles
				
				foreach(var p in mParticles)
				{
					fluid.DestroyParticle(p);
				}


				mParticles.Clear();


				if(mFluid != null)
				{
					mFluid.Deregister<IFluidEmitter>(this);

					// Reset the fluid manager in the scene

					mFluid.manager.Reset();
				}
				
			}
		}
		#endregion

		/// <summary>
		/// Causes the emitter to run.
		/// </summary>
		/// <returns>
		/// The emitter update.
		/// </returns>
		private IEnumerator EmitterUpdate()
		{
			// We're running!

			mCoroutine = true;

			// Initial delay
			
			yield return new WaitForSeconds(mInitialDelay);

			// Extra frame in case fluid isn't initialized

			if(mFluid.manager.isInitialized == false)
				yield return new WaitForFixedUpdate();

			// An emitterLife of 0 or less keeps the loop running until emission stops or
			// oneShotOnMax meets the cap.
			float life = emitterLife;
			
			// If the emitter has a life, we're simulating it until it dies otherwise we're continuously emitting
			
			while(life > 0 || emitterLife <= 0)
			{
				// If we're emitting...
				
				if(mEmit && enabled)
				{
					mEmitting = true;

					// em counts the particles emitted this pass for the OnEmission message.
					int em = 0;
					
					// Check if we're under the maximum particle limit
					
					if(particleCount < maxParticles)
					{

						// We emit emission particles every delay loop
						
						for(int i = 0; i < emission; i++)
						{
							// Checked again per particle, so a batch can stop partway once the
							// count reaches maxParticles.
							if(particleCount < maxParticles)
							{
								EmitOne(false);
								em++;
							}
						}
					}
					else if(oneShotOnMax)
						break;

					// Call the OnEmission event in the plugins for this fluid if particles were emitted.

					if(em > 0) 
						foreach(var p in fluid.GetAllPlugins())
							p.SendMessage("OnEmission", em, SendMessageOptions.DontRequireReceiver);
				}
				
				// Yield delay (yield for max delay / yielding for emitTime seconds caused unforeseen problems)
				
				yield return new WaitForSeconds(minEmitTime);
				// Each pass waits minEmitTime and then one fixed step, and life is charged for
				// both. With minEmitTime 0.01 and fixedDeltaTime 0.02 a pass costs 0.03, so
				// emitterLife 1 lasts 34 passes.
				yield return new WaitForFixedUpdate();

				life -=  Time.fixedDeltaTime;
				life -= minEmitTime;
			}

			// Reached once life runs out or after the oneShotOnMax break. Setting emit to false
			// afterwards keeps mEmit in step with the finished loop.
			mEmitting = false;
			mCoroutine = false;

			// While emitting during this mode, the emitter turns off when the emitter has met its life end or we have hit the particle limit

			emit = false;
		}

		/// <summary>
		/// Started by name so that StopCoroutine("EmitterUpdate") can stop it.
		/// </summary>
		private void StartEmission()
		{
			if(!mCoroutine)
			     StartCoroutine("EmitterUpdate");
		}
		
		/// <summary>
		/// The flags are reset here because a stopped coroutine never reaches its own cleanup.
		/// </summary>
		private void StopEmission()
		{
			StopCoroutine("EmitterUpdate");
			mCoroutine = false;

			mEmitting = false;
		}

		/// <summary>
		/// Registers a particle.
		/// </summary>
		/// <param name='particle'>
		/// Particle.
		/// </param>
		/// <param name='addObject'>
		/// Add object.
		/// </param>
		private void RegisterParticle_INTERNAL(IFluidParticle particle, bool addObject)
		{
			// Adding a particle that is already listed, or removing one that is absent, does
			// nothing.
			if(addObject && !mParticles.Contains(particle))
				mParticles.Add(particle);
			else if(!addObject && mParticles.Contains(particle))
				mParticles.Remove(particle);
		}

		/// <summary>
		/// Initialize on enable and awake
		/// </summary>
		protected virtual void Initialize()
		{
		}

		/// <summary>
		/// Gets the center of the emitter.
		/// </summary>
		/// <returns></returns>
		protected virtual Vector3 GetEmissionCenter()
		{
			return transform.position;
		}
		
		/// <summary>
		/// Gets the angle based emission direction of the particle(s)
		/// </summary>
		/// <returns>
		/// The changed emit position.
		/// </returns>
		protected abstract Vector3 ChangeEmitPosition();
		
		/// <summary>
		/// Gets the force of the particle(s)
		/// </summary>
		/// <returns>
		/// The emit force.
		/// </returns>
		protected abstract Vector3 ChangeEmitForce();

		#region IFluidEmitter implementation
		/// <summary>
		/// Gets or sets the fluid for this emitter.
		/// </summary>
		/// <value>
		/// The fluid.
		/// </value>
		public IFluid fluid
		{
			get { return mFluid; }
			set {
				
				if(mFluid != null)
					mFluid.Deregister<IFluidEmitter>(this);

				if(value != null)
					value.Register<IFluidEmitter>(this);
				
				mFluid = value as Fluid;
			}
		}

		GameObject IFluidEmitter.gameObject
		{
			get { return gameObject; }
		}

		Transform IFluidEmitter.transform
		{
			get { return transform; }
		}

		#region Particle control
		/// <summary>
		/// Externally emit one particle. Optionally increases the max particles of the emitter and regenerates the fluid's particle pool.
		/// </summary>
		public void EmitOne(bool increaseMaxParticles)
		{
			// Emit a single particle

			if(mFluid == null)
				return;

			// Should we up the total maximum particle count allocation

			if(increaseMaxParticles)
		   	{
				// Raises the cap and regenerates the fluid's pool before creating, so the pool is
				// rebuilt for the larger cap.
				maxParticles++;

				mFluid.manager.GeneratePool(false);
			}

			// Position is evaluated before force, and burst emitters derive the force from that
			// position's offset.
			mFluid.CreateParticle(this, ChangeEmitPosition(), ChangeEmitForce());
		}
		
		/// <summary>
		/// Externally emit one particle. Increases the maxParticles of the emitter by one.
		/// </summary>
		public void EmitOne()
		{
			// Always raises maxParticles by one.
			EmitOne(true);
		}
		
		/// <summary>
		/// Control the emission rate of the emitter.
		/// </summary>
		/// <param name='emit'>
		/// Emission value
		/// </param>
		public void Emit(bool emit)
		{
			this.emit = emit;
		}
		
		/// <summary>
		/// Externally begin an emission
		/// </summary>
		public void Emit()
		{
			emit = true;
		}

		/// <summary>
		/// Externally begin an emission with more particles.
		/// </summary>
		public void Emit(int particles)
		{
			if(mFluid == null)
				return;
			
			emit = true;

			// Each call permanently adds to the cap: max 100 and Emit(20) gives 120.
			maxParticles += particles;

			mFluid.manager.GeneratePool(false);
		}
		#endregion
		
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="BrireTix.Fluvio.Emitter"/> is emitting.
		/// </summary>
		/// <value>
		/// <c>true</c> if emit; otherwise, <c>false</c>.
		/// </value>
		public bool emit
		{
			get { return mEmit; }
			set {
				
				// Starts or stops the coroutine only on a change, so assigning the current value
				// does nothing.
				if(value == true && mEmit == false)
				    StartEmission();
				
				else if(value == false && mEmit == true)
				    StopEmission();
				
				mEmit = value;
			}
		}
		
		
		/// <summary>
		/// Gets a value indicating whether this <see cref="BrireTix.Fluvio.Emitter"/> is actively emitting.
		/// </summary>
		/// <value>
		/// <c>true</c> if this emitter is emitting; otherwise, <c>false</c>.
		/// </value>
		public bool isEmitting
		{
			// False in edit mode and while the emitter sits at its cap.
			get { return Application.isPlaying && mEmitting && particleCount < maxParticles; }
		}
		
		/// <summary>
		/// Gets or sets the emission.
		/// </summary>
		/// <value>
		/// The emission.
		/// </value>
		public int emission
		{
			get { return mEmission; }
			set { mEmission = value; }
		}
		
		/// <summary>
		/// Gets or sets the max particles that can be created with this emitter.
		/// </summary>
		/// <value>
		/// The max particles.
		/// </value>
		public int maxParticles
		{
			get { return mMaxParticles; }
			set {
				
				if(mMaxParticles != value)
					mMaxParticles = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the delay between emissions in seconds.
		/// </summary>
		/// <value>
		/// The minimum emit time.
		/// </value>
		public float minEmitTime
		{
			get { return mMinEmitTime; }
			set { mMinEmitTime = value; }
		}
		
		/// <summary>
		/// Gets or sets the initial delay in seconds when emission begins.
		/// </summary>
		/// <value>
		/// The initial delay.
		/// </value>
		public float initialDelay
		{
			get { return mInitialDelay; }
			set { mInitialDelay = value; }
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="BrireTix.Fluvio.Emitter"/> emits a single burst when at maximum particle capacity.
		/// </summary>
		/// <value>
		/// <c>true</c> if one shot on max; otherwise, <c>false</c>.
		/// </value>
		public bool oneShotOnMax
		{
			get { return mOneShotOnMax; }
			set { mOneShotOnMax = value; }
		}
		
		/// <summary>
		/// Gets or sets the life of the emitter. Does nothing when less or equal to 0.
		/// </summary>
		/// <value>
		/// The emitter life.
		/// </value>
		public float emitterLife
		{
			get { return mEmitterLife; }
			set { mEmitterLife = value; }
		}
		
		/// <summary>
		/// Gets or sets the particle life.
		/// </summary>
		/// <value>
		/// The particle life.
		/// </value>
		public float particleLife
		{
			get { return mParticleLife; }
			set { mParticleLife = value; }
		}
		
		/// <summary>
		/// Gets or sets the particle life jitter.
		/// </summary>
		/// <value>
		/// The particle life jitter range.
		/// </value>
		public float particleLifeJitter
		{
			get { return mParticleLifeJitter; }
			set { mParticleLifeJitter = value; }
		}
		
		/// <summary>
		/// Gets or sets the force multiplier.
		/// </summary>
		/// <value>
		/// The force multiplier.
		/// </value>
		public float forceMultiplier
		{
			get { return mForceMultiplier; }
			set { mForceMultiplier = value; }
		}

		/// <summary>
		/// Gets the list of particles created with this emitter
		/// </summary>
		public IList<IFluidParticle> particles
		{
			get { return mParticles; }
		}

		/// <summary>
		/// Gets the current particle count.
		/// </summary>
		/// <value>
		/// The particle count.
		/// </value>
		public int particleCount
		{
			get { return mParticles.Count; }
		}
		
		/// <summary>
		/// Gets the emission center.
		/// </summary>
		public Vector3 emissionCenter
		{
			get { return GetEmissionCenter(); }
		}


		public bool isRegistered<T>(T item) where T : IFluidObject
		{
			// Only particles can be registered with an emitter. Any other IFluidObject throws
			// NotSupportedException here and in Register and Deregister.
			if(item is IFluidParticle)
			{
				if(mParticles.Contains(item as IFluidParticle))
					return true;
				
				return false;
			}
			else throw new NotSupportedException(item.ToString());
		}
		
		/// <summary>
		/// Registers the specified item with the emitter.
		/// </summary>
		/// <param name='item'>
		/// Item being registered.
		/// </param>
		/// <typeparam name='T'>
		/// Must inherit IFluidObject.
		/// </typeparam>
		public void Register<T>(T item) where T : IFluidObject
		{
			if(item is IFluidParticle)
				RegisterParticle_INTERNAL(item as IFluidParticle, true);
			else
				throw new NotSupportedException(item.ToString());
		}
		
		/// <summary>
		/// Deregister the specified item with the emitter.
		/// </summary>
		/// <param name='item'>
		/// Item being deregistered.
		/// </param>
		/// <typeparam name='T'>
		/// Must inherit IFluidObject.
		/// </typeparam>
		public void Deregister<T>(T item) where T : IFluidObject
		{
			if(item is IFluidParticle)
				RegisterParticle_INTERNAL(item as IFluidParticle, false);
			else
				throw new NotSupportedException(item.ToString());
		}

		/// <summary>
		/// Reset this instance, destroying all children particles.
		/// </summary>
		public void Reset()
		{
			// An uninitialized emitter has nothing to reset.
			if(!mInitialized)
				return;
			// Destroy all particles and stop the emission.

			if(mEmit)
				StopEmission();

			foreach(var p in mParticles)
			{
				fluid.DestroyParticle(p);
			}

			mParticles.Clear();
			
			// The new coroutine waits initialDelay again before emitting.
			if(mEmit)
				StartEmission();
		}

		#endregion
	}

	
}
