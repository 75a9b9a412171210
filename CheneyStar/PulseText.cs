// Game
using System;
using System.Collections.Generic;
using LanraZo;
using LanraZo.UI;

// Xna
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using DC = LanraZo.UI.UIComponent;

namespace CheneyStar
{
    /// <summary>
    /// Text label that, after each SetText, emits five expanding, fading copies of itself a quarter
    /// second apart. It also switches between selected, unselected and disabled colours.
    /// </summary>
    public class PulseText : UIText
    {
        /// <summary>
        /// One pulse: life drains from 1 toward 0 and sets the pulse's alpha, while scale grows
        /// from 1.
        /// </summary>
        class PulseData
        {
            public float life = 0.0f;
            public float scale = 0.0f;

            public void Set(float l, float s)
            {
                life = l; scale = s;
            }
        }
        /// <summary>
        /// Pulses still to emit. Both constructors go through SetText, which sets this to 5.
        /// </summary>
        public int counter = 50;
        /// <summary>
        /// Seconds until the next pulse, or, after the last pulse, until IsFinished becomes true.
        /// </summary>
        public float timer = 0.0f;

        public float rate = 0.03f;
        /// <summary>
        /// Life lost per second, so each pulse lasts 0.5 seconds; in that time pulseScaleRate grows
        /// it to scale 2.5.
        /// </summary>
        public float lifeDrainRate = 2.0f;
        public float pulseScaleRate = 3.0f;

        List<PulseData> pulseData = new List<PulseData>();

        public Color SelectedColor = Color.White;
        public Color UnselectedColor = Color.Gray;

        public Color SelectedShadowColor = Color.Black;
        public Color UnselectedShadowColor = Color.Black;

        public Color DisableColor = Color.DarkGray;

        public bool Uppercase;

        bool selected = false;
        bool disabled = false;

        public PulseText(string text, string font, Rectangle rc, Alignment align, bool bSelected)
            : base("", font, rc, align)
        {
            selected = bSelected;
            SetText(text);

            ShadowColor = selected ? SelectedShadowColor : UnselectedShadowColor;
            Color = selected ? SelectedColor : UnselectedColor;
        }

        public PulseText(int text, string font, Rectangle rc, Alignment align, bool bSelected)
            : base("", font, rc, align)
        {
            selected = bSelected;
            ShadowColor = selected ? SelectedShadowColor : UnselectedShadowColor;
            Color = selected ? SelectedColor : UnselectedColor;
            SetText(String.Format("{0}", text));
        }

        public void SetText(string text)
        {
            // Restarts the effect: five pulses, with the first on the next draw.
            counter = 5;

            timer = 0.0f;
            base.Text = text;
        }
        ~PulseText()
        {
        }
        /// <summary>
        /// True once all pulses are emitted and the tail delay has run out. From then on OnDraw
        /// draws nothing, base text included, until the next SetText.
        /// </summary>
        public bool IsFinished { get { return (counter == 0 && timer <= 0.0f); } }

        /// <summary>
        /// Each setter acts only when its flag changes, so flipping each flag and flipping it back
        /// reapplies the colours while leaving both flags as they were. The result is the disabled
        /// colour when disabled, and otherwise the selected or unselected colour and shadow.
        /// </summary>
        public void ForceColorUpdate()
        {
            SetDisabled(!disabled);
            SetDisabled(!disabled);
            SetSelected(!selected);
            SetSelected(!selected);
        }

        public void SetDisabled(bool bDisabled)
        {
            if (disabled != bDisabled)
            {
                disabled = bDisabled;
                // Enabling again leaves the colour unchanged; ForceColorUpdate or a later change
                // of selection restores it.
                if (disabled)
                {
                    Color = DisableColor;
                }
            }
        }

        public void SetSelected(bool bSelected)
        {
            if (selected != bSelected)
            {
                selected = bSelected;

                if (!disabled)
                {
                    if (selected)
                    {
                        // Selecting restarts the pulse effect on the current text.
                        SetText(Text);
                        Color = SelectedColor;
                    }
                    else
                        Color = UnselectedColor;

                    ShadowColor = (bSelected ? SelectedShadowColor : UnselectedShadowColor);
                }
            }
        }

        public override void OnDraw(float elapsedTime, UIDrawContext context)
        {
            if (!string.IsNullOrEmpty(Text) && !IsFinished)
            {
                // Pulse Creation
                timer -= elapsedTime;
                // Pulses are spawned 0.25 seconds apart. After the fifth, the wait is life /
                // lifeDrainRate + 0.5 = 1 / 2 + 0.5 = 1 second, long enough for the last pulse to
                // fade.
                if (timer <= 0.0f && counter > 0)
                {
                    PulseData pd = new PulseData();
                    pd.life = 1.0f;
                    pd.scale = 1.0f;
                    pulseData.Add(pd);

                    counter--;

                    if (counter == 0)
                    {
                        timer = (pd.life * (1.0f / lifeDrainRate)) + 0.5f;
                    }
                    else
                    {
                        timer = 0.25f;
                    }
                }

                if (blendColor && DestColor != Color)
                {
                    Color = gxColor.Blend(Color, DestColor, elapsedTime * BlendRate);
                    // Replaces the top of the draw-colour stack with the blended colour, which the
                    // base text below is drawn with.
                    DC.DrawColor.Pop();
                    {
                        DC.DrawColor.Push(Color);
                    }

                    if (DestColor == Color)
                    {
                        blendColor = false;
                    }
                }

                context.SetBlendMode(SpriteBlendMode.AlphaBlend);

                if (spriteFont != null)
                {
                    DrawRectangle = Rectangle;

                    // Moves the draw origin left by the whole text width for right alignment, or
                    // by half of it when centred. The rectangle's X therefore marks the right edge
                    // or the centre of the text.
                    switch (TextAlignment)
                    {
                        case Alignment.Right:
                            DrawRectangle.X -= (int)TextSize.X;
                            break;
                        case Alignment.Center:
                            DrawRectangle.X -= (int)(TextSize.X * 0.5f);
                            break;
                        case Alignment.Left:
                            break;
                    }

                    // Pulse effect
                    for (int i = 0; i < pulseData.Count; i++)
                    {
                        // Spent pulses stay in the list and are skipped here.
                        if (pulseData[i].life <= 0.0f)
                        {
                            continue;
                        }
                        pulseData[i].Set(pulseData[i].life - lifeDrainRate * elapsedTime, pulseData[i].scale + pulseScaleRate * elapsedTime);
                        {
                            float alpha = pulseData[i].scale;

                            float tw = TextSize.X;
                            float th = TextSize.Y;

                            // The offset is half the text size times (1 - scale), which keeps each
                            // scaled copy centred on the base text. With width 100 and scale 2 the
                            // offset is -50, so the 200-wide copy spans -50 to 150 around the same
                            // centre at 50.
                            float tx = tw * 0.5f;
                            float ty = th * 0.5f;

                            tx -= tx * (alpha);
                            ty -= ty * (alpha);
                            {
                                // Alpha is half the remaining life, so a pulse starts half
                                // transparent and fades to nothing.
                                DC.DrawColor.Push(new Color(Color.White, pulseData[i].life * 0.5f));
                                context.SpriteBatch.DrawString(spriteFont, base.Text, new Vector2(DrawRectangle.X + tx, DrawRectangle.Y + ty), DC.DrawColor.Current, 0,
                                new Vector2(0, 0), pulseData[i].scale, SpriteEffects.None, 0.0f);
                                DC.DrawColor.Pop();
                            }
                        }
                    }

                    // Base text
                    context.SpriteBatch.DrawString(spriteFont, base.Text, new Vector2(DrawRectangle.X, DrawRectangle.Y), DC.DrawColor.Current, 0,
                    new Vector2(0, 0), 1.0f, SpriteEffects.None, 0.0f);
                }
            }
        }
    }
}
