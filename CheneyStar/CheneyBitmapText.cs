/*
 * Bitmap text label whose constructors set the font before assigning the text, taking either a
 * string or an integer formatted in decimal, with an optional alignment.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using LanraZo;
using LanraZo.UI;

namespace CheneyStar
{
	public class CheneyBitmapText : UIBitmapText 
	{
		public CheneyBitmapText(string t, CheneyFont font, Rectangle rc) : base(rc)
		{
			SetFont(font);
			Text    = t;
		}

		public CheneyBitmapText(string t, CheneyFont font, Rectangle rc, Alignment align) : base(rc)
		{
			TextAlignment = align;
			SetFont(font);
			Text = t;
		}

		public CheneyBitmapText(int t, CheneyFont font, Rectangle rc)
			: base(rc)
		{
			SetFont(font);
			Text = string.Format("{0}", t);
		}

		public void SetFont(CheneyFont font)
		{
			// Every enum value, Default or not, builds the same bitmap font from the icons
			// texture, so the argument does not change the result.
			switch (font)
			{
				case CheneyFont.Default: SetBitmapFontName(new gxBitmapFont(new gxFontInfo("UI\\Fonts\\Icons", "{}-<>SABYXUDRL+", 0, 32, 32, 32, 32))); break;
				default: SetBitmapFontName(new gxBitmapFont(new gxFontInfo("UI\\Fonts\\Icons", "{}-<>SABYXUDRL+", 0, 32, 32, 32, 32))); break;
			}
		}
	}
}
