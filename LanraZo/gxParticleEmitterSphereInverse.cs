/*
 * Emitter that starts each particle on a sphere of Radius around the origin, heading inward. The
 * base emitter first sets the speed. The direction is then replaced by a random unit vector, and
 * the position is set opposite to it at the radius.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LanraZo
{
  [Serializable()]
  public class gxParticleEmitterSphereInverse : gxParticleEmitter
  {
    public BoundingSphere Sphere;

    #region Constructors

    public gxParticleEmitterSphereInverse()
    {
      Sphere = new BoundingSphere(Vector3.Zero, 0);
    }

    public gxParticleEmitterSphereInverse(BoundingSphere sphere)
    {
      Sphere = sphere;
    }
    #endregion




    #region Public Properties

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

    #endregion

    #region Init Particle Method
    public override gxParticle InitParticle(gxParticle p)
    {
      gxParticle InitParticle = base.InitParticle(p);

      // This overrides the direction the base chose, so Radians and Direction have no effect here;
      // only the speed is kept. For example, a radius of 2 and direction (1,0,0) give position
      // (−2,0,0), moving toward the origin.
      InitParticle.Direction = InitParticle.Random.RandomNormal();
      InitParticle.Position = -(InitParticle.Direction) * this.Radius;
      return InitParticle;
    }
    #endregion

  }
}
