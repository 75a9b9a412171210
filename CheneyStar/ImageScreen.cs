/*
 * Shows one texture at its full size and lets the player pan it with the d-pad or the left stick,
 * clamped so it can move at most one image width or height off the origin. Back either returns to
 * the title screen or pops this screen, depending on FromExtrasMenu. The card subclass only
 * changes which texture is loaded and where panning starts.
 */
#region Using Statements

using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

using LanraZo;
using LanraZo.UI;

#endregion

namespace CheneyStar
{
    /// <summary>
    /// Screen that shows a single image which can be panned with the gamepad.
    /// </summary>
    public class ImageScreen : ExtrasScreen
    {
        public UIImage Image;
        /// <summary>
        /// Texture loaded in OnEnterScreen; a subclass sets this in its constructor before the
        /// screen is entered.
        /// </summary>
        public string Filename = "UI/Textures/FENTARO/ui_fentaro_title";

        /// <summary>
        /// Top-left of the image in screen pixels. Rate is the pan speed in pixels per second; for
        /// example, holding a direction for 0.5 seconds moves 250 pixels.
        /// </summary>
        public Microsoft.Xna.Framework.Vector2 Pos = Microsoft.Xna.Framework.Vector2.Zero;
        public float Rate = 500;

        public ImageScreen()
        {
            Color = Microsoft.Xna.Framework.Color.Black;
        }

        public override void OnEnterScreen(UIScreen lastScreen)
        {
            base.OnEnterScreen(lastScreen);

            // Created with an empty rectangle and then resized to the texture. If the texture
            // fails to load, Image stays non-null but is not attached, and its zero size makes the
            // clamps below pin Pos to 0.
            Image = new UIImage(Filename, new Microsoft.Xna.Framework.Rectangle(0, 0, 0, 0));

            if (Image.Texture != null)
            {
                Image.Rectangle = new Microsoft.Xna.Framework.Rectangle(0, 0, Image.Texture.Width, Image.Texture.Height);
                Attach(Image);
            }

            HintText hints = new HintText();
            hints.AddHint(HintType.BButton, "Back");
            Attach(hints);
        }

        public override void OnExitScreen(UIScreen nextScreen)
        {
            base.OnExitScreen(nextScreen);
        }

        public override void OnUpdate(float elapsedTime)
        {
            // Back leaves only when Select is not pressed in the same frame.
            if (!SelectPressed && BackPressed)
            {
                if (!FromExtrasMenu)
                {
                    UIScreenStack.Singleton.SetScreen(new TitleScreen());
                }
                else
                {
                    UIScreenStack.Singleton.Pop();
                }
            }

            // Stick values within 0.1 of centre count as a dead zone. Pushing the stick up lowers
            // Pos.Y, which moves the image up on screen.
            if (LocalGamePad.UpHeld || LocalGamePad.LeftThumbStickY > 0.1F)
                Pos.Y -= elapsedTime * Rate;

            if (LocalGamePad.DownHeld || LocalGamePad.LeftThumbStickY < -0.1F)
                Pos.Y += elapsedTime * Rate;

            if (LocalGamePad.RightHeld || LocalGamePad.LeftThumbStickX > 0.1F)
                Pos.X += elapsedTime * Rate;

            if (LocalGamePad.LeftHeld || LocalGamePad.LeftThumbStickX < -0.1F)
                Pos.X -= elapsedTime * Rate;

            if (Image != null)
            {
                // Example: a 2048-pixel-wide image lets X range from -2048 to 2048, so the image
                // can go fully off either side but no further.
                Pos.X = Microsoft.Xna.Framework.MathHelper.Clamp(Pos.X, -Image.Rectangle.Width, Image.Rectangle.Width);
                Pos.Y = Microsoft.Xna.Framework.MathHelper.Clamp(Pos.Y, -Image.Rectangle.Height, Image.Rectangle.Height);
                Image.Rectangle.X = (int)Pos.X;
                Image.Rectangle.Y = (int)Pos.Y;
            }
            base.OnUpdate(elapsedTime);
        }
    }

    /// <summary>
    /// Image screen showing the interceptor card.
    /// </summary>
    public class CardScreen_Interceptor : ImageScreen
    {
        /// <summary>
        /// Starts panned to (100, 100). This value is clamped like any other on the first update.
        /// </summary>
        public CardScreen_Interceptor()
        {
            Filename = "UI/Textures/Cards/card_interceptor";
            Pos = new Microsoft.Xna.Framework.Vector2(100, 100);
        }
    }
}
