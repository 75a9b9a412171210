/*
 * Places each new particle on a sphere around the local origin: the base emitter initialises it,
 * then a random normal from the particle's generator becomes both its direction and, scaled by
 * Radius, its position. Example: direction (0,1,0) with Radius 2 gives position (0,2,0) before the
 * owning system adds its transform.
 */
using System;
using Microsoft.Xna.Framework;

namespace LanraZo
{
    [Serializable()]
    public class gxParticleEmitterSphere : gxParticleEmitter
    {
        public BoundingSphere Sphere;

        public gxParticleEmitterSphere()
        {
            Sphere = new BoundingSphere(Vector3.Zero, 0);
        }

        public gxParticleEmitterSphere(BoundingSphere sphere)
        {
            Sphere = sphere;
        }

        public Vector3 Center
        {
            get { return Sphere.Center; }
            set { Sphere.Center = value; }
        }

        public float Radius
        {
            get { return Sphere.Radius; }
            set { Sphere.Radius = value; }
        }

        override public gxParticle InitParticle(gxParticle p)
        {
            gxParticle particle = base.InitParticle(p);
            // This replaces any direction the base emitter set. The position below is derived from
            // it, so it points outward along the same line.
            particle.Direction = particle.Random.RandomNormal();
            particle.Position = particle.Direction * Radius;
            return particle;
        }
    }
}
