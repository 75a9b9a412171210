/*
 * Acts as an emitter whose "particles" are whole effects. Each emission asks the global SFX
 * factory for the effects registered under a stored name hash, places them at a proxy particle's
 * emitted position, starts them and queues them. Every Update advances each queued effect, keeps
 * the unfinished ones and resets and drops the finished ones. Submit wraps each queued effect in
 * its own BeginSubmit/Submit/EndSubmit. Start must run first, because it creates the queue and the
 * proxy particle that emission needs. Stop destroys the children and nulls the queue.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LanraZo
{

    /// <summary>
    /// A particle system that spawns beams on emission and manages their lifetime.
    /// </summary>
    public class gxBeamSystem : gxParticleSystem
    {

        /// <summary>
        /// Child effects in emission order. It is null between Stop and the next Start, and every
        /// member checks for that.
        /// </summary>
        public Queue<gxSFX> SFXList = new Queue<gxSFX>();

        private int iSFXHash;

        public gxBeamSystem()
        {
        }

        /// <summary>
        /// Only the string's hash code is kept; it is the key later handed to the factory's
        /// CreateSFXs.
        /// </summary>
        public string BeamName
        {
            set
            {
                iSFXHash = value.GetHashCode();
            }
        }

        /// <summary>
        /// Copies the name hash and ID along with the shared references. The child queue and proxy
        /// particle are left for Start to create.
        /// </summary>
        public override gxSFX Clone()
        {
            gxBeamSystem newSys = new gxBeamSystem();
            newSys.iSFXHash = iSFXHash;
            newSys.Random = Random;
            newSys.Pool = Pool;
            newSys.Emitter = Emitter;
            newSys.Affectors = Affectors;
            newSys.Type = Type;
            newSys.Renderer = Renderer;
            newSys.ID = ID;

            return newSys;
        }

        // Temp particle for calculating emitted direction
        gxParticle proxyParticle;

        /// <summary>
        /// The proxy particle is reused for every emission to compute a spawn position and
        /// direction. It is never added to any pool or queue.
        /// </summary>
        public override void Start()
        {
            //create proxy particle
            proxyParticle = new gxParticle(Random);
            SFXList = new Queue<gxSFX>();
            base.Start();
        }

        /// <summary>
        /// Children are destroyed rather than reset. Nulling the queue also stops any later
        /// emission or submit until Start runs again.
        /// </summary>
        public override void Stop()
        {
            if (SFXList != null)
            {
                foreach (gxSFX sfx in SFXList)
                {
                    sfx.Destroy();
                }
                SFXList.Clear();
                SFXList = null;
            }
            proxyParticle = null;
            base.Stop();
        }

        public override void Reset()
        {
            if (SFXList != null)
            {
                foreach (gxSFX sfx in SFXList)
                {
                    sfx.Reset();
                }
                SFXList.Clear();
            }
            base.Reset();
        }

        /// <summary>
        /// True only once this system's own Life has run out and every child also reports
        /// finishing. An empty or null queue counts as finishing as soon as Life is at or below
        /// zero.
        /// </summary>
        public override bool IsFinishing()
        {
            if (Life <= 0)
            {
                if (SFXList != null)
                    foreach (gxSFX sfx in SFXList)
                        if (!sfx.IsFinishing()) return false;
                return true;
            }
            return false;
        }

        public override bool IsFinished()
        {
            if (Life <= 0)
            {
                if (SFXList != null)
                    foreach (gxSFX sfx in SFXList)
                        if (!sfx.IsFinished()) return false;
                return true;                
            }
            return false;
        }

        /// <summary>
        /// Finishing is checked first, so a finished system that is still running is stopped once
        /// and then does nothing more.
        /// </summary>
        public override void Update(float elapsedTime)
        {
            //Physics
            if (IsFinished())
            {
                if (Running)
                    Stop();
                return;
            }

            if (Life > 0)
            {
                // The Infinite sentinel is matched exactly, so a system with infinite life never
                // counts down and keeps emitting.
                if (Life != gxParticle.Infinite)
                    Life -= elapsedTime;

                NextEmission += elapsedTime;

                // BeamSystems emit whole beam objects, rather than beam segments
                while (NextEmission > Emitter.EmissionRate)
                {
                    // Leftover time carries over, and the while loop can emit several times in one
                    // frame. Example: EmissionRate 0.1, NextEmission 0.05 and elapsed 0.27 give
                    // 0.32, which produces three emissions and leaves 0.02. The comparison is
                    // strict, so exactly 0.1 does not emit.
                    NextEmission -= Emitter.EmissionRate;

                    if (proxyParticle != null)
                    {
                        //Calculate emitted direction
                        Emitter.InitParticle(proxyParticle);

                        //set direction based on emitter position
                        proxyParticle.Position += Transform.Position;

                        //Send beam end pos to beam ctor
                        List<gxSFX> lst;
                        // The factory fills a new list for each emission. Each entry is configured
                        // and started separately, so one emission can add several effects.
                        gxSingleton<gxSFXFactory>.Singleton.CreateSFXs(iSFXHash, out lst);
                        if (SFXList != null)
                        {
                            foreach (gxSFX sfx in lst)
                            {
                                // Only beams take the emitted direction and speed. Every effect
                                // gets the emitted position.
                                if (sfx is gxBeam)
                                {
                                    gxBeam b = sfx as gxBeam;
                                    b.Direction = proxyParticle.Direction;
                                    b.Velocity = proxyParticle.Velocity;
                                }
                                
                                // The emitter's local position has already been offset by this
                                // system's transform, so the child is placed in world space.
                                sfx.Transform.Position = proxyParticle.Position;
                                sfx.Start();
                                SFXList.Enqueue(sfx);
                            }
                        }
                    }
                }
            }

            // update beams
            if (SFXList != null)
            {
                // The count is read once, so each child is dequeued and updated exactly once per
                // frame, even though survivors go back into the same queue. Example: with 3 queued
                // and the second finished, the first and third are re-enqueued in their original
                // order.
                for (int i = SFXList.Count, c = 0; c < i; c++)
                {
                    gxSFX sfx = SFXList.Dequeue();
                    sfx.Update(elapsedTime);
                    if (!sfx.IsFinished())
                    {
                        SFXList.Enqueue(sfx);
                    }
                    else
                    {
                        // Finished children are reset and dropped from the queue, not destroyed.
                        sfx.Reset();
                    }
                }
            }
        
        }

        /// <summary>
        /// This system submits nothing of its own; only its children are drawn.
        /// </summary>
        public override void Submit(gxView view)
        {
            // render beams
            if (SFXList != null)
            {
                foreach (gxSFX sfx in SFXList)
                {
                    sfx.BeginSubmit(view);
                    sfx.Submit(view);
                    sfx.EndSubmit();
                }
            }
        }

    }
}
