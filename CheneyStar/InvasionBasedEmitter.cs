/*
 * A sphere particle emitter whose emission rate drops as the game's invasion level rises.
 * Assigning EmissionRate stores only the base rate, and every InitParticle recomputes the live
 * rate from it.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using LanraZo;

namespace CheneyStar
{
    public class InvasionBasedEmitter : gxParticleEmitterSphereInverse
    {
        public float fBaseEmitRate;

        public InvasionBasedEmitter()
        {
            fBaseEmitRate = EmissionRate;
        }

        public InvasionBasedEmitter(BoundingSphere sphere)
            : base(sphere)
        {
            fBaseEmitRate = EmissionRate;
        }

        public float EmissionRate
        {
            get
            {
                return emissionRate;
            }
            set
            {
                fBaseEmitRate = value;
            }
        }

        public override gxParticle InitParticle(gxParticle p)
        {
            // The live rate is the base minus half the invasion level, floored at 0.5. A base of 5
            // at level 4 gives 3, and at level 10 gives 0.5.
            emissionRate = Math.Max(0.5f, fBaseEmitRate - GameFSM.Singleton.GameData.InvasionLevel * 0.5f);
            return base.InitParticle(p);
        }
    }
}
