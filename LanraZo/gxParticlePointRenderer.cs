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
        /// Draws one point per vertex, so the vertex count equals the particle count.
        /// </summary>
        public override void Render()
        {
            GraphicsDevice dev = ((GraphicsDeviceManager)gxGraphicsDeviceManager.GetSingleton()).GraphicsDevice;

            dev.VertexDeclaration = m_VertexDeclaration;

            if (Material != null)
            {
                Material.Begin();

                // MonoGame has no point sprites (no PointSpriteEnable): PointList draws one pixel
                // per vertex.
                for (int i = 0; i < Material.Effect.Techniques[0].Passes.Count; i++)
                {
                    Material.Effect.Techniques[0].Passes[i].Begin();

                    {
                        dev.DrawUserPrimitives<gxParticleVertex>(PrimitiveType.PointList, m_VertexArray, 0, iNumParticles);
                    }

                    Material.Effect.Techniques[0].Passes[i].End();
                }

                Material.End();
            }

            base.Render();
        }
    }
}
