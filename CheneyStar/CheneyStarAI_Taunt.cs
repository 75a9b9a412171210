/*
 * Freezes the Cheney actor while a taunt plays, then returns it to chasing. Start fires the taunt
 * event that matches the reason and pushes the User movement mode. Stop pops that mode again. Tick
 * holds the actor still each frame, except for short taunts. It leaves the state only when the
 * timer has run out, Cheney has stopped talking and the game is in play, so the state can outlast
 * its timer.
 */
#region Using Statements

using Microsoft.Xna.Framework;

using LanraZo;
#endregion

namespace CheneyStar
{
    public class CheneyStarAI_Taunt : GameAIState
    {
        public CheneyStar CheneyStar;

        /// <summary>
        /// Minimum taunt duration in seconds. Tick counts it down, but reaching zero alone does not
        /// end the state.
        /// </summary>
        public float Timer = 1;
        /// <summary>
        /// The default is replaced by the constructor argument on every construction.
        /// </summary>
        public TauntReason Reason = TauntReason.KilledByCheney;

        public bool Pause;
        /// <summary>
        /// Set only by a ShortTaunt reason. A short taunt lets the actor keep moving instead of
        /// being stopped each tick.
        /// </summary>
        public bool bSmallTaunt;

        public enum TauntReason
        {
            ShortTaunt,
            NormalTaunt,

            KilledByMinion,
            KilledByCheney,
            GameOver
        }

        public CheneyStarAI_Taunt(CheneyStar cheneyStar, TauntReason reason)
            : base(cheneyStar)
        {
            this.Reason = reason;
            this.CheneyStar = cheneyStar;
        }

        public override void Start(gxFSMState prevState)
        {
            base.Start(prevState);

            switch (Reason)
            {
                case TauntReason.ShortTaunt:
                    gxEventSystem.Event(new gxEvent("CheneyTauntSmall"));
                    bSmallTaunt = true;
                break;
                case TauntReason.NormalTaunt:
                    gxEventSystem.Event(new gxEvent("CheneyTaunt"));
                break;
                // Both kill reasons send the same player-death event.
                case TauntReason.KilledByMinion:
                    gxEventSystem.Event(new gxEvent("CheneyPlayerDeath"));
                break;
                case TauntReason.KilledByCheney:
                    gxEventSystem.Event(new gxEvent("CheneyPlayerDeath"));
                break;
                case TauntReason.GameOver:
                    gxEventSystem.Event(new gxEvent("GameOverTaunt"));
                break;
            }

            CheneyStar.PushMoveMode(GameActor.EMovementMode.User);
        }

        public override void Stop(gxFSMState nextState)
        {
            CheneyStar.PopMoveMode();

            base.Stop(nextState);
        }

        public override gxFSMState Tick(float fElapsed)
        {
            if (!bSmallTaunt)
            {
                // Zeroing thrust and velocity on every tick, rather than once in Start, stops any
                // movement applied elsewhere while the taunt lasts.
                CheneyStar.Thrust = 0.0f;
                CheneyStar.Velocity = Vector3.Zero;
            }
            Timer -= fElapsed;

            // All three conditions must hold together. If Cheney is still talking or the game is
            // not in play, the state stays even after the timer has expired.
            if (!GameFSM.Singleton.GameData.CheneyTalking && Timer <= 0.0f && GameFSM.Singleton.GameData.GameInPlay)
            {
                return new CheneyStarAI_Chase(CheneyStar);
            }

            return this;
        }
    }
}
