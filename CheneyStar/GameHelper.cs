/*
 * Static predicates that classify GameActor instances by faction or concrete type, for filtering
 * targets, homing and harvester/asteroid pairing, plus a helper that builds an orientation facing
 * the world origin. NotMe combines one of these predicates with the exclusion of a given actor,
 * and its IsNotMe method can be passed wherever a Predicate<GameActor> is expected.
 */
using LanraZo;
using Microsoft.Xna.Framework;
using System;

namespace CheneyStar
{
	public static class GameHelper
	{
		public static bool IsSameFaction(GameActor a, GameActor b)
		{
			// Faction.None never counts as the same faction, not even when both actors have it.
			if (a.Faction == Faction.None || b.Faction == Faction.None || a.Faction != b.Faction) return false;
			return true;
		}

		public static bool IsAsteroidOrIsEvil(GameActor a)
		{
			if (GameHelper.IsEvil(a) || GameHelper.IsAsteroid(a)) return true;
			return false;
		}
		public static bool IsEvil(GameActor a)
		{
			if (a.Faction == Faction.Evil) return true;
			return false;
		}

		public static bool IsAsteroid(GameActor a)
		{
			if (a is Asteroid) return true;
			return false;
		}
		
		public static bool IsAsteroidOrBullet(GameActor a)
		{
			// Counts every asteroid, plus any Weapon actor whose faction is not Evil.
			if (a is Asteroid || (a is Weapon && a.Faction != Faction.Evil)) return true;
			return false;
		}

		public static bool IsBomb(GameActor a)
		{
			if (a is Bomb) return true;
			return false;
		}

		public static bool IsPlayer(GameActor a)
		{
			if (a is PlayerShip) return true;
			return false;
		}

		public static bool IsCrystal(GameActor a)
		{
			if (a is Crystal) return true;
			return false;
		}

		public static bool IsNotBusyHarvester(GameActor a)
		{
			// Idle means a live Harvester carrying no Crystal and not still in its EnemyAI_WarpIn
			// state.
			if (a is Harvester && (a as Harvester).Crystal == null && !a.IsDead && !(((a as Harvester).Controller as HarvesterController).FSM.State is EnemyAI_WarpIn)) return true;
			return false;
		}

		public static bool IsNotMinedAsteroid(GameActor a)
		{
			if (a is Asteroid && !(a as Asteroid).IsMined && !a.IsDead) return true;
			return false;
		}

		public static bool IsCheneyStar(GameActor a)
		{
			if (a is CheneyStar) return true;
			return false;
		}

		public static bool IsGoodHomingTarget(GameActor a)
		{
			// Checked first, so a CheneyStar is rejected even when it is Evil.
			if (IsCheneyStar(a)) return false;
			if (IsAsteroidOrIsEvil(a)) return true;
			return false;
		}

		/// <summary>
		/// Holds an actor to exclude and an optional filter; IsNotMe passes an actor only if the
		/// filter (when set) accepts it and it is not Me.
		/// </summary>
		public class NotMe
		{
			public GameActor Me;
			public Predicate<GameActor> Pred;

			public NotMe(GameActor me, Predicate<GameActor> pred)
			{
				this.Me = me;
				this.Pred = pred;
			}
			public bool IsNotMe(GameActor a)
			{
				if (Pred != null)
				{
					if (!Pred(a)) return false;
				}
				if (a != Me) return true;
				return false;
			}
		}

		public static Quaternion CreateQuaternionFacingTowardsOrigin(gxTransform transform)
		{
			return Quaternion.CreateFromRotationMatrix(CreateMatrixFacingTowardsOrigin(transform));
		}
		public static Matrix CreateMatrixFacingTowardsOrigin(gxTransform transform)
		{
			// The X axis points from the actor's position toward the origin; the Y axis is
			// perpendicular to it and to the actor's rotated up vector, and Z completes the frame.
			Vector3 xAxis = -gxTrig.SafeNormalize(transform.Position);
			Vector3 yAxis = Vector3.Cross(xAxis,Vector3.Transform( Vector3.Up,transform.Rotation) ) ;
			Vector3 zAxis = Vector3.Cross(xAxis, yAxis);

			// CreateWorld with zAxis as forward and xAxis as up gives a rotation whose Up points
			// at the origin; the translation is zero, so only the rotation is used.
			Matrix rotation = Matrix.CreateWorld(Vector3.Zero, zAxis, xAxis);
			return rotation;
		}

	}
}
