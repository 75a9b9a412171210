/*
 * Sums every steering behaviour's contribution for a position into one vector and returns it
 * normalised; behaviours flagged as target record the actor they found and its squared distance,
 * the last such in list order winning.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using LanraZo;

namespace CheneyStar
{
	public class GameSteering
	{
		public List<SteeringBehavior> SteerList = new List<SteeringBehavior>();
		public GameActor Target;
		public float TargetSqrDist;
		public GameWorld GameWorld;

		public GameSteering(GameWorld world)
		{
			this.GameWorld = world;
		}

		public Vector3 GetSteer(ref Vector3 pos)
		{
			Vector3 result = Vector3.Zero;
			GameActor actor = null;
			foreach (SteeringBehavior steer in SteerList)
			{
				float lengthSqr = 0;
				actor = steer.Apply(GameWorld, ref pos, ref result, out lengthSqr);
				if (steer.target && actor != null)
				{
					TargetSqrDist = lengthSqr;
					Target = actor;
				}
			}
			result = gxTrig.SafeNormalize(result);
			return result;
		}
	}
}
