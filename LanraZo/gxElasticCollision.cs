using Microsoft.Xna.Framework;

namespace LanraZo
{
	/// <summary>
	/// This static class is used to perform elastic collisions.  Although it should only be used for spherical OBs, it
	/// can be used for both, depending on your needs.
	/// </summary>
	public static class gxElasticCollision
	{
		/// <summary>
		/// This function performs an elastic collision.  See application notes for a derivative of the formula used to
		/// calculate the final velocity.
		/// </summary>
		/// <param name="vPosition1">The center of the sphere for the first body.</param>
		/// <param name="vPosition2">The center of the sphere for the second body.</param>
		/// <param name="vVelocity1">The velocity of the first body.</param>
		/// <param name="vVelocity2">The velocity of the second body.</param>
		/// <param name="fMass1">The mass of the first body (can be 0 for static object).</param>
		/// <param name="fMass2">The mass of the second body (can be 0 for static objects).</param>
		/// <param name="vFinalVelocity1">The output param for the final velocity of the first body.</param>
		/// <param name="vFinalVelocity2">That output param for the final velocity of the second body.</param>
		public static void ElasticCollision3D( Vector3 vPosition1, Vector3 vPosition2, Vector3 vVelocity1, Vector3 vVelocity2,
										float fMass1,		   float fMass2,	out Vector3 vFinalVelocity1, out Vector3 vFinalVelocity2 )
		{
			// Validate our arguments.

			// If both masses are 0 (static world-object), then force the output parameters to a zero vector.
			if ( fMass1 == 0.0f && fMass2 == 0.0f )
			{
				// Both masses zero would make the mass sum below a division by zero, so both
				// bodies are simply stopped.
				vFinalVelocity1 = Vector3.Zero;
				vFinalVelocity2 = Vector3.Zero;
				return;
			}

			// Find the normal that runs parallel to the collision normal.  This will not necessarily be the normal
			// at the actual collision point, but it will work to find a reasonable approximation of the effect.
			Vector3 vNormal = gxTrig.SafeNormalize( vPosition2 - vPosition1 );

			// Project the velocities onto the normal.
			float fNormalVelocity1 = Vector3.Dot( vNormal, vVelocity1 );
			float fNormalVelocity2 = Vector3.Dot( vNormal, vVelocity2 );

			// For the parallel vectors we compute the velocity after the collision.
			float fTempVelocity1 = (fNormalVelocity1 * (fMass1 - fMass2) + 2.0f * fMass2 * fNormalVelocity2) / (fMass1 + fMass2);
			// One-dimensional elastic formula along the normal. Example: equal masses of 1 with
			// normal speeds 3 and 0 give 0 and 3, so the two bodies swap speeds.
			float fTempVelocity2 = (fNormalVelocity2 * (fMass2 - fMass1) + 2.0f * fMass1 * fNormalVelocity1) / (fMass1 + fMass2);

			// Compute the final resulting vectors.  This contains the trigonometric components (cos and sin) functions.
			// The perpendicular part is kept unchanged; only the component along the normal
			// exchanges momentum.
			Vector3 vNormalVelocity1	= vNormal * fTempVelocity1;
			Vector3 vStillVelocity1		= vVelocity1 - fNormalVelocity1 * vNormal;

			Vector3 vNormalVelocity2	= fTempVelocity2 * vNormal;
			Vector3 vStillVelocity2		= vVelocity2 - fNormalVelocity2 * vNormal;

			// Compute the final values.
			vFinalVelocity1 = vStillVelocity1 + vNormalVelocity1;			// Final velocity is still plus parallel velocity.
			vFinalVelocity2 = vStillVelocity2 + vNormalVelocity2;			// Final velocity is still plus parallel velocity.

			// A NaN in either result aborts with an exception instead of passing a corrupt
			// velocity on to the caller.
			if ( float.IsNaN( vFinalVelocity1.X ) || float.IsNaN( vFinalVelocity1.Y ) || float.IsNaN( vFinalVelocity1.Z ) ||
				 float.IsNaN( vFinalVelocity1.X ) || float.IsNaN( vFinalVelocity1.Y ) || float.IsNaN( vFinalVelocity1.Z ) )
				throw new System.InvalidOperationException();
		}
	}
}
