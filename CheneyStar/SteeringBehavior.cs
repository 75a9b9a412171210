/*
 * Steering contributions that add into a running result vector. The base behaviour adds nothing
 * and reports no actor; Towards adds a weighted unit vector to the closest matching actor and Away
 * pushes from it, each limited to a distance band held as squared bounds.
 */
using System;

using Microsoft.Xna.Framework;
using LanraZo;

namespace CheneyStar
{
	public class SteeringBehavior
	{
		public Predicate<GameActor> pred;
		public float weight;
		public bool target;

		public SteeringBehavior(bool target, Predicate<GameActor> pred, float weight)
		{
			this.target = target;
			this.pred	= pred;
			this.weight	= weight;
		}

		public virtual GameActor Apply(GameWorld world, ref Vector3 pos, ref Vector3 result, out float lengthSqr)
		{
			lengthSqr = 0;
			return null;
		}
	}

	class SteeringBehaviorTowards : SteeringBehavior
	{
		public float startDist;
		public float endDist;

		bool enableDist = true;

		public SteeringBehaviorTowards(bool target, Predicate<GameActor> pred, float weight, float distStart, float distEnd)
			: base(target, pred, weight)
		{
			// Squared to compare with the squared length from FindClosest; both bounds zero turns
			// the band off.
			this.startDist	= distStart * distStart;
			this.endDist	= distEnd * distEnd;

			if (startDist == 0 && startDist == endDist)
			{
				enableDist = false;
			}
		}

		public override GameActor Apply(GameWorld world, ref Vector3 pos, ref Vector3 result, out float lengthSqr)
		{
			if (world == null)
			{
				lengthSqr = 0;
				return null;
			}
			GameActor actor = world.FindClosest(pos, pred, out lengthSqr);

			if (actor != null)
			{
				float w = weight;
				if( enableDist ) {     
					// Outside the band the actor is still returned, and so may become the target,
					// but adds a zero vector.
					if( lengthSqr > endDist || lengthSqr < startDist ) { // outside of distance
						w = 0.0f;
					}
				}
				result += gxTrig.SafeNormalize(actor.Transform.Position - pos) * w;		
				return actor;
			}
			return base.Apply(world, ref pos, ref result, out lengthSqr);
		}
	}

	class SteeringBehaviorAway : SteeringBehavior
	{
		public float startDist;
		public float endDist;

		bool enableDist = true;

		public SteeringBehaviorAway(bool target, Predicate<GameActor> pred, float weight, float distStart, float distEnd)
			: base(target, pred, weight)
		{
			this.startDist = distStart * distStart;
			this.endDist = distEnd * distEnd;

			if (startDist == 0 && startDist == endDist)
			{
				enableDist = false;
			}
		}

		public override GameActor Apply(GameWorld world, ref Vector3 pos, ref Vector3 result, out float lengthSqr)
		{
			GameActor actor = world.FindClosest(pos, pred, out lengthSqr);
			if (actor != null)
			{
				float w = weight;
				if (enableDist)
				{
					if (lengthSqr > endDist || lengthSqr < startDist) { // outside of distance
						// Out of band, the base call resets lengthSqr to 0 and returns no actor.
						return base.Apply(world, ref pos, ref result, out lengthSqr);
					}
				}
				// With nothing summed yet it adds the raw, unnormalised offset away from the actor
				// scaled by the weight; otherwise it adds, without the weight, a unit vector
				// perpendicular to the actor direction lying in the plane of that direction and
				// the current result.
				if (result == Vector3.Zero)
				{
					result -= (actor.Transform.Position - pos) * w;
				}
				else
				{
					Vector3 s = gxTrig.SafeNormalize(actor.Transform.Position - pos);
					Vector3 s1 = Vector3.Cross(s, gxTrig.SafeNormalize(result));
					result += gxTrig.SafeNormalize(Vector3.Cross(s, s1));
				}
				return actor;
			}
			return base.Apply(world, ref pos, ref result, out lengthSqr);
		}
	}
}
