/*
 * Steers an enemy to guard the nearest CheneyStar. Every Tick it looks up the closest CheneyStar
 * and the closest asteroid, then picks one steering mode: dodging around a nearby or non-neutral
 * asteroid, flying straight back when far from the star, or circling the star when near it. Thrust
 * is always full. The state hands over to the actor's next AI once there is no star to defend or
 * the star is dead.
 */
using System.Linq;
using LanraZo;
using Microsoft.Xna.Framework;

namespace CheneyStar
{
    public class EnemyAI_DefendCheney : GameAIState
    {
        /// <summary>
        /// Squared distance, so 200 units; comparisons below use squared distances, which avoids
        /// square roots.
        /// </summary>
        public float DefendRangeSqr = 200 * 200;

        public GameActor GameActor = null;
        public CheneyStar DefendTarget = null;
        /// <summary>
        /// Holds the squared distance to the defended star, or zero when none was found.
        /// </summary>
        public float ChaseTargetDist = 0f;

        public EnemyAI_DefendCheney(GameActor gameActor)
            : base(gameActor)
        {
            GameActor = gameActor;
        }

        public override void Start(gxFSMState prevState)
        {
            base.Start(prevState);
        }

        public override void Stop(gxFSMState nextState)
        {
            base.Stop(nextState);
        }

        public int ShotCount = 0;

        public override gxFSMState Tick(float fElapsed)
        {
            Vector3 vMyPosition = GameActor.Transform.Position;
            Vector3 vCheneyPosition = Vector3.Zero;
            Vector3 vAsteroidPosition = Vector3.Zero;

            float closestCheneySquared = 0;
            float closestAsteroidSquared = 0;

            GameActor gaClosestCheneyStar = GameActor.GameWorld.FindClosest(vMyPosition, GameHelper.IsCheneyStar, out closestCheneySquared);
            GameActor gaClosestAsteroid = GameActor.GameWorld.FindClosest(vMyPosition, GameHelper.IsAsteroid, out closestAsteroidSquared);


            if (gaClosestCheneyStar != null)
            {
                DefendTarget = gaClosestCheneyStar as CheneyStar;
                ChaseTargetDist = closestCheneySquared;
                vCheneyPosition = gaClosestCheneyStar.Transform.Position;
            }
            else
            {
                DefendTarget = null;
                ChaseTargetDist = 0;
            }

            // Non-neutral asteroids get three times the berth of neutral ones: 12 bounds radii
            // against 4.
            float fAsteroidAvoidRadius = 0;

            if (gaClosestAsteroid != null)
            {
                vAsteroidPosition = gaClosestAsteroid.Transform.Position;

                if (gaClosestAsteroid.Faction != Faction.Nuetral)
                {
                    fAsteroidAvoidRadius = gaClosestAsteroid.Bounds.Radius * 12;
                }
                else
                {
                    fAsteroidAvoidRadius = gaClosestAsteroid.Bounds.Radius * 4;
                }
            }

            // A non-neutral asteroid triggers avoidance at any distance; a neutral one triggers it
            // only inside its avoid radius.
            if ((gaClosestAsteroid != null && gaClosestAsteroid.Faction != Faction.Nuetral) || closestAsteroidSquared < fAsteroidAvoidRadius * fAsteroidAvoidRadius) // we're in avoid mode...
            {

                if (gaClosestAsteroid.Faction != Faction.Nuetral)
                {
                    // The cross product of the line of sight and the star's direction from the
                    // world origin is perpendicular to both. The enemy therefore slides sideways
                    // around the star while still facing it.
                    Vector3 vToTarget = gxTrig.SafeNormalize(vCheneyPosition - vMyPosition);
                    Vector3 vRefVector = gxTrig.SafeNormalize(vCheneyPosition);
                    Vector3 vSteering = gxTrig.SafeNormalize(Vector3.Cross(vToTarget, vRefVector));

                    GameActor.MoveDir = vSteering;
                    GameActor.DestFaceDir = vToTarget;
                }
                else
                {
                    // For a neutral asteroid the same sideways direction is built around the
                    // asteroid instead, and the enemy faces the way it moves.
                    Vector3 vToAsteroid = gxTrig.SafeNormalize(vAsteroidPosition - vMyPosition);
                    Vector3 vAsteroidRefVector = gxTrig.SafeNormalize(vAsteroidPosition);
                    Vector3 vAsteroidSteeringDir = gxTrig.SafeNormalize(Vector3.Cross(vToAsteroid, vAsteroidRefVector));
                    GameActor.MoveDir =
                        GameActor.DestFaceDir = vAsteroidSteeringDir;
                }

            }
            else
            {


                // DefendRangeSqr * 1.5 is 60000, so this branch applies beyond roughly 245 units.
                if (closestCheneySquared > DefendRangeSqr * 1.5f) // too far from the defended target.
                {
                    if (GameActor.IsDead) // death throes style, circle around the target
                    {
                        Vector3 vToTarget = gxTrig.SafeNormalize(vCheneyPosition - vMyPosition);
                        Vector3 vRefVector = gxTrig.SafeNormalize(vCheneyPosition);
                        Vector3 vSteering = gxTrig.SafeNormalize(Vector3.Cross(vToTarget, vRefVector));

                        GameActor.MoveDir =
                        GameActor.DestFaceDir = vSteering;
                    }
                    else
                    {
                        GameActor.MoveDir =
                        GameActor.DestFaceDir = gxTrig.SafeNormalize(vCheneyPosition - vMyPosition);
                    }

                }
                else
                {
                    // Within range, the enemy orbits the star using the same sideways
                    // construction.
                    Vector3 vToTarget = gxTrig.SafeNormalize(vCheneyPosition - vMyPosition);
                    Vector3 vRefVector = gxTrig.SafeNormalize(vCheneyPosition);
                    Vector3 vSteering = gxTrig.SafeNormalize(Vector3.Cross(vToTarget, vRefVector));

                    GameActor.MoveDir =
                    GameActor.DestFaceDir = vSteering;
                }
            }


            GameActor.Thrust = 1.0f;
            if (DefendTarget == null || DefendTarget.IsDead) // lost interest.
            {
                return GameActor.FindNextAI(this);
            }

            return this;
        }

    }
}
