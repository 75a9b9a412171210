/*
 * Doom weapon AI state with no behaviour of its own. Start and Stop pass straight to the base
 * class, and Tick returns this state every frame without aiming or firing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using LanraZo;


namespace CheneyStar
{
    public class DoomWeaponAI_Target : DoomWeaponAI
    {
        #region Contructors

        public DoomWeaponAI_Target(DoomWeapon doomWeapon) : base(doomWeapon) { }

        #endregion

        #region DoomWeaponAI Overrides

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

        #endregion
    }
}
