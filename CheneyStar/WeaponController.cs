/*
 * Drives a projectile whose Health is its remaining lifetime, cut by elapsed time every tick. Evil
 * weapons lose all of it once the game is not in play. At the end of its life the weapon stops its
 * sound and is destroyed once the sound has finished, and it shrinks over its last 0.125 s. After
 * any homing delay, a homing weapon locks onto the closest valid target and turns toward it;
 * otherwise it moves along its facing direction.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using LanraZo;

namespace CheneyStar
{
	public class WeaponController : GameController
	{
		private GameActor			target = null;
		public float scale = 1f;
		public gxSFXComponent		SfxComp = null;
		public Weapon				Weapon;

		public WeaponController(Weapon weapon)
			: base(weapon)
		{
			Weapon = weapon;
		}

		public override void Tick(float elapsedTime)
		{
			Vector3 position = Weapon.Transform.Position;

			Weapon.Thrust = 1f;
			if (Weapon.Faction == Faction.Evil && !GameFSM.Singleton.GameData.GameInPlay) Weapon.Health = 0;
			Weapon.Health -= elapsedTime;

			if (Weapon.Health <= 0)
			{
				// With a sound attached, destruction waits for the sound to finish, so this branch
				// can run again on later ticks.
				if (SfxComp != null)
				{
					if (SfxComp.IsRunning) SfxComp.Stop();
					if (SfxComp.IsFinished) Weapon.Destroy();
				}
				else Weapon.Destroy();
			}
			if (Weapon.Health <= 0.125f)
			{
				// The scale is frozen while health is above 0.125. Below that, size is health
				// times 8 times the frozen scale, so health 0.0625 gives half size, floored at 0.
				Weapon.Transform.UniScale = Math.Max((Weapon.Health * scale) * 8f, 0f);
			}
			else scale = Weapon.Transform.UniScale;

			if (Weapon.HomingDelay > 0) Weapon.HomingDelay -= elapsedTime;
			else
			{
				if (target == null && Weapon.Homing)
				{
					float mag = 0;
					target = Weapon.GameWorld.FindClosest(position, GameHelper.IsGoodHomingTarget, out mag);
				}
			}

			if (target != null)
			{
				Vector3 toTarget = target.Transform.Position - Weapon.Transform.Position;

				Weapon.DestFaceDir = gxTrig.SafeNormalize(toTarget);
				Weapon.FixupDestFacingDirection();

				// The turn fraction is clamped to 0..1: 0.016 s at turn speed 10 blends 16% toward
				// the target direction.
				float percent = Math.Max(0, Math.Min(1, elapsedTime * Weapon.TurnSpeed));

				Weapon.FaceDir = gxTrig.SafeNormalize((Weapon.FaceDir * (1f - percent)) + (Weapon.DestFaceDir * percent));

				Weapon.MoveDir = Weapon.FaceDir;

				// A destroyed target is dropped, so a homing weapon searches again on the next
				// tick.
				if (target.IsDestroyed) target = null;
				base.Tick(elapsedTime);
				return;
			}

			Weapon.FixupDestFacingDirection();
			Weapon.MoveDir = Weapon.DestFaceDir;
			base.Tick(elapsedTime);
		}

		public override bool OnCollision(gxCollisionResults result)
		{
			GameActor actor = result.CollisionInfo2.Collider.User as GameActor;

			// The weapon ignores its owner, its own faction, items and actors with the same owner,
			// and returns true for these as for real hits.
			if (actor == Weapon.Owner || actor.Faction == Weapon.Faction || actor.ActorType == ActorType.Item || (actor is OwnableGameActor && (actor as OwnableGameActor).Owner == Weapon.Owner)) return true;

			actor.ApplyDamage(Weapon.Damage, ref result.CollisionInfo2.CollisionPt, Weapon);
			// The impact effect plays on every damaging hit; only DieOnCollision weapons are then
			// destroyed.
			if (Weapon.DieOnCollision)
			{
				Weapon.PlayImpactEffect();
				Weapon.Destroy();
			}
			else
			{
				Weapon.PlayImpactEffect();
			}

			return true;
		}
	}
}
