/*
 * Terminal state for the star: Start turns off its collisions, sets the shared CheneyDead flag and
 * sends a CheneyDead event. Tick does nothing and keeps the state, and Stop clears the flag if the
 * state is ever left.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LanraZo;

namespace CheneyStar
{
    public class CheneyStarAI_Dead : GameAIState
    {
        public CheneyStar CheneyStar;

        public CheneyStarAI_Dead(CheneyStar cheneyStar) : base(cheneyStar)
        {
            this.CheneyStar = cheneyStar;
        }

        public override void Start(gxFSMState prevState)
        {
            CheneyStar.IsCollidable = false;
            CheneyStar.IsSolidCollider = false;

            GameFSM.Singleton.GameData.CheneyDead = true;
            gxEventSystem.Event(new gxEvent("CheneyDead"));
            base.Start(prevState);
        }

        public override void Stop(gxFSMState nextState)
        {
            GameFSM.Singleton.GameData.CheneyDead = false;
            base.Stop(nextState);
        }

        public override gxFSMState Tick(float elapsedTime)
        {
            return this;
        }
    }
}
