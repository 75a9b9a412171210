/*
 * An AI state that attaches an electric ring sound and raises a roar event when it starts. Once
 * the sound has finished, it waits a further 0.25 s and then moves to the chase state. Stop
 * detaches the sound. Any asteroid hit during the state takes 1000 damage.
 */
using Microsoft.Xna.Framework;
using LanraZo;

namespace CheneyStar
{
	public class CheneyStarAI_Pulse : GameAIState
	{
		private gxSFXComponent sfx;
		public CheneyStar CheneyStar;
		public float Timer = 0.25f;

		public CheneyStarAI_Pulse(CheneyStar cheneyStar) : base(cheneyStar)
		{
			CheneyStar = cheneyStar;
		}

		public override void Start(gxFSMState prevState)
		{
			// Create Sound...
			sfx = new gxSFXComponent(CheneyStar, "CheneyStar_Electric_Ring");
			CheneyStar.AttachComponent(sfx);

			gxEventSystem.Event(new gxEvent("CheneyRoar"));
			base.Start(prevState);
		}

		public override void Stop(gxFSMState nextState)
		{
			base.Stop(nextState);
			// The null check and reset keep a second Stop from detaching the sound again.
			if (sfx != null)
			{
				CheneyStar.DetachComponent(sfx);
				sfx = null;
			}
		}

		public override gxFSMState Tick(float fElapsed)
		{
			// The timer counts down only after the sound ends, so the state lasts the sound's
			// length plus 0.25 s.
			if (sfx.IsFinished)
			{
				Timer -= fElapsed;
				if (Timer <= 0)
				{
					return new CheneyStarAI_Chase(CheneyStar);
				}
			}
			return null;
		}

		public override bool OnCollision(gxCollisionResults result)
		{
			GameActor actor = result.CollisionInfo2.Collider.User as GameActor;
			if (actor is Asteroid)
			{
				actor.ApplyDamage(1000, ref result.CollisionInfo2.CollisionPt, CheneyStar);
			}
			return base.OnCollision(result);
		}
	}
}
