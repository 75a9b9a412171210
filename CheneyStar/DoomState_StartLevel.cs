/*
 * Sets up the bonus "Doom" level when entered, then waits for the player to register before
 * counting down to DoomState_StartPlay. Start marks the game as a doom game, raises a flare event,
 * subscribes to RegisterPlayer and rebuilds the world. Tick advances the world unless paused and
 * runs the countdown only after registration. Stop raises StartLevel and unsubscribes the handler.
 */
using LanraZo;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework;

namespace CheneyStar
{
    public class DoomState_StartLevel : GameState
    {
        /// <summary>
        /// The countdown starts only once the player registers. The title shows when it falls below
        /// 3.5, which is 1.5 s in, and the state ends below 0, which is 5 s in.
        /// </summary>
        float fTimer = 5.0f;

        bool bPlayerRegistered = false;

        /// <summary>
        /// Guards the ShowLevelTitle event so it is raised once.
        /// </summary>
        bool bSentHideTitle = false;

        public override void Start(gxFSMState prevState)
        {
            GameFSM.Singleton.GameData.DoomGame = true;

            gxEventSystem.Event(new gxEvent("SolarFlareFromWhite"));
            gxEventSystem.RegisterEvent("RegisterPlayer", OnRegisterPlayer);

            // Clear world and load level
            GameFSM.Singleton.GameData.NewLevel();
            // The level is loaded before the world is cleared and refilled from it.
            GameFSM.Singleton.LoadDoomLevel();

            GameFSM.Singleton.GameWorld.Clear();
            GameFSM.Singleton.GameWorld.AddToWorld(gxParticleManager.Singleton());
            GameFSM.Singleton.GameWorld.LoadWorld(GameMode.Doom);
            GameFSM.Singleton.GameWorld.SpawnAsteroid(false);
                        
            gxEventSystem.Event(new gxEvent("StartDoomLevel"));
        }

        public override void Stop(gxFSMState nextState)
        {
            gxEventSystem.Event(new gxEvent("StartLevel"));
            gxEventSystem.UnregisterEvent("RegisterPlayer", OnRegisterPlayer);
        }

        public override gxFSMState Tick(float elapsedTime)
        {
            if (!GameFSM.Singleton.Paused)
            {
                GameFSM.Singleton.GameWorld.Tick(elapsedTime);
            }

            if (bPlayerRegistered)
            {
                fTimer -= elapsedTime;
                if (fTimer < 3.5f && !bSentHideTitle)
                {
                    gxEventSystem.Event(new gxParamListEvent("ShowLevelTitle", "Bonus Encounter"));
                    bSentHideTitle = true;
                }
                if (fTimer < 0.0f)
                {

                    gxEventSystem.Event(new gxEvent("HideLevelTitle"));
                    return new DoomState_StartPlay();
                }
            }

            // Returns null while waiting, unlike the other states, which return this.
            return null;
        }

        private void OnRegisterPlayer(gxEvent ev)
        {
            bPlayerRegistered = true;
        }
    }
}
