// ============================================================================================================
// ============================================================================================================
using System.Collections.Generic;
using System.Linq;
namespace CatVsDog
{
    public class FloatingPoints
    {
        public int Points;
        /// <summary>
        /// Starts at 1.0 in Add and counts down by elapsed seconds. Draw also uses it as alpha, so
        /// a popup fades over its one-second life.
        /// </summary>
        public float Life;
        public Microsoft.Xna.Framework.Vector2 Location = Microsoft.Xna.Framework.Vector2.Zero;
    }

    // ============================================================================================================
    // ============================================================================================================
    public class FloatPointManager
    {
        /// <summary>
        /// Upward drift in pixels per second, so a popup rises about 100 pixels before it expires.
        /// </summary>
        const float fSpeed = 100.0f;
        public Microsoft.Xna.Framework.Graphics.SpriteFont Font;
        public List<FloatingPoints> FloatingPoints = new List<FloatingPoints>();
        public FloatPointManager(Microsoft.Xna.Framework.Graphics.SpriteFont font)
        {
            Font = font;
        }
        // ============================================================================================================
        public void Add(int Points, Microsoft.Xna.Framework.Vector2 Position)
        {
            FloatingPoints fp = new FloatingPoints();
            fp.Life = 1.0f;
            fp.Location = Position;
            fp.Points = Points;
            FloatingPoints.Add(fp);
        }
        // ============================================================================================================
        public void Update(float fElapsed)
        {
            int index = 0;
            // Loops over a snapshot copy so expired entries can be removed from the live list
            // mid-loop. index tracks where fp sits in the live list. It advances only for
            // survivors, because a removal shifts the next entry down into the same slot. For [A
            // expired, B alive], RemoveAt(0) drops A, B then sits at 0, and index stays 0.
            FloatingPoints[] fparr = new FloatingPoints[FloatingPoints.Count<CatVsDog.FloatingPoints>()];
            FloatingPoints.CopyTo(fparr, 0);
            foreach (FloatingPoints fp in fparr)
            {
                fp.Life -= fElapsed;
                // The test is strictly below zero, so a popup whose Life lands exactly on 0 is
                // kept and drawn for one more frame.
                if (fp.Life < 0.0f)
                {
                    if (index < FloatingPoints.Count)
                    {
                        FloatingPoints.RemoveAt(index);
                    }
                }
                else
                {
                    // Screen Y grows downward, so subtracting moves the popup up.
                    fp.Location.Y -= fElapsed * fSpeed;
                    index++;
                }
            }
        }
        // ============================================================================================================
        public void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch batch)
        {
            if (Font == null) return;
            foreach (FloatingPoints fp in FloatingPoints)
            {
                string strPoints = "";
                // Zero and positive values get an explicit plus sign, so 0 shows as "+0" and 5 as
                // "+5". Negative values already carry their minus.
                if (fp.Points >= 0)
                {
                    strPoints = string.Format("+{0}", fp.Points);
                }
                else
                {
                    strPoints = string.Format("{0}", fp.Points);
                }

                Microsoft.Xna.Framework.Color c = Microsoft.Xna.Framework.Color.Black;
                if (fp.Life < 1.0f)
                {
                    // Maps remaining life to alpha: Life 0.5 gives 255 * 0.5 = 127.5, truncated to
                    // 127. A popup at exactly 1.0 keeps full black.
                    c.A = (byte)(255.0f * fp.Life);
                }

                batch.DrawString(Font, strPoints, fp.Location, c);
            }
        }
    }
}
