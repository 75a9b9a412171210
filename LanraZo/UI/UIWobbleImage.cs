/*
 * Moves and resizes the image back and forth between Rectangle1 and Rectangle2 on a sine wave.
 * Each draw sets Rectangle to the blended rectangle, then draws through the base. The phase fRot
 * advances by elapsed time times WobbleRate. One full swing takes 2π divided by WobbleRate units
 * of time.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace LanraZo.UI
{
    public class UIWobbleImage : UIImage
    {        
        public Rectangle Rectangle1
        {
            get { return rectangle1; }
            set { rectangle1 = value; }


        }

        public Rectangle Rectangle2
        {
            get { return rectangle2; }
            set { rectangle2 = value; }
        }

        protected Rectangle rectangle1 = new Rectangle();        
        protected Rectangle rectangle2 = new Rectangle();

        public float fRot;
        public float WobbleRate = 1;

        public UIWobbleImage()
        {
        }

        /// <summary>
        /// The image starts at rc1. The parameterless constructor leaves both targets empty, so the
        /// image has zero size until they are set.
        /// </summary>
        public UIWobbleImage(Rectangle rc1, Rectangle rc2) : base(rc1)
        {
            Rectangle1 = rc1;
            Rectangle2 = rc2;
        }

        public UIWobbleImage(string name, Rectangle rc1, Rectangle rc2)
            : base(name, rc1)
        {
            Rectangle1 = rc1;
            Rectangle2 = rc2;
        }

        public UIWobbleImage(Texture2D texture, Rectangle rc1, Rectangle rc2)
            : base(texture, rc1)
        {
            Rectangle1 = rc1;
            Rectangle2 = rc2;
        }

        ~UIWobbleImage()
        {
        }        

        public override void OnDraw(float elapsedTime, UIDrawContext context)
        {
            fRot += elapsedTime * WobbleRate;                                    
            // Wrapping keeps the phase bounded without changing its sine.
            fRot = MathHelper.WrapAngle(fRot);


            // Maps the sine to 0..1. fRot 0 gives 0.5, midway; π/2 gives 1, at Rectangle2; -π/2
            // gives 0, at Rectangle1.
            float amt = (float)Math.Sin(fRot) * 0.5f + 0.5f;

            float r1x = Rectangle1.X;
            float r1y = Rectangle1.Y;
            float r1w = Rectangle1.Width;
            float r1h = Rectangle1.Height;

            float r2x = Rectangle2.X;
            float r2y = Rectangle2.Y;
            float r2w = Rectangle2.Width;
            float r2h = Rectangle2.Height;

            // Linear blend per field. For example, r1x 100, r2x 200 and amt 0.25 give 125.
            float zx = r1x + (r2x - r1x) * amt;
            float zy = r1y + (r2y - r1y) * amt;
            float zw = r1w + (r2w - r1w) * amt;
            float zh = r1h + (r2h - r1h) * amt;

            // The int casts truncate toward zero. Rectangle is overwritten on every draw, so only
            // Rectangle1 and Rectangle2 have lasting effect.
            Rectangle = new Rectangle((int)zx, (int)zy, (int)zw, (int)zh);



            base.OnDraw(elapsedTime, context);
        }

    }
}
