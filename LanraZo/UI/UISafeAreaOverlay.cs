/*
 * A game component that tints the viewport outside the title-safe area translucent red. The border
 * is split into four rectangles. Left and right are full-height strips. Top and bottom bands span
 * only the safe area's width, so the corners are not tinted twice. Each band is a stretched 1x1
 * white texture tinted by the region colour, drawn in its own SpriteBatch pass.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices; 
using Microsoft.Xna.Framework.Content;

namespace LanraZo.UI
{
    public class UISafeAreaOverlay : DrawableGameComponent
    {
        SpriteBatch spriteBatch;
        Texture2D dummyTexture;

        public UISafeAreaOverlay(Game game)
            : base(game)
        {
            // Components with a higher DrawOrder draw later, so this lands over those with lower
            // values.
            DrawOrder = 1000;
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // A single white texel, stretched to each region and tinted by the draw colour.
            dummyTexture = new Texture2D(GraphicsDevice, 1, 1);
            dummyTexture.SetData(new Color[] { Color.White });
        }

        public override void Draw(GameTime gameTime)
        {
            // Get the title safe bounds for the display
            Viewport viewport = GraphicsDevice.Viewport;
            Rectangle titleSafeArea = viewport.TitleSafeArea;

            // Get right/bottom of the screen
            int right = viewport.X + viewport.Width;
            int bottom = viewport.Y + viewport.Height;

            // Example: a 1280x720 viewport at 0,0 with safe area 64,36,1152,648. This gives left
            // 0,0,64,720, right 1216,0,64,720, top 64,0,1152,36 and bottom 64,684,1152,36.
            Rectangle leftRegion = new Rectangle(
            viewport.X, 
            viewport.Y, 
            titleSafeArea.X - viewport.X, 
            viewport.Height);

            Rectangle rightRegion = new Rectangle(
            titleSafeArea.Right, 
            viewport.Y, 
            right - titleSafeArea.Right, 
            viewport.Height);

            Rectangle topRegion = new Rectangle(
            titleSafeArea.Left, 
            viewport.Y, 
            titleSafeArea.Width, 
            titleSafeArea.Top - viewport.Y);

            Rectangle bottomRegion = new Rectangle(
            titleSafeArea.Left, 
            titleSafeArea.Bottom, 
            titleSafeArea.Width, 
            bottom - titleSafeArea.Bottom);



            // Draw our regions on to the screen
            Color regionColor = new Color(Color.Red, 0.125f);

            // AlphaBlend lets the 0.125 alpha show the scene through the tint.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            spriteBatch.Draw(dummyTexture, leftRegion, regionColor);
            spriteBatch.Draw(dummyTexture, rightRegion, regionColor);
            spriteBatch.Draw(dummyTexture, topRegion, regionColor);
            spriteBatch.Draw(dummyTexture, bottomRegion, regionColor);

        
            spriteBatch.End();
        }

    }
}
