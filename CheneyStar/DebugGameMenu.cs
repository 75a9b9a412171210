/*
 * A pause overlay of debug cheats, plus a HUD bomb meter. On entry the overlay pauses the game and
 * builds a dimmed backdrop, a logo and one text line per option, then highlights the first line.
 * Each update reads the local pad and does one of three things: moves the highlight, applies the
 * highlighted option to the shared game data or world, or leaves. Every option ends with Exit, and
 * so do B and Start. Leaving unpauses the game. The meter reads the same game data's bomb count on
 * each draw and paints twenty tics from it.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using gxMediaManager = LanraZo.gxContentManager;

using LanraZo;
using LanraZo.UI;

namespace CheneyStar
{
    public class DebugGameMenu : UIOverlay
    {
        /// <summary>
        /// Taken from the owning screen in the constructor, and OnUpdate reads all of its input
        /// from here.
        /// </summary>
        public gxGamePad LocalGamePad;

        /// <summary>
        /// Holds one text line per entry of OptionStrings, in the same order. An index therefore
        /// names the same option here, in OptionStrings and in the switch of OnUpdate.
        /// </summary>
        List<ComputerText> OptionsList = new List<ComputerText>();
        List<string> OptionStrings = new List<string>();

        /// <summary>
        /// Index of the highlighted option. The up and down handling keeps it between 0 and
        /// OptionsList.Count - 1. It starts at 0 to match the highlight set at the end of
        /// OnEnterOverlay.
        /// </summary>
        int iSelected = 0;

        gxRandom Rand = new gxRandom();

        public DebugGameMenu(Screen screen)
            : base(screen)
        {
            LocalGamePad = screen.LocalGamePad;
            Color = Color.White;
            Rectangle = screen.Rectangle;
        }

        public override void OnEnterOverlay()
        {
            // Pausing comes before the base call and OnExitOverlay clears it, so the game is
            // frozen only while the overlay is on.
            GameFSM.Singleton.Paused = true;
            base.OnEnterOverlay();

            // The logo is centred on its own origin, then given a destination rectangle 86 pixels
            // below the top of the safe area. It starts at alpha 0 with a destination colour at
            // alpha 255, while the backdrop's start and destination colours are the same.
            UIImage logo = new UIImage("UI/Textures/ui_title_cheneystar3", new Rectangle(ScreenResolution.Width / 2, ScreenResolution.Height / 2 - 50, 1024, 343));
            logo.CenterOrigin();
            logo.DestRectangle = new Rectangle(ScreenResolution.Width / 2, ScreenSafeArea.Y + 86, 1024, 256);

            // The whole resolution is covered by a white texture tinted black at alpha 200, which
            // dims the game behind the menu.
            UIImage overlay = new UIImage("UI/Textures/ui_8x8white", ScreenResolution);
            overlay.Color = new Color(0, 0, 0, 200);
            overlay.DestColor = new Color(0, 0, 0, 200);
            logo.Color = new Color(255, 255, 255, 0);
            logo.DestColor = new Color(255, 255, 255, 255);

            this.Attach(overlay);
            this.Attach(logo);

            // The order of these entries must match the switch in OnUpdate: option n runs case n,
            // and EXIT at index 14 falls to the default branch. Adding or reordering a line means
            // renumbering the cases to match.
            OptionStrings.Add("[ TOGGLE AUTO-BUILD CHENEY ]");
            OptionStrings.Add("[ CHENEY NO MOVE ]");
            OptionStrings.Add("[ CHENEY BLACKHOLE ONLY ]");
            OptionStrings.Add("[ CHENEY SHOTGUN ONLY ]");
            OptionStrings.Add("[ CHENEY PULSE ONLY ]");
            OptionStrings.Add("[ FULL BOMBS ]");
            OptionStrings.Add("[ CHENEY DEATH TEST ]");
            OptionStrings.Add("[ TOGGLE INVASION ]");
            OptionStrings.Add("[ MAX INVASION ]");
            OptionStrings.Add("[ PLAYER DEATH TEST ]");
            OptionStrings.Add("[ PLAYER GODMODE ]");
            OptionStrings.Add("[ INTERCEPTOR TEST ]");
            OptionStrings.Add("[ EVENT MITEPOD ]");
            OptionStrings.Add("[ EVENT ROVER ]");

            OptionStrings.Add("[ EXIT ]");

            int i = 0;
            foreach (string str in OptionStrings)
            {
                // Lines are centred horizontally and stacked 30 pixels apart, starting 160 pixels
                // above mid-height. At a 720-pixel-high resolution, entry 0 sits at y 200 and EXIT
                // (i = 14) at y 620.
                ComputerText text = new ComputerText(str, "UI/Fonts/Negative12_18", new Rectangle(ScreenResolution.Width / 2, ScreenResolution.Height / 2 + (30 * i)-160, 1024, 256), UIText.Alignment.Center, false);
                this.Attach(text);

                text.DrawSpriteCarat = true;
                text.DrawShadow = true;
                text.CaretString = " ";

                OptionsList.Add(text);
                i++;
            }

            // Highlights the first line so that the visual state agrees with iSelected = 0.
            OptionsList[0].SetSelected(true);
        }

        public override void OnExitOverlay()
        {
            GameFSM.Singleton.Paused = false;
            base.OnExitOverlay();
        }

        public override void OnUpdate(float elapsedTime)
        {
            // Only one branch runs per update, tested in this order: A applies the highlighted
            // option, else B or Start leave, else up, else down. Pressing A together with a
            // direction therefore applies the option without moving the highlight.
            if (LocalGamePad.APressed)
            {
                switch (iSelected)
                {
                    // This case toggles auto-complete, while the other Cheney options force it to
                    // true.
                    case 0:
                        GameFSM.Singleton.GameData.CheneyAutoComplete = !GameFSM.Singleton.GameData.CheneyAutoComplete;
                        Exit();
                        break;
                    case 1:
                        GameFSM.Singleton.GameData.CheneyAutoComplete = true;
                        GameFSM.Singleton.GameData.CheneyMoves = !GameFSM.Singleton.GameData.CheneyMoves;
                        Exit();
                        break;
                    // Cases 2 to 4 differ only in the CheneyAIMode they store (1, 2 or 3). Each of
                    // them also stops Cheney from moving.
                    case 2:
                        GameFSM.Singleton.GameData.CheneyAutoComplete = true;
                        GameFSM.Singleton.GameData.CheneyAIMode = 1;
                        GameFSM.Singleton.GameData.CheneyMoves = false;
                        Exit();
                        break;
                    case 3:
                        GameFSM.Singleton.GameData.CheneyAutoComplete = true;
                        GameFSM.Singleton.GameData.CheneyAIMode = 2;
                        GameFSM.Singleton.GameData.CheneyMoves = false;
                        Exit();
                        break;
                    case 4:
                        GameFSM.Singleton.GameData.CheneyAutoComplete = true;
                        GameFSM.Singleton.GameData.CheneyAIMode = 3;
                        GameFSM.Singleton.GameData.CheneyMoves = false;
                        Exit();
                        break;
                    case 5:
                        // Adds twenty bombs, which is also the number of tics HUDBombMeter draws.
                        GameFSM.Singleton.GameData.AddBomb(20);
                        Exit();
                        break;
                    // Combines the settings of cases 2 to 5, using AI mode 0. It then clears the
                    // invasion and raises the EnemyFlee event.
                    case 6:
                        GameFSM.Singleton.GameData.CheneyAIMode = 0;
                        GameFSM.Singleton.GameData.CheneyAutoComplete = true;
                        GameFSM.Singleton.GameData.CheneyMoves = false;
                        GameFSM.Singleton.GameData.AddBomb(20);
                        GameFSM.Singleton.GameData.ClearInvasion();
                        gxEventSystem.Event(new gxEvent("EnemyFlee"));
                        Exit();
                        break;
                    case 7:
                        GameFSM.Singleton.GameData.SpawnInvasion = !GameFSM.Singleton.GameData.SpawnInvasion;
                        Exit();
                        break;
                    case 8:
                        GameFSM.Singleton.GameData.Difficulty = 10;
                        GameFSM.Singleton.GameData.InvasionTimer = 0.0f;
                        GameFSM.Singleton.GameData.InvasionLevel = 10;

                        Exit();
                        break;
                    case 9:
                        GameFSM.Singleton.GameData.NumLives = 1;
                        Exit();
                        break;
                    case 10:
                        // The two flags are flipped separately rather than set from one value, so
                        // if they ever differ they stay different.
                        GameFSM.Singleton.GameData.PlayerGodMode = !GameFSM.Singleton.GameData.PlayerGodMode;
                        GameFSM.Singleton.GameData.UnlimitedEnergy = !GameFSM.Singleton.GameData.UnlimitedEnergy;
                        Exit();
                        break;
                    case 11:
                        // Keeps Cheney still, allows no harvesters or game events, allows two
                        // interceptors and pushes the invasion timer to ten million. Godmode and
                        // unlimited energy are toggled as in case 10.
                        GameFSM.Singleton.GameData.CheneyMoves = false;
                        GameFSM.Singleton.GameData.PlayerGodMode = !GameFSM.Singleton.GameData.PlayerGodMode;
                        GameFSM.Singleton.GameData.UnlimitedEnergy = !GameFSM.Singleton.GameData.UnlimitedEnergy;
                        GameFSM.Singleton.GameData.MaxHarvesters = 0;
                        GameFSM.Singleton.GameData.MaxInterceptors = 2;
                        GameFSM.Singleton.GameData.MaxGameEvents = 0;
                        GameFSM.Singleton.GameData.InvasionTimer = 10000000.0f;
                        Exit();
                        break;
                    case 12:
                        GameFSM.Singleton.GameWorld.SpawnEventMitePod();
                        Exit();
                        break;
                    case 13:
                        GameFSM.Singleton.GameWorld.SpawnEventRovers();
                        Exit();
                        break;
                    // Reached by EXIT at index 14 and by any index beyond the listed cases.
                    default:
                        Exit();
                        break;
                }
            }
            else if (LocalGamePad.BPressed || LocalGamePad.StartPressed)
            {
                Exit();
            }
            else if (LocalGamePad.UpPressed ||
                    (LocalGamePad.LeftThumbStickPressed && LocalGamePad.ThumbSticks.Left.Amount.Y > 0.5f))
            {
                // The highlight stops at the first and last lines instead of wrapping. The old
                // line is unhighlighted before the index moves, so the highlight follows the
                // index. The stick counts only while LeftThumbStickPressed is set and the vertical
                // deflection passes 0.5 in that direction.
                if (iSelected > 0)
                {
                    OptionsList[iSelected].SetSelected(false);
                    iSelected -= 1;
                    OptionsList[iSelected].SetSelected(true);
                }
            }
            else if (LocalGamePad.DownPressed ||
                    (LocalGamePad.LeftThumbStickPressed && LocalGamePad.ThumbSticks.Left.Amount.Y < -0.5f))
            {
                if (iSelected < OptionsList.Count - 1)
                {
                    OptionsList[iSelected].SetSelected(false);
                    iSelected += 1;
                    OptionsList[iSelected].SetSelected(true);
                }
            }

            // The base update runs after the input handling, including on an update that has just
            // called Exit.
            base.OnUpdate(elapsedTime);
        }

        public override void OnDraw(float elapsedTime, UIDrawContext context)
        {
            base.OnDraw(elapsedTime, context);
        }
    }

    /// <summary>
    /// Draws a row of twenty bomb tics near the top-left of the safe area, driven by
    /// GameData.NumBombs.
    /// </summary>
    public class HUDBombMeter : UIComponent
    {
        public Texture2D GreyTexture;
        public Texture2D OnTexture;
        public Texture2D OverTexture;

        public HUDBombMeter()
        {
            // The three tic textures are loaded once, when the meter is constructed, and reused on
            // every draw.
            GreyTexture = gxMediaManager.GetSingleton().Load<Texture2D>("ui/textures/HUD2/gray_tic");
            OnTexture = gxMediaManager.GetSingleton().Load<Texture2D>("ui/textures/HUD2/green_tic");
            OverTexture = gxMediaManager.GetSingleton().Load<Texture2D>("ui/textures/HUD2/blue_tic");
        }

        ~HUDBombMeter()
        {
        }

        public override void OnDraw(float elapsedTime, UIDrawContext context)
        {
            // The context is switched to additive blending before any tic is drawn.
            context.SetBlendMode(SpriteBlendMode.Additive);

            int x = ScreenSafeArea.X;
            int y = ScreenSafeArea.Y + 35;

            // Tic i is lit when i < NumBombs. The first 13 lit tics use the green texture, lit
            // tics 13 to 19 use the blue one, and the rest are grey. With 15 bombs that gives 13
            // green, 2 blue and 5 grey. Counts above 20 still show only twenty tics.
            for (int i = 0; i < 20; i++)
            {
                if (i < GameFSM.Singleton.GameData.NumBombs)
                {
                    if (i < 13)
                        context.SpriteBatch.Draw(OnTexture, new Rectangle(x, y, 25, 32), null, UIComponent.DrawColor.Current, 0f, Vector2.Zero, SpriteEffects.None, 0f);
                    else
                        context.SpriteBatch.Draw(OverTexture, new Rectangle(x, y, 25, 32), null, UIComponent.DrawColor.Current, 0f, Vector2.Zero, SpriteEffects.None, 0f);
                }
                else
                {
                    context.SpriteBatch.Draw(GreyTexture, new Rectangle(x, y, 25, 32), null, UIComponent.DrawColor.Current, 0f, Vector2.Zero, SpriteEffects.None, 0f);
                }
                // Tics are 25 pixels wide but advance by 18, so neighbours overlap by 7 pixels and
                // the row spans 18 * 19 + 25 = 367 pixels.
                x += 18;
            }

            base.OnDraw(elapsedTime, context);
        }
    }
}
