/*
 * Runs the boss's black-hole attack as an AI state. Start attaches a sound-effect component,
 * switches the boss to user-driven movement, raises a start event and adds a difficulty bonus to
 * the pull strength. Each Tick raises a 0-to-1 intensity while the effect plays and lowers it once
 * the effect is finishing, and uses it to drag the nearest player toward the boss. When the effect
 * has finished, the timer has run out and intensity is back to zero, Tick returns a chase state,
 * while a collision with the player queues a bite state. Stop undoes what Start set up, so Start
 * must run before Tick, which reads the component it creates.
 */
using System;
using System.Linq;
using LanraZo;

namespace CheneyStar
{
    public class CheneyStarAI_Blackhole : GameAIState
    {
        public CheneyStar CheneyStar;
        public PlayerShip PlayerShip;
        /// <summary>
        /// Normalised pull strength kept between 0 and 1; the actual pull is this times
        /// MaxIntensity.
        /// </summary>
        public float Intensity = 0;
        public float Uniscale = 0;
        private gxSFXComponent sfx = null;
        /// <summary>
        /// Seconds still to wait, counted down only after the effect has finished.
        /// </summary>
        public float Timer = 1;
        public float MaxIntensity = 3000;
        public float IntensityRate = 0.5f;
        /// <summary>
        /// True between the start event and the first end event, so the end event is raised once
        /// whether Tick or Stop sees the end first.
        /// </summary>
        public bool bEvent = false;
        public Microsoft.Xna.Framework.Audio.Cue FXCue = null;
        public CheneyStarAI_Blackhole(CheneyStar cheneyStar) :
            base (cheneyStar)
        {
            this.CheneyStar = cheneyStar;
            // Only the base value is scaled by SpeedScale; the difficulty bonus added in Start is
            // not. For example, SpeedScale 0.5 at difficulty 2 gives 1500 + 1000 = 2500.
            MaxIntensity *= GameFSM.Singleton.GameData.SpeedScale;
        }
        public override void Start(gxFSMState prevState)
        {
            sfx = new gxSFXComponent(CheneyStar, "Miniblackhole");
            CheneyStar.AttachComponent(sfx);
            // Saved so Stop can put the scale back.
            Uniscale = CheneyStar.Transform.UniScale;
            // Paired with the PopMoveMode call in Stop.
            CheneyStar.PushMoveMode(GameActor.EMovementMode.User);
            gxEventSystem.Event(new gxEvent("CheneyBlackholeStart"));
            bEvent = true;
            base.Start(prevState);
            FXCue = gxSound.Play("SFX_BlackHole");
            if (FXCue != null)
                FXCue.SetVariable("Distance", 1000000);
            switch (GameFSM.Singleton.GameData.Difficulty)
            {
                case 0:
                    {
                        break;
                    }
                case 1:
                    {
                        MaxIntensity += 500;
                        break;
                    }
                case 2:
                    {
                        MaxIntensity += 1000;
                        break;
                    }
                default:
                    {
                        MaxIntensity += 1200;
                        break;
                    }
            }
        }
        public override void Stop(gxFSMState nextState)
        {
            base.Stop(nextState);
            if (sfx != null)
            {
                CheneyStar.DetachComponent(sfx);
                sfx = null;
            }
            CheneyStar.Transform.UniScale = Uniscale;
            if (bEvent)
            {
                gxEventSystem.Event(new gxEvent("CheneyBlackholeEnd"));
            }
            CheneyStar.PopMoveMode();
            if (FXCue != null)
                FXCue.Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.AsAuthored);
        }
        public override gxFSMState Tick(float fElapsed)
        {
            // Looked up lazily as the closest actor passing IsPlayer; if nothing is found or it is
            // not a PlayerShip, the field stays null and the lookup repeats next tick.
            if (PlayerShip == null)
            {
                float dist;
                PlayerShip = CheneyStar.GameWorld.FindClosest(CheneyStar.Transform.Position,
                    GameHelper.IsPlayer, out dist) as PlayerShip;
            }

            // Falls at twice the rise rate: with IntensityRate 0.5, rising from 0 to 1 takes 2
            // seconds and falling back takes 1 second.
            if (sfx.IsFinishing)
            {
                Intensity -= fElapsed * IntensityRate * 2;
                Intensity = Math.Max(Intensity, 0);
            }
            else
            {
                Intensity += fElapsed * IntensityRate;
                Intensity = Math.Min(Intensity, 1);
            }
            if (FXCue != null)
                FXCue.SetVariable("Distance", 1-Intensity);

            if (sfx.IsFinished)
            {
                if (bEvent)
                {
                    gxEventSystem.Event(new gxEvent("CheneyBlackholeEnd"));
                    bEvent = false;
                }
                Timer = Timer - fElapsed;
                // Both conditions must hold, so with Timer starting at 1 the chase state comes at
                // least one second after the effect finishes and only once intensity has drained
                // to zero.
                if (Timer <= 0 && Intensity <= 0)
                {
                    return new CheneyStarAI_Chase(CheneyStar);
                }
            }
            else if (PlayerShip != null)
            {
                Microsoft.Xna.Framework.Vector3 dir = CheneyStar.Transform.Position - PlayerShip.Transform.Position;
                Microsoft.Xna.Framework.Vector3 force = gxTrig.SafeNormalize(dir) * Intensity * MaxIntensity;
                // Removes 1% of the player's velocity per second of elapsed time; at 60 frames per
                // second each frame removes about 0.017%.
                PlayerShip.Velocity -= PlayerShip.Velocity*(0.01f*fElapsed);
                // Pull distance per tick is Intensity * MaxIntensity * fElapsed, e.g. 1 * 3500 *
                // 0.016 = 56 units.
                PlayerShip.MoveTowards(CheneyStar.Transform.Position, (Intensity * MaxIntensity) * fElapsed, true);
            }
            // The boss is held still on every tick while this state runs.
            CheneyStar.Velocity = new Microsoft.Xna.Framework.Vector3(0, 0, 0);
            CheneyStar.Thrust = 0;
            return null;
        }
        public override bool OnCollision(gxCollisionResults result)
        {
            // Only the second collider is checked for the player.
            GameActor A = result.CollisionInfo2.Collider.User as GameActor;
            if (A is PlayerShip)
            {
                FSM.NextState = new CheneyStarAI_Bite(CheneyStar, A as PlayerShip);
            }
            return base.OnCollision(result);
        }
    }
}
