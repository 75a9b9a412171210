/*
 * Confirm-quit screen. On entry it sets a camera goal, then attaches button hints, a title line
 * and YES/NO options, selects YES and raises a taunt event. Each update moves the selection with
 * up and down, exits the game on YES, and returns to the main menu on NO or Back. After handling
 * input it sets a new camera goal at speed 1.5 before the base update. Leaving the screen clears
 * both option lists so the next entry builds them again.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LanraZo;
using LanraZo.UI;
using System.Collections.Generic;

namespace CheneyStar
{
    public class ExitGameScreen : FrontendScreen
    {
        #region Constructors

        public ExitGameScreen()
        {
            Color = Color.Black;
        }

        #endregion

        #region UIScreen Overrides

        public override void OnEnterScreen(UIScreen lastScreen)
        {
            base.OnEnterScreen(lastScreen);

            DestPosition = new Vector3(000, -1000, -1200);
            DestLookAt = new Vector3(-900, 500, 0);

            // Hint Text
            HintText hints = new HintText();
            hints.AddHint(HintType.BButton, "Back");
            hints.AddHint(HintType.AButton, "Select");
            Attach(hints);

            Rectangle rc = ScreenSafeArea;
            // The title rectangle starts at the safe area, then moves right by the screen centre's
            // X and down by 100.
            rc.X += ScreenCenter.X;
            rc.Y += 100;
            ComputerText Text;
            Text = new ComputerText("SURRENDER TO CHENEYSTAR?", "ui/fonts/BMachine_24", rc, UIText.Alignment.Center, true);
            Text.DrawShadow = true;
            Text.DrawSpriteCarat = true;
            Text.CaretString = " ";
            Attach(Text);



            // The string list is cleared first so it holds only these two entries before the
            // option texts are built from it.
            OptionStrings.Clear();
            OptionStrings.Add("[ YES ]");
            OptionStrings.Add("[ NO ]");

            int i = 0;
            int height = 65;


            foreach (string str in OptionStrings)
            {
                // Options sit 65 pixels apart, starting 60 above screen centre: YES at centre − 60
                // and NO at centre + 5.
                ComputerText ct =
                    new ComputerText(str, "UI/Fonts/Negative12_36",
                    new Rectangle((ScreenResolution.Width / 2), (ScreenResolution.Height / 2) + (height * i) -60, 1024, 256),
                    UIText.Alignment.Center, false);
                Attach(ct);
                ct.DrawSpriteCarat = true;
                ct.DrawShadow = true;
                ct.CaretString = " ";
                OptionsList.Add(ct);
                i++;
            }

            OptionsList[0].SetSelected(true);
            // iSelected indexes OptionsList and must match the option drawn as selected; case 0 is
            // YES and case 1 is NO in OnUpdate.
            iSelected = 0;
            AttachCheneyToCamera = false;
            ShowFace(true);
            gxEventSystem.Event(new gxEvent("CheneyTauntQuit"));
        }

        public override void OnExitScreen(UIScreen nextScreen)
        {
            // Emptying both lists here lets OnEnterScreen start from nothing on the next visit, so
            // no option texts are left over from before.
            OptionsList.Clear();
            OptionStrings.Clear();

            base.OnExitScreen(nextScreen);
        }

        public override void OnUpdate(float elapsedTime)
        {
            if (SelectPressed)
            {
                // Select takes priority; Back and up/down are only checked on updates where select
                // is not pressed.
                switch (iSelected)
                {
                    case 0:             // QUIT GAME
                        {
                            CheneyGame.Singleton().ExitGame();
                            break;
                        }
                    case 1:
                        {
                            // Go Back
                            UIScreenStack.Singleton.SetScreen(new MainMenuScreen());

                            break;
                        }
                }
            }
            else
            {


                if (BackPressed)
                {
                    UIScreenStack.Singleton.SetScreen(new MainMenuScreen());

                }
                else if (UpPressed)
                {
                    // The selection stops at either end of the list instead of wrapping around.
                    if (iSelected > 0)
                    {
                        OptionsList[iSelected].SetSelected(false);
                        iSelected--;
                        OptionsList[iSelected].SetSelected(true);
                    }
                }
                else if (DownPressed)
                {
                    if (iSelected < OptionsList.Count - 1)
                    {
                        OptionsList[iSelected].SetSelected(false);
                        iSelected++;
                        OptionsList[iSelected].SetSelected(true);
                    }
                }
            }

            // From the first update onward, this camera goal replaces the one set on entry.
            CamPosSpeed = 1.5f;
            DestPosition = new Vector3(000, -1500, -2200);
            DestLookAt = new Vector3(1900, 700, 100);
            base.OnUpdate(elapsedTime);
        }
        #endregion

        #region Data Members

        int iSelected;
        UIImage CircleGrid;
        UIImage Cheney;

        List<ComputerText> OptionsList = new List<ComputerText>();
        List<string> OptionStrings = new List<string>();


        UIImage title2;

        #endregion
    }
}
