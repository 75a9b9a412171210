/*
 * Shows a 24-pixel icon for the current upgrade type near the top of the safe area, but only while
 * the game data reports energy. Icons are loaded once into an array indexed by the upgrade type's
 * integer value. Each draw reads that value from the global game data.
 */
namespace CheneyStar
{
    // ============================================================================================================
    // ============================================================================================================
    public class HUDPickup : LanraZo.UI.UIComponent
    {
        /// <summary>
        /// Indexed directly by the integer value of UpgradeType. Slot 0 holds a plain white
        /// texture.
        /// </summary>
        public Microsoft.Xna.Framework.Graphics.Texture2D[] Pickup = new Microsoft.Xna.Framework.Graphics.Texture2D[9];
        // ============================================================================================================
        public HUDPickup()
        {
            Pickup[0] = LanraZo.gxContentManager.GetSingleton().Load<Microsoft.Xna.Framework.Graphics.Texture2D>("textures/white");
            Pickup[1] = LanraZo.gxContentManager.GetSingleton().Load<Microsoft.Xna.Framework.Graphics.Texture2D>("textures/sprites/pickup_tri");
            Pickup[2] = LanraZo.gxContentManager.GetSingleton().Load<Microsoft.Xna.Framework.Graphics.Texture2D>("textures/sprites/pickup_shield");
            Pickup[3] = LanraZo.gxContentManager.GetSingleton().Load<Microsoft.Xna.Framework.Graphics.Texture2D>("textures/sprites/pickup_homing");
            Pickup[4] = LanraZo.gxContentManager.GetSingleton().Load<Microsoft.Xna.Framework.Graphics.Texture2D>("textures/sprites/pickup_spread");
            Pickup[5] = LanraZo.gxContentManager.GetSingleton().Load<Microsoft.Xna.Framework.Graphics.Texture2D>("textures/sprites/pickup_wave");
            Pickup[6] = LanraZo.gxContentManager.GetSingleton().Load<Microsoft.Xna.Framework.Graphics.Texture2D>("textures/sprites/pickup_fireball");
        }
        ~HUDPickup() { }
        // ============================================================================================================
        public override void Tick(float elapsedTime)
        {
            // Adds nothing to the base tick.
            base.Tick(elapsedTime);
        }
        // ============================================================================================================
        public override void OnDraw(float elapsedTime, LanraZo.UI.UIDrawContext context)
        {
            // Centre of the safe area minus 180 pixels (90 << 1). A safe area at X 64 that is 1152
            // wide gives 64 + 576 - 180 = 460.
            int x = LanraZo.UI.UIComponent.ScreenSafeArea.X + (LanraZo.UI.UIComponent.ScreenSafeArea.Width >> 1) - (90 << 1);
            int sy = LanraZo.UI.UIComponent.ScreenSafeArea.Y + 8;

            // Without energy the icon is skipped, but base drawing still runs.
            if (GameFSM.Singleton.GameData.HasEnergy())
            {
                context.SpriteBatch.Draw(Pickup[(int)GameFSM.Singleton.GameData.UpgradeType], new Microsoft.Xna.Framework.Rectangle(x, sy, 24, 24), LanraZo.UI.UIComponent.DrawColor.Current);
            }
            base.OnDraw(elapsedTime, context);
        }
    }
}
