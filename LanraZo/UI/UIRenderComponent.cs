/*
 * An XNA game component that draws the UI once per frame. It owns the SpriteBatch and
 * UIDrawContext, recreates both whenever the graphics device resets, and passes the frame's
 * elapsed seconds and the context to UIScreenStack.Singleton.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LanraZo.UI
{
	public class UIRenderComponent : DrawableGameComponent
	{
		public UIRenderComponent(Game game) : base(game)
		{
			if (game == null)
			{
				throw new ArgumentNullException("game");
			}
		}

		// create resources when the game starts
		public override void Initialize()
		{
			base.Initialize();
			// Subscribed after base.Initialize, which loads content, so a later device reset swaps
			// in a fresh batch and context.
			GraphicsDevice.DeviceReset += new EventHandler<EventArgs>(GraphicsDevice_DeviceReset);
		}

		private void GraphicsDevice_DeviceReset(object sender, EventArgs e)
		{
			UnloadContent();
			LoadContent();
		}

		// setup and release the SpriteBatch
		protected override void LoadContent()
		{
			spriteBatch = new SpriteBatch(GraphicsDevice);
			context = new UIDrawContext(UIDrawContext.CalledFromType.RenderComponent, spriteBatch);
		}

		protected override void UnloadContent()
		{
			spriteBatch = null;
			context = null;
		}

		// draw the screens using SpriteBatch
		public override void Draw(GameTime gameTime)
		{
			UIScreenStack.Singleton.Draw((float)gameTime.ElapsedGameTime.TotalSeconds, context);
		}

		private SpriteBatch spriteBatch;
		private UIDrawContext context;
	}
}
