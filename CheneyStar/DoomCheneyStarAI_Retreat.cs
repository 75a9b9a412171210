/*
 * Drives the boss's retreat. While it lasts, the boss cannot be harmed and moves under user
 * movement mode, flying straight at full thrust to a fixed point until it is within 100 units,
 * then raising a one-time retreated event. Until it arrives, it spawns an explosion every half
 * second and raises a pain event when the boss is not talking.
 */
using System;
using LanraZo;
using Microsoft.Xna.Framework;


namespace CheneyStar
{
	public class DoomCheneyStarAI_Retreat : GameAIState
	{
		public float Timer;
		public CheneyStar CheneyStar;
		public bool bRetreated;
		

		public DoomCheneyStarAI_Retreat(CheneyStar cheneyStar)
			: base( cheneyStar)
		{
			CheneyStar = cheneyStar;
		}


		public override void Start(LanraZo.gxFSMState prevState)
		{
			CheneyStar.IsGodMode = true;

			gxEventSystem.Event(new gxEvent("CheneyRetreating"));
			
			CheneyStar.PushMoveMode(GameActor.EMovementMode.User);
		}


		public override void Stop(LanraZo.gxFSMState nextState)
		{
			CheneyStar.PopMoveMode();
			CheneyStar.IsGodMode = false;
		}


		public override gxFSMState Tick(float fElapsed)
		{
			Vector3 vTarget = new Vector3(0, 0, 3200);
			Vector3 vGoal = vTarget - CheneyStar.Transform.Position;
			// Squared distances are compared, so the 100-unit arrival radius needs no square root.
			if (vGoal.LengthSquared() > 100.0f * 100.0f)
			{
				
				CheneyStar.MoveDir = gxTrig.SafeNormalize(vGoal);
				CheneyStar.Thrust = 1.0f;
			}
			else
			{
				CheneyStar.Thrust = 0.0f;
				if (bRetreated == false)
				{
					gxEventSystem.Event(new gxEvent("CheneyRetreated"));
					bRetreated = true;

				}
			}

			Timer -= fElapsed;
			if (bRetreated == false && Timer <= 0.0f)
			{
				if (GameFSM.Singleton.GameData.CheneyTalking == false)
				{
					gxEventSystem.Event(new gxEvent("CheneyPain"));
				}
				gxSFXActor.CreateSfxActor(CheneyStar.World, "Cheney_Explosion", CheneyStar.Transform.Position, 8.0f);
				Timer = 0.5f;
			}

			float fLerp = Math.Max(0, Math.Min(1.0f, fElapsed * CheneyStar.TurnSpeed));

			// Movement is integrated here directly from MoveDir, MaxVelocity and Thrust; with
			// Thrust at zero after arrival, the boss stays put.
			CheneyStar.Velocity = CheneyStar.MoveDir * (CheneyStar.MaxVelocity * CheneyStar.Thrust);
			CheneyStar.Transform.Position += CheneyStar.Velocity * fElapsed;
			
			return this;
		}
	}


}
