/*
 * Base projectile that moves itself each tick along MoveDir at MaxVelocity times Thrust, ignores
 * damage unless Damagable is set, and spawns a red or plain impact effect by faction.
 */
using LanraZo;
using Microsoft.Xna.Framework;

namespace CheneyStar
{
	/// <summary>
	/// Represents bullet that goes in one direction.
	/// </summary>
	public class DoomBulletBase : OwnableGameActor
	{
		public bool Homing;
		public bool Damagable;
		public float HomingDelay = 1.0f;
		public float Damage = 1.0f;
		public int CrystalSpawnCount;
		public bool DieOnCollision = true;

		public DoomBulletBase(GameActor owner) : base(owner) {
		}
		
		public virtual void PlayImpactEffect()
		{
			if (World != null)
			{
				if (Faction == Faction.Evil)
					gxSFXActor.CreateSfxActor(World, "BulletImpact_Red", Transform.Position, 8.0f);
				else 
					gxSFXActor.CreateSfxActor(World, "BulletImpact", Transform.Position, 8.0f);
			}
		}

		protected override void OnDestroy()
		{
		}

		public override void ApplyDamage(float amt, ref Vector3 damagePos, GameActor attacker)
		{
			if (Damagable)
			{
				base.ApplyDamage(amt, ref damagePos, attacker);
			}
		}

		public override void Tick(float elapsedTime)
		{
			base.Tick(elapsedTime);
			// Velocity is rebuilt after the base update each tick, so a Thrust of 0.5 with
			// MaxVelocity 300 gives 150 units per second.
			Velocity = MoveDir * (MaxVelocity * Thrust );
			Transform.Position += Velocity * elapsedTime;
		}
	}
}
