/*
 * Fires a doom weapon on two random timers, both held by the weapon itself through Timer1 and
 * Timer2. The targeting timer re-aims the weapon every 1 to 2 seconds. The shoot timer re-aims and
 * fires at intervals drawn between the weapon's minimum and maximum shoot rates. Start primes both
 * timers.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using LanraZo;

namespace CheneyStar
{
    public class DoomWeaponAI_RandCannon : DoomWeaponAI
    {
        #region Contructors

        public DoomWeaponAI_RandCannon(DoomWeapon doomWeapon) : base(doomWeapon) { }

        #endregion

        #region DoomWeaponAI Overrides

        public override void Start(gxFSMState prevState)
        {
            // The first shot waits longer than later ones: 2 to 4 seconds plus 2, so 4 to 6
            // seconds.
            ShootTimer.Reset(Random.RandomFloat(2f, 4f)+2);
            ResetTargetTimer();
            base.Start(prevState);
        }

        public override void Stop(gxFSMState nextState)
        {
            base.Stop(nextState);
        }

        public virtual void ResetTargetTimer()
        {
            TargetingTimer.Reset(Random.RandomFloat( 1f, 2f));
        }

        public virtual void ResetShootTimer()
        {
            ShootTimer.Reset(Random.RandomFloat(DoomWeapon.MinShootRate, DoomWeapon.MaxShootRate));
        }

        public override gxFSMState Tick(float fElapsed)
        {
            TargetingTimer.Update(fElapsed);
            if(TargetingTimer.Expired)
            {
                ResetTargetTimer();
                DoomWeapon.DestFaceDir = GetTargetVectorWithOffset(Vector3.UnitZ, MathHelper.PiOver2);
            }

            ShootTimer.Update(fElapsed);
            if (ShootTimer.Expired)
            {
                ResetShootTimer();
                // The weapon is re-aimed just before firing, so the shot follows a fresh direction
                // rather than the one from the last targeting tick.
                DoomWeapon.DestFaceDir = GetTargetVectorWithOffset(Vector3.UnitZ, MathHelper.PiOver2);
                DoomWeapon.FireWeapon();
            }

            return this;
        }

        #endregion

        #region Data Members

        public gxTimer TargetingTimer
        {
            get { return DoomWeapon.Timer1; }
        }

        public gxTimer ShootTimer
        {
            get { return DoomWeapon.Timer2; }
        }

        #endregion
    }
}
