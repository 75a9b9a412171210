/*
 * Pause overlay. Entering pauses the game and attaches a dark backdrop, a title that fades in and
 * two options; leaving unpauses it. Each update reads input through the parent screen cast to
 * GameScreen. Resume just exits the overlay. Surrender raises fade and quit events, flags the
 * parent screen to exit and quit, sends the game state machine to the start-game state, then
 * exits.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LanraZo.UI;
using LanraZo;
using System.Collections.Generic;

namespace CheneyStar
{
    public class InGameMenu : UIOverlay
    {
        #region Constructors

        public InGameMenu(Screen screen) : base(screen)
        {
            LocalGamePad = screen.LocalGamePad;
            this.Color = Color.White;
            this.Rectangle = screen.Rectangle;
        }

        #endregion

        #region UIOverlay Overrides

        public override void OnEnterOverlay()
        {
            // Paused is set here and cleared only in OnExitOverlay, so the game stays paused until
            // the overlay exits.
            GameFSM.Singleton.Paused = true;
            base.OnEnterOverlay();
            UIImage Title = new UIImage("UI/Textures/ui_title_cheneystar3", new Rectangle(ScreenResolution.Width / 2, ScreenResolution.Height / 2 - 50, 1024, 343));
            Title.CenterOrigin();
            // The title is first placed at mid-screen, then given a destination near the top of
            // the safe area with a height of 256.
            Title.DestRectangle = new Rectangle(ScreenResolution.Width / 2, ScreenSafeArea.Y + 86, 1024, 256);

            UIImage CircleGrid = new UIImage("UI/Textures/ui_8x8white", ScreenResolution);
            CircleGrid.Color = new Color(0, 0, 0, 200);
            CircleGrid.DestColor = new Color(0, 0, 0, 200);
            // The title starts fully transparent and has an opaque destination, so it fades in.
            // The backdrop's colour already equals its destination, so it stays at alpha 200.
            Title.Color = new Color(255, 255, 255, 0);
            Title.DestColor = new Color(255, 255, 255, 255);

            Attach(CircleGrid);
            Attach(Title);

            OptionStrings.Add("[ RESUME FIGHT ]");
            OptionStrings.Add("[ SURRENDER ]");
            int i = 0;
            foreach (string str in OptionStrings)
            {
                ComputerText ct =
                    new ComputerText(str, "UI/Fonts/Negative12_24",
                    new Rectangle((ScreenResolution.Width / 2), (ScreenResolution.Height / 2) + (50 * i) - 60, 1024, 256),
                    UIText.Alignment.Center, false);
                Attach(ct);
                ct.DrawSpriteCarat = true;
                ct.DrawShadow = true;
                ct.CaretString = " ";
                OptionsList.Add(ct);
                i++;
            }

            // The first option is drawn selected, which matches iSelected's default of 0 on a
            // newly built overlay.
            OptionsList[0].SetSelected(true);
        }

        public override void OnExitOverlay()
        {
            GameFSM.Singleton.Paused = false;
            base.OnExitOverlay();
        }

        public override void OnUpdate(float elapsedTime)
        {
            if ((ParentScreen as GameScreen).SelectPressed)
            {
                int iOption = iSelected;
                switch (iOption)
                {
                    case 0:                     // resume
                        {
                            Exit();
                            break;
                        }
                    case 1:                     // return to main menu
                        {
                            // Surrender: the parent GameScreen is told to exit and quit, and the
                            // game returns to the start-game state. Exit then closes the overlay,
                            // which also unpauses.
                            gxEventSystem.Event(new gxEvent("FadeIn"));
                            gxEventSystem.Event(new gxEvent("PlayerQuit"));
                            (ParentScreen as GameScreen).bExitScreen = true;
                            (ParentScreen as GameScreen).bQuit = true;
                            GameFSM.Singleton.NextState = new GameState_StartGame();

                            Exit();
                            break;
                        }
                }
            }
            else
            {
                // Back behaves like choosing resume.
                if ((ParentScreen as GameScreen).BackPressed)
                {
                    Exit();
                }
                else if ((ParentScreen as GameScreen).UpPressed)
                {
                    // The selection stops at both ends of the list instead of wrapping around.
                    if (iSelected > 0)
                    {
                        OptionsList[iSelected].SetSelected(false);
                        iSelected--;
                        OptionsList[iSelected].SetSelected(true);
                    }

                }
                else if ((ParentScreen as GameScreen).DownPressed)
                {
                    if (iSelected < OptionsList.Count - 1)
                    {
                        OptionsList[iSelected].SetSelected(false);
                        iSelected++;
                        OptionsList[iSelected].SetSelected(true);
                    }

                }
            }

            base.OnUpdate(elapsedTime);
        }
        #endregion

        #region UIOverlay Overrides

        public override void OnDraw(float elapsedTime, UIDrawContext context)
        {
            base.OnDraw(elapsedTime, context);
        }
        #endregion
        #region Data Members
        public gxGamePad LocalGamePad;
        int iSelected;
        List<ComputerText> OptionsList = new List<ComputerText>();
        gxRandom Rand = new gxRandom();
        List<string> OptionStrings = new List<string>();

        #endregion
    }
}
