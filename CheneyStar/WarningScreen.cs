/*
 * Shows a warning screen on black. On entry it attaches a warning image, six lines of legal text
 * and button hints. Each update moves the lines upward and fades each one out across a band near
 * the top. Once every line has passed above the band, or select or back is pressed, the screen is
 * replaced by the title screen.
 */
using System.Collections.Generic;
using LanraZo;
using LanraZo.UI;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace CheneyStar
{
    public class WarningScreen : ExtrasScreen
    {
        /// <summary>
        /// Keeps the y position as a float so movements of less than a pixel per frame add up
        /// before being copied to the integer rectangle.
        /// </summary>
        class ScrollText
        {
            public float fY = 0;
            public UIText text = null;
            public UIImage image = null;
        }
        /// <summary>
        /// Offset below the screen bottom for the next added line, growing by 70 for each line.
        /// </summary>
        float fWriteY = 0;
        List<ScrollText> Scroll = new List<ScrollText>();
        gxRandom Rand = new gxRandom();
        float fTime = 8.0f;
        public WarningScreen() : base()
        {
            Color = Color.Black;
        }
        public void AddScrollText(string text)
        {
            Rectangle R = new Rectangle(UIComponent.ScreenResolution.Width >> 1, UIComponent.ScreenResolution.Height >> 1, 1024, 256);
            ScrollText S = new ScrollText();
            // With a screen height of 720, the first line starts at 720 and the sixth at 720 + 350
            // = 1070.
            S.fY = UIComponent.ScreenResolution.Height + fWriteY;
            S.text = new UIText(text, "UI/Fonts/Legal_18", R, UIText.Alignment.Center);
            S.text.Rectangle.Y = (int)S.fY;
            Attach(S.text);
            Scroll.Add(S);
            fWriteY += 70f;
        }
        public override void OnEnterScreen(UIScreen lastScreen)
        {
            base.OnEnterScreen(lastScreen);
            UIImage im = new UIImage("UI\\Textures\\ui_uca_warning", 
                new Rectangle((UIComponent.ScreenResolution.Width >> 1) - 356,
                UIComponent.ScreenSafeArea.Y - 100, 712, 456));
            im.Color = Color.Black;
            im.DestColor = Color.White;
            Attach(im);
            AddScrollText("This game violates the United Corporations of America Patriot");
            AddScrollText("Act Acticle 6.  Any person found using, storing, or");
            AddScrollText("distributing this software is subject to criminal prosecution,"); 
            AddScrollText("fines, wire tapping, confiscation of assets, torture, loss of");
            AddScrollText("civil rights, and any other action deemed necessary to");
            AddScrollText("protect the public.");

            HintText hints = new HintText();

            // The hints depend on the previous screen, though in this screen both select and back
            // lead to the title screen.
            if (lastScreen is ExtrasMenuScreen)
            {
                hints.AddHint(HintType.BButton, "Back");
            }
            else
            {
                hints.AddHint(HintType.AButton, "Accept");
                hints.AddHint(HintType.BButton, "Decline");
            }
            Attach(hints);
        }
        public override void OnExitScreen(UIScreen nextScreen)
        {
            base.OnExitScreen(nextScreen);
        }
        public override void OnUpdate(float elapsedTime)
        {
            fTime -= elapsedTime;
            // Fade band: lines are fully opaque at or below maxY and fully transparent above minY.
            float minY = 200 + UIComponent.ScreenSafeArea.Y;
            float maxY = 300 + UIComponent.ScreenSafeArea.Y;
            float distY = maxY - minY;
            // Stays true only if every line has already moved above minY.
            bool stop = true;
            foreach (ScrollText S in Scroll)
            {
                float fAlpha = 1.0f;
                // Lines rise at 50 pixels per second; on a 720-high screen with a safe-area Y of
                // 0, the sixth line needs (1070 - 200) / 50 = 17.4 seconds to clear the band.
                S.fY -= elapsedTime * 50;
                if (S.fY < minY)
                {
                    fAlpha = 0.0f;
                }
                else
                {
                    if (S.fY < maxY)
                    {
                        // Linear fade, e.g. minY 200 and maxY 300 give alpha 0.5 at y 250.
                        fAlpha = (S.fY - minY) / distY;
                        stop = false;
                    }
                    else
                    {
                        stop = false;
                    }
                }
                if (S.image != null)
                {
                    S.image.Rectangle.Y = (int)S.fY;
                    S.image.Color.A = (byte)(fAlpha*255);
                }
                if (S.text != null)
                {
                    S.text.Rectangle.Y = (int)S.fY;
                    S.text.Color.A = (byte)(fAlpha * 255);
                }
            }
            // Select and back both go to the title screen, as does the end of the scroll.
            if (stop || SelectPressed || BackPressed)
            {
                UIScreenStack.Singleton.SetScreen(new TitleScreen());
            }

            base.OnUpdate(elapsedTime);
        }
    }
}
