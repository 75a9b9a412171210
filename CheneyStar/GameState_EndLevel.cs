/*
 * Closes out a level. Start raises EndLevel, and Tick keeps the world ticking and running
 * Destroyer. Three seconds in it raises WarpOut, then waits for both warp-out completion and a
 * fade before choosing the next state. OnWarpOutComplete raises SolarFlare when a doom level comes
 * next and FadeOut otherwise. FadeOutComplete and FlareMax both count as the fade. Tick then goes
 * to DoomState_StartLevel or, after raising FadeIn, to GameState_StartLevel.
 */
using Microsoft.Xna.Framework;
using LanraZo;
using Microsoft.Xna.Framework.GamerServices;

namespace CheneyStar
{
    public class GameState_EndLevel : GameState
    {
        private float fTimer = 3.0f;
        
        private bool bPlayerWarped = false;

        private bool bFaded = false;

        public override void Start(gxFSMState prevState)
        {
            gxEventSystem.Event(new gxEvent("EndLevel"));

            gxEventSystem.RegisterEvent("WarpOutComplete", OnWarpOutComplete);
            gxEventSystem.RegisterEvent("FadeOutComplete", OnFadeOutComplete);
            // FlareMax shares the fade handler, so the flare used before a doom level ends the
            // wait just as a fade does.
            gxEventSystem.RegisterEvent("FlareMax", OnFadeOutComplete);
            base.Start(prevState);
        }

        public override void Stop(gxFSMState nextState)
        {
            gxEventSystem.UnregisterEvent("WarpOutComplete", OnWarpOutComplete);
            gxEventSystem.UnregisterEvent("FadeOutComplete", OnFadeOutComplete);
            gxEventSystem.UnregisterEvent("FlareMax", OnFadeOutComplete);
            // Runs after Tick's own SetNextLevel call when the state is left through Tick.
            // Difficulty rises by one on each exit.
            GameFSM.Singleton.GameData.SetNextLevel();
            GameFSM.Singleton.GameData.Difficulty++;
            base.Stop(nextState);
        }

        public override gxFSMState Tick(float fElapsed)
        {
            if (!GameFSM.Singleton.Paused)
            {
                GameFSM.Singleton.GameWorld.Tick(fElapsed);
                GameFSM.Singleton.GameWorld.Destroyer(fElapsed);
            }

            // Decrements only while positive, so WarpOut is raised exactly once, on the tick the
            // timer crosses zero. At 1/60 s steps that is about the 180th tick.
            if (fTimer > 0.0f)
            {
                fTimer -= fElapsed;
                if (fTimer <= 0.0f)
                {
                    gxEventSystem.Event(new gxEvent("WarpOut"));
                }
            }

            if (bPlayerWarped == true && bFaded == true)
            {
                GameFSM.Singleton.GameData.SetNextLevel();
                
                if (GameFSM.Singleton.GameData.DoomGameNext)
                {
                    // The flag is cleared before entering the doom state, so the level after it
                    // goes back to the normal start.
                    GameFSM.Singleton.GameData.DoomGameNext = false;
                    return (new DoomState_StartLevel());
                }
                else
                {
                    gxEventSystem.Event(new gxEvent("FadeIn"));
                    return (new GameState_StartLevel());
                }
            }

            return this;
        }

        public void OnWarpOutComplete(gxEvent e)
        {
            if (GameFSM.Singleton.GameData.DoomGameNext)
            {
                gxEventSystem.Event(new gxEvent("SolarFlare"));
            }
            else
            {
                gxEventSystem.Event(new gxEvent("FadeOut"));
            }
            bPlayerWarped = true;
        }

        public void OnFadeOutComplete(gxEvent e)
        {
            bFaded = true;
        }
    }
}
