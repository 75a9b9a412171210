/*
 * Front-end help screen. It moves the camera to a fixed position and look-at point, shows a HELP
 * title, the controls image and a Back hint, and returns to the main menu when back or select is
 * pressed.
 */
using LanraZo;
using LanraZo.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace CheneyStar
{
	public class HelpScreen : FrontendScreen
	{
		private gxRandom Rand = new gxRandom();

		private int iItem;
		private float fTimer;

		public UIImage HUD_Controls;
		public ComputerText HUD_TITLETEXT;

		public HelpScreen()
		{
			Color = Color.Black;
		}


		public override void OnEnterScreen(UIScreen lastScreen)
		{
			base.OnEnterScreen(lastScreen);

			iItem = 0;
			fTimer = 0.0f;

			CamPosSpeed = 2.5f;
			CamLookSpeed = 8.5f;
			DestPosition = new Vector3(0.0f, 0.0f, -1800.0f);
			DestLookAt = new Vector3(-900.0f, 1300.0f, 0.0f);

			Rectangle rcText = UIComponent.ScreenSafeArea;
			// The text rectangle is shifted right by the screen centre's X and down 10 pixels
			// before the centred title is placed in it.
			rcText.X += UIComponent.ScreenCenter.X;
			rcText.Y += 10;

			HintText hintText = new HintText();
			hintText.AddHint(HintType.BButton, "Back");
			Attach(hintText);

			HUD_TITLETEXT = new ComputerText("HELP", "ui/fonts/BMachine_24", rcText, UIText.Alignment.Center, true);
			HUD_Controls = new UIImage("UI/Textures/Frontend/controls", new Rectangle(UIComponent.ScreenSafeArea.X + 50, UIComponent.ScreenSafeArea.Y + 50, 1024, 512));
			Attach(HUD_Controls);
			Attach(HUD_TITLETEXT);

			ShowFace(false);
		}


		public override void OnExitScreen(UIScreen nextScreen)
		{
			base.OnExitScreen(nextScreen);
		}


		public override void OnUpdate(float elapsedTime)
		{
			// The screen is replaced on the press itself; base.OnUpdate still runs for this frame.
			if (BackPressed || SelectPressed)
			{
				UIScreenStack.Singleton.SetScreen(new MainMenuScreen());
			}

			base.OnUpdate(elapsedTime);
		}
	}
}
