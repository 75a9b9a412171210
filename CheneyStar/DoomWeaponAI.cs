/*
 * Base AI state for a DoomWeapon that does nothing per tick and offers aiming helpers drawing on
 * the game world's random generator.
 */
using System;
using LanraZo;
using Microsoft.Xna.Framework;

namespace CheneyStar
{
	public class DoomWeaponAI : GameAIState
	{
		public gxRandom Random;
		public DoomWeapon DoomWeapon;

		public DoomWeaponAI(DoomWeapon doomWeapon)
			: base(doomWeapon)
		{
			DoomWeapon = doomWeapon;
			Random = GameFSM.Singleton.GameWorld.Random;
		}

		public override void Start(gxFSMState prevState)
		{
			base.Start(prevState);

		}

		public override void Stop(gxFSMState nextState)
		{
			base.Stop(nextState);
		}

		public override gxFSMState Tick(float fElapsed)
		{
			return this;
		}

		/// <summary>
		/// The error range is symmetric around zero whatever the sign given: an error of -5 gives a
		/// range of -5 to 5.
		/// </summary>
		public Vector3 GetTargetVectorWithOffset(Vector3 target, float errorAmount)
		{
			return GetTargetVectorWithOffset(target, -Math.Abs(errorAmount), Math.Abs(errorAmount));
		}

		/// <summary>
		/// Jitters only the target's X coordinate, then takes the unit direction from the weapon's
		/// position to it.
		/// </summary>
		public Vector3 GetTargetVectorWithOffset(Vector3 target, float minErrorAmount, float maxErrorAmount)
		{
			Vector3 targetPosition = target;
			targetPosition.X += Random.RandomFloat(minErrorAmount,maxErrorAmount);
			targetPosition -= DoomWeapon.Transform.Position;
			targetPosition = gxTrig.SafeNormalize(targetPosition);
			return targetPosition;
		}
	}
}
