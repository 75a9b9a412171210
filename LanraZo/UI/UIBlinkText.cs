/*
 * Makes a UIText blink by swapping its Color between BlinkColor1 and BlinkColor2 each time a timer
 * of BlinkTime seconds runs out; by default the second color is fully transparent, so the text
 * flashes on and off.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LanraZo.UI
{
	public class UIBlinkText : UIText
	{
		private gxTimer timer = new gxTimer(0.5f);
		public float BlinkTime = 0.50f;
		public Color BlinkColor1 = Color.White;
		public Color BlinkColor2 = new Color(0, 0, 0, 0);

		public UIBlinkText()
		{
			timer.Reset(BlinkTime);
		}
		public UIBlinkText(string t, string font, Rectangle rc) : base(t, font, rc)
		{
			timer.Reset(BlinkTime);
		}
		public UIBlinkText(string t, string font, Rectangle rc, Alignment align) : base(t, font, rc, align)
		{
			timer.Reset(BlinkTime);
		}
		public UIBlinkText(int t, string font, Rectangle rc) : base(t, font, rc)
		{
			timer.Reset(BlinkTime);
		}
		~UIBlinkText()
		{
		}

		public override void OnDraw(float elapsedTime, UIDrawContext context)
		{
			timer.Update(elapsedTime);
			if (timer.Expired) {
				// Any color other than BlinkColor1 switches to BlinkColor1. UIComponent.Draw
				// pushed the old Color before calling OnDraw, so the new color shows from the next
				// frame.
				if (Color == BlinkColor1) Color = BlinkColor2;
				else Color = BlinkColor1;
				timer.Reset(BlinkTime);
			}
			base.OnDraw(elapsedTime, context);
		}
	}
}
