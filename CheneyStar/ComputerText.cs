/*
 * Typewriter-style label. SetText stores the full string in DestText and sets Text to just the
 * caret. OnDraw then reveals one character each time its countdown runs out, keeping the caret
 * last until the reveal ends. Selecting restarts the reveal; otherwise selection and disabling
 * only swap colors. When encoded, the base draws a periodically rebuilt copy with some characters
 * swapped for symbols, while Text stays intact. Left-aligned text can also get a caret sprite.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

using LanraZo;
using LanraZo.UI;

namespace CheneyStar
{
    public class ComputerText : UIText
    {
        // public variables
        public Texture2D caret = null;
        public float timer = 0;
        public int index = 0;
        /// <summary>
        /// Seconds per character. Only one character is added per OnDraw, so at about 0.0167 s a
        /// frame the default 0.03 reveals one every second frame.
        /// </summary>
        public float rate = 0.03f;
        /// <summary>
        /// Read only in SetText, and still false when the constructor calls it, so it applies only
        /// to later SetText calls.
        /// </summary>
        public bool Uppercase = false;
        public bool DrawSpriteCarat = false;

        public string CaretString = "|";
        public string DestText = "";

        public Color SelectedColor = Color.White;
        public Color UnselectedColor = Color.Gray;
        public Color SelectedShadowColor = Color.Black;
        public Color UnselectedShadowColor = Color.Black;
        public Color DisableColor = Color.DarkGray;

        private bool carateVisible = false;
        private bool selected = false;
        private bool disabled = false;

        private bool encoded = false;
        private gxRandom encodeRand = new gxRandom();
        private gxTimer encodeTimer = new gxTimer();
        private string encodeString = "";

        public ComputerText(string text, string font, Rectangle rc, UIText.Alignment align, bool bSelected)
            : base("", font, rc, align)
        {
            selected = bSelected;

            SetText(text);

            ShadowColor = selected ? SelectedShadowColor : UnselectedShadowColor;
            Color = selected ? SelectedColor : UnselectedColor;
        }

        public ComputerText(int text, string font, Rectangle rc, UIText.Alignment align, bool bSelected) : base("", font, rc, align)
        {
            selected = bSelected;

            ShadowColor = selected ? SelectedShadowColor : UnselectedShadowColor;
            Color = selected ? SelectedColor : UnselectedColor;
            SetText("");
        }

        public void SetEncoded(bool val)
        {
            encoded = val;
        }

        public void SetText(string text)
        {
            index = 0;
            DestText = text;
            if (!String.IsNullOrEmpty(DestText))
            {
                Text = CaretString;
                if (Uppercase)
                    DestText = DestText.ToUpper();
            }
            else
            {
                Text = "";
            }
            carateVisible = false;

            if (encoded)
                encodeTimer.Reset(0.0f);
        }

        ~ComputerText()
        {
        }

        public bool IsFinished
        {
            get
            {
                if (index != DestText.Length)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Reapplies the colors for the current state by flipping each flag and flipping it back. A
        /// disabled label ends on DisableColor. Otherwise the two SetSelected calls set Color and
        /// ShadowColor from the current selection, and one of them passes through the selected
        /// branch, so the reveal restarts from the caret.
        /// </summary>
        public void ForceColorUpdate()
        {
            SetDisabled(!disabled);
            SetDisabled(!disabled);
            SetSelected(!selected);
            SetSelected(!selected);
        }

        /// <summary>
        /// Disabling switches Color to DisableColor. Enabling again leaves Color as it is, so
        /// ForceColorUpdate is what restores the selection colors.
        /// </summary>
        public void SetDisabled(bool bDisabled)
        {
            if (disabled != bDisabled)
            {
                disabled = bDisabled;
                if(disabled)
                {
                    Color = DisableColor;
                }
            }
        }

        /// <summary>
        /// While disabled only the flag changes. Selecting resets Text to the caret and index to 0,
        /// so the text types out again each time it gains selection.
        /// </summary>
        public void SetSelected(bool bSelected)
        {
            if (selected != bSelected)
            {
                selected = bSelected;
                if (!disabled)
                {
                    if (selected)
                    {
                        Text = CaretString;
                        index = 0;
                        Color = SelectedColor;
                    }
                    else
                    {
                        Color = UnselectedColor;
                    }
                    ShadowColor = bSelected ? SelectedShadowColor : UnselectedShadowColor;
                }
            }
        }

        public override void OnDraw(float elapsedTime, UIDrawContext context)
        {
            if (!String.IsNullOrEmpty(DestText) && index < DestText.Length)
            {
                timer -= elapsedTime;
                if (timer <= 0)
                {
                    // Drops the last character, which is the trailing caret for the one-character
                    // default, before appending the next character and a fresh caret.
                    Text = Text.Remove(Text.Length - 1, 1);
                    Text += DestText[index++];
                    Text += CaretString;
                    timer = rate;
                    carateVisible = true;

                    if (caret == null)
                        caret = gxContentManager.GetSingleton().Load<Texture2D>("UI/Textures/ui_caret");

                    if (encoded)
                        encodeTimer.Reset(0.0f);
                }
                // After the final character the trailing caret is removed and the sprite caret
                // hidden, so a finished label shows just DestText.
                if (IsFinished)
                {
                    Text = Text.Remove(Text.Length - 1, 1);
                    carateVisible = false;
                }
                // Size is measured on the full DestText, so layout uses the final size for the
                // whole reveal rather than growing with it.
                TextSize = spriteFont.MeasureString(DestText);
            }

            if(encoded)
            {
                encodeTimer.Update(elapsedTime);
                // Rebuilds the scrambled copy every half second. For each character of Text, a
                // roll of 3 on the six-sided roll swaps it for a symbol picked by the four-sided
                // roll: 1, 2 and 3 give '#', '@' and '>', and any other value gives '<'.
                if (encodeTimer.Expired)
                {
                    encodeTimer.Reset(0.5f);
                    encodeString = "";
                    for (int i = 0; i < Text.Length; i++)
                    {
                        int chance = encodeRand.Roll6SidedDice();
                        if (chance == 3)
                        {
                            int c = encodeRand.Roll4SidedDice();
                            switch(c)
                            {
                                case 1: encodeString += '#'; break;
                                case 2: encodeString += '@'; break;
                                case 3: encodeString += '>'; break;
                                default: encodeString += '<'; break;
                            }
                        }
                        else
                        {
                            encodeString += Text[i];
                        }
                    }
                }
                // The scrambled copy is swapped into Text only for the base draw and then
                // restored, so the reveal logic keeps working on the real characters.
                String origText = Text;
                Text = encodeString;
                base.OnDraw(elapsedTime, context);
                Text = origText;
            }
            else
            {
                base.OnDraw(elapsedTime, context);
            }

            if (carateVisible && DrawSpriteCarat)
            {
                if (caret != null)
                {
                    // Split always yields at least one entry, so sList[c - 1] is the last line.
                    // Its width still includes the caret string, so subtracting the caret width
                    // puts the sprite over that caret. The vertical position uses the full text
                    // height, placing the sprite on the bottom line.
                    String[] sList = Text.Split('\n');
                    int c = sList.GetLength(0);
                    Vector2 txtSize = Vector2.Zero;
                    Vector2 caretSize = spriteFont.MeasureString(CaretString);
                    Vector2 w = spriteFont.MeasureString(Text);

                    if (c > 0)
                        txtSize = spriteFont.MeasureString(sList[c - 1]);
                    else
                        txtSize = spriteFont.MeasureString(Text);

                    // Only left-aligned text gets the sprite caret; any other alignment returns
                    // without drawing it.
                    switch (TextAlignment)
                    {
                        case UIText.Alignment.Left:
                            break;
                        default:
                            return;
                    }
                    context.SpriteBatch.Draw(caret, new Rectangle((int)(DrawRectangle.X + txtSize.X - caretSize.X), (int)(DrawRectangle.Y + w.Y - caretSize.Y), (int)caretSize.X, (int)caretSize.Y), UIComponent.DrawColor.Current);
                }
            }
        }
    }
}
