/*
 * Shows a credits roll on a black screen. Two title images stay fixed near the top of the safe
 * area, while each line added by AddScrollText starts below the bottom edge and rises at a steady
 * speed. Every frame, OnUpdate moves each line and fades it out as it passes through a band near
 * the top. It pops the screen once every line has faded, or as soon as Select or Back is pressed.
 * Lines are spaced by an offset that AddScrollText carries from call to call, so the order of the
 * calls is the order on screen.
 */
#region Using Statements
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

using LanraZo;
using LanraZo.UI;

#endregion

namespace CheneyStar
{
    /// <summary>
    /// Screen that scrolls the credits upwards and fades them out near the top.
    /// </summary>
    public class CreditsScreen : ExtrasScreen
    {
        LanraZo.gxRandom Rand = new LanraZo.gxRandom();
        public CreditsScreen()
        {
            Color = Microsoft.Xna.Framework.Color.Black;
        }

        /// <summary>
        /// Entries in the order they were added; OnUpdate walks this list every frame to move and
        /// fade each line.
        /// </summary>
        List<ScrollText> Scroll = new List<ScrollText>();
        /// <summary>
        /// Offset below the screen bottom for the next line. Each call adds 70 and nothing here
        /// resets it, so lines sit 70 pixels apart.
        /// </summary>
        float fWriteY = 0;

        public void AddScrollText(string text)
        {
            // X is half the screen width, because a shift right by one halves the value. The Y set
            // here is replaced by fY a few lines below.
            Microsoft.Xna.Framework.Rectangle rec = new Microsoft.Xna.Framework.Rectangle(ScreenResolution.Width >> 1, ScreenResolution.Height >> 1, 1024, 256);
            ScrollText newSText = new ScrollText();
            {
                // Example: on a 720-pixel-high screen the first line starts at 720, the second at
                // 790 and the third at 860, all just off screen.
                newSText.fY = ScreenResolution.Height + fWriteY;
                newSText.text = new UIText(text, "UI/Fonts/Legal_18", rec, UIText.Alignment.Center);
                // The float fY keeps the exact position, and the rectangle gets a truncated int
                // copy, so movement smaller than a pixel still adds up over frames.
                newSText.text.Rectangle.Y = (int)newSText.fY;
                Attach(newSText.text);
                Scroll.Add(newSText);
                // Empty strings also advance the offset, which is how the blank 70-pixel gaps
                // between sections are made.
                fWriteY += 70;
            };
        }

        public override void OnEnterScreen(UIScreen lastScreen)
        {
            base.OnEnterScreen(lastScreen);

            // The title images are attached directly and not added to Scroll, so they stay still
            // while the text passes under them.
            UIImage image = new UIImage("UI/Textures/ui_title_cheneystar3",
                new Microsoft.Xna.Framework.Rectangle(ScreenResolution.Width / 2, ScreenResolution.Height / 2, 1024, 256));
            // The origin is centred before DestRectangle is set, so the X of half the screen width
            // places the image's centre there.
            image.CenterOrigin();
            image.BlendMode = Microsoft.Xna.Framework.Graphics.SpriteBlendMode.Additive;
            image.DestRectangle = new Microsoft.Xna.Framework.Rectangle(ScreenResolution.Width / 2, ScreenSafeArea.Y + 86, 1024, 256);


            UIImage image2 = new UIImage("UI/Textures/ui_title_cheneystar2b",
                new Microsoft.Xna.Framework.Rectangle(ScreenResolution.Width / 2, ScreenResolution.Height / 2 - 50, 1024, 343));
            image2.BlendMode = Microsoft.Xna.Framework.Graphics.SpriteBlendMode.Additive;
            // Alpha 128 draws this second layer at about half strength, added on top of the first
            // layer because both use additive blending.
            image2.Color = new Microsoft.Xna.Framework.Color(255, 255, 255, 128);
            image2.DestRectangle = new Microsoft.Xna.Framework.Rectangle(ScreenResolution.Width / 2, ScreenSafeArea.Y + 86 - 70, 512, 172);
            image2.CenterOrigin();

            Attach(image);
            Attach(image2);

            AddScrollText("CHENEYSTAR - A CAPTAIN VORTEX GAME");
            AddScrollText("");
            AddScrollText("Designed By Alex 'Captain Vortex' Marlowe");

            AddScrollText("");

            AddScrollText("==CAST==");
            AddScrollText("CheneyStar - Alex Marlowe");
            AddScrollText("Bikini Commando - Dana Rivers");

            AddScrollText("");

            AddScrollText("==SOME AUDIO SAMPLES PROVIDED BY==");
            AddScrollText("www.freesound.org");
            AddScrollText("www.flashkit.com");

            AddScrollText("");

            AddScrollText("==Bonus Encounter Inspired by==");
            AddScrollText("ARMED GENERATOR DOOM MACHINE");
            AddScrollText("Lee Harrow - harrowgames.example");
            AddScrollText("GO CHECK IT OUT!");

            AddScrollText("");

            AddScrollText("==SPECIAL THANKS==");
            AddScrollText("The Mighty Sinistar");
            AddScrollText("TK Baron");
            AddScrollText("Max Fenwick");
            AddScrollText("Paul Ostrand");
            AddScrollText("Eli Brandt");
            AddScrollText("Victor Lang");

            AddScrollText("");

            AddScrollText("Morgan -Tank- Hale");
            AddScrollText("Celia Hale");
            AddScrollText("Wei -Storm- Tanaka");
            AddScrollText("Jill -Bugsy- Norcross");
            AddScrollText("Owen Whitfield");
            AddScrollText("Rosa Whitfield");
            AddScrollText("Riley -Pip- Marlowe");
            AddScrollText("Quinn -StormRider88- Marlowe");
            AddScrollText("Harper -Harps- Marlowe");
            AddScrollText("Ivy -Sparrow- Marlowe");
            AddScrollText("Biscuit");

            AddScrollText("");
            AddScrollText("In Memory of");
            AddScrollText("Alex R. Marlowe Sr.");
            AddScrollText("The Freebirds - Parakeeto & Blue");

            AddScrollText("");

            // Back is handled in OnUpdate, where either Select or Back pops this screen.
            HintText hints = new HintText();
            hints.AddHint(HintType.BButton, "Back");
            hints.AddHint(HintType.AButton, "");
            Attach(hints);
        }

        public override void OnExitScreen(UIScreen nextScreen)
        {
            base.OnExitScreen(nextScreen);
        }

        float fTime = 8F;

        public override void OnUpdate(float elapsedTime)
        {
            fTime -= elapsedTime;

            // The fade band is 100 pixels tall, starting 200 pixels below the top of the safe
            // area. Lines below maxbot are fully opaque, lines inside the band fade linearly, and
            // lines above mintop are invisible.
            float mintop = ScreenSafeArea.Y + 200;
            float maxbot = ScreenSafeArea.Y + 300;
            float ydif = maxbot - mintop;

            // Stays true only if every entry has passed above mintop, because any entry at or
            // below it clears the flag. With an empty list it stays true, and the screen pops on
            // its first update.
            bool bLast = true;
            float pulse;
            foreach (ScrollText text in Scroll)
            {
                pulse = 1;
                // Moves up at 50 pixels per second, scaled by elapsed time so the speed does not
                // depend on frame rate.
                text.fY -= elapsedTime * 50;
                if (text.fY < mintop)
                {
                    pulse = 0;
                }
                else if (text.fY < maxbot)
                {
                    // Example: fY at mintop + 25 gives pulse 0.25, so alpha is (byte)63.75, which
                    // is 63.
                    pulse = (text.fY - mintop) / ydif;
                    bLast = false;
                }
                else
                {
                    bLast = false;
                }

                // Entries made by AddScrollText have no image, so only the text branch below runs
                // for them.
                if (text.image != null)
                {
                    text.image.Rectangle.Y = (int)text.fY;
                    text.image.Color.A = (byte)(pulse * 255);
                }

                if (text.text != null)
                {
                    text.text.Rectangle.Y = (int)text.fY;
                    text.text.Color.A = (byte)(pulse * 255);
                }
            }

            if (bLast || SelectPressed || BackPressed)
            {
                UIScreenStack.Singleton.Pop();
            }

            base.OnUpdate(elapsedTime);
        }

        /// <summary>
        /// Per-line scroll state. fY is the exact float position that each frame copies into the
        /// element's rectangle.
        /// </summary>
        private class ScrollText
        {
            public float fY;
            public UIText text;
            public UIImage image;
        }

    }
}
