/*
 * Makes a destroyed enemy drift and burn out. Start marks the actor dead and untethered, points it
 * along its velocity, and gives it a random 1 to 3 second lifetime and a 0.5 to 1 second gap
 * between small explosions. Tick fades its thrust and, when time or thrust runs out, spawns a
 * large explosion and destroys the actor.
 */
using System;
using LanraZo;
using Microsoft.Xna.Framework;


namespace CheneyStar
{
	public class EnemyAI_Burnup : GameAIState
	{
		public float Timer;
		public float ExplodeTimer;
		public bool CanImpact;
		public GameActor GameActor;
		public LanraZo.gxSFXComponent sfx;

        public EnemyAI_Burnup(GameActor gameActor)
            : base(gameActor)
		{
			GameActor = gameActor;
		}


		public override void Start(LanraZo.gxFSMState prevState)
		{
			base.Start(prevState);
			Timer = GameActor.GameWorld.Random.RandomFloat(1.0f, 3.0f);
			ExplodeTimer = GameActor.GameWorld.Random.RandomFloat(0.5f, 1.0f);
			
            GameActor.MoveDir = GameActor.DestFaceDir = GameActor.FaceDir = gxTrig.SafeNormalize(GameActor.Velocity);

            sfx = new gxSFXComponent(GameActor, "Burnup");
            GameActor.AttachComponent(sfx);

            GameActor.MovementMode = GameActor.EMovementMode.Thrust;
            GameActor.FacingMode = GameActor.EFacingMode.User;
            GameActor.Restitution = 1.0f;

			GameActor.IsTethered = false;
			GameActor.IsDead = true;
		}


		public override void Stop(LanraZo.gxFSMState nextState)
		{
            if (sfx != null)
            {
                GameActor.DetachComponent(sfx);
                sfx = null;
            }
			base.Stop(nextState);
		}


        public override gxFSMState Tick(float fElapsed)
		{
            // Thrust falls by 0.25 per second but is clamped at 0.1, and reaching that floor also
            // ends the burn; from 0.5 this takes 1.6 seconds.
            GameActor.Thrust = Math.Max(GameActor.Thrust - (fElapsed * 0.25f), 0.1f);

            Timer -= fElapsed;
			if (Timer <= 0.0f || GameActor.Thrust <= 0.1f)
			{
                gxSFXActor.CreateSfxActor(GameActor.World, "MetalExplosion", GameActor.Transform.Position, 8.0f);
                GameActor.Destroy();
				return this;
			}
			
			ExplodeTimer -= fElapsed;
			if (ExplodeTimer <= 0.0f)
			{
				// After the first small explosion, a collision can end the burn early.
				CanImpact = true;
				ExplodeTimer = GameActor.GameWorld.Random.RandomFloat(0.5f, 1.0f);
                gxSFXActor.CreateSfxActor(GameActor.World, "MiniExplosion", GameActor.Transform.Position, 8.0f);
			}

			return this;
		}


		/// <summary>
		/// Every collision deals 1 damage to this actor, crediting the actor it hit. Once CanImpact
		/// is set, zeroing Timer makes the next Tick destroy it.
		/// </summary>
		public override bool OnCollision(gxCollisionResults result)
		{
            GameActor hitActor = result.CollisionInfo2.Collider.User as GameActor;
            GameActor.ApplyDamage(1.0f, ref result.CollisionInfo1.CollisionPt, hitActor);
			if (CanImpact)
				Timer = 0.0f;
			return false;
		}
	}
}
