/*
 * Plays a UIImage as a flipbook over an ordered list of textures: while Playing, each draw counts
 * a timer down by the elapsed time and, when it runs out, advances Frame modulo the texture count
 * and shows that texture before the base image draws.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using LanraZo;
using LanraZo.UI;


using Microsoft.Xna.Framework.Graphics;

namespace CheneyStar
{
	public class AnimatedSprite : UIImage
	{
		float fRate = 0.125f;
		float fTimer = 0.125f;
		public float Rate
		{
			get
			{
				return fRate;
			}
			// Also restarts the countdown, so the new interval applies at once.
			set
			{
				fRate = value;
				fTimer = value;
			}
		}
		public int Frame;
		public bool Playing = true;

		List<Texture2D> textureList = new List<Texture2D>();

		public AnimatedSprite()
		{
		}

		public void AddTexture(string tex)
		{
			AddTexture(gxContentManager.GetSingleton().Load<Texture2D>(tex));
		}

		public void AddTexture(Texture2D tex)
		{
			textureList.Add(tex);
			SetTexture(tex);
		}

		protected void SetFrame(int frame)
		{
			if (textureList.Count > 0)
			{
				SetTexture(textureList[frame]);
			}
		}

		public override void OnDraw(float elapsedTime, UIDrawContext context)
		{
			if (Playing)
			{
				fTimer -= elapsedTime;
				if (fTimer <= 0 && textureList.Count > 0)
				{
					Frame = (Frame+1) % textureList.Count;
					fTimer = fRate;
					SetFrame(Frame);
				}
			}
			base.OnDraw(elapsedTime, context);
		}
	}
}
