using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using LanraZo;
using LanraZo.UI;

namespace CheneyStar
{
    /// <summary>
    /// The front menu; the option index follows the order of the entries added to OptionStrings.
    /// </summary>
    public class MainMenuScreen : FrontendScreen
    {
        private int iSelected = 0;
        private List<ComputerText> OptionsList = new List<ComputerText>();
        private List<string> OptionStrings = new List<string>();
        private UIImage CircleGrid;
        private UIImage Cheney;
        private UIImage title2;

        public MainMenuScreen()
        {
            Color = Color.Black;
        }

        public override void OnEnterScreen(UIScreen lastScreen)
        {
            // This is read before base.OnEnterScreen runs, and decides whether the titles fade in
            // or appear at once.
            bool fromTitleScreen = lastScreen is TitleScreen;

            base.OnEnterScreen(lastScreen);

            DestPosition = new Vector3(0.0f, 0f, -1200);
            DestLookAt = new Vector3(-900.0f, 500f, 0);

            UIImage p = new UIImage("UI/Textures/ui_title_cheneystar3",
                new Rectangle(ScreenResolution.Width / 2, ScreenResolution.Height / 2, 1024, 256));
            p.CenterOrigin();
            p.BlendMode = SpriteBlendMode.Additive;
            p.DestRectangle = new Rectangle(ScreenResolution.Width / 2, ScreenSafeArea.Y + 86, 1024, 256);

            title2 = new UIImage("UI/Textures/ui_title_cheneystar2b",
                new Rectangle(ScreenResolution.Width / 2, ScreenResolution.Height / 2 - 50, 1024, 343));
            title2.BlendMode = SpriteBlendMode.Additive;
            title2.Color = new Color(255, 255, 255, 128);
            title2.DestRectangle = new Rectangle(ScreenResolution.Width / 2, ScreenSafeArea.Y + 86, 512, 172);
            title2.CenterOrigin();

            HintText Hints = new HintText();
            // The Buy hint shows only in trial mode, to match the X button check in OnUpdate.
            if (Guide.IsTrialMode)
            {
                Hints.AddHint(HintType.XButton, "Buy");
            }
            Hints.AddHint(HintType.YButton, "Help");
            Hints.AddHint(HintType.BButton, "Back");
            Hints.AddHint(HintType.AButton, "Select");
            Attach(Hints);

            // When not coming from the title screen, the titles start transparent and fade to
            // full, or to half alpha for title2.
            if (!fromTitleScreen)
            {
                p.Color = new Color(255, 255, 255, 0);
                title2.Color = new Color(255, 255, 255, 0);
                p.DestColor = new Color(255, 255, 255, 255);
                title2.DestColor = new Color(255, 255, 255, 128);
            }
            Attach(p);

            // Both lists are cleared on entry and on exit, so entering the screen again doesn't
            // add the options twice.
            OptionStrings.Clear();
            OptionStrings.Add("[ PLAY CHENEYSTAR ]");
            OptionStrings.Add("[ HI-SCORES ]");
            OptionStrings.Add("[ EXTRAS ]");
            OptionStrings.Add("[ RETURN TO DASHBOARD ]");

            int i = 0;
            foreach (string o in OptionStrings)
            {
                // Entries sit 65 pixels apart, starting 60 pixels above the center: -60, 5, 70 and
                // 135.
                Rectangle r = new Rectangle(ScreenResolution.Width / 2, ScreenResolution.Height / 2 + 65 * i - 60,
                    1024, 256);

                ComputerText Opt = new ComputerText(o, "UI/Fonts/Negative12_36",
                    r,  UIText.Alignment.Center, false);
                Attach(Opt);
                Opt.DrawSpriteCarat = true;
                Opt.DrawShadow = true;
                Opt.CaretString = " ";
                OptionsList.Add(Opt);
                i++;
            }
            // The first entry always starts selected, to match iSelected.
            OptionsList[0].SetSelected(true);
            iSelected = 0;

            AttachCheneyToCamera = false;

            // show the face
            ShowFace(true);
        }

        public override void OnExitScreen(UIScreen nextScreen)
        {
            OptionsList.Clear();
            OptionStrings.Clear();
            base.OnExitScreen(nextScreen);
        }

        public override void OnUpdate(float elapsedTime)
        {
            if (SelectPressed)
            {
                // Cases 0 to 2 follow the list order; any other index, so the last entry, leaves
                // to the exit screen.
                switch (iSelected)
                {
                    case 0:
                        // A normal play is started with the alternate game mode turned off.
                        GameFSM.Singleton.GameData.DoomGame = false;
                        LanraZo.UI.UIScreenStack.Singleton.SetScreen(new GameScreen(false));
                        break;
                    case 1:
                        LanraZo.UI.UIScreenStack.Singleton.SetScreen(new TopScoreScreen());
                        break;
                    case 2:
                        LanraZo.UI.UIScreenStack.Singleton.SetScreen(new ExtrasMenuScreen1());
                        break;
                    default:
                        LanraZo.UI.UIScreenStack.Singleton.SetScreen(new ExitGameScreen());
                        break;
                }
                LanraZo.gxSound.PlayCue("SFX_UI_SelectionChange");
            }
            else if (BackPressed)
            {
                LanraZo.UI.UIScreenStack.Singleton.SetScreen(new TitleScreen());
            }
#if DEBUG
            else if (LocalGamePad.BackPressed)
            {
                LanraZo.UI.UIScreenStack.Singleton.SetScreen(new DebugSFXScreen());
            }
#endif
            else if (Guide.IsTrialMode && ExtraButton2Pressed)
            {
                // This is pushed rather than set, so closing the buy screen goes back to this
                // menu.
                LanraZo.UI.UIScreenStack.Singleton.Push(new BuyGameScreen());
            }
            else if (UpPressed)
            {
                // Movement stops at the ends without wrapping around.
                if (iSelected > 0)
                {
                    OptionsList[iSelected].SetSelected(false);
                    iSelected--;
                    OptionsList[iSelected].SetSelected(true);
                    LanraZo.gxSound.PlayCue("SFX_UI_SelectionChange2");
                }
            }
            else if (DownPressed)
            {
                if (iSelected < OptionsList.Count - 1)
                {
                    OptionsList[iSelected].SetSelected(false);
                    iSelected++;
                    OptionsList[iSelected].SetSelected(true);
                    LanraZo.gxSound.PlayCue("SFX_UI_SelectionChange2");
                }
            }
            else if (ExtraButton1Pressed)
            {
                LanraZo.UI.UIScreenStack.Singleton.SetScreen(new HelpScreen());
            }

            // The camera target is reset on every update, which replaces the position set in
            // OnEnterScreen after the first frame.
            CamPosSpeed = 2.5f;
            CamLookSpeed = 8.5f;
            DestPosition = new Vector3(0f, 500f, -2200);
            DestLookAt = new Vector3(1900f, 700f, 100f);

            base.OnUpdate(elapsedTime);
        }
    }
}
