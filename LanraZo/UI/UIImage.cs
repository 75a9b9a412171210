/*
 * A UI component that draws a texture into its Rectangle and can animate toward target values.
 * Assigning DestColor or DestRectangle starts a fade or an eased move, which OnDraw advances each
 * frame and stops once the target is reached. Assigning SrcRectangle switches drawing to that part
 * of the texture. Color reaches drawing through the shared DrawColor stack, so the fade replaces
 * the entry that OnBeginDraw pushed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LanraZo.UI
{
	public class UIImage : UIComponent
	{
		public Texture2D Texture = null;
		public Vector2 Origin = Vector2.Zero;
		public float Rotation = 0;
		public SpriteEffects SpriteEffects = new SpriteEffects();

		public enum BlendingType
		{
			Opaque,
			Blend,
			Additive
		}

		public SpriteBlendMode BlendMode = SpriteBlendMode.AlphaBlend;
		
		protected Color destColor = Color.White;
		protected bool blendColor = false;
		protected bool blendRect = false;
		protected bool validSrcRect = false;
		protected Rectangle destRectangle = new Rectangle(0,0,0,0);
		protected Rectangle srcRectangle = new Rectangle(0,0,0,0);
		public float BlendRate = 1.0f;

		public Color DestColor
		{
			set
			{
				blendColor = true;
				destColor = value;
			}
			get
			{
				return destColor;
			}
		}

		public Rectangle DestRectangle {
			set {
				blendRect = true;
				destRectangle = value;
			}
			get {
				return destRectangle;
			}
		}

		public Rectangle SrcRectangle {
			set {
				validSrcRect = true;
				srcRectangle = value;
			}
			get {
				return srcRectangle;
			}
		}

		public UIImage()
		{
		}
		public UIImage(Rectangle rc)  : base(rc)
		{
		}
		public UIImage(string name, Rectangle rc)
			: base(rc)
		{
			SetTexture(name);
		}
		public UIImage(Texture2D texture, Rectangle rc)
			: base(rc)
		{
			SetTexture(texture);
		}
		~UIImage()
		{
		}

		public void SetTexture(Texture2D texture)
		{
			Texture = texture;
			// A zero width or height means no size was given, so the texture's own size is used. A
			// Rectangle that already has both dimensions is kept, and the texture is stretched to
			// fit it.
			if (Rectangle.Width == 0 || Rectangle.Height == 0)
			{
				Rectangle.Width = Texture.Width;
				Rectangle.Height = Texture.Height;
			}
		}

		public void SetTexture(string name)
		{
			SetTexture( gxContentManager.GetSingleton().Load<Texture2D>(name) );
		}

		public void CenterOrigin()
		{
			if (Texture != null)
			{
				// Halves by shifting, so a 64 by 33 texture gets the origin (32,16).
				Origin.X = Texture.Width >> 1;
				Origin.Y = Texture.Height >> 1;
			}
		}
 		public override void OnDraw(float elapsedTime, UIDrawContext context)
		{
			if (blendColor == true && DestColor != Color) {
				Color = gxColor.Blend(Color, DestColor, elapsedTime * BlendRate);
				DrawColor.Pop();
				DrawColor.Push(Color);
				if (DestColor == Color) {
					blendColor = false;
				}
			}

			if (blendRect == true && DestRectangle != Rectangle)
			{
				// The move uses four times the rate of the color fade.
				Rectangle = gx2DMath.BlendRectangleEaseIn(Rectangle, DestRectangle, elapsedTime * 4.0f * BlendRate);
				if (Rectangle == DestRectangle) {
					blendRect =false;
				}
			}

			if (Texture != null)
			{
				context.SetBlendMode(BlendMode);
				// Until SrcRectangle has been set, the whole texture is drawn.
				if (validSrcRect == true) {
					// No wrap addressing here: MonoGame throws when a default sampler state is changed.
					context.SpriteBatch.Draw(Texture, Rectangle, srcRectangle, DrawColor.Current, Rotation, Origin, SpriteEffects, 0);
				}
				else {
					context.SpriteBatch.Draw(Texture, Rectangle, default(Rectangle?), DrawColor.Current, Rotation, Origin, SpriteEffects, 0);
				}
			}
			base.OnDraw(elapsedTime, context);
		}
	}
}
