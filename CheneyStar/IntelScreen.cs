using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using LanraZo;
using LanraZo.UI;
using System.Collections.Generic;

namespace CheneyStar
{
	public class IntelScreen : ExtrasScreen
	{
		/// <summary>
		/// One scrolling entry; fY keeps the fractional position while the component rectangle
		/// holds its integer copy.
		/// </summary>
		private class ScrollText
		{
			public float fY;
			public UIText text;
			public UIImage image;
		}
		List<ScrollText> Scroll = new List<ScrollText>();
		float fWriteY = 0;
		float fTime = 8.0f;
		gxRandom Rand = new gxRandom();

		public IntelScreen()
		{
			Color = Color.Black;
		}

		public void AddScrollText(string text)
		{
			// Width and height are halved with a right shift, so on a 1280 by 720 screen the
			// rectangle starts at 640, 360.
			Rectangle rc = new Rectangle(ScreenResolution.Width >> 1, ScreenResolution.Height >> 1, 1024, 256);
			ScrollText swt = new ScrollText();
			swt.fY = ScreenResolution.Height + fWriteY;
			swt.text = new UIText(text, "UI/Fonts/Legal_18", rc, UIText.Alignment.Center);
			swt.text.Rectangle.Y = (int)swt.fY;
			Attach(swt.text);
			Scroll.Add(swt); 
			fWriteY += 70;
		}
		public void ResetText()
		{
			fWriteY = 0;
			foreach (ScrollText stext in Scroll)
			{
				stext.fY = ScreenResolution.Height + fWriteY;
				stext.text.Rectangle.Y = (int)stext.fY;
				fWriteY += 70;
			}
		}


		/// <summary>
		/// Called from OnEnterScreen after the titles are attached, so subclasses can add their
		/// lines here.
		/// </summary>
		public virtual void OnAddText()
		{
		}

		public override void OnEnterScreen(UIScreen lastScreen)
		{
			base.OnEnterScreen(lastScreen);
			UIImage Title = new UIImage("UI/Textures/ui_title_cheneystar3",new Rectangle(ScreenResolution.Width/2, ScreenResolution.Height/2, 1024, 256));
			Title.CenterOrigin();
			Title.BlendMode = SpriteBlendMode.Additive;
			Title.DestRectangle = new Rectangle(ScreenResolution.Width/2,ScreenSafeArea.Y + 86,1024, 256);

			UIImage Title2 = new UIImage("UI/Textures/ui_title_cheneystar2b",new Rectangle(ScreenResolution.Width/2, ScreenResolution.Height/2-50, 1024, 343));
			Title2.BlendMode = SpriteBlendMode.Additive;
			Title2.Color = new Color(255,255,255,128);
			Title2.DestRectangle = new Rectangle(ScreenResolution.Width/2,ScreenSafeArea.Y+86-70,512,172);
			Title2.CenterOrigin();

			Attach(Title);
			Attach(Title2);

			OnAddText();

			HintText hint = new HintText();
			hint.AddHint(HintType.BButton, "Back");
			hint.AddHint(HintType.AButton, "");
			Attach(hint);
		}

		public override void OnExitScreen(UIScreen nextScreen)
		{
			base.OnExitScreen(nextScreen);
		}

		public override void OnUpdate(float elapsedTime)
		{
			fTime -= elapsedTime;
			float StartY = ScreenSafeArea.Y + 200;
			float EndY = ScreenSafeArea.Y + 300;
			float DiffY = EndY - StartY;

			bool bReset = true;
			foreach (ScrollText stext in Scroll)
			{
				float fAlpha = 1.0f;
				stext.fY -= elapsedTime * 30;
				if (stext.fY < StartY)
				{
					fAlpha = 0;
				}
				else if (stext.fY < EndY)
				{
					fAlpha = (stext.fY - StartY) / DiffY;
					bReset = false;
				}
				else
				{
					bReset = false;
				}
				if (stext.image != null)
				{
					stext.image.Rectangle.Y = (int)stext.fY;
					stext.image.Color.A = (byte)(fAlpha * 255);
				}
				if (stext.text != null)
				{
					stext.text.Rectangle.Y = (int)stext.fY;
					stext.text.Color.A = (byte)(fAlpha * 255);
				}
			}
			if (bReset)
			{
				ResetText();
			}
			if (SelectPressed || BackPressed)
			{
				UIScreenStack.Singleton.Pop();
			}
			base.OnUpdate(elapsedTime);
		}
	}
}
