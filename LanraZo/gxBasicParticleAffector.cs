/*
 * Advances one particle by a time step and reports whether it is still alive. It drains Life by
 * Decay times the elapsed time and fades the color from StartColor toward EndColor. It then moves,
 * spins and scales the particle by their rates.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LanraZo
{
  [Serializable()]
  public class gxBasicParticleAffector : gxParticleAffector
  {
    #region Public Constructor
    public gxBasicParticleAffector()
    {

    }
    #endregion

    #region Public Methods

    public override bool Affect(float fElapsed, gxParticle p)
    {
      float amount = p.Decay * fElapsed;

      p.Life -= amount;
      // The amount is Life, so Life 1 gives StartColor and Life 0 gives EndColor. For example,
      // Life 0.25 sits a quarter of the way from EndColor toward StartColor.
      p.Color = Color.Lerp(p.EndColor, p.StartColor, p.Life);

      if (p.Velocity != 0.0f)
        p.Position += ((p.Direction * p.Velocity) * fElapsed);

      if (p.RotationRate != 0.0f)
      {
        p.Rotation += p.RotationRate * fElapsed;
        while (p.Rotation > MathHelper.TwoPi)
        {
          p.Rotation -= MathHelper.TwoPi;
        }
      }

      if (p.ScaleRate != 0.0f)
      {
        p.Scale += p.ScaleRate * fElapsed;
      }

      if (p.Life <= 0.0f)
        return false;


      return true;
    }
    #endregion
  }
}
