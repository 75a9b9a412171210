/*
 * Provides the base controllers for game actors. GameController subtracts damage unless the actor
 * is in god mode and returns false for collisions. GameAIController owns an AI state machine,
 * ticks it at a throttled rate and passes collisions to the current state.
 */
using LanraZo;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using gxVector3 = Microsoft.Xna.Framework.Vector3;

namespace CheneyStar
{
	public class GameController : gxController
	{
		public GameActor				GameActor;
		public GameSteering				GameSteering;

		public GameController( GameActor a )
			: base( a )
		{
			GameActor = a;
		}

		public virtual bool OnCollision( gxCollisionResults result )
		{
			return false;
		}

		/// <summary>
		/// Apply damage to our actor
		/// </summary>
		public virtual void ApplyDamage( float amt, ref gxVector3 damagePos, GameActor attacker )
		{
			if( !GameActor.IsGodMode )
				GameActor.Health -= amt;

		}

	}


	public class GameAIController : GameController
	{
		public GameAIFSM				FSM;
		
		/// <summary>
		/// Seconds between FSM ticks; fTick counts down to the next tick and fTickAccu gathers the
		/// time passed since the last one.
		/// </summary>
		public float	fTickFreq		= 0.03f;
		private float	fTick			= 0f;
		private float	fTickAccu		= 0f;
			
		public GameAIController( GameActor a )
			: base( a )
		{
			FSM						= new GameAIFSM();
			FSM.Start();
		}

		public override void Destroy()
		{
			FSM.Stop();
			base.Destroy();
		}
		
		public override void Tick( float time )
		{
			// Throttle FSM tick
			fTickAccu				+= time;
			// Time is summed so the FSM sees all of it: with 0.016 s frames, the FSM ticks on
			// frame 1 with 0.016 and next on frame 4 with 0.048.
			if( fTick <= 0 )
			{
				FSM.Tick( fTickAccu );
				fTick				= fTickFreq;
				fTickAccu			= 0f;
			}
			else
			{
				fTick				-= time;
			}
			
			base.Tick( time );
		}

		public override bool OnCollision( gxCollisionResults result )
		{
			// Collisions go to the running state; with no state, the base answer of false applies.
			if( FSM.State != null )
			{
				return FSM.State.OnCollision( result );
			}
			else
			{
				return base.OnCollision( result );
			}
		}
	}

}
