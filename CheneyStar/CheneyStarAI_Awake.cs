/*
 * Holds the Cheney actor in a short invulnerable wake-up phase for two seconds before it switches
 * to chasing. Start turns on god mode, plays the awake taunt sound, announces the awakening and
 * takes over movement. On difficulty 2 or higher it may also call for defenders. Stop undoes the
 * god mode and the movement mode push.
 */
#region Using Statements
using System;

using Microsoft.Xna.Framework;

using LanraZo;
#endregion

namespace CheneyStar
{
    public class CheneyStarAI_Awake : GameAIState
    {
        public CheneyStar CheneyStar;

        /// <summary>
        /// Seconds left in the wake-up phase. Tick subtracts elapsed time and hands over to the
        /// chase state once this reaches zero or below.
        /// </summary>
        public float Timer = 2.0f;

        public CheneyStarAI_Awake(CheneyStar cheneyStar)
            : base(cheneyStar)
        {
            this.CheneyStar = cheneyStar;
        }

        public override void Start(gxFSMState prevState)
        {
            CheneyStar.IsGodMode = true;
            gxSFXActor.CreateSfxActor(Actor.World, "AwakeTaunt", Actor.Transform.Position, 8);
            gxEventSystem.Event
                (new gxEvent("CheneyAwaken"));
            CheneyStar.PushMoveMode(GameActor.EMovementMode.User);
            // Defenders are called only on difficulty 2 or above, and only when the percent roll
            // is at or below DefenseChance. For example, with DefenseChance 30, rolls from 0 to 30
            // trigger it.
            if(GameFSM.Singleton.GameData.Difficulty >= 2 
                && CheneyStar.GameWorld.Random.RollPercentChance() <= GameFSM.Singleton.GameData.DefenseChance)
            {
                gxEventSystem.Event(new gxEvent("CheneyTauntDefense"));
                gxEventSystem.Event
                    (new gxEvent("DefendCheney"));
            }
        }

        public override void Stop(gxFSMState nextState)
        {
            // Pops the movement mode pushed in Start, so each Start/Stop pair leaves the mode
            // stack balanced.
            CheneyStar.PopMoveMode();
            CheneyStar.IsGodMode = false;
        }

        public override gxFSMState Tick(float fElapsed)
        {
            Timer -= fElapsed;

            if (Timer <= 0.0f)
            {
                return new CheneyStarAI_Chase(CheneyStar);
            }
            return this;
        }
    }
}
