/*
 * Per-frame particle update: Life falls by Decay times elapsed, color blends between end and start
 * by Life, position advances along Direction at Velocity, and Scale grows only for positive
 * ScaleRate.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LanraZo
{
    [Serializable]
    public class gxBasicLinkedParticleAffector : gxParticleAffector
    {
        public gxBasicLinkedParticleAffector()
        {
            
        }
        public override bool Affect(float fElapsed, gxParticle p)
        {
            float decay = p.Decay * fElapsed;

            p.Life -= decay;

            // At Life 0.25 the color is a quarter of the way from EndColor to StartColor.
            p.Color = Color.Lerp(p.EndColor, p.StartColor, p.Life);

            p.Position += p.Direction * p.Velocity * fElapsed;

            if (p.ScaleRate > 0)
            {
                p.Scale += p.ScaleRate * fElapsed;
            }
            return (p.Life > 0);
        }
    }
}
