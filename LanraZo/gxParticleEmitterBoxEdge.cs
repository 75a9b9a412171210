/*
 * Emitter that places each new particle on one randomly chosen corner of an axis-aligned box
 * before the base emitter finishes initialization; the default box is collapsed at the origin.
 */
using System;
using Microsoft.Xna.Framework;

namespace LanraZo
{
    [Serializable]
    public class gxParticleEmitterBoxEdge : gxParticleEmitter
    {
        public BoundingBox Box;
        public gxParticleEmitterBoxEdge()
        {
            this.Box = new BoundingBox(Vector3.Zero, Vector3.Zero);
        }
        public gxParticleEmitterBoxEdge(BoundingBox box)
        {
            this.Box = box;
        }

        public Vector3 BoxMin
        {
            get { return this.Box.Min; }
            set { this.Box.Min = value; }
        }

        public Vector3 BoxMax
        {
            get { return this.Box.Max; }
            set { this.Box.Max = value; }
        }

        public override gxParticle InitParticle(gxParticle p)
        {
            // Each axis takes Max when its random component is zero or more and Min otherwise,
            // e.g. (0.3, -0.7, 0) gives (Max.X, Min.Y, Max.Z).
            Vector3 v = p.Random.RandomVector3(-Vector3.One, Vector3.One);
            p.Position = new Vector3
            ((float)(v.X >= 0 ? this.Box.Max.X : this.Box.Min.X),
             (float)(v.Y >= 0 ? this.Box.Max.Y : this.Box.Min.Y),
             (float)(v.Z >= 0 ? this.Box.Max.Z : this.Box.Min.Z));
            return base.InitParticle(p);
        }
    }
}
