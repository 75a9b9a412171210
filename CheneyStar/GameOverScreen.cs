/*
 * Shows a game-over screen that waits 1.5 seconds, raises a taunt event, then fades in the title
 * and an A-button hint. On select it records the score, raises a restart event, saves and moves to
 * the score table. Behind the UI, each player's view from the game screen it was built from keeps
 * being rendered into its own viewport. While an overlay is open, only the base update runs, so
 * the countdown pauses.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using LanraZo;
using LanraZo.UI;

namespace CheneyStar
{
    public class GameOverScreen : Screen
    {
        public UIGroup HUD_Group, HUD_RankGroup;
        public LanraZo.UI.UIViewport Viewport;
        public GameActor Actor;
        public gxOrbitCamera Camera;
        /// <summary>
        /// The constructor replaces this with the game screen's own list, so both screens share one
        /// list object.
        /// </summary>
        public List<GameScreen.RegisteredPlayer> PlayerList = new List<GameScreen.RegisteredPlayer>();
        public ComputerText HUD_GAMEOVERTEXT, HUD_YOURRANKIS, HUD_RANK;
        float fTimer = 0.5f;
        /// <summary>
        /// Seconds before the taunt event fires and the UI starts fading in. Input is ignored until
        /// then.
        /// </summary>
        float fTauntTimer = 1.5f;

        public GameOverScreen(GameScreen gameScreen)
        {
            Color = Color.Black;
            PlayerList = gameScreen.PlayerList;
        }

        public override void OnEnterScreen(UIScreen lastScreen)
        {
            Rectangle r = ScreenSafeArea;
            r.X += ScreenCenter.X;
            r.Y += 10;

            // HUD group contains items that will be faded in later
            HUD_Group = new UIGroup();

            HUD_GAMEOVERTEXT = new ComputerText("GAME OVER", "ui/fonts/BMachine_48", r, UIText.Alignment.Center, true);
            HUD_GAMEOVERTEXT.DrawSpriteCarat = true;
            HUD_GAMEOVERTEXT.CaretString = " ";
            HUD_GAMEOVERTEXT.DrawShadow = true;
            HUD_Group.Attach(HUD_GAMEOVERTEXT);

            r.Y += 60; // more space below this

            r.Y += 24;

            HintText Hints = new HintText();
            Hints.AddHint(HintType.AButton, "Continue");
            HUD_Group.Attach(Hints);

            Attach(HUD_Group);

            // Both colour and target start fully transparent, so nothing shows until OnUpdate
            // raises DestColor to opaque after the taunt.
            HUD_Group.Color = HUD_Group.DestColor = new Color(Color.White, 0f);

            base.OnEnterScreen(lastScreen);
        }

        public override void OnExitScreen(UIScreen nextScreen)
        {
            base.OnExitScreen(nextScreen);
        }

        public override void OnUpdate(float elapsedTime)
        {
            if (base.HasOverlay)
            {
                base.OnUpdate(elapsedTime);
                return;
            }

            // ignore everything until the boss has a subtle taunt
            if (fTauntTimer > 0)
            {
                // The event is raised only once, on the tick that crosses zero, because every
                // later tick takes the else branch.
                fTauntTimer -= elapsedTime;

                if (fTauntTimer <= 0)
                {
                    gxEventSystem.Event(new gxEvent("GameOverTaunt"));
                }
            }
            else
            {
                // This is set on every tick past the taunt, so the group fades from its
                // transparent start toward opaque white.
                HUD_Group.DestColor = new Color(Color.White, 1f);

                if (SelectPressed)
                {
                    // The first gamepad's signed-in gamer names the score entry. With nobody
                    // signed in, the name falls back to Player.
                    SignedInGamer g = SignedInGamer.SignedInGamers[gxGamePads.Singleton.GetPlayerIndex(0)];
                    GameFSM.Singleton.GameData.SaveData.iLastScore = GameFSM.Singleton.GameData.SaveData.AddScoreEntry((g != null) ? g.Gamertag : "Player", 0, GameFSM.Singleton.GameData.Score, 0);
                    
                    gxEventSystem.Event(new gxEvent("RestartGame"));
                    // The order is restart event, a zero-time tick of the game state machine, then
                    // saving. The score table screen is set last.
                    GameFSM.Singleton.Tick(0);
                    GameFSM.Singleton.GameData.SaveGameSaveData();

                    UIScreenStack.Singleton.SetScreen(new TopScoreScreen());
                }
            }

            base.OnUpdate(elapsedTime);
        }

        public override void OnBeginGameDraw(UIDrawContext context)
        {
            // set viewport for screen
            GraphicsDevice device = ((GraphicsDeviceManager)gxGraphicsDeviceManager.GetSingleton()).GraphicsDevice;
            device.Viewport = View.Viewport;

            base.OnBeginGameDraw(context);
        }

        public override void OnGameDraw(float elapsedTime, UIDrawContext context)
        {
            GraphicsDevice device = gxGraphicsDeviceManager.GetGraphicsDevice();
            // The device viewport is saved before the loop and restored after it, because each
            // player's view sets its own.
            Viewport oldViewport = device.Viewport;

            for (int i = 0; i < PlayerList.Count; i++)
            {
                GameScreen.RegisteredPlayer rp = PlayerList[i];

                // draw each viewport
                device.Viewport = rp.View.Viewport;

                // The world scene is submitted to each view and rendered in turn. With an empty
                // list nothing is drawn and the viewport is just restored.
                GameFSM.Singleton.GameWorld.Scene.SubmitScene(rp.View);
                rp.View.Render();
            }

            device.Viewport = oldViewport;
        }
    }
}
