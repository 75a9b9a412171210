/*
 * Defines the per-particle data record, an affector that shrinks particles near the end of their
 * life, the container of named templates the factory resolves by hash, and an effect system that
 * spawns whole template effects instead of particles. gxParticle packs its values into Vector4
 * fields so they map directly onto vertex data, with named properties reading and writing single
 * components. gxSFXSystem follows the same flow as the beam system: emit through a proxy particle,
 * ask the factory for effects by name hash, start and queue them, then update, recycle and submit
 * them each frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LanraZo;
using System;
using System.Collections.Generic;

namespace LanraZo
{
	// used as a union of particle, beam, and beamsegment data
	public class gxParticle
	{
        /// <summary>
        /// A sentinel, not a true infinity. Life checks compare against it with exact equality, so
        /// it must be assigned exactly and never computed.
        /// </summary>
        public const float Infinite = 999999;
		
		public gxParticleSystem System;
		
		public gxRandom Random;
		/// <summary>
		/// XYZ hold the position and W holds the rotation in radians. Position and Rotation read
		/// and write these components.
		/// </summary>
		public Vector4 PositionRot;
		/// <summary>
		/// XYZ hold the direction and W holds the scale, exposed through Direction and Scale. The
		/// whole vector is sent to the renderer per particle.
		/// </summary>
		public Vector4 DirectionScale;
		public Color Color;
		public Color StartColor;
		public Color EndColor;
        public Vector4 User; // for storing custom data such as VelocityLifeDecay etc. - however storing vec2 = 8 bytes. See: http://msdn.microsoft.com/en-us/library/windows/desktop/ee418986%28v=vs.85%29.aspx
        public Vector4 User2;
		public float RotationRate;

	    /// <summary>
	    /// These four properties alias User's components: Velocity is X, Life is Y, Decay is Z and
	    /// ScaleRate is W. Writing one changes the packed vector that is sent to the renderer.
	    /// </summary>
	    public float Velocity
	    {
	        get { return User.X; }
            set { User.X = value; }
	    }

	    public float Life
	    {
            get { return User.Y; }
            set { User.Y = value; }
	    }

	    public float Decay
	    {
            get { return User.Z; }
            set { User.Z = value; }
	    }

	    public float ScaleRate
	    {
            get { return User.W; }
            set { User.W = value; }
	    }

		/// <summary>
		/// A field-by-field copy. Random and System are references, so both particles then share
		/// the same generator and owning system.
		/// </summary>
		public void Copy(gxParticle p)
		{
			Random    = p.Random;
			PositionRot  = p.PositionRot;
			DirectionScale = p.DirectionScale;
			Color     = p.Color;
			StartColor   = p.StartColor;
			EndColor     = p.EndColor;
			User      = p.User;
			User2      = p.User2;
			System    = p.System;
		}

		public float Rotation
		{
			get { return PositionRot.W; }
			set { PositionRot.W = value; }
		}

		/// <summary>
		/// The getter returns a new vector, so a change must go through the setter. The += form
		/// works as a read followed by a write, and W (the rotation) is left alone.
		/// </summary>
		public Vector3 Position
		{
			get { return new Vector3(PositionRot.X, PositionRot.Y, PositionRot.Z); }
            set
            {
                PositionRot.X = value.X;
                PositionRot.Y = value.Y;
                PositionRot.Z = value.Z;
            }
		}

		public Vector3 Direction
		{
			get { return new Vector3(DirectionScale.X, DirectionScale.Y, DirectionScale.Z); }
			set
				{
				DirectionScale.X = value.X;
				DirectionScale.Y = value.Y;
				DirectionScale.Z = value.Z;
			}
		}

		public float Scale
		{
			get { return DirectionScale.W; }
			set { DirectionScale.W = value; }
		}

		public gxParticle(gxRandom rand)
		{
			Random = rand;
		}
	}

    [Serializable()]
    public class gxLastSecScaleBasicParticleAffector : gxBasicParticleAffector
    {
        /// <summary>
        /// A false result from the base affector tells the owning system to destroy the particle,
        /// and then no scaling happens.
        /// </summary>
        public override bool Affect(float fElapsed, gxParticle p)
        {
            bool result = base.Affect(fElapsed, p);

            // When Life first drops below 1, stores the full scale once in User2.X.
            // Type.InitParticle zeroes User2.X, so the full scale is stored once per particle.
            if (result && p.Life < 1)
            {
                if (p.User2.X == 0)
                    p.User2.X = p.Scale;
                // Scale shrinks in proportion to the remaining Life. Example: stored scale 2 and
                // Life 0.5 give scale 1. If Scale was 0 when first seen, User2.X stays 0 and is
                // stored again on the next call.
                p.Scale = p.Life*p.User2.X;
            }

            return result;
        }
    }

    /// <summary>
    /// The list holds the SFX templates. Each dictionary is keyed by the string hash code of a
    /// name, which is the key the name setters on gxParticleSystem use to look them up.
    /// </summary>
    public class gxSFXTemplateList : System.Collections.Generic.List<gxSFX>
    {
        // Values
        public System.Collections.Generic.Dictionary<int, gxParticleAffector> ParticleAffectors = new System.Collections.Generic.Dictionary<int, gxParticleAffector>();
        public System.Collections.Generic.Dictionary<int, gxParticleEmitter> ParticleEmitters = new System.Collections.Generic.Dictionary<int, gxParticleEmitter>();
        public System.Collections.Generic.Dictionary<int, gxParticleType> ParticleType = new System.Collections.Generic.Dictionary<int, gxParticleType>();
        public System.Collections.Generic.Dictionary<int, gxParticleRenderer> ParticleRenderers = new System.Collections.Generic.Dictionary<int, gxParticleRenderer>();
        public System.Collections.Generic.Dictionary<int, gxParticlePool> ParticlePools = new System.Collections.Generic.Dictionary<int, gxParticlePool>();
        public System.Collections.Generic.Dictionary<int, string> SFXNames = new System.Collections.Generic.Dictionary<int, string>();
        // End Values
    }

    /// <summary>
    /// A particle system that emits instances of SFX templates on emission.
    /// </summary>
    public class gxSFXSystem : gxParticleSystem
    {

        /// <summary>
        /// Spawned effects in emission order. It is null between Stop and the next Start.
        /// </summary>
        public Queue<gxSFX> SFXList = new Queue<gxSFX>();

        private int iSFXHash;
        public gxSFXSystem()
        {
        }

        /// <summary>
        /// Only the string's hash code is kept; it selects which factory template set each emission
        /// creates.
        /// </summary>
        public string SystemName
        {
            set
            {
                iSFXHash = value.GetHashCode();
            }
        }

        /// <summary>
        /// Shares emitter, type, pool, renderer, affectors and Random with the template. The queue
        /// and proxy particle are created in Start.
        /// </summary>
        public override gxSFX Clone()
        {
            gxSFXSystem newSys = new gxSFXSystem();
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

        public override void Start()
        {
            //create proxy particle
            proxyParticle = new gxParticle(Random);
            SFXList = new Queue<gxSFX>();
            base.Start();
        }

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
        /// Finishing requires this system's Life to be at or below zero and every queued effect to
        /// be finished. A running system that is finished is stopped once and then skipped.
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
                if (Life != gxParticle.Infinite)
                    Life -= elapsedTime;

                NextEmission += elapsedTime;

                // gxSFXSystems emit whole gxSFX objects, rather than beam segments
                while (NextEmission > Emitter.EmissionRate)
                {
                    // The while loop with leftover time can spawn several effect sets in one
                    // frame. If the proxy particle is missing (after Stop), the time is still used
                    // up but nothing spawns.
                    NextEmission -= Emitter.EmissionRate;

                    if (proxyParticle != null)
                    {
                        //Calculate emitted direction
                        Emitter.InitParticle(proxyParticle);

                        //set direction based on emitter position
                        proxyParticle.Position += Transform.Position;

                        //Send beam end pos to beam ctor
                        System.Collections.Generic.List<gxSFX> lst;
                        gxSingleton<gxSFXFactory>.Singleton.CreateSFXs(iSFXHash, out lst);
                        if (SFXList != null)
                        {
                            foreach (gxSFX sfx in lst)
                            {
                                if (sfx is gxBeam)
                                {
                                    gxBeam b = sfx as gxBeam;
                                    b.Direction = proxyParticle.Direction;
                                    b.Velocity = proxyParticle.Velocity;
                                }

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
                // The count is captured before the loop, so every effect is updated once per
                // frame. Finished effects are reset and leave the queue, and the rest go back in
                // their original order.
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
                        sfx.Reset();
                    }
                }
            }

        }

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
