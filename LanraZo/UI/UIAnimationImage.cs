/*
 * Plays named sprite-sheet animations. Each texture is cut into a grid of cells the size of this
 * component's rectangle. AddAnimation registers a sheet under the hash of its name. PlayAnim
 * selects one, and OnDraw advances it by elapsed time, one cell per Rate. Cells are read left to
 * right, then top to bottom. A non-looping animation that passes its last cell stops drawing, and
 * IsDonePlaying then reports true.
 */
using System; 
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace LanraZo.UI
{
    public class UIAnimationImage : UIImage
    {
        /// <summary>
        /// Time accumulated since the active animation started or last looped, in the units of
        /// OnDraw's elapsedTime.
        /// </summary>
        public float CurrentTime;

        /// <summary>
        /// iCurrentFrames is the linear cell index last computed. iCurrentFramesX and
        /// iCurrentFramesY are its column and row.
        /// </summary>
        public int iCurrentFrames, iCurrentFramesX, iCurrentFramesY;

        public bool bPaused, bPlaying, bMirror;

        class Anim
        {
            public int hashName;
            public Texture2D texture;
            /// <summary>
            /// Grid columns and rows of the sheet, and time per cell.
            /// </summary>
            public int iFramesX, iFramesY;
            public float Rate;
            public bool bLooping;

            public Anim()
            {
                iFramesX = 1;
                iFramesY = 1;
                Rate = 1f;
            }
        }

        Dictionary<int, Anim> Anims = new Dictionary<int, Anim>();

        Anim ActiveAnim;

        /// <summary>
        /// Size is the cell size with X and Y at zero. AnimSrc is the source rectangle of the
        /// current cell on the sheet.
        /// </summary>
        Rectangle AnimSrc, Size;

        public UIAnimationImage(Rectangle rcSize)
        {
            Size = rcSize;
            // Zeroing the position makes AnimSrc offsets count from the sheet's top-left corner.
            Size.X = 0;
            Size.Y = 0;
            Rectangle = rcSize;
        }

        public void AddAnimation(string name, string texName, float rate, bool bLooping)
        {
            Texture2D tex = gxContentManager.GetSingleton().Load<Texture2D>(texName);

            AddAnimation(name, tex, rate, bLooping);
        }

        public void AddAnimation(string name, Texture2D tex, float rate, bool bLooping)
        {
            Anim anim = new Anim();

            anim.texture = tex;            
            // The floor keeps OnDraw's CurrentTime / Rate from dividing by zero.
            anim.Rate = Math.Max(rate, 0.001f);

            int texWidth = Math.Max(anim.texture.Width, 1);
            int texHeight = Math.Max(anim.texture.Height, 1);
            int width = Math.Max(Rectangle.Width, 1);
            int height = Math.Max(Rectangle.Height, 1);

            // Animations are keyed by the name's hash, and Dictionary.Add throws ArgumentException
            // if that key is already present.
            anim.hashName = name.GetHashCode();
            // Integer division gives the grid. For example, a 256x128 sheet with a 64x64 rectangle
            // gives 4 columns and 2 rows, 8 cells. The minimum of 1 keeps OnDraw's modulo off
            // zero.
            anim.iFramesX = Math.Max(texWidth / width, 1);
            anim.iFramesY = Math.Max(texHeight / height, 1);
            anim.bLooping = bLooping;

            Anims.Add(anim.hashName, anim);
        }

        public virtual void PlayAnim(string name, bool bIsMirrored)
        {
            if (Anims.ContainsKey(name.GetHashCode()))
            {
                Anim anim = Anims[name.GetHashCode()];

                // Replaying the active animation while it plays keeps its time and frame, so
                // calling this every tick does not restart it; only the mirroring is updated. A
                // finished or stopped one starts again.
                if (anim != ActiveAnim || !bPlaying)
                {
                    ActiveAnim = anim;
                    bPlaying = true;
                    bPaused = false;
                    CurrentTime = 0;
                    iCurrentFramesX = 0;
                    iCurrentFramesY = 0;
                    // Set to -1 so the first draw sees cell 0 as a change and computes AnimSrc.
                    iCurrentFrames = -1;
                }

                bMirror = bIsMirrored;                

                SpriteEffects = bIsMirrored ? SpriteEffects.FlipHorizontally : SpriteEffects.None;

                return;
            }

            // An unknown name stops playback but leaves ActiveAnim set, so IsDonePlaying then
            // returns true if an animation was active.
            bPlaying = false;
        }

        public virtual void PauseAnim()
        {
            // Time stops advancing, but the current cell is still drawn.
            bPaused = true;
        }

        public virtual void ResumeAnim()
        {
            if (ActiveAnim != null)
            {
                bPaused = false;
            }
        }

        public virtual void StopAnim()
        {
            ActiveAnim = null;
            bPlaying = false;
            bPaused = false;
        }

        public virtual Boolean IsDonePlaying()
        {
            // True after a non-looping animation has run out. StopAnim clears ActiveAnim, so this
            // is false after a stop.
            if (ActiveAnim != null && !bPlaying)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public virtual Boolean IsLooping()
        {
            if (ActiveAnim != null && ActiveAnim.bLooping)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override void OnDraw(float elapsedTime, UIDrawContext context)
        {
            if (ActiveAnim != null)
            {
                if (bPlaying)
                {
                    if (!bPaused)
                    {
                        CurrentTime += elapsedTime;
                    }
                    // Cell index from elapsed time. With Rate 0.1 and CurrentTime 0.35 it is cell
                    // 3.
                    int frames = (int)(CurrentTime / ActiveAnim.Rate);

                    // AnimSrc is recomputed only when the cell changes.
                    if (frames != iCurrentFrames)
                    {
                        iCurrentFrames = frames;

                        // With 8 cells, reaching index 8 on a looping animation resets the time
                        // but still uses 8 for this draw. Its column is 8 % 4 = 0 and its row is
                        // (8 / 4) % 2 = 0, which is cell (0,0).
                        if (frames >= ActiveAnim.iFramesX * ActiveAnim.iFramesY)
                        {
                            if (ActiveAnim.bLooping)
                            {
                                CurrentTime = 0;
                            }
                            else
                            {
                                bPlaying = false;
                                // A finished non-looping animation is not drawn on this or later
                                // draws.
                                return;
                            }
                        }

                        iCurrentFramesX = frames % ActiveAnim.iFramesX;
                        iCurrentFramesY = (frames / ActiveAnim.iFramesX) % ActiveAnim.iFramesY;

                        AnimSrc = Size;
                        AnimSrc.X += iCurrentFramesX * Size.Width;
                        AnimSrc.Y += iCurrentFramesY * Size.Height;
                    }

                    Texture = ActiveAnim.texture;

                    // The origin goes to the rectangle's centre using integer halving, so a width
                    // of 65 gives 32.
                    Origin.X = Rectangle.Width>>1;
                    Origin.Y = Rectangle.Height>>1;

                    SrcRectangle = AnimSrc;

                    base.OnDraw(elapsedTime, context);                    
                }
            }
        }
    }
}
