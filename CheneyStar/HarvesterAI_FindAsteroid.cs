/*
 * Steers a harvester toward the nearest asteroid not yet marked mined, and sidesteps when a player
 * comes close. Each tick it keeps its chosen asteroid until that asteroid is destroyed and flags
 * it as mined while heading there. On contact with an asteroid it hands control to the crystal
 * mining state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LanraZo;

namespace CheneyStar
{
    public class HarvesterAI_FindAsteroid : GameAIState
    {
        public Harvester Harvester;
        public Asteroid Asteroid;

        public HarvesterAI_FindAsteroid(Harvester harvester)
            : base(harvester)
        {
            this.Harvester = harvester;
        }

        public override gxFSMState Tick(float fElapsed)
        {
            Vector3 pos = Harvester.Transform.Position;

            float playerDistSqr = 0;
            float asteroidDistSqr = 0;

            GameActor player = Harvester.GameWorld.FindClosest(pos, GameHelper.IsPlayer, out playerDistSqr);

            // The target is kept across ticks and searched again only once it is gone or
            // destroyed.
            if (Asteroid == null || Asteroid.IsDestroyed)
                Asteroid = Harvester.GameWorld.FindClosest(pos, GameHelper.IsNotMinedAsteroid, out asteroidDistSqr) as Asteroid;

            // Repel distance is 16 times the player's radius; a player of radius 30 triggers the
            // dodge inside 480 units.
            float playerRepelDist = player != null ? player.Bounds.Radius*16 : 0;

            if (player != null && playerDistSqr < playerRepelDist*playerRepelDist)
            {
                Vector3 vToPlayer = gxTrig.SafeNormalize(player.Transform.Position - pos);
                Vector3 playerNormal = gxTrig.SafeNormalize(player.Transform.Position);

                // The cross product of the direction to the player and the player's outward normal
                // is a tangent, so the harvester veers sideways instead of reversing.
                Vector3 left = gxTrig.SafeNormalize(Vector3.Cross(vToPlayer, playerNormal));

                Harvester.MoveDir = Harvester.DestFaceDir = left;
                Harvester.Thrust = 1.0f;
            }
            else if (Asteroid != null)
            {
                Vector3 vToAsteroid = gxTrig.SafeNormalize(Asteroid.Transform.Position - pos);
                Vector3 vNormToAsteroid = gxTrig.SafeNormalize(Harvester.Velocity);

                // A dot above 0.8 means the velocity is within about 37 degrees of the asteroid
                // direction, so it heads straight in; otherwise it aims at the asteroid offset by
                // its own velocity to cancel drift.
                if (Vector3.Dot(vToAsteroid, vNormToAsteroid) > 0.8f)
                    Harvester.MoveDir = Harvester.DestFaceDir = vToAsteroid;
                else
                    Harvester.MoveDir = Harvester.DestFaceDir = gxTrig.SafeNormalize(Asteroid.Transform.Position - pos - Harvester.Velocity);
                
                Harvester.Thrust = 1.0f;

                // Marked while being approached; the search above filters with
                // GameHelper.IsNotMinedAsteroid.
                Asteroid.IsMined = true;
            }

            return this;
        }

        public override bool OnCollision(gxCollisionResults result)
        {
            // Collisions with the star return true; asteroids and all other actors return false.
            GameActor ga = result.CollisionInfo2.Collider.User as GameActor;

            if (ga is Asteroid)
            {
                FSM.NextState = new HarvesterAI_MineCrystal(Harvester, ga as Asteroid);
            }
            else if (ga is CheneyStar) return true;

            return false;
        }
    }
}
