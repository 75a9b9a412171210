/*
 * Shows the how-to-play credits-style crawl. Each instruction line starts below the bottom of the
 * screen and moves up at 30 pixels per second. Lines fade out linearly as they cross a 100-pixel
 * band near the top of the safe area. Once every line has faded above that band, all lines are
 * moved back below the screen and the crawl starts again. Select or Back pops the screen.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using LanraZo.UI;
using LanraZo;

namespace CheneyStar
{
    public class InstructionScreen : ExtrasScreen
    {
        /// <summary>
        /// One scrolling entry. fY holds the exact float position, and the UI element's integer Y
        /// is copied from it on each update.
        /// </summary>
        class ScrollText
        {
            public float fY;
            public UIText text;
            public UIImage image;
        }

        /// <summary>
        /// Every scrolling entry, in the order it was added; that order sets the vertical spacing.
        /// </summary>
        List<ScrollText> Scroll = new List<ScrollText>();
        /// <summary>
        /// Offset below the screen bottom for the next added line; it grows by 70 pixels per line.
        /// </summary>
        float fWriteY = 0;
        gxRandom Rand = new gxRandom();

        public InstructionScreen()
            :
            base()
        {
            Color = Color.Black;
        }

        float fTime = 8;

        public void AddScrollText(string text)
        {
            // The rectangle is centred horizontally. Its Y is replaced right away by the scroll
            // position below.
            Rectangle rect = new Rectangle(ScreenResolution.Width >> 1, ScreenResolution.Height >> 1, 1024, 256);
            ScrollText s = new ScrollText();
            // The first line starts just off the bottom edge and later lines follow at 70-pixel
            // steps. With the 21 lines added in OnEnterScreen, the last one starts 1400 pixels
            // below the bottom.
            s.fY = ScreenResolution.Height + fWriteY;
            s.text = new UIText(text, "UI/Fonts/Legal_18", rect,
                UIText.Alignment.Center);

            s.text.Rectangle.Y = (int)s.fY;

            Attach(s.text);
            Scroll.Add(s);
            fWriteY += 70; // with space
        }

        public void ResetText()
        {
            // Restores the starting layout in list order, putting each line back at Height plus a
            // multiple of 70, as AddScrollText first did.
            fWriteY = 0;
            foreach (ScrollText s in Scroll)
            {
                s.fY = ScreenResolution.Height + fWriteY;
                s.text.Rectangle.Y = (int)s.fY;
                fWriteY += 70;
            }
        }

        public override void OnEnterScreen(UIScreen lastScreen)
        {
            base.OnEnterScreen(lastScreen);

            // title
            UIImage image = new UIImage("UI/Textures/ui_title_cheneystar3",
                new Rectangle(ScreenResolution.Width >> 1, ScreenResolution.Height >> 1, 1024, 256));
            image.CenterOrigin();
            image.BlendMode = SpriteBlendMode.Additive;
            // The image is built with a centre position and then given its final place near the
            // top of the safe area, 86 pixels down.
            image.DestRectangle = new Rectangle(ScreenResolution.Width >> 1, ScreenSafeArea.Y + 86, 1024, 256);

            UIImage image2 = new UIImage("UI/Textures/ui_title_cheneystar2b",
                new Rectangle(ScreenResolution.Width / 2, ScreenResolution.Height / 2 - 50, 1024, 343));
            image2.BlendMode = SpriteBlendMode.Additive;
            image2.Color = new Color(255, 255, 255, 128);
            // The second title is drawn at half size (512x172), 70 pixels above the first, at half
            // alpha.
            image2.DestRectangle = new Rectangle(ScreenResolution.Width / 2, ScreenSafeArea.Y + 86 - 70, 512, 172);
            image2.CenterOrigin();

            Attach(image);
            Attach(image2);

            // Each call adds one line at the next 70-pixel step, so the order of these calls is
            // the order of the crawl.
            AddScrollText("  HOW TO PLAY");
            AddScrollText("- A - Shoot");
            AddScrollText("- B - Cheney Bomb");
            AddScrollText("- X - Super Weapon");
            AddScrollText("- Shoot the asteroids to mine crystals");
            AddScrollText("- When a crystal is released from an asteroid, move over it to collect it");
            AddScrollText("- Harvesters mine asteroids for crystals to build CheneyStar");
            AddScrollText("- Harvesters will try to steal the player's crystals");
            AddScrollText("- Move quickly to pickup loose crystals before they are stolen");
            AddScrollText("- Harvesters take crystals back to CheneyStar");
            AddScrollText("- Each crystal builds a piece of CheneyStar");
            AddScrollText("- When 13 pieces are assembled, CheneyStar becomes operational");
            AddScrollText("- Players must collect 13 crystals to destroy CheneyStar");
            AddScrollText("- When CheneyStar is operational, launch the bombs at CheneyStar");
            AddScrollText("- Each bomb destroys a piece of CheneyStar");
            AddScrollText("- When 13 pieces are destroyed, CheneyStar is destroyed");
            AddScrollText("- If players do not have enough crystals to destroys him, player must collect more while");
            AddScrollText("  avoiding his attacks");
            AddScrollText("- If CheneyStar gets too close, he will pull the player in and chew the ship to pieces");
            AddScrollText("- CheneyStar has different attacks to destroy players when operational");
            AddScrollText("- Look for pickups from destroyed enemies");

            HintText helpText = new HintText();
            helpText.AddHint(HintType.BButton, "Back");
            helpText.AddHint(HintType.AButton, "");
            Attach(helpText);
        }

        public override void OnExitScreen(UIScreen nextScreen)
        {
            base.OnExitScreen(nextScreen);
        }

        public override void OnUpdate(float elapsedTime)
        {
            fTime -= elapsedTime;

            const float FADE_IN_HEIGHT = 200;
            const float FADE_OUT_HEIGHT = 300;
            // Above minY a line is invisible. Between minY and maxY it fades. Below maxY it is
            // fully opaque.
            float minY = ScreenSafeArea.Y + FADE_IN_HEIGHT;
            float maxY = ScreenSafeArea.Y + FADE_OUT_HEIGHT;
            float h = maxY - minY;
            bool isNoneOnscreen = true;

            float a;
            foreach (ScrollText s in Scroll)
            {
                a = 1;
                // Moves every line up 30 pixels per second, independent of frame rate.
                s.fY -= (elapsedTime * 30);

                if (s.fY < minY)
                    a = 0;
                else if (s.fY < maxY)
                {
                    // Linear fade across the band. For example, with the safe area at Y=36,
                    // minY=236 and maxY=336, so a line at fY=286 gets a=0.5 and alpha 127.
                    a = (s.fY - minY) / h;
                    // A line counts as still showing if it has not yet crossed minY, even when it
                    // is below the bottom of the screen.
                    isNoneOnscreen = false;
                }
                else
                {
                    isNoneOnscreen = false;
                }


                if (s.image != null)
                {
                    s.image.Rectangle.Y = (int)s.fY;
                    s.image.Color.A = (byte)(a * 255);
                }
                if (s.text != null)
                {
                    s.text.Rectangle.Y = (int)s.fY;
                    s.text.Color.A = (byte)(a * 255);
                }
            }

            // True only when every line has gone above minY. An empty list also counts, and then
            // ResetText has nothing to move.
            if (isNoneOnscreen)
            {
                ResetText();
            }

            if (SelectPressed || BackPressed)
            {
                UIScreenStack.Singleton.Pop();
            }

            base.OnUpdate(elapsedTime);
        }
    }
}
