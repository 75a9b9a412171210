/*
 * Render phase for the distortion shader that keeps two render targets the size of the back
 * buffer. Once the shader loads, both targets are created and cleared to the same fill colour, and
 * bReady is set only if both exist. Begin sends drawing to renderTarget and clears it. End
 * restores the back buffer and swaps the two fields, so after each pass renderTarget2 holds what
 * was just drawn and the other target is reused next time. Begin must come before End in each
 * pass.
 */
#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

using LanraZo;
#endregion

namespace CheneyStar
{
    /// <summary>
    /// Render phase for the distortion shader; draws into one of two render
    /// targets and swaps them after each pass.
    /// </summary>
    public class PhaseDistort : gxPhase
    {
        /// <summary>
        /// Pair of targets swapped by End. After End, renderTarget2 holds the most recent pass.
        /// </summary>
        public RenderTarget2D renderTarget, renderTarget2;

        /// <summary>
        /// Set by the first Begin and not reset in this class.
        /// </summary>
        public bool bRendered = false;
        public bool bReady = false;

        public PhaseDistort()
            : base()
        {
            LoadContent(@"Shaders/Phases/PhaseDistort", false);
        }

        protected override void  AssetLoaded(object effect)
        {
            base.AssetLoaded(effect);

            if (PhaseEffect != null)
            {
                bReady = false;

                PresentationParameters pp = PhaseEffect.GraphicsDevice.PresentationParameters;
                int width = pp.BackBufferWidth;
                int height = pp.BackBufferHeight;
                SurfaceFormat format = pp.BackBufferFormat;

                // Sized and formatted from the back buffer when loading happens. PreserveContents
                // keeps a target's contents when another target is bound.
                renderTarget = new RenderTarget2D(PhaseEffect.GraphicsDevice,
                    width, height, false, format, DepthFormat.Depth24Stencil8, 0, RenderTargetUsage.PreserveContents);

                renderTarget2 = new RenderTarget2D(PhaseEffect.GraphicsDevice,
                    width, height, false, format, DepthFormat.Depth24Stencil8, 0, RenderTargetUsage.PreserveContents);

                if (PhaseEffect != null && renderTarget != null)
                {
                    PhaseEffect.GraphicsDevice.SetRenderTarget(0, renderTarget);
                    // Clears colour and depth, with depth 1.0 and stencil 0, so both targets start
                    // out holding the same known state.
                    PhaseEffect.GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, new Color(128, 128, 255, 255), 1.0f, 0);

                    if (renderTarget2 != null)
                    {
                        PhaseEffect.GraphicsDevice.SetRenderTarget(0, renderTarget2);
                        PhaseEffect.GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, new Color(128, 128, 255, 255), 1.0f, 0);
                        // Only set when both targets were created, so it signals that the pair is
                        // complete.
                        bReady = true;
                    }
                    // Binding null returns drawing to the back buffer.
                    PhaseEffect.GraphicsDevice.SetRenderTarget(0, null);
                }
            }
        }
        
        public override void Begin()
        {

            if (PhaseEffect != null && renderTarget != null)
            {
                PhaseEffect.GraphicsDevice.SetRenderTarget(0, renderTarget);
                // Each pass clears only the colour, unlike the setup in AssetLoaded, so depth from
                // the last use of this target is kept.
                PhaseEffect.GraphicsDevice.Clear(ClearOptions.Target, new Color(128, 128, 255, 255), 1.0f, 0);
            }
            bRendered = true;
            base.Begin();
        }
        public override void End()
        {
            base.End();


            if (PhaseEffect != null && renderTarget != null)
            {
                // Unbinds first so the swap below never touches a target that is still bound.
                PhaseEffect.GraphicsDevice.SetRenderTarget(0, null);

                // After the swap, the target just drawn becomes renderTarget2 and the older one
                // becomes renderTarget, which the next Begin clears and draws into.
                RenderTarget2D temp = renderTarget2;
                renderTarget2 = renderTarget;
                renderTarget = temp;
            }
        }
    }
}
