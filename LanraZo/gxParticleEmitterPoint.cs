/*
 * Emitter that sets every new particle's position to one fixed Point, defaulting to the origin,
 * then hands the particle to the base emitter for the rest of its setup.
 */
using System;
using Microsoft.Xna.Framework;

namespace LanraZo
{
    [Serializable]
    public class gxParticleEmitterPoint : gxParticleEmitter
    {
        public Vector3 point;
        public gxParticleEmitterPoint()
        {
            this.Point = Vector3.Zero;
        }
        public gxParticleEmitterPoint(Vector3 pt)
        {
            this.Point = pt;
        }

        public Vector3 Point
        {
            get { return this.point; }
            set { this.point = value; }
        }
        
        public override gxParticle InitParticle(gxParticle p)
        {
            p.Position = this.Point;
            return base.InitParticle(p);
        }
    }
}
