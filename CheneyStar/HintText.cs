/*
 * Builds a bottom bar of controller hints, laid out right to left from the safe area's right edge.
 * Each AddHint call places its text and then its button glyph to the left of everything added
 * before, moving the shared X cursor left. It then stretches the fade bar to start at the new X.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using LanraZo;
using LanraZo.UI;

namespace CheneyStar
{
    public class HintText : UIGroup
    {
        UIImage fadebar;

        /// <summary>
        /// Layout cursor marking the right edge for the next element. Only AddHint moves it, and
        /// always leftward.
        /// </summary>
        int X = ScreenSafeArea.Right;
        int Y = ScreenSafeArea.Bottom - 30;

        public HintText()
        {
            fadebar = new UIImage("UI/Textures/ui_fadebar", new Rectangle(ScreenSafeArea.Left, ScreenSafeArea.Bottom - 20, ScreenSafeArea.Width, 20));
            fadebar.BlendMode = SpriteBlendMode.Additive;

            this.Attach(fadebar);
        }

        public void AddHint(HintType hintType, string text)
        {
            UIText hintText = new UIText(text, "UI/Fonts/Negative12_18", Rectangle.Empty, UIText.Alignment.Left);
            Vector2 size = hintText.SpriteFont.MeasureString(text);
            // The text, measured with its font, is right-aligned to X. For example, width 100 at X
            // = 1200 occupies 1100 to 1200 and leaves X at 1100, then at 1085 after the 15-pixel
            // gap.
            hintText.Rectangle = new Rectangle(X - (int)size.X, Y, (int)size.X, 18);
            hintText.DrawShadow = true;
            X -= (int)size.X;

            this.Attach(hintText);

            X -= 15; // text m

            // Hint types not listed keep an empty glyph, and Start and Select both show S.
            string buttonText = "";
            switch (hintType)
            {
                case HintType.AButton:
                    buttonText = "A";
                    break;
                case HintType.BButton:
                    buttonText = "B";
                    break;
                case HintType.XButton:
                    buttonText = "X";
                    break;
                case HintType.YButton:
                    buttonText = "Y";
                    break;
                case HintType.StartButton:
                    buttonText = "S";
                    break;
                case HintType.SelectButton:
                    buttonText = "S";
                    break;
            }

            CheneyBitmapText buttonBitmapText = new CheneyBitmapText(buttonText, CheneyFont.Symbols, Rectangle.Empty);
            size = buttonBitmapText.BitmapFont.MeasureString(buttonText);
            buttonBitmapText.Rectangle = new Rectangle(X - (int)size.X, Y-5, (int)size.X, 18);
            X -= (int)size.X;
            
            this.Attach(buttonBitmapText);

            X -= 60; // 60 margin

            // After the 60-pixel margin, the bar runs from X to the screen's right edge, 35 pixels
            // tall, so it backs every hint added so far.
            fadebar.Rectangle = new Rectangle(X, ScreenSafeArea.Bottom-35, ScreenResolution.Width - X, 35);
        }
    }
}
