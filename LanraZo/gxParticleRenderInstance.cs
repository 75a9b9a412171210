/*
 * Render instance that draws one particle renderer for a view, then clears that renderer's
 * particles whether or not anything was drawn.
 */
using Microsoft.Xna.Framework;

namespace LanraZo
{
    public class gxParticleRenderInstance : gxRenderInstance
    {
        public gxParticleRenderer Renderer = null;
       
        public gxParticleRenderInstance
            ( gxParticleRenderer renderer 
            , gxParticleManagerSceneInstance sceneInstance
            )
            : base(renderer, sceneInstance)
        {
            this.Renderer = renderer;
        }

        public override void Draw(gxView view)
        {
            if (Renderer.NumParticles > 0)
            {
                if (Renderer.Material != null)
                {
                    // Matrices are set only when the effect exposes WorldMatrix; the world matrix
                    // is identity, so submitted vertex positions are used as given.
                    if (Renderer.Material.Effect.Parameters["WorldMatrix"] != null)
                    {
                        Renderer.Material.SetWorldMatrix(Matrix.Identity);
                        Renderer.Material.SetViewMatrix(view.ViewMatrix);
                        Renderer.Material.SetProjectionMatrix(view.ProjectionMatrix);
                    }
                }

                Renderer.Render();

                base.Draw(view);
            }

            Renderer.ClearParticles();
        }
    }
}
