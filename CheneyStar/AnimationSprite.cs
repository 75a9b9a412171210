/*
 * Plays sprite-sheet animations on a UI image. Each named animation holds one texture cut into a
 * grid of cells the size of the sprite. OnUpdate turns elapsed time into a frame index, then into
 * a column and row whose cell becomes SrcRectangle. PlayAnim picks the active sheet and resets the
 * clock, and the pause, resume and stop methods set the bPaused and bPlaying flags that OnUpdate
 * checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using LanraZo;
using LanraZo.UI;

namespace CheneyStar
{
	public class AnimationSprite : UIImage
    {
        /// <summary>
        /// One registered sheet: Rate is time per frame, and iFramesX and iFramesY are the grid's
        /// columns and rows.
        /// </summary>
        private class Anim
        {
            public int hashName;
            public Texture2D texture;
            public bool bLooping;
            public int iFramesX = 1;
            public int iFramesY = 1;
            public float Rate = 1.0f;
        }

		public float CurrentTime;
		public int iCurrentFrames;
		public int iCurrentFramesX, iCurrentFramesY;
		public bool bPaused;
		public bool bPlaying;
		public bool bMirror;

		Dictionary<int, Anim> Anims = new Dictionary<int, Anim>();
		Anim ActiveAnim;

		Rectangle AnimSrc;

		/// <summary>
		/// Size of one frame cell, with X and Y zeroed so it also serves as the base for the frame
		/// offset in OnUpdate.
		/// </summary>
		Rectangle Size;

		public AnimationSprite(Rectangle rcSize)
		{
			Size = rcSize;
			Size.X = 0;
			Size.Y = 0;
			Rectangle = rcSize;
		}

		public void AddAnimation(string name, string tex, float rate, bool bLooping)
		{
			AddAnimation(name, gxContentManager.GetSingleton().Load<Texture2D>(tex), rate, bLooping);
        }

		public void AddAnimation(string name, Texture2D tex, float rate, bool bLooping)
		{
			Anim anim = new Anim();
			anim.texture = tex;
			// Keeps Rate positive so that CurrentTime / Rate gives a finite frame index.
			anim.Rate = Math.Max(rate, 0.001f);

			int totalWidth = Math.Max(anim.texture.Width, 1);
			int totalHeight = Math.Max(anim.texture.Height, 1);

			int spriteWidth = Math.Max(Rectangle.Width, 1);
			int spriteHeight = Math.Max(Rectangle.Height, 1);

			anim.hashName = name.GetHashCode();
			// Only whole cells count: a 256x128 sheet on a 64x64 sprite gives 4 columns and 2
			// rows, which is 8 frames, and a sheet smaller than the sprite still counts as one
			// frame.
			anim.iFramesX = Math.Max(totalWidth / spriteWidth, 1);
			anim.iFramesY = Math.Max(totalHeight / spriteHeight, 1);
			anim.bLooping = bLooping;

			// Dictionary.Add throws if an entry with the same hash code is already registered.
			Anims.Add(anim.hashName, anim);
		}

		public virtual void PlayAnim(string name, bool bIsMirrored)
		{
			if (Anims.ContainsKey(name.GetHashCode()))
			{
				Anim anim = Anims[name.GetHashCode()];
				// Calling again with the current animation while it plays only updates mirroring
				// and does not restart playback; a finished one starts again.
				if (anim != ActiveAnim || !bPlaying)
				{
					ActiveAnim = anim;
					bPlaying = true;
					bPaused = false;
					CurrentTime = 0;
					iCurrentFramesX = 0;
					iCurrentFramesY = 0;
					// -1 differs from any index OnUpdate computes, so the first update always
					// rebuilds AnimSrc.
					iCurrentFrames = -1;
				}
				bMirror = bIsMirrored;
				SpriteEffects = (bIsMirrored) ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
			}
			else
			{
				// An unknown name stops playback but keeps ActiveAnim, so the last frame keeps
				// drawing and IsDonePlaying reports true.
				bPlaying = false;
			}
		}

		public virtual void PauseAnim()
		{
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

		public virtual bool IsDonePlaying()
		{
			if (ActiveAnim != null && !bPlaying)
			{
				return true;
			}
			return false;
		}

		public virtual bool IsLooping()
		{
			if (ActiveAnim != null && ActiveAnim.bLooping)
			{
				return true;
			}
			return false;
		}


		public override void OnUpdate(float elapsedTime)
		{
			if (ActiveAnim != null && !bPaused && bPlaying)
			{
				CurrentTime += elapsedTime;
				int id = (int)(CurrentTime / ActiveAnim.Rate);

				if (id != iCurrentFrames)
				{
					iCurrentFrames = id;
					// With Rate 0.1 and 8 frames, a CurrentTime of 0.85 gives id 8. A one-shot
					// animation stops here, keeps its previous frame and skips base.OnUpdate for
					// this tick. A looping one resets the clock, and id 8 wraps to column 0, row 0
					// below.
					if (id >= ActiveAnim.iFramesX * ActiveAnim.iFramesY)
					{
						if (!ActiveAnim.bLooping)
						{
							bPlaying = false;
							return;
						}

						CurrentTime = 0.0f;
					}

					iCurrentFramesX = id % ActiveAnim.iFramesX;
					// Frames run row by row: id 5 with 4 columns gives column 1, row 1, so with
					// 64x64 frames the source cell starts at (64, 64).
					iCurrentFramesY = (id / ActiveAnim.iFramesX) % ActiveAnim.iFramesY;

					AnimSrc = Size;
					AnimSrc.X = AnimSrc.X + iCurrentFramesX * Size.Width;
					AnimSrc.Y = AnimSrc.Y + iCurrentFramesY * Size.Height;
				}

				SetTexture(ActiveAnim.texture);
				Rectangle.Width = Size.Width;
				Rectangle.Height = Size.Height;
				Origin.X = Rectangle.Width >> 1;
				Origin.Y = Rectangle.Height >> 1;
				SrcRectangle = AnimSrc;
			}

			base.OnUpdate(elapsedTime);
		}

		public override void OnDraw(float elapsedTime, UIDrawContext context)
		{
			if (ActiveAnim != null)
			{
				Draw(elapsedTime, context);
			}
		}
	}
}
