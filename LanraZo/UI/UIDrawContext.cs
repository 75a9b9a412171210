/*
 * Carries the SpriteBatch and blend mode through a UI draw pass and tracks whether a Begin is
 * open. SetBlendMode changes mode mid-pass by ending and restarting the batch.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LanraZo.UI
{
    public class UIDrawContext
    {
        /// <summary>
        /// Main and UI are aliases with the same values as Game and RenderComponent.
        /// </summary>
        public enum CalledFromType
        {
            Game,
            Main = Game,
            RenderComponent,
            UI = RenderComponent,
            FreeDraw
        };

        public CalledFromType CalledFrom;
        public SpriteBatch SpriteBatch;

        public bool InBegin;
        public SpriteBlendMode BlendMode;

        public UIDrawContext()
        {
        }

        public UIDrawContext(CalledFromType calledFrom, SpriteBatch spriteBatch)
        {
            CalledFrom = calledFrom;
            SpriteBatch = spriteBatch;
        }

        public void Begin()
        {
            SpriteBatch.Begin(BlendMode);
            InBegin = true;
        }

        public void End()
        {
            SpriteBatch.End();
            InBegin = false;          
        }

        public void SetBlendMode(SpriteBlendMode mode)
        {
            // Outside Begin the requested mode is ignored, not stored, so the next Begin uses the
            // old BlendMode.
            if (InBegin)
            {
                if (mode != BlendMode)
                {
                    // Ending flushes the sprites queued so far under the old mode before the new
                    // one applies.
                    SpriteBatch.End();
                    SpriteBatch.Begin(mode);                    
                    BlendMode = mode;            
                }
            }
        }
    }    
}
