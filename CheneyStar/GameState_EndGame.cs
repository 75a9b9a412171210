/*
 * Game state for the end of a match. Start raises the EndGame event. Tick keeps advancing the
 * world unless the game is paused and always stays in this state. Stop clears the world when
 * leaving.
 */
using LanraZo;
using Microsoft.Xna.Framework;

namespace CheneyStar
{
    // State where we win or lose the game! Yay!
    public class GameState_EndGame : GameState
    {
        //--------------------------------
        public override void Start(gxFSMState prevState)
        {
            gxEventSystem.Event(new gxEvent("EndGame"));
            base.Start(prevState);
        }

        //--------------------------------
        public override void Stop(gxFSMState nextState)
        {
            // Clearing happens on exit rather than on entry, so the final scene keeps running and
            // drawing while this state is active.
            if (GameFSM.Singleton.GameWorld != null)
                GameFSM.Singleton.GameWorld.Clear();

            base.Stop(nextState);
        }

        //--------------------------------
        public override gxFSMState Tick(float elapsedTime)
        {
            if (!GameFSM.Singleton.Paused)
                GameFSM.Singleton.GameWorld.Tick(elapsedTime);

            // Returning itself means this state never transitions on its own, so some other code
            // has to move the FSM on.
            return this;
        }
    }
}
