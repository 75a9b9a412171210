/*
 * Shows a legal notice that must be answered before play. An ATTENTION title appears, then
 * disclaimer lines scroll up from below the screen and stop once the lead line reaches a band near
 * the top of the safe area. After scrolling stops, one extra button moves on to the next screen
 * and the other exits the game.
 */
using System.Collections.Generic;
using LanraZo;
using LanraZo.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace CheneyStar
{
	public class LegalScreen : ExtrasScreen
	{
		private gxRandom Rand = new gxRandom();

		/// <summary>
		/// One scrolling line. fY is its current vertical position as a float, copied to the
		/// rectangle each frame; either element may be null.
		/// </summary>
		private class ScrollText
		{
			public float fY;
			public UIText text;
			public UIImage image;
		}
		List<ScrollText> Scroll = new List<ScrollText>();

		private float fWriteY;
		private float fTime = 8.0f;
		private bool bDone;


		public LegalScreen()
		{
			Color = Color.Black;
		}

		public void AddScrollText(string text)
		{
			UIText uitext;
			Rectangle rc = new Rectangle(UIComponent.ScreenResolution.Width >> 1, UIComponent.ScreenResolution.Height >> 1, 1024,256);

			ScrollText s = new ScrollText();

			// Each new line starts below the bottom of the screen, 40 pixels lower than the one
			// before, so the lines keep their spacing as they rise.
			s.fY = UIComponent.ScreenResolution.Height + fWriteY;
			uitext = new UIText(text, "UI/Fonts/Legal_18",rc, UIText.Alignment.Center);
			uitext.Rectangle.Y = (int)s.fY;
			s.text = uitext;
			Attach(s.text);

			Scroll.Add(s);

			fWriteY += 40;
		}


		public override void OnEnterScreen(UIScreen lastScreen)
		{
			base.OnEnterScreen(lastScreen);

			HintText hintText = new HintText();
			hintText.AddHint(HintType.YButton, "Accept");
			hintText.AddHint(HintType.XButton, "Decline and Exit Game");

			Rectangle rc = UIComponent.ScreenSafeArea;
			rc.X += UIComponent.ScreenCenter.X;
			rc.Y += 40;
			PulseText pt;
			pt = new PulseText("ATTENTION", "ui/fonts/Legal_48", rc, UIText.Alignment.Center, false);
		
			UIText title = new UIText("ATTENTION", "ui/fonts/Legal_48", rc, UIText.Alignment.Center);
			Attach(pt); 
			Attach(title); 

			AddScrollText("This game contains likenesses of real people that are used in a");
			AddScrollText("fictitious and parodic manner.  This includes the FICTITIOUS");
			AddScrollText("character CheneyStar.  The developer of this game does not");
			AddScrollText("condone or portray any threats or violence to any person in");
			AddScrollText("the real world.  By playing this game, you accept the above");
			AddScrollText("statements.");

			Attach(hintText);
		}


		public override void OnExitScreen(UIScreen nextScreen)
		{
			base.OnExitScreen(nextScreen);
		}


		public override void OnUpdate(float elapsedTime)
		{
			fTime -= elapsedTime;

			float fTop = UIComponent.ScreenSafeArea.Y + 100;
			float fBottom = UIComponent.ScreenSafeArea.Y + 200;
			float fDist = fBottom - fTop;

			if (bDone == false)
			{ 
				// Lines rise at 150 pixels per second. A line inside the band from fTop to fBottom
				// gets its alpha from its place in the band: at fTop + 50, t is 0.5 and alpha is
				// 127. bDone is set during the pass, so the rest of this frame's lines still move,
				// but no line moves afterward.
				foreach (ScrollText s in Scroll)
				{
					float t = 1.0f;
					s.fY -= elapsedTime * 150.0f;

					if (s.fY < fTop)
						bDone = true;
					else
						if (s.fY < fBottom)
						{
							t = (s.fY - fTop) / fDist;
							bDone = true;
						}

					if (s.image != null)
					{
						s.image.Rectangle.Y = (int)s.fY;
						s.image.Color.A = (byte)(t * 255.0f);
					}

					if (s.text != null)
					{
						s.text.Rectangle.Y = (int)s.fY;
						s.text.Color.A = (byte)(t * 255.0f);
					}
				}
			}
			else
			{
				// The answer is only taken once scrolling has stopped.
				if ( ExtraButton1Pressed )
				{
					UIScreenStack.Singleton.SetScreen(new JohnnyDeathScreen());
				}
				else if (ExtraButton2Pressed)
				{
					CheneyGame.Singleton().ExitGame();
				}
			}


			base.OnUpdate(elapsedTime);
		}
	}
}
