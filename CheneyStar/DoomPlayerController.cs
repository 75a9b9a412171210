/*
 * Controls a player ship through a state machine that starts in DoomPlayer_WaitForStart and moves
 * to DoomPlayer_Explode when the ship's health falls to zero or when it touches a DoomWeapon or a
 * CheneyStar. Incoming damage passes a shield check and a god-mode check before it reaches the
 * base controller.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using LanraZo;

namespace CheneyStar
{
    public class DoomPlayerController : GameAIController
    {
        public PlayerShip Player;
        public gxView View;

        public DoomPlayerController(PlayerShip player, gxView view) : base(player)
        {
            View = view;
            Player = player;

            Player.MovementMode = GameActor.EMovementMode.Projectile;
            Player.IsTethered = true;

            FSM.NextState = new DoomPlayer_WaitForStart(Player);

            fTickFreq = 0f;
        }

        public override void Tick(float elapsedTime)
        {
            base.Tick(elapsedTime);
        }

        public override void ApplyDamage(float amt, ref Vector3 damagePos, GameActor attacker)
        {
            // While the shield upgrade is active and energy remains, damage is dropped, except
            // damage from a CheneyStar, which goes on to the god-mode check.
            if ((GameFSM.Singleton.GameData.UpgradeType == UpgradeType.Shield) && GameFSM.Singleton.GameData.HasEnergy() && ((attacker is CheneyStar) == false))
            {
                // ignore this damage, we have shields up!
                return;
            }

            // god mode
            if (GameFSM.Singleton.GameData.PlayerGodMode && (amt < 99999f))
            {
                // In god mode only amounts of 99999 or more get past: a hit of 50 stops here, and
                // a hit of 100000 goes on to the base damage.
                return;
            }

            base.ApplyDamage(amt, ref damagePos, attacker);
            // Health is read after the base has applied the damage, so a hit that takes it to zero
            // or below queues the explosion on the same call.
            if (Player.Health <= 0.0f)
            {
                FSM.NextState = new DoomPlayer_Explode(Player);
            }
        }

        public override bool OnCollision(gxCollisionResults result)
        {
            // This contact queues the explosion whatever the health or shield state is, and the
            // base collision handling still runs afterwards.
            if (((result.CollisionInfo2.Collider.User is DoomWeapon)) || (result.CollisionInfo2.Collider.User is CheneyStar))
            {
                FSM.NextState = new DoomPlayer_Explode(Player);
            }
            return base.OnCollision(result);
        }
    }
}
