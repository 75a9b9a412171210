/*
 * HUD component that draws a row of 13 meter segments with additive blending. A segment is lit for
 * each of the game data's Cheney pieces, and the remaining segments are unlit.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LanraZo;
using LanraZo.UI;

namespace CheneyStar
{
    public class HUDMeter : UIComponent
    {
        public HUDMeter(string onTexture, string offTexture)
        {
            OffTexture = gxContentManager.GetSingleton().Load<Texture2D>(offTexture);
            OnTexture = gxContentManager.GetSingleton().Load<Texture2D>(onTexture);
        }
        ~HUDMeter() { }

        public override void OnDraw(float elapsedTime, UIDrawContext context)
        {
            context.SetBlendMode(SpriteBlendMode.Additive);
            int offset = 200;
            for (int i = 0; i < 13; i++)
            {
                // With 5 pieces, segments 0 to 4 use the lit texture and segments 5 to 12 the
                // unlit one; 13 or more pieces light the whole row.
                if (i < GameFSM.Singleton.GameData.CheneyPieces)
                {
                    context.SpriteBatch.Draw(OnTexture, new Rectangle(offset, 618, 128, 64), null, UIComponent.DrawColor.Current, 0, Vector2.Zero, SpriteEffects.None, 0);
                }
                else
                {
                    context.SpriteBatch.Draw(OffTexture, new Rectangle(offset, 618, 128, 64), null, UIComponent.DrawColor.Current, 0, Vector2.Zero, SpriteEffects.None, 0);
                }
                // Each segment is 128 wide but the next starts only 64 further on, so neighbours
                // overlap by half; x runs from 200 to 968.
                offset += 64;
            }

            base.OnDraw(elapsedTime, context);
        }
        public Texture2D OffTexture;
        public Texture2D OnTexture;
    }
}
