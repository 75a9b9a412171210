/*
 * Runs a short pain reaction for the boss. On entry it flags the boss as in pain, switches it to
 * user-controlled movement and raises a "CheneyPain" event. It then holds thrust at zero for a
 * quarter second and hands over to chasing. Stop undoes the movement-mode push and the event
 * subscription, so Start and Stop must stay paired.
 */
using LanraZo;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace CheneyStar
{
	public class CheneyStarAI_Pain : GameAIState
	{
		gxSFXComponent sfx = null;

		// The Enemy this AI State controls
		public CheneyStar CheneyStar;
		public bool bDoneTaunting;

		// Time to wait
		public float Timer = 0.25f;


		public CheneyStarAI_Pain( CheneyStar cheneyStar )
			: base( cheneyStar )
		{
			CheneyStar = cheneyStar;
		}


		public override void Start( gxFSMState prevState )
		{
			CheneyStar.InPain = true;
			gxEventSystem.RegisterEvent( "CheneyVoiceFinished", OnCheneyVoiceFinished );
			CheneyStar.PushMoveMode( GameActor.EMovementMode.User );
			gxEventSystem.Event( new gxEvent( "CheneyPain" ) );
			base.Start( prevState );
		}

		public override void Stop( gxFSMState nextState )
		{
			gxEventSystem.UnregisterEvent( "CheneyVoiceFinished", OnCheneyVoiceFinished );
			// Pops the mode pushed in Start; the push and the pop must stay matched.
			CheneyStar.PopMoveMode();
			base.Stop( nextState );

			if( sfx != null )
			{
				CheneyStar.DetachComponent( sfx );
				sfx = null;
			}
		}

		public override gxFSMState Tick( float fElapsed )
		{
			// Counts down from 0.25 s, and each tick before it runs out keeps thrust at zero.
			Timer -= fElapsed;
			if( Timer <= 0f )
			{
				return new CheneyStarAI_Chase( CheneyStar );
			}
			else
			{
				CheneyStar.Thrust = 0f;
				return null;
			}
		}

		protected void OnCheneyVoiceFinished( gxEvent g )
		{
			bDoneTaunting = true;
		}


		public override bool OnCollision( gxCollisionResults result )
		{
			return base.OnCollision( result );
		}
	}
}
