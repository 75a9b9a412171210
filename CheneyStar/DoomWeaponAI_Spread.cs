/*
 * A DoomWeaponAI state that adds no behaviour of its own. Start and Stop only call the base class,
 * and Tick keeps the machine in this state on every frame.
 */
#region Using Statements

using Microsoft.Xna.Framework;

using LanraZo;
#endregion

namespace CheneyStar
{
    public class DoomWeaponAI_Spread : DoomWeaponAI
    {
        public DoomWeapon DoomWeapon;

        public DoomWeaponAI_Spread(DoomWeapon doomWeapon)
            : base(doomWeapon)
        {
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
    }
}
