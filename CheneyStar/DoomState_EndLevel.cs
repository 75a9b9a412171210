/*
 * Game state that closes a doom level. Start announces the end, awards the bonus only on victory
 * and shows a title, and Tick keeps the world running while a three second timer fires a solar
 * flare. Either a fade-out or the flare peak moves play on to the next level's start state. Stop
 * removes the event handlers and advances the level data.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LanraZo;

namespace CheneyStar
{
    public class DoomState_EndLevel : GameState
    {
        bool bPlayerWarped = false;
        bool bFaded = false;
        bool bSendHideText = false;
        float fTimer = 3.0f;
        public DoomState_EndPlay.Reason EndReason;

        public DoomState_EndLevel(DoomState_EndPlay.Reason endReason)
        {
            EndReason = endReason;
        }

        public override void Start(gxFSMState prevState)
        {
            gxEventSystem.Event(new gxEvent("EndLevel"));

            // Both events set the same flag, so whichever arrives first ends the state; they are
            // unregistered again in Stop.
            gxEventSystem.RegisterEvent("FadeOutComplete", OnFadeOutComplete);
            gxEventSystem.RegisterEvent("FlareMax", OnFadeOutComplete);

            if (EndReason == DoomState_EndPlay.Reason.Victory)
            {
                int bonus = GameFSM.Singleton.GameData.BonusModePoints;
                // The bonus is added to the score before the title text reports the same amount.
                GameFSM.Singleton.GameData.AddPoints(bonus);
                gxEventSystem.Event(new gxParamListEvent("ShowLevelTitle", String.Format("Bonus {0} Points", bonus)));
            }
            else gxEventSystem.Event(new gxParamListEvent("ShowLevelTitle", "No Bonus"));

            base.Start(prevState);
        }

        public override void Stop(gxFSMState nextState)
        {
            gxEventSystem.UnregisterEvent("FadeOutComplete", OnFadeOutComplete);
            gxEventSystem.UnregisterEvent("FlareMax", OnFadeOutComplete);

            gxEventSystem.Event(new gxEvent("EndDoomLevel"));
            GameFSM.Singleton.GameData.DoomGame = true;
            GameFSM.Singleton.GameData.SetNextLevel();
            base.Stop(nextState);
        }

        public override gxFSMState Tick(float fElapsed)
        {
            if (!GameFSM.Singleton.Paused)
                GameFSM.Singleton.GameWorld.Tick(fElapsed);

            if (fTimer > 0.0f)
            {
                fTimer -= fElapsed;
                // Fires the solar flare once, on the tick the timer crosses zero; fTimer stays at
                // or below zero afterwards, so it never repeats.
                if (fTimer <= 0.0f)
                {
                    gxEventSystem.Event(new gxEvent("SolarFlare"));
                }
            }

            // Hides the title once, 2 seconds after start, when fTimer drops below 1.
            if (fTimer < 1.0f && !bSendHideText)
            {
                gxEventSystem.Event(new gxEvent("HideLevelTitle"));
                bSendHideText = true;
            }

            // Set by OnFadeOutComplete from either registered event.
            if (bFaded)
            {
                return new GameState_StartLevel();
            }

            return this;
        }

        public void OnFadeOutComplete(gxEvent e)
        {
            bFaded = true;
        }
    }
}
