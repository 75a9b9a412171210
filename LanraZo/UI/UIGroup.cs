/*
 * A component that eases its colour and rectangle toward target values on each draw, then draws
 * itself and its children. Setting DestColor or DestRectangle switches the matching blend on. Each
 * blend switches off only when the current value equals the target exactly.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LanraZo.UI
{
    public class UIGroup : UIComponent
    {
        protected Color destColor = Color.White;        
        protected Rectangle destRectangle = new Rectangle();

        protected bool blendRect = false;
        protected bool blendColor = false;

        public Color DestColor
        {
            get { return destColor; }
            set { blendColor = true; destColor = value; }
        }

        public Rectangle DestRectangle
        {
            get { return destRectangle; }
            set { blendRect = true; destRectangle = value; }
        }

        /// <summary>
        /// Blend speed factor. At 1 with a 0.016 frame time, the colour step amount is 0.016 and
        /// the rectangle's is 0.064, four times faster.
        /// </summary>
        public float BlendRate = 1f;

        public UIGroup()
        {

        }

        ~UIGroup()
        {

        }

        public override void Draw(float elapsedTime, UIDrawContext context)
        {
            if (blendColor)
            {
                if (DestColor != Color)
                {
                    Color = gxColor.Blend(Color, DestColor, elapsedTime * BlendRate);

                    // Exact equality is needed to clear the flag. Until then the blend keeps
                    // running each draw.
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
                    // The rectangle blend uses four times the colour blend's amount.
                    Rectangle = gx2DMath.BlendRectangleEaseIn(Rectangle, DestRectangle, elapsedTime * BlendRate * 4);
                    if (Rectangle == DestRectangle)
                    {
                        blendRect = false;
                    }
                }
            }

            // A group whose parent draws fully transparent skips drawing itself and all its
            // children. Its own colour, blended above, is pushed by base.Draw.
            if (DrawColor.Current.A > 0)
            {
                base.Draw(elapsedTime, context);
            }
        }
    }
}
