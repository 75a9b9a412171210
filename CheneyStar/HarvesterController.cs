/*
 * Controls a Harvester through its AI state machine, starting in EnemyAI_WarpIn and switching to
 * EnemyAI_DefendCheney whenever the DefendCheney event fires. Once Health reaches zero, Tick plays
 * an explosion and picks a death outcome; damage it survives plays a smaller explosion.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

using LanraZo;
using LanraZo.UI;

namespace CheneyStar
{
    public class HarvesterController : GameAIController
    {
        #region Variables
        public Harvester Harvester;
        #endregion

        #region Constructor
        public HarvesterController(Harvester harvester) : base(harvester)
        {
            Harvester = harvester;
            FSM.NextState = new EnemyAI_WarpIn(Harvester);

            gxEventSystem.RegisterEvent("DefendCheney", OnDefendCheney);
        }
        #endregion

        /// <summary>
        /// Removes the DefendCheney handler registered in the constructor before the base destroy.
        /// </summary>
        public override void Destroy()
        {
            gxEventSystem.UnregisterEvent("DefendCheney", OnDefendCheney);
            base.Destroy();
        }

        protected void OnDefendCheney(gxEvent ev)
        {
            FSM.NextState = new EnemyAI_DefendCheney(Harvester);
        }

        #region Tick
        public override void Tick(float time)
        {
            if (Harvester.Health <= 0)
            {
                // A roll of 2 or less on the 20-sided roll queues EnemyAI_Burnup, 3 spawns junk
                // and destroys the harvester, and anything higher destroys it outright. IsDead is
                // set so the explosion is not replayed on later ticks once the burn-up state is
                // running.
                if (!Harvester.IsDead || !(FSM.State is EnemyAI_Burnup))
                {
                    // BOOM!
                    gxSFXActor.CreateSfxActor(GameActor.World, "BloodMetal_Explosion", GameActor.Transform.Position, 8);

                    int chance = Harvester.GameWorld.Random.Roll20SidedDice();
                    if (chance <= 2)
                    {
                        FSM.NextState = new EnemyAI_Burnup(Harvester);
                    }
                    else if (chance == 3)
                    {
                        GameFSM.Singleton.GameWorld.SpawnJunk(GameActor);
                        GameActor.Destroy();
                    }
                    else
                    {
                        GameActor.Destroy();
                    }
                    Harvester.IsDead = true;
                }
            }
            base.Tick(time);
        }
        #endregion

        public override void ApplyDamage(float amt, ref Vector3 damagePos, GameActor attacker)
        {
            base.ApplyDamage(amt, ref damagePos, attacker);

            // Only surviving hits get the small explosion; a killing hit is left to Tick.
            if (Harvester.Health > 0)
            {
                gxSFXActor.CreateSfxActor(GameActor.World, "SmallMetalExplosion", GameActor.Transform.Position, 8);
            }
        }
    }
}
