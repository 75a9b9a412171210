/*
 * After the base update, a surviving particle with Life below 1 has its alpha scaled by Life; for
 * example, Life 0.5 halves the current alpha.
 */
using System;
using Microsoft.Xna.Framework.Graphics;

namespace LanraZo
{
    [Serializable]
    public class gxLastSecFadeBasicParticleAffector : gxBasicParticleAffector
    {
        public override bool Affect(float fElapsed, gxParticle p)
        {
            bool ret = base.Affect(fElapsed, p);
            if (ret && p.Life < 1.0f)
            {
                p.Color.A
                = (byte)(p.Color.A * p.Life);
            }
            return ret;
        }
    }
}
