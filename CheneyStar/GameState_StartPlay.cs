/*
 * Starts play after a warp-in. Start resets the chain and registers for WarpComplete before
 * sending ReadyPlay and WarpIn. Tick runs the world until that event arrives, then waits another
 * 0.1 seconds before returning GameState_Play. Stop unregisters the handler and sends StartPlay.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using LanraZo;

namespace CheneyStar
{
    // This state supports the "starting play from a non initialized game" state.  After warp-in,
    // we transition to a regular play state.

    public class GameState_StartPlay : GameState
    {
        const float WARP_TIME = 0.1f;

        bool bPlayerWarpCompleted = false;

        float fTimer = WARP_TIME;

        public override void Start(gxFSMState prevState)
        {
            GameFSM.Singleton.GameData.ResetChain();

            gxEventSystem.RegisterEvent("WarpComplete", OnWarpComplete);
            gxEventSystem.Event(new gxEvent("ReadyPlay"));
            gxEventSystem.Event(new gxEvent("WarpIn"));
        }

        public override void Stop(gxFSMState nextState)
        {
            gxEventSystem.UnregisterEvent("WarpComplete", OnWarpComplete);
            gxEventSystem.Event(new gxEvent("StartPlay"));
            }

        public override gxFSMState Tick(float fElapsed)
        {
            if (!GameFSM.Singleton.Paused)
                GameFSM.Singleton.GameWorld.Tick(fElapsed);

            if (bPlayerWarpCompleted)
            {
                // The 0.1 second countdown only begins once the warp has completed.
                fTimer -= fElapsed;
                if (fTimer < 0) return new GameState_Play();
            }

            return null;
        }

        void OnWarpComplete(gxEvent ev)
        {
            bPlayerWarpCompleted = true;
        }
    }
}
