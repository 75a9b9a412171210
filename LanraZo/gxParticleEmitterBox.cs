/*
 * Emitter that places each new particle at a random point inside an axis-aligned box. The base
 * emitter then chooses the particle's speed and direction.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LanraZo
{
  [Serializable()]
  public class gxParticleEmitterBox : gxParticleEmitter
  {

    #region Public Members
    public BoundingBox Box;
    #endregion

    #region gxParticleEmitterBox Constructors

    public gxParticleEmitterBox()
    {
      // The default box is a single point at the origin, so particles start there until Box,
      // BoxMin or BoxMax is set.
      Box = new BoundingBox(Vector3.Zero, Vector3.Zero);
    }

    public gxParticleEmitterBox(BoundingBox box)
    {
      this.Box = box;
    }
    #endregion

    #region Public Properties

    public Vector3 BoxMin
    {
      get { return Box.Min; }
      // Box is a struct field, so setting Min or Max here changes this emitter's box in place.
      set { Box.Min = value; }
    }

    public Vector3 BoxMax
    {
      get { return Box.Max; }
      set { Box.Max = value; }
    }

    #endregion

    #region Virtual Public Methods

    public override gxParticle InitParticle(gxParticle p)
    {
      p.Position = p.Random.RandomVector3(Box.Min, Box.Max);
      return base.InitParticle(p);
    }
    #endregion
  }
}
