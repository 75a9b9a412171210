using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using LanraZo;

namespace CheneyStar
{
	/// <summary>
	/// Full-screen pass drawn over the game: fades to and from black (FadeOut, FadeIn) and flares
	/// to and from white (SolarFlare, SolarFlareFromWhite). A fade-out raises FadeOutComplete once
	/// the screen is black; a flare raises FlareMax at its whitest, then clears again.
	/// </summary>
	public class PostProcessComponent : DrawableGameComponent
	{
		/// <summary>
		/// Seconds a fade or flare takes to go from clear to full, or back.
		/// </summary>
		const float FadeTime = 1.0f;

		SpriteBatch spriteBatch;
		Texture2D white;

		Color OverlayColor = Color.Black;
		float fLevel = 0.0f;
		float fTarget = 0.0f;
		/// <summary>
		/// Raised once fLevel reaches fTarget; null when nothing waits on this fade.
		/// </summary>
		string CompleteEvent = null;
		bool bFlare = false;

		public PostProcessComponent(Game game)
			: base(game)
		{
		}

		public override void Initialize()
		{
			base.Initialize();

			gxEventSystem.RegisterEvent("FadeIn", OnFadeIn);
			gxEventSystem.RegisterEvent("FadeOut", OnFadeOut);
			gxEventSystem.RegisterEvent("SolarFlare", OnSolarFlare);
			gxEventSystem.RegisterEvent("SolarFlareFromWhite", OnSolarFlareFromWhite);
		}

		protected override void LoadContent()
		{
			spriteBatch = new SpriteBatch(GraphicsDevice);
			white = new Texture2D(GraphicsDevice, 1, 1);
			white.SetData(new Color[] { Color.White });
		}

		protected override void UnloadContent()
		{
			spriteBatch.Dispose();
			white.Dispose();
		}

		public override void Update(GameTime gameTime)
		{
			Step((float)gameTime.ElapsedGameTime.TotalSeconds);
			base.Update(gameTime);
		}

		/// <summary>
		/// Moves the overlay towards its target and raises the waiting event when it gets there.
		/// </summary>
		public void Step(float elapsedTime)
		{
			float fStep = elapsedTime / FadeTime;
			if (fLevel < fTarget)
				fLevel = Math.Min(fTarget, fLevel + fStep);
			else if (fLevel > fTarget)
				fLevel = Math.Max(fTarget, fLevel - fStep);

			if (fLevel == fTarget && CompleteEvent != null)
			{
				string ev = CompleteEvent;
				CompleteEvent = null;
				// A flare clears again once it has peaked.
				if (bFlare)
					fTarget = 0.0f;
				gxEventSystem.Event(new gxEvent(ev));
			}
		}

		public override void Draw(GameTime gameTime)
		{
			if (fLevel <= 0.0f)
				return;

			spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
			spriteBatch.Draw(white, GraphicsDevice.Viewport.Bounds, new Color(OverlayColor, fLevel));
			spriteBatch.End();
		}

		void OnFadeIn(gxEvent ev)
		{
			OverlayColor = Color.Black;
			bFlare = false;
			CompleteEvent = null;
			fLevel = 1.0f;
			fTarget = 0.0f;
		}

		void OnFadeOut(gxEvent ev)
		{
			OverlayColor = Color.Black;
			bFlare = false;
			CompleteEvent = "FadeOutComplete";
			fTarget = 1.0f;
		}

		void OnSolarFlare(gxEvent ev)
		{
			OverlayColor = Color.White;
			bFlare = true;
			CompleteEvent = "FlareMax";
			fTarget = 1.0f;
		}

		void OnSolarFlareFromWhite(gxEvent ev)
		{
			OverlayColor = Color.White;
			bFlare = false;
			CompleteEvent = null;
			fLevel = 1.0f;
			fTarget = 0.0f;
		}
	}
}
