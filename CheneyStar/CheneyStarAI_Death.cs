/*
 * Runs the boss's death sequence as an AI state. Start marks the boss and the game data as dead,
 * switches off collision and raises the flee and dying events. Tick then spawns a chain of 20
 * explosions at random offsets, each coming sooner than the last, and fires the final flare events
 * once. After the last effect finishes, it awards points and hands over to the dead state. Stop
 * clears the dying flag and the game data's dead flag, then raises the death event.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using LanraZo;


namespace CheneyStar
{
    public class CheneyStarAI_Death : GameAIState
    {
        #region Constructors

        public CheneyStarAI_Death(CheneyStar cheneyStar) : base(cheneyStar)
        {
            CheneyStar = cheneyStar;
        }

        #endregion

        #region GameAIState Overrides

        public override void Start(gxFSMState prevState)
        {
            GameFSM.Singleton.GameData.CheneyDead = true;
            sfx = gxSFXActor.CreateSfxActor(CheneyStar.GameWorld, "Cheney_Explosion", CheneyStar.Transform.Position, 8);
            gxEventSystem.Event(new gxEvent("EnemyFlee"));

            CheneyStar.IsDead = true;
            CheneyStar.IsDying = true;
            CheneyStar.IsCollidable = false;
            CheneyStar.IsSolidCollider = false;
            base.Start(prevState);

            gxEventSystem.Event(new gxEvent("CheneyDying"));
        }

        public override void Stop(gxFSMState nextState)
        {
            CheneyStar.IsDying = false;

            GameFSM.Singleton.GameData.CheneyDead = false;
            gxEventSystem.Event(new gxEvent("CheneyDeath"));
            base.Stop(nextState);
        }

        public override gxFSMState Tick(float fElapsed)
        {
            // First phase: a new explosion spawns whenever the previous one finishes or the timer
            // runs out, until 20 have been counted.
            if (Counter < 20)
            {
                Timer -= fElapsed;
                if (sfx.SFXComponent.IsFinished ||
                    Timer <= 0)
                {
                    // A random normal vector scaled by 100 places each blast somewhere around the
                    // boss's position.
                    Vector3 rnd = CheneyStar.GameWorld.Random.RandomNormal() * 100;

                    sfx = gxSFXActor.CreateSfxActor(CheneyStar.GameWorld, "Cheney_Explosion",
                            CheneyStar.Transform.Position + rnd, 8);

                    Counter++;
                    // The interval shrinks by 0.025 per explosion: 0.475 s after the first, 0.25 s
                    // after the tenth, and 0 after the twentieth, which leaves Timer at 0 for the
                    // second phase.
                    Timer = .5f - Counter * 0.025f;
                }
            }
            else
            {
                if (sfx.SFXComponent.IsFinishing)
                {
                    // fFlare limits the final blast, the flare events and the mega explosion cue
                    // to a single firing while the last effect is finishing.
                    if (fFlare == false)
                    {
                        gxSFXActor.CreateSfxActor(this.Actor.World, "Cheney_Explosion",
                            Actor.Transform.Position, 8);
                            gxEventSystem.Event(new gxEvent("CheneyDyingCompleted"));
                            gxEventSystem.Event(new gxEvent("SolarFlare"));

                        gxSound.PlayCue("SFX_Explosion_Mega");
                        fFlare = true;
                    }
                }

                if (sfx.SFXComponent.IsFinished)
                {
                    Timer -= fElapsed;
                    // Timer was left at 0 by the twentieth interval, so this fires on the first
                    // tick after the last effect has finished.
                    if (Timer <= 0)
                    {
                        gxEventSystem.Event(new gxParamEvent("AddPoints", CheneyStar));

                        return new CheneyStarAI_Dead(CheneyStar);
                    }
                }
            }

            

            return this;
        }

        #endregion


        #region Data Members

        public CheneyStar CheneyStar;

        private gxSFXActor sfx;

        public float Timer = .5f;
        public bool fFlare = false;
        public int Counter = 0;

        #endregion



    }
}
