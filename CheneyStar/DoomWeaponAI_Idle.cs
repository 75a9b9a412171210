/*
 * Idle weapon AI state that keeps the weapon turning to face negative Z and restarts a 3 second
 * retarget timer whenever it expires; the idle timer is reset to 3 seconds on start.
 */
using Microsoft.Xna.Framework;
using LanraZo;

namespace CheneyStar
{
	public class DoomWeaponAI_Idle : DoomWeaponAI
	{
		public gxTimer IdleTimer = new gxTimer();
		public gxTimer RetargetTimer = new gxTimer();

		public DoomWeaponAI_Idle(DoomWeapon doomWeapon)
			: base(doomWeapon)
		{
		}

		public override void Start(gxFSMState prevState)
		{
			IdleTimer.Reset(3.0f);
			base.Start(prevState);
		}

		public override void Stop(gxFSMState nextState)
		{
			base.Stop(nextState);
		}

		public override gxFSMState Tick(float fElapsed)
		{
			DoomWeapon.DestFaceDir = -Vector3.UnitZ;


			if (RetargetTimer.Expired)
			{
				RetargetTimer.Reset(3.0f);
			}

			return this;
		}
	}
}
