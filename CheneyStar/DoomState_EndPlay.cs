/*
 * Ends a round of doom-mode play. Start raises the EndPlay event and listens for
 * CheneyVoiceFinished and CheneyDead, both of which set the same flag, while Tick keeps the world
 * running unless paused. After a one-second minimum it moves on once that flag is set, or when
 * CheneyLives and NoMoreLives are both false. Victory and Death go to DoomState_EndLevel, Quit
 * goes to GameState_EndGame, and None stays in this state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

using LanraZo;
using LanraZo.UI;

namespace CheneyStar
{
    public class DoomState_EndPlay : GameState
    {
        public enum Reason
        {
            None,
            Victory,
            Death,
            Quit
        }

        public Reason EndReason;
        /// <summary>
        /// Minimum time in seconds before any transition is considered.
        /// </summary>
        private float fTimer = 1;
        private bool bCheneyVoiceFinished = false;
        private bool bNoMoreLives = false;

        public DoomState_EndPlay(Reason endReason)
        {
            EndReason = endReason;
        }
        public override void Start(gxFSMState prevState)
        {
            // EndPlay is raised before the handlers below are registered.
            gxEventSystem.Event(new gxEvent("EndPlay"));
            base.Start(prevState);

            gxEventSystem.RegisterEvent("CheneyVoiceFinished", OnCheneyVoiceFinished);
            gxEventSystem.RegisterEvent("CheneyDead", OnCheneyDead);

            if(EndReason == Reason.Death)
            {
                // Captured for Death only; Tick calls NoMoreLives again rather than reading this.
                bNoMoreLives = GameFSM.Singleton.GameData.NoMoreLives();
            }
        }

        public override void Stop(gxFSMState nextState)
        {
            base.Stop(nextState);

            gxEventSystem.UnregisterEvent("CheneyVoiceFinished", OnCheneyVoiceFinished);
            gxEventSystem.UnregisterEvent("CheneyDead", OnCheneyDead);
        }

        public override gxFSMState Tick(float elapsedTime)
        {
            if (!GameFSM.Singleton.Paused)
                GameFSM.Singleton.GameWorld.Tick(elapsedTime);

            fTimer -= elapsedTime;
            if (fTimer <= 0)
            {
                if(bCheneyVoiceFinished || ((!GameFSM.Singleton.GameData.CheneyLives) && (!GameFSM.Singleton.GameData.NoMoreLives())))
                {
                    switch(EndReason)
                    {
                        case Reason.None:
                            break;
                        case Reason.Victory:
                            return new DoomState_EndLevel(EndReason);
                        case Reason.Death:
                            return new DoomState_EndLevel(EndReason);
                        case Reason.Quit:
                            return new GameState_EndGame();
                    }
                }
            }
            return this;
        }

        protected void OnCheneyVoiceFinished(gxEvent ev)
        {
            bCheneyVoiceFinished = true;
        }

        protected void OnCheneyDead(gxEvent ev)
        {
            bCheneyVoiceFinished = true;
        }
    }
}
