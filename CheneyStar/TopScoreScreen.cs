/*
 * A high-score screen. On entry it sets camera targets and picks a hint from the previous screen.
 * It builds one row per high-score entry, 40 px apart, and highlights the row of the last score as
 * the flasher. Rows start transparent, and OnUpdate fades them in one by one, every 0.5 s. The
 * flasher bar swings between two blues, trial mode pushes the buy screen once, and back or select
 * returns to the main menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using LanraZo;
using LanraZo.UI;


namespace CheneyStar
{
	public class TopScoreScreen : FrontendScreen
	{
		public class ScoreLine
		{
			public UIGroup Group;
			public UIImage Bar;
			public UIImage Icon;
			public UIText Name;
			public UIText Rank;
			public UIText Score;
		}

		private gxRandom Rand = new gxRandom();

		public List<ScoreLine> Lines = new List<ScoreLine>();
		public int FlashLine = -1;
		private int iItem;
		private float fTimer;

		public UIGroup HUD_Group;
		public ComputerText HUD_TOPTITLETEXT;
		public UIImage flasher;

		public bool bFromGame = false;
		public bool bNagged = false;

		public TopScoreScreen()
		{
			Color = Color.Black;
		}
		public override void OnEnterScreen(UIScreen lastScreen)
		{
			base.OnEnterScreen(lastScreen);

			iItem = 0;
			fTimer = 0;


			{
				CamPosSpeed = 2.5f;
				CamLookSpeed = 8.5f;
				DestPosition = new Vector3(0, 0, -1800);
				DestLookAt = new Vector3(-900, 1300, 0);
			}
			// Arriving from another frontend screen sets bNagged, so OnUpdate never pushes the buy
			// screen in trial mode. Any other arrival counts as coming from a game and shows
			// Continue.
			if (lastScreen is FrontendScreen)
			{
				bNagged = true;
				HintText hintText = new HintText();
				hintText.AddHint(HintType.BButton, "Back");
				Attach(hintText);
			}
			else
			{
				HintText hintText = new HintText();
				hintText.AddHint(HintType.AButton, "Continue");
				Attach(hintText);
				bFromGame = true;
			}

			// The title rectangle is the safe area moved right by the screen centre's X and down
			// 10 pixels.
			Rectangle r;
			r = ScreenSafeArea;
			r.X += ScreenCenter.X;
			r.Y += 10;

			HUD_Group = new UIGroup();
			HUD_TOPTITLETEXT = new ComputerText("TOP HUMAN SCUM", "ui/fonts/BMachine_24", r, UIText.Alignment.Center, true);
			HUD_TOPTITLETEXT.DrawShadow = true;
			HUD_TOPTITLETEXT.DrawSpriteCarat = true;
			HUD_TOPTITLETEXT.CaretString = " ";

			HUD_Group.Attach(HUD_TOPTITLETEXT);
			Attach(HUD_Group);

			int total = 0;

			Lines.Clear();
			for (int i = 0; i < GameFSM.Singleton.GameData.SaveData.HighScoreList.Count; i++)
			{
				ScoreLine line = new ScoreLine();
				Lines.Add(line);

				string name = GameFSM.Singleton.GameData.SaveData.HighScoreList[i].PlayerName;
				// Scores are zero-padded to ten digits, so 1234 shows as 0000001234.
				string score = string.Format("{0:D010}", GameFSM.Singleton.GameData.SaveData.HighScoreList[i].Score);

				line.Group = new UIGroup();
				// Row i sits at y = 155 + 40i, giving 155, 195, 235 and so on; text sits 3 px
				// lower.
				line.Bar = new UIImage("UI/Textures/Frontend/halo", new Rectangle((int)ScreenSafeArea.X + 50, 155 + total, ScreenSafeArea.Width - 100, 40));
				line.Name = new UIText(name, "UI/Fonts/Negative12_24", new Rectangle((int)ScreenSafeArea.X + 100, 158 + total, 1024, 32));
				line.Score = new UIText(score, "UI/Fonts/Negative12_24", new Rectangle((int)ScreenSafeArea.X + 700, 158 + total, 1024, 32));

				// Only the row whose index equals the last score index is highlighted and becomes
				// the flasher.
				if (GameFSM.Singleton.GameData.SaveData.iLastScore == i)
				{
					line.Bar.Color = new Color((byte)15, (byte)15, (byte)64, (byte)200);
					line.Bar.DestColor = new Color((byte)15, (byte)15, (byte)64, (byte)200);
					line.Name.Color = Color.Yellow;
					line.Score.Color = Color.Yellow;
					flasher = line.Bar;
				}
				else
				{
					line.Bar.Color = new Color((byte)0, (byte)0, (byte)32, (byte)200);
				}

				line.Bar.BlendMode = SpriteBlendMode.AlphaBlend;
				line.Group.Attach(line.Bar);
				line.Group.Attach(line.Name);
				line.Group.Attach(line.Score);
				// The row starts fully transparent; OnUpdate later sets its target colour to
				// white.
				line.Group.Color = new Color((byte)0, (byte)0, (byte)0, (byte)0);
				Attach(line.Group);

				total += 40;
			}

			ShowFace(false);
			ComputerData.bEmit = false;
		}
		public override void OnExitScreen(UIScreen nextScreen)
		{
			base.OnExitScreen(nextScreen);
		}
		public override void OnUpdate(float elapsedTime)
		{
			if (Guide.IsTrialMode && !bNagged)
			{
				bNagged = true;
				UIScreenStack.Singleton.Push(new BuyGameScreen());
			}
			// The target flips only once the bar has reached it. The bar starts at (15,15,64), so
			// the first flip goes to (15,15,128), then to (0,0,32), and back and forth after that.
			if (flasher != null && flasher.DestColor == flasher.Color)
			{
				if (flasher.DestColor == new Color((byte)15, (byte)15, (byte)128, (byte)200))
				{
					flasher.DestColor = new Color((byte)0, (byte)0, (byte)32, (byte)200);
				}
				else
				{
					flasher.DestColor = new Color((byte)15, (byte)15, (byte)128, (byte)200);
				}
			}
			// fTimer starts at 0, so the first row appears on the first update and each next row
			// 0.5 s later.
			if (iItem < GameFSM.Singleton.GameData.SaveData.HighScoreList.Count)
			{
				fTimer -= elapsedTime;
				if (fTimer <= 0)
				{
					fTimer = 0.5f;
					Lines[iItem].Group.DestColor = Color.White;
					iItem++;
				}
			}
			if (BackPressed || SelectPressed)
			{
				UIScreenStack.Singleton.SetScreen(new MainMenuScreen());
			}
			base.OnUpdate(elapsedTime);
		}
	}
}
