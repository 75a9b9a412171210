/*
 * A UI component that renders a string with a gxBitmapFont. The font must be assigned before Text,
 * because the Text setter measures the string with that font into TextSize and keeps the value
 * only while a font is set; each constructor therefore calls SetBitmapFontName first. OnDraw turns
 * TextAlignment into BitmapFontFlags and a horizontal shift, then draws with the color currently
 * on the shared DrawColor stack.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LanraZo.UI
{
	public class UIBitmapText : UIComponent
	{
		public enum Alignment
		{
			Left=0,
			Center=1,
			Right=2
		}

		public Vector2 TextSize = new Vector2(0, 0);
		public Rectangle DrawRectangle = new Rectangle();
		public bool DrawShadow = false;
		public Color ShadowColor = Color.Black;
		public UIBitmapText.Alignment TextAlignment = UIBitmapText.Alignment.Left;
		protected gxBitmapFont bitmapFont = null;
		public gxBitmapFont BitmapFont { get { return bitmapFont; } }
		private string text = "";

		public UIBitmapText(Rectangle rc) : base(rc)
		{
		}
		public UIBitmapText(string t, gxBitmapFont font, Rectangle rc) : base(rc)
		{
			SetBitmapFontName(font);
			Text = t;
		}
		public UIBitmapText(string t, gxBitmapFont font, Rectangle rc, UIBitmapText.Alignment align)
			: base(rc)
		{
			TextAlignment = align;
			SetBitmapFontName(font);
			Text = t;
		}
		public UIBitmapText(int t, gxBitmapFont font, Rectangle rc) : base(rc)
		{
			SetBitmapFontName(font);
			Text = String.Format("{0}", t);
		}
		~UIBitmapText()
		{
		}

		public string Text {
			get { return text; }
			set {
				if (bitmapFont != null) {
					TextSize = bitmapFont.MeasureString(value);
					text = value;
				}
			}
		}

		public void SetBitmapFontName(gxBitmapFont font)
		{
			bitmapFont = font;
		}

		public override void OnDraw(float elapsedTime, UIDrawContext context)
		{
			BitmapFontFlags flags = 0;
			context.SetBlendMode(SpriteBlendMode.AlphaBlend);
			if (bitmapFont != null)
			{
				// DrawRectangle is rebuilt from Rectangle each frame, so the alignment shift never
				// builds up; with a TextSize.X of 60, Right moves X back 60 and Center moves it
				// back 30.
				DrawRectangle = Rectangle;
				switch (TextAlignment)
				{
					case Alignment.Left:
						flags |= BitmapFontFlags.Left;
						break;
					case Alignment.Right: 
						DrawRectangle.X -= (int)TextSize.X;
						flags |= BitmapFontFlags.Right;
						break;
					case Alignment.Center:
						DrawRectangle.X -= (int)(TextSize.X * 0.5f);
						flags |= BitmapFontFlags.Center;
						break;
				}
				if (DrawShadow) {
					flags |= BitmapFontFlags.Shadow;
				}
				// The text lands 2 pixels right of and below the shifted corner, and the Shadow
				// flag makes gxBitmapFont add a black copy a further 2 pixels over.
				bitmapFont.Draw(context.SpriteBatch, DrawRectangle.X + 2, DrawRectangle.Y + 2, Text, DrawColor.Current.ToVector4(), flags);
			}
			base.OnDraw(elapsedTime, context);
		}
	}
}
