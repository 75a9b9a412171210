/*
 * Cycles an image through a list of textures, one per timer expiry. Each draw feeds elapsed time
 * to the timer. On a draw where it reports expired, the next texture in the list becomes the
 * displayed one before the image is drawn.
 */
using System; 
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace LanraZo.UI
{
    public class UIAnimatedImage : UIImage
    {
        List<Texture2D> Textures = new List<Texture2D>();
        gxTimer timer = new gxTimer();
        float rate = 1f;
        int currentFrame = 0;

        public float Rate
        {
            get { return rate; }
            // Setting Rate also resets the timer to the new period.
            set { rate = value; timer.Reset(rate); }
        }

        public UIAnimatedImage()
        {
        }

        public UIAnimatedImage(Rectangle rc) : base(rc)
        {
        }

        public UIAnimatedImage(string name, Rectangle rc)
            : base(rc)
        {
            AddTexture(name);
        }

        public UIAnimatedImage(Texture2D texture, Rectangle rc)
            : base(rc)
        {
            AddTexture(texture);
        }
        ~UIAnimatedImage()
        {
        }

        public void AddTexture(Texture2D texture)
        {
            // The first texture added is shown at once, so the image has something to draw before
            // the first frame change.
            if (Texture == null)
            {
                SetTexture(texture);
            }
            Textures.Add(texture);
            // This does not change the shown texture; the next expiry moves on to index 1, or back
            // to 0 if there is one texture.
            currentFrame = 0;
        }

        public void AddTexture(string name)
        {
            AddTexture(gxContentManager.GetSingleton().Load<Texture2D>(name));
        }

        public override void OnDraw(float elapsedTime, UIDrawContext context)
        {
            timer.Update(elapsedTime);

            if (timer.Expired)
            {
                currentFrame++;

                // Wraps to the start, so three textures show as 0, 1, 2, 0 and so on.
                if (currentFrame >= Textures.Count)
                {
                    currentFrame = 0;
                }

                SetTexture(Textures[currentFrame]);
            }

            base.OnDraw(elapsedTime, context);
        }
    }
}
