/*
 * Draws one energy icon per point of GameData.EnergyBonus in a row on the HUD. The row starts 150
 * pixels right of and 105 pixels below the safe area's top-left corner, and the icons are tinted
 * with alpha 200.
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
    public class HUDEnergyBonus : UIComponent
    {
        public Texture2D Icon;

        public HUDEnergyBonus()
        {
            Icon = gxContentManager.GetSingleton().Load<Texture2D>("ui/textures/HUD/icon_energy");
            Color = new Color(Color.White, 200);
        }

        ~HUDEnergyBonus()
        {
        }

        public override void OnDraw(float elapsedTime, UIDrawContext context)
        {
            int posX = ScreenSafeArea.X + 150;
            int posY = ScreenSafeArea.Y + 105;

            // Each icon is 32 pixels wide but only 24 apart, so neighbours overlap by 8. For
            // example, 3 bonuses sit at x offsets 150, 174 and 198. A count of zero or less draws
            // nothing.
            for (int i = 0; i < GameFSM.Singleton.GameData.EnergyBonus; ++i)
            {
                context.SpriteBatch.Draw(Icon, new Rectangle(posX, posY, 32, 32), null, DrawColor.Current, 0.0f, Vector2.Zero, SpriteEffects.None, 0.0f);
                posX += 24;
            }

            base.OnDraw(elapsedTime, context);
        }
    }
}
