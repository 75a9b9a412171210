/*
 * Builds a beam from a particle system. A separately allocated head particle stays at the system's
 * transform while ordinary particles trail behind it. Each particle is drawn with its distance
 * from the head scaled so that the tail maps to 1 and the head to 0. The transform itself moves
 * each update along Direction at Velocity until the system finishes. Clones are recycled through a
 * static free list per ID, and the most recently destroyed particle is kept as DeadParticle rather
 * than pooled at once, so it can still anchor the tail.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace LanraZo
{
	public class gxBeam : gxParticleSystem
	{
        /// <summary>
        /// Shared by all beams; each list, keyed by ID, holds destroyed pooled clones waiting to be
        /// handed out again by Clone.
        /// </summary>
        static private Dictionary<int, List<gxBeam>> FreeList = new Dictionary<int, List<gxBeam>>();
        /// <summary>
        /// Allocated directly in CreateParticle rather than taken from Pool, and rebuilt after each
        /// Start.
        /// </summary>
        public gxParticle HeadParticle;
        /// <summary>
        /// Last particle passed to DestroyParticle; it is held back from Pool until the next
        /// destroy, Stop or Reset frees it.
        /// </summary>
        public gxParticle DeadParticle;
        public gxParticle NewestParticle;
        public Vector3 direction = Vector3.Zero;
        public Vector3 Direction
        {
            get
            {
                return this.direction;
            }
            set
            {
                this.direction = value;
            }
        }
        public float velocity = 0;
        public float Velocity
        {
            get
            {
                return this.velocity; 
            }
            set
            {
                this.velocity = value;
            }
        }
        /// <summary>
        /// True only for instances made by Clone, and only those are returned to FreeList by
        /// Destroy.
        /// </summary>
        bool pool = false;

		public gxBeam()
		{
		}

        public override gxSFX Clone()
        {
            List<gxBeam> fl = null;
            gxBeam Clone = null;

            // A recycled clone is only Reset here, so Direction, Velocity and its other settings
            // keep the values copied when it was first built.
            if (FreeList.TryGetValue(this.ID, out fl) && (fl.Count > 0))
            {
                Clone = fl[0];
                fl.RemoveAt(0);
                Clone.Reset();
            }
            else
            {
                Clone = new gxBeam();
                Clone.Random = this.Random;
                Clone.Pool = this.Pool;
                Clone.Emitter = this.Emitter;
                // These are plain assignments, so any reference-type settings are shared between
                // the prototype and all of its clones.
                Clone.Affectors = this.Affectors;
                Clone.Type = this.Type;
                Clone.Renderer = this.Renderer;
                Clone.Direction = this.Direction;
                Clone.Velocity = this.Velocity;
                Clone.particlesAttachedToActor = this.particlesAttachedToActor;
                Clone.pool = true;
            }
            return Clone;
        }

        public override void Start()
        {
            // Clearing HeadParticle makes the next CreateParticle build a fresh head for this run.
            this.DeadParticle = null;
            this.NewestParticle = null;
            this.HeadParticle = null;
            base.Start();
        }
        public override void Stop()
        {
            // System is cleared before Free so the held particle no longer points at this beam
            // once it is back in the shared pool.
            if (this.DeadParticle != null)
            {
                this.DeadParticle.System = null;
                Pool.Free(this.DeadParticle);
            }
            this.DeadParticle = null;
            base.Stop();
        }
        public override void Reset()
        {
            if (this.DeadParticle != null)
            {
                this.DeadParticle.System = null;
                Pool.Free(this.DeadParticle);
            }
            this.DeadParticle = null;
            base.Reset();
        }
		public override gxParticle CreateParticle()
        {
            this.NewestParticle = base.CreateParticle();

            // Only the first successful particle of a run creates the head; later calls just
            // record NewestParticle.
            if ((this.NewestParticle != null) && (this.HeadParticle == null))
            {
                this.HeadParticle = new gxParticle(NewestParticle.Random);
                if (this.HeadParticle != null)
                {
                    // Type sets up the head first, and the emitter then places it.
                    this.Emitter.InitParticle(this.Type.InitParticle(this.HeadParticle));
                    
                    // Attached beams keep particles in local space, so the head sits at the
                    // origin; detached beams add the transform position to get world space.
                    if (particlesAttachedToActor)
                    {
                        this.HeadParticle.Position = Vector3.Zero;
                    }
                    else
                    {
                        this.HeadParticle.Position += this.Transform.Position;
                    }
                }
            }
            return this.NewestParticle;
        }

        public override void Destroy()
        {
            base.Destroy();
            if (this.pool)
            {
                if (!FreeList.ContainsKey(this.ID))
                {
                    FreeList.Add(this.ID, new List<gxBeam>());
                }
                FreeList[this.ID].Add(this);
            }
        }
        
        public override void DestroyParticle(gxParticle p)
        {
            // Only one destroyed particle is kept at a time, so the previous one goes back to Pool
            // now.
            if (this.DeadParticle != null)
            {
                this.DeadParticle.System = null;
                Pool.Free(this.DeadParticle);
            }
            this.ParticleCount--;
            this.DeadParticle = p;
        }

        public override void BeginSubmit(gxView view)
        {
            base.BeginSubmit(view);
        }

        public override void EndSubmit()
        {
            base.EndSubmit();
        }

        public override void Update(float elapsedTime)
        {
            if (!IsFinished())
            {
                float fElapsedTime = elapsedTime;
                
                // Example: direction (1,0,0), velocity 5 and 0.1 s elapsed move the transform 0.5
                // along X before the base update runs.
                this.Transform.Position += this.direction * (this.velocity * fElapsedTime);     
            }         
            base.Update(elapsedTime);
        }

        public override void Submit(gxView view)
        {
            // Holds the distance from head to tail; the floor of 0.0001 keeps the divisions below
            // from dividing by zero when tail and head coincide.
            float max = 0.0f;
            if (this.Renderer != null)
            {
                if (this.NewestParticle != null && this.HeadParticle != null && this.ParticleCount > 0)
                {
                    // The tail anchor is the last destroyed particle if one is held, otherwise the
                    // front of the queue, and it is drawn with normalized distance 1.
                    gxParticle PermanentOlestParticle = (this.DeadParticle != null) ? this.DeadParticle : this.ParticlesQueue.Peek();
                    // save query to distance for future particle length computing
                    if (particlesAttachedToActor)
                    {
                        // In attached mode positions are local, so the distance from the head at
                        // the origin is the position's length, and the point is transformed to
                        // world space for drawing.
                        Vector3 v = PermanentOlestParticle.Position;
                        max = System.Math.Max(v.Length(), 0.0001f);
                        this.Renderer.SubmitParticle(this.Transform.TransformPoint(PermanentOlestParticle.Position),
                                                        PermanentOlestParticle.Color,
                                                        new Vector4(1, 0, 0, 0),
                                                        PermanentOlestParticle.Rotation,
                                                        PermanentOlestParticle.DirectionScale);
                    }
                    else
                    {
                        Vector3 v = this.Transform.Position - PermanentOlestParticle.Position;
                        max = System.Math.Max(v.Length(), 0.0001f);
                        this.Renderer.SubmitParticle(PermanentOlestParticle.Position,
                                                        PermanentOlestParticle.Color,
                                                        new Vector4(1, 0, 0, 0),
                                                        PermanentOlestParticle.Rotation,
                                                        PermanentOlestParticle.DirectionScale);
                    }
                    // Each of ParticleCount entries is dequeued and re-enqueued, so a full pass
                    // leaves the queue order unchanged; a null entry is dequeued and not put back.
                    for (int i = 0; i < this.ParticleCount; i++)
                    {
                        gxParticle p = this.ParticlesQueue.Dequeue();
                        if (p != null)
                        {
                            if (particlesAttachedToActor)
                            {
                                Vector3 v = this.Transform.TransformPoint(p.Position);
                                // Example: with the tail 10 units from the head, a particle 4
                                // units away gets 0.4 in X of the third argument.
                                float headDistance = p.Position.Length() / max;
                                this.Renderer.SubmitParticle(v, p.Color,
                                                            new Vector4(headDistance, 0, 0, 0), p.Rotation, p.DirectionScale);
                            }
                            else
                            {
                                float headDistance = (p.Position - this.Transform.Position).Length() / max;
                                this.Renderer.SubmitParticle(p.Position, p.Color,
                                                            new Vector4(headDistance, 0, 0, 0), p.Rotation, p.DirectionScale);
                            }
                            this.ParticlesQueue.Enqueue(p);
                        }
                    }
                    // The head is submitted last with distance 0.
                    this.Renderer.SubmitParticle(this.Transform.Position, this.HeadParticle.Color, new Vector4(0, 0, 0, 0), this.HeadParticle.Rotation, this.HeadParticle.DirectionScale);
                }
            }
        }
	}
}
