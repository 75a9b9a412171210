/*
 * Full-screen additive backdrop of drifting red computer graphics. An emit timer scaled by fSpeed
 * spawns a sprite with random texture, scale, flips and position whenever it runs out; each update
 * grows every sprite, drains its life and derives its alpha, then removes the spent ones. Drawing
 * paints each sprite from one of two loaded textures as a square sized from a 1024 pixel base.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LanraZo;
using LanraZo.UI;

namespace CheneyStar
{

	public class ComputerData : UIComponent
	{
		public List<ComputerSprite> sprites;
		public List<int> removeList;
		public Texture2D[] textures;

		public bool bEmit = true;
		public float fSpeed = 2.0f;
		public float fEmit;
		public float fEmitTime = 0.1f;
		
		public gxRandom Rand = new gxRandom();

		/// <summary>
		/// A null generator keeps the default one created by the field initializer.
		/// </summary>
		public ComputerData(gxRandom rand)
		{
			if (rand != null)
				Rand = rand;

			Rectangle = UIComponent.ScreenResolution;
			textures = new Texture2D[2];
			textures[0] = gxContentManager.GetSingleton().Load<Texture2D>("UI/Textures/Frontend/computer01");
			textures[1] = gxContentManager.GetSingleton().Load<Texture2D>("UI/Textures/Frontend/computer02");
			sprites = new List<ComputerSprite>();
			removeList = new List<int>();
		}

		~ComputerData()
		{
		}

		public override void OnUpdate(float elapsedTime)
		{
			// The emit timer drains at fSpeed times real time and is reset to twice fEmitTime, so
			// with the defaults a new sprite appears every 0.1 seconds.
			fEmit -= elapsedTime * fSpeed;
			if (bEmit && fEmit <= 0) {
				fEmit = fEmitTime * 2.0f;
				sprites.Add(new ComputerSprite(Rand));
			}
		
			int i = 0;
			foreach (ComputerSprite sprite in sprites) {
				sprite.fScale += 0.1f * elapsedTime * fSpeed;
				sprite.fLife -= 1.0f * elapsedTime * fSpeed;
				// Life starts at 2, so alpha rises from 0 to 1 as life falls to 1, then back to 0:
				// at life 1.5 alpha is 0.5.
				sprite.fAlpha = gxUtils.Clamp(1.0f - Math.Abs(sprite.fLife-1),0,1);
				if (sprite.fLife <= 0) {
					removeList.Add(i);
				}
				i++;
			}
			// Indices were gathered in ascending order; removing from the highest first keeps the
			// lower indices valid.
			removeList.Reverse();
			foreach (int removeIndex in removeList) {
				sprites.RemoveAt(removeIndex);
			}
			removeList.Clear();

			base.OnUpdate(elapsedTime);
		}

		public override void OnBeginDraw(UIDrawContext context)
		{
			base.OnBeginDraw(context);
		}

		public override void OnEndDraw(UIDrawContext context)
		{
			base.OnEndDraw(context);
		}

		public override void OnDraw(float elapsedTime, UIDrawContext context)
		{
			context.SetBlendMode(SpriteBlendMode.Additive);
			foreach (ComputerSprite sprite in sprites) {
				SpriteEffects effect = (
					(sprite.bFlipX ? SpriteEffects.FlipHorizontally : SpriteEffects.None) |
					(sprite.bFlipY ? SpriteEffects.FlipVertically : SpriteEffects.None));

				context.SpriteBatch.Draw(textures[sprite.iSprite], new Rectangle(sprite.Pos.X, sprite.Pos.Y, (int)(1024*sprite.fScale), (int)(1024*sprite.fScale)), null, new Color(Color.Red,sprite.fAlpha), 0f, Vector2.Zero, effect, 0f);
			}
			base.OnDraw(elapsedTime, context);
		}
	
		public class ComputerSprite
		{
			public int iSprite;
			public Point Pos;
			public float fScale = 1.0f;
			public bool bFlipX, bFlipY;
			public float fLife = 2.0f;
			public float fAlpha = 1.0f;
		
			public ComputerSprite(gxRandom rand)
			{
				iSprite = rand.RandomInt(1);
				fScale = rand.RandomFloat(0.5f, 1.5f);
				bFlipX = rand.FlipCoin();
				bFlipY = rand.FlipCoin();
				Pos = rand.RandomPoint(new Point(-800,-400), new Point(1620,720));
			}
		}
	}
}
