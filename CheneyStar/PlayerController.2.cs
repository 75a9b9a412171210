/*
 * Controller for the player ship. It sets projectile movement and tethering, starts in the hidden
 * state, and filters damage before switching to the explode state on death.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LanraZo;

namespace CheneyStar
{
    public class PlayerController : GameAIController
    {
        public PlayerShip Player;
        public gxView View;

        public PlayerController(PlayerShip player, gxView view)
            : base(player)
        {
            View = view;
            Player = player;

            Player.MovementMode = global::CheneyStar.GameActor.EMovementMode.Projectile;
            Player.IsTethered = true;

            FSM.NextState = new Player_Hidden(Player);
            fTickFreq = 0;

        }

        public override void Tick(float elapsedTime)
        {
            base.Tick(elapsedTime);
        }

        public override void ApplyDamage(float amt, ref Vector3 damagePos, GameActor attacker)
        {
            // While the shield upgrade has energy, damage from anything but the star is ignored;
            // the star's hits still land.
            if (GameFSM.Singleton.GameData.UpgradeType == UpgradeType.Shield && GameFSM.Singleton.GameData.HasEnergy() && !(attacker is CheneyStar))
            {
                return;
            }

            // God mode ignores amounts below 99999, so a hit of 99999 or more still applies.
            if (GameFSM.Singleton.GameData.PlayerGodMode && amt < 99999)
            {
                return;
            }

            base.ApplyDamage(amt, ref damagePos, attacker);

            // The explode state is queued only after damage has actually been applied.
            if (Player.Health <= 0)
                FSM.NextState = new Player_Explode(Player);
        }
    }
}
