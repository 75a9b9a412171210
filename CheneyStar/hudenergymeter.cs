/*
 * Draws the player's energy as a row of ten ticks, filled in proportion to Energy over MaxEnergy
 * from the global game data on every draw. Ticks wholly under the level use the lit texture and
 * ticks wholly above use the grey one. The tick the level falls inside is cross-faded between the
 * two by how far it is filled. Both textures are loaded once in the constructor, and the row draws
 * with additive blending set on the context.
 */
namespace CheneyStar
{
    // ============================================================================================================
    // ============================================================================================================
    public class HUDEnergyMeter : LanraZo.UI.UIComponent
    {
        public Microsoft.Xna.Framework.Graphics.Texture2D GreyTexture;
        public Microsoft.Xna.Framework.Graphics.Texture2D OnTexture;
        // ============================================================================================================
        public HUDEnergyMeter()
        {
            GreyTexture = LanraZo.gxContentManager.GetSingleton().Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ui/textures/HUD2/gray_tic");
            OnTexture = LanraZo.gxContentManager.GetSingleton().Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ui/textures/HUD2/purple_tic");
        }
        // ============================================================================================================
        ~HUDEnergyMeter() { }
        // ============================================================================================================
        public override void OnDraw(float elapsedTime, LanraZo.UI.UIDrawContext context)
        {
            context.SetBlendMode(Microsoft.Xna.Framework.Graphics.SpriteBlendMode.Additive);

            int x = LanraZo.UI.UIComponent.ScreenSafeArea.X - 5;
            int y = LanraZo.UI.UIComponent.ScreenSafeArea.Y + 70;          

            // Each tick stands for a tenth of this ratio.
            float meter = (GameFSM.Singleton.GameData.Energy / GameFSM.Singleton.GameData.MaxEnergy);

            // Ten iterations, with f = 0, 0.1, ... 0.9, one per tick from left to right.
            for (float f = 0.0f; f < 1.0f; f += 0.1f)
            {
                // How far the level reaches into this tick: below 0 means not reached, 0.1 or more
                // means full. With meter 0.35 the values are 0.35, 0.25 and 0.15 (three lit), then
                // 0.05 (partial), then negative (grey).
                float value = meter - f;
                if (value < 0)
                {
                    context.SpriteBatch.Draw(
                        GreyTexture,
                        new Microsoft.Xna.Framework.Rectangle(x, y, 50, 32),
                        LanraZo.UI.UIComponent.DrawColor.Current);
                }
                else if (value >= 0.1f)
                {
                    context.SpriteBatch.Draw(
                        OnTexture,
                        new Microsoft.Xna.Framework.Rectangle(x, y, 50, 32),
                        LanraZo.UI.UIComponent.DrawColor.Current);
                }
                else
                {
                    // Scales the partial fill to 0..1. Fills within 0.001 of either end snap to a
                    // single texture instead of a faint blend.
                    float v = value * 10;

                    if (v <= 0.001f)
                    {
                        context.SpriteBatch.Draw(
                            GreyTexture,
                            new Microsoft.Xna.Framework.Rectangle(x, y, 50, 32),
                            LanraZo.UI.UIComponent.DrawColor.Current);
                    }
                    else if (v >= 0.999f)
                    {
                        context.SpriteBatch.Draw(
                            OnTexture,
                            new Microsoft.Xna.Framework.Rectangle(x, y, 50, 32),
                            LanraZo.UI.UIComponent.DrawColor.Current);
                    }
                    else
                    {
                        // Draws grey at opacity 1-v, then lit at opacity v. Each color is pushed
                        // and popped right away so the shared color stack is restored. With meter
                        // 0.35, tick four has v 0.5 and shows both textures at half strength.
                        LanraZo.UI.UIComponent.DrawColor.Push(new Microsoft.Xna.Framework.Color(Microsoft.Xna.Framework.Color.White, (1.0f - v)));
                        context.SpriteBatch.Draw(
                            GreyTexture,
                            new Microsoft.Xna.Framework.Rectangle(x, y, 50, 32),
                            LanraZo.UI.UIComponent.DrawColor.Current);
                        LanraZo.UI.UIComponent.DrawColor.Pop();

                        LanraZo.UI.UIComponent.DrawColor.Push(new Microsoft.Xna.Framework.Color(Microsoft.Xna.Framework.Color.White, (v)));
                        context.SpriteBatch.Draw(
                            OnTexture,
                            new Microsoft.Xna.Framework.Rectangle(x, y, 50, 32),
                            LanraZo.UI.UIComponent.DrawColor.Current);
                        LanraZo.UI.UIComponent.DrawColor.Pop();
                    }
                }

                // Ticks are 50 pixels wide but spaced 36 apart, so neighbours overlap by 14
                // pixels.
                x += 36;
            }
            base.OnDraw(elapsedTime, context);
        }
    }
}
