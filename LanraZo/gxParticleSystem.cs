/*
 * Runs one emitter's particles: it resolves its emitter, renderer, type, pool and affectors by
 * name hash from the factory's template list, spawns particles from the pool over a lifetime
 * rolled at Start, and runs every live particle through the affector list each frame. Particles
 * live in a queue that Update and Submit rotate through fully, keeping their order. Clone hands
 * out recycled systems from a static per-ID free list when available. Destroy returns cloned
 * systems to that list. A system counts as finished only after its Life has run out and its last
 * particle has died.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace LanraZo
{
	public class gxParticleSystem : gxSFX
	{
        public gxParticleEmitter Emitter;

		public gxParticleRenderer Renderer;

        public gxParticleType Type;
	    
        public gxParticlePool Pool;

        public List<gxParticleAffector> Affectors = new List<gxParticleAffector>();

	    /// <summary>
	    /// Seconds of emission left. Start rolls it from the emitter's range, Stop zeroes it, and
	    /// the Infinite sentinel is never counted down.
	    /// </summary>
	    public float Life = 0;
	    /// <summary>
	    /// Time built up toward the next emission. The leftover is kept across frames.
	    /// </summary>
	    public float NextEmission = 0;
	    /// <summary>
	    /// Live particle count. CreateParticle raises it and DestroyParticle lowers it, and Update
	    /// and Submit use it as their loop bound over the queue.
	    /// </summary>
	    public int ParticleCount = 0;

	    public bool particlesAttachedToActor = false;

        //Hack for implementing arcs..
        public bool particlesAlignToDirection = false;

	    public bool ParticlesAttachToActor
        {
            get { return particlesAttachedToActor; }
            set { particlesAttachedToActor = value; }
        }

        public bool ParticlesAlignToDirection
        {
            get { return particlesAlignToDirection; }
            set { particlesAlignToDirection = value; }
        }

        /// <summary>
        /// Each name setter looks up the string's hash code. An unknown name is ignored and leaves
        /// the current reference unchanged.
        /// </summary>
        public string EmitterName
        {
            set
            {
                if (gxSingleton<gxSFXFactory>.Singleton.SFXTemplateList.ParticleEmitters.ContainsKey(value.GetHashCode()))
                {
                    Emitter = gxSingleton<gxSFXFactory>.Singleton.SFXTemplateList.ParticleEmitters[value.GetHashCode()];
                }
            }
        }

        public string RendererName
        {
            set
            {
                if (gxSingleton<gxSFXFactory>.Singleton.SFXTemplateList.ParticleRenderers.ContainsKey(value.GetHashCode()))
                {
                    Renderer = gxSingleton<gxSFXFactory>.Singleton.SFXTemplateList.ParticleRenderers[value.GetHashCode()];
                }
            }
        }

        public string TypeName
        {
            set
            {
                if (gxSingleton<gxSFXFactory>.Singleton.SFXTemplateList.ParticleType.ContainsKey(value.GetHashCode()))
                {
                    Type = gxSingleton<gxSFXFactory>.Singleton.SFXTemplateList.ParticleType[value.GetHashCode()];
                }
            }
        }

        public string PoolName
        {
            set
            {
                if (gxSingleton<gxSFXFactory>.Singleton.SFXTemplateList.ParticlePools.ContainsKey(value.GetHashCode()))
                {
                    Pool = gxSingleton<gxSFXFactory>.Singleton.SFXTemplateList.ParticlePools[value.GetHashCode()];
                }
            }
        }

        /// <summary>
        /// Appends rather than replaces, so setting the same name twice adds that affector twice.
        /// Clones share this list, so adding here also changes every system that shares it.
        /// </summary>
        public string AffectorName
        {
            set
            {
                if (gxSingleton<gxSFXFactory>.Singleton.SFXTemplateList.ParticleAffectors.ContainsKey(value.GetHashCode()))
                {
                    Affectors.Add(gxSingleton<gxSFXFactory>.Singleton.SFXTemplateList.ParticleAffectors[value.GetHashCode()]);
                }
            }
        }

        /// <summary>
        /// Shared by every particle system and keyed by ID. It holds destroyed clones waiting to be
        /// reused.
        /// </summary>
        static private Dictionary<int, List<gxParticleSystem>> FreeList = new Dictionary<int, List<gxParticleSystem>>();

        public Queue<gxParticle> ParticlesQueue = new Queue<gxParticle>();

	    /// <summary>
	    /// Set only on instances made by Clone's construction path, so a template is never put on
	    /// the free list.
	    /// </summary>
	    private bool pool = false;

	    public gxParticleSystem() {}

	    /// <summary>
	    /// True once emission has ended, even while particles are still alive. IsFinished also
	    /// waits for ParticleCount to reach zero.
	    /// </summary>
	    public override bool IsFinishing()
		{
			
			if(Life <= 0)
				return true;

			return false;
		}

		public override bool IsFinished()
		{
			if(Life <= 0 && ParticleCount == 0)
				return true;

			return false;
		}


        public override gxSFX Clone()
        {
            List<gxParticleSystem> freelist = null;
            // A recycled instance keeps the emitter and other references it had. It is reset,
            // which returns its particles to the pool, before being handed out.
            if (FreeList.TryGetValue(ID, out freelist))
                if (freelist.Count > 0)
                {
                    gxParticleSystem sys = freelist[0];
                    freelist.RemoveAt(0);
                    sys.Reset();
                    return sys;
                }

            gxParticleSystem newsys = new gxParticleSystem();

            newsys.Random = Random;
            newsys.Pool = Pool;
            newsys.Emitter = Emitter;
            newsys.Affectors = Affectors;
            newsys.Type = Type;
            newsys.ID = ID;
            newsys.Renderer = Renderer;
            newsys.particlesAttachedToActor = particlesAttachedToActor;
            newsys.particlesAlignToDirection = particlesAlignToDirection;
            newsys.pool = true;
            return newsys;
        }

	    /// <summary>
	    /// Pooled instances go to the back of their ID's list, and Clone takes from the front.
	    /// </summary>
	    public override void Destroy()
	    {
	        base.Destroy();
	        if (pool)
	        {
                if (!FreeList.ContainsKey(ID))
                    FreeList.Add(ID, new List<gxParticleSystem>());

	            FreeList[ID].Add(this);
	        }
	    }

	    /// <summary>
	    /// Without an emitter, Life and the counters keep their current values.
	    /// </summary>
	    public override void Start()
		{
            if (Emitter != null)
            {
                NextEmission = 0f;
                ParticleCount = 0;
                Life = (float)Random.RandomFloat(Emitter.EmissionDurationMin, Emitter.EmissionDurationMax);
            }

			base.Start();
		}

		public override void Stop()
		{
			if(Emitter != null)
			{
				Life = 0;
			}

			base.Stop();
		}

        /// <summary>
        /// Every queued particle goes back to the shared pool. Life is not touched.
        /// </summary>
        public override void Reset()
        {
            foreach (gxParticle gxParticle in ParticlesQueue)
            {
                Pool.Free(gxParticle);
            }

            ParticlesQueue.Clear();
            ParticleCount = 0;
            base.Reset(); ;
        }

        /// <summary>
        /// A finished system that is still running resets once and then returns each frame.
        /// </summary>
        public override void Update(float elapsedTime)
        {
            //Update emissions
            if (IsFinished())
            {
                if (Running)
                    Reset();
                return;
            }

            // Emission needs remaining Life, a running system and an unpaused emitter. Particles
            // still alive keep updating below either way.
            if (Life > 0 && Running)
            {
                if (Life != gxParticle.Infinite)
                    Life -= elapsedTime;

                if (Emitter.Paused == false)
                {
                    NextEmission += elapsedTime;
                    // At most one particle per call, with the leftover kept. Example: rate 0.1,
                    // 0.08 stored and elapsed 0.05 give 0.13, which emits once and leaves 0.03. A
                    // frame longer than the rate still emits just one.
                    if (NextEmission >= Emitter.EmissionRate)
                    {
                        NextEmission -= Emitter.EmissionRate; //don't set to zero. You'll lose time!
                        CreateParticle();
                    }
                }
            }

            //Update particles
            int particles = ParticleCount;

            // The bound is read before the loop, so destroying particles inside it does not change
            // how many are dequeued.
            for (int i = 0; i < particles; i++)
            {
                gxParticle gxParticle = ParticlesQueue.Dequeue();

                foreach (gxParticleAffector p in Affectors)
                {
                    // Affectors run in list order, and the first one to return false destroys the
                    // particle and skips the rest. A particle that passes every affector is
                    // re-enqueued, and with an empty list particles never die.
                    if (!p.Affect(elapsedTime, gxParticle))
                    {
                        DestroyParticle(gxParticle);
                        gxParticle = null;
                        break;
                    }
                }

                if (gxParticle != null)
                    ParticlesQueue.Enqueue(gxParticle);
            }
        }

        public override void BeginSubmit(gxView view)
        {
            if (Renderer != null)
                Renderer.BeginSubmit(view);
        }

        public override void EndSubmit()
        {
            if (Renderer != null)
                Renderer.EndSubmit();
        }

        public override void Submit(gxView view)
        {
            if (Renderer != null)
            {
                int particles = ParticleCount;

                // Each particle is dequeued and put back, so after a full pass the queue is in its
                // original order.
                for (int i = 0; i < particles; i++)
                {
                    gxParticle gxParticle = ParticlesQueue.Dequeue();
                    if (gxParticle != null)
                    {
                        //Calculate rotation/Align rotation with direction in view space.

                        float rotation = gxParticle.Rotation;

                        // This overrides the stored rotation with the screen angle of the
                        // particle's direction. The direction is rotated into view space, depth is
                        // dropped and the result is normalized before the angle is measured from
                        // Up.
                        if (particlesAlignToDirection)
                        {
                            Matrix world = view.ViewMatrix;
                            Vector3 nd = gxParticle.Direction;

                            Vector3 tn = Vector3.TransformNormal(nd, world);
                            tn.Z = 0;
                            tn = gxTrig.SafeNormalize(tn);

                            float dot = Vector3.Dot(tn, Vector3.Up);
                            // Acos only gives 0 to pi, so directions pointing left are mirrored.
                            // Example: (1,0,0) gives pi/2, and (-1,0,0) gives pi/2 and then 3pi/2.
                            rotation = (float)Math.Acos(dot);
                            if (Vector3.Dot(tn, Vector3.Right) < 0)
                                rotation = MathHelper.TwoPi - rotation;
                        }

                        // Attached particles store local positions and are moved by the current
                        // transform at every submit. Otherwise the stored position is already in
                        // world space.
                        if (particlesAttachedToActor)
                            Renderer.SubmitParticle(Transform.TransformPoint(gxParticle.Position), gxParticle.Color,
                                                    gxParticle.DirectionScale, rotation, gxParticle.User);
                        else
                            Renderer.SubmitParticle(gxParticle.Position, gxParticle.Color, gxParticle.DirectionScale,
                                                    rotation, gxParticle.User);

                        ParticlesQueue.Enqueue(gxParticle);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null and changes nothing when the pool is empty. Otherwise the new particle is
        /// queued and counted.
        /// </summary>
        virtual public gxParticle CreateParticle()
		{
			gxParticle newGxParticle = Pool.Alloc();
            if (newGxParticle != null)
            {
                // Type sets colors, life, scale and rotation first. The emitter runs second, so
                // its direction and position take precedence.
                Emitter.InitParticle(Type.InitParticle(newGxParticle));
                newGxParticle.System = this;
                
                // Forcing the direction to the transform's forward vector replaces whatever
                // direction the emitter chose.
                if (particlesAlignToDirection)
                    newGxParticle.Direction = Transform.Matrix.Forward;

                // Detached particles are offset into world space by the system position. Attached
                // ones start at the actor's local origin, which discards the emitter's position.
                if (particlesAttachedToActor == false)
                    newGxParticle.Position += Transform.Position;
                else
                    newGxParticle.Position = Vector3.Zero;

                ParticlesQueue.Enqueue(newGxParticle);
                ParticleCount++;
            }

			return newGxParticle;
		}

        /// <summary>
        /// The caller must already have taken the particle out of the queue. Here it is only
        /// unlinked, returned to the pool and uncounted.
        /// </summary>
        virtual public void DestroyParticle(gxParticle p)
        {
            p.System = null;
            Pool.Free(p);
            ParticleCount--;
        }

	    /// <summary>
	    /// Returns null when there is no renderer.
	    /// </summary>
	    public override gxRenderInstance CreateRenderInstance(gxSceneInstance sceneInstance)
		{
            if (Renderer != null)
                return Renderer.CreateRenderInstance(sceneInstance);

            return null;
		}
	}
}
