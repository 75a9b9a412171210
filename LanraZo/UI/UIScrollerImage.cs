/*
 * Tiles a texture inside its rectangle and scrolls it by ScrollSpeed. ScrollAmt is the offset as a
 * fraction of width and height, wrapped into 0..1. Up to four copies are drawn, shifted back by
 * one rectangle width and height, so the scrolled image stays covered. The colour and rectangle
 * blends run as in UIGroup, and the blended colour replaces the top of the shared DrawColor stack.
 * Drawing happens here directly, not through base.OnDraw, and only when no valid source rectangle
 * is set.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace LanraZo.UI
{
    public class UIScrollerImage : UIImage
    {        
        /// <summary>
        /// Rectangle widths and heights per unit of elapsed time, so (0.5, 0) moves half a width
        /// per unit.
        /// </summary>
        public Vector2 ScrollSpeed = Vector2.Zero;
        public Vector2 ScrollAmt = Vector2.Zero;

        public UIScrollerImage()
        {
        }

        public UIScrollerImage(Rectangle rc, Vector2 scrollSpeed) : base(rc)
        {
            ScrollSpeed = scrollSpeed;
        }

        public UIScrollerImage(string name, Rectangle rc, Vector2 scrollSpeed)
            : base(name, rc)
        {
            ScrollSpeed = scrollSpeed;
        }

        public UIScrollerImage(Texture2D texture, Rectangle rc, Vector2 scrollSpeed)
            : base(texture, rc)
        {
            ScrollSpeed = scrollSpeed;
        }

        ~UIScrollerImage()
        {
        }        

        public override void OnDraw(float elapsedTime, UIDrawContext context)
        {
            ScrollAmt += ScrollSpeed * elapsedTime;

            // Wraps the offset, so 1.25 becomes 0.25 and -0.1 becomes 0.9. Exactly 0 and 1 are
            // kept as they are.
            while (ScrollAmt.X > 1) { ScrollAmt.X -= 1; }
            while (ScrollAmt.Y > 1) { ScrollAmt.Y -= 1; }

            while (ScrollAmt.X < 0) { ScrollAmt.X += 1; }
            while (ScrollAmt.Y < 0) { ScrollAmt.Y += 1; }

            if (blendColor)
            {
                if (DestColor != Color)
                {
                    Color = gxColor.Blend(Color, DestColor, elapsedTime * BlendRate);

                    // Popping and pushing swaps the blended colour in as the current draw colour
                    // for this image.
                    UIComponent.DrawColor.Pop();
                    UIComponent.DrawColor.Push(Color);   

                    if (DestColor == Color)
                    {
                        blendColor = false;
                    }
                }             
            }

            if (blendRect)
            {
                if (DestRectangle != Rectangle)
                {
                    Rectangle = gx2DMath.BlendRectangleEaseIn(Rectangle, DestRectangle, elapsedTime * 4 * BlendRate);
                    if (Rectangle == DestRectangle)
                    {
                        blendRect = false;
                    }
                }
            }

            if (Texture != null)
            {
                // May restart the batch if this image's mode differs from the open one.
                context.SetBlendMode(BlendMode);

                if(!validSrcRect)
                {
                    // Main copy, offset by the scroll fraction. Example: X 0, width 200 and
                    // ScrollAmt.X 0.25 give posX 50.
                    int posX = (int)(Rectangle.X + ScrollAmt.X * Rectangle.Width);
                    int posY = (int)(Rectangle.Y + ScrollAmt.Y * Rectangle.Height);

                    // The second copy sits one rectangle size back. In the same example altX is
                    // -150, so copies cover -150..50 and 50..250.
                    int altX = posX - Rectangle.Width;                    
                    int altY = posY - Rectangle.Height;

                    // With X at 0 and ScrollAmt.X at 0, altX is -200. Its magnitude equals the
                    // width, so the shifted horizontal copy is left out.
                    if (Math.Abs(altX) != Rectangle.Width)
                    {
                        if (Math.Abs(altY) != Rectangle.Height)
                        {
                            // Both offsets count: the four position combinations cover both axes.
                            context.SpriteBatch.Draw(Texture, new Rectangle(posX, posY, Rectangle.Width, Rectangle.Height),
                           null, UIComponent.DrawColor.Current, Rotation, Origin, SpriteEffects, 0);

                            context.SpriteBatch.Draw(Texture, new Rectangle(altX, posY, Rectangle.Width, Rectangle.Height),
                           null, UIComponent.DrawColor.Current, Rotation, Origin, SpriteEffects, 0);

                            context.SpriteBatch.Draw(Texture, new Rectangle(altX, altY, Rectangle.Width, Rectangle.Height),
                           null, UIComponent.DrawColor.Current, Rotation, Origin, SpriteEffects, 0);

                            context.SpriteBatch.Draw(Texture, new Rectangle(posX, altY, Rectangle.Width, Rectangle.Height),
                           null, UIComponent.DrawColor.Current, Rotation, Origin, SpriteEffects, 0);
                        }
                        else
                        {
                            // Only the horizontal shift counts: two copies side by side.
                            context.SpriteBatch.Draw(Texture, new Rectangle(posX, posY, Rectangle.Width, Rectangle.Height),
                            null, UIComponent.DrawColor.Current, Rotation, Origin, SpriteEffects, 0);

                            context.SpriteBatch.Draw(Texture, new Rectangle(altX, posY, Rectangle.Width, Rectangle.Height),
                            null, UIComponent.DrawColor.Current, Rotation, Origin, SpriteEffects, 0);
                        }
                    }
                    else
                    {
                        if (Math.Abs(altY) != Rectangle.Height)
                        {
                            // Only the vertical shift counts: two copies stacked.
                            context.SpriteBatch.Draw(Texture, new Rectangle(posX, posY, Rectangle.Width, Rectangle.Height),
                            null, UIComponent.DrawColor.Current, Rotation, Origin, SpriteEffects, 0);

                            context.SpriteBatch.Draw(Texture, new Rectangle(posX, altY, Rectangle.Width, Rectangle.Height),
                                null, UIComponent.DrawColor.Current, Rotation, Origin, SpriteEffects, 0);
                        }
                        else
                        {
                            context.SpriteBatch.Draw(Texture, new Rectangle(posX, posY, Rectangle.Width, Rectangle.Height),
                            null, UIComponent.DrawColor.Current, Rotation, Origin, SpriteEffects, 0);                            
                        }                        
                    }
                }
            }
        }
    }
}
