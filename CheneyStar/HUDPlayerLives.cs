/*
 * Draws one player icon per remaining life in a row at the safe area's left edge, 105 pixels below
 * its top, tinted with alpha 200.
 */
#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

using LanraZo;
using LanraZo.UI;
#endregion

namespace CheneyStar
{
    public class HUDPlayerLives : UIComponent
    {
        public Texture2D PlayerIcon;

        public HUDPlayerLives()
        {
            PlayerIcon = gxContentManager.GetSingleton().Load<Texture2D>("ui/textures/HUD/icon_player");
            Color = new Color(Color.White, 200);
        }

        ~HUDPlayerLives()
        {
        }

        public override void OnDraw(float elapsedTime, UIDrawContext context)
        {
            int posX = ScreenSafeArea.X;
            int posY = ScreenSafeArea.Y + 105;

            // Each icon is 32 pixels wide but only 24 apart, so neighbours overlap by 8. For
            // example, 3 lives sit at x offsets 0, 24 and 48. A count of zero or less draws
            // nothing.
            for (int i = 0; i < GameFSM.Singleton.GameData.NumLives; ++i)
            {
                context.SpriteBatch.Draw(PlayerIcon, new Rectangle(posX, posY, 32, 32), null, DrawColor.Current, 0.0f, Vector2.Zero, SpriteEffects.None, 0.0f);
                posX += 24;
            }

            base.OnDraw(elapsedTime, context);
        }
    }
}
