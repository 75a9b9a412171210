using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace LanraZo
{
    public class gxParticlePointRenderer : gxParticleRenderer
    {
        public gxParticlePointRenderer()
        {

        }

        /// <summary>
        /// Draws one point sprite per vertex, so the vertex count equals the particle count.
        /// </summary>
        public override void Render()
        {
            GraphicsDevice dev = ((GraphicsDeviceManager)gxGraphicsDeviceManager.GetSingleton()).GraphicsDevice;

            dev.VertexDeclaration = m_VertexDeclaration;

            if (Material != null)
            {
                Material.Begin();

                // If you don't use this flag, this renderer doesn't work at all!!!
                dev.RenderState.PointSpriteEnable = true;

                for (int i = 0; i < Material.Effect.Techniques[0].Passes.Count; i++)
                {
                    Material.Effect.Techniques[0].Passes[i].Begin();

                    {
                        dev.DrawUserPrimitives<gxParticleVertex>(PrimitiveType.PointList, m_VertexArray, 0, iNumParticles);
                    }

                    Material.Effect.Techniques[0].Passes[i].End();
                }

                // Point sprites are switched back off so later draws that share the device do not
                // come out as points.
                dev.RenderState.PointSpriteEnable = false;

                Material.End();
            }

            base.Render();
        }
    }
}
