/*
 * Chooses a steering direction each tick from the closest player, asteroid and bomb. It circles a
 * player inside that player's radius, or else an asteroid inside twice its radius, or else heads
 * straight for the closest bomb. With none of these, it keeps the previous direction. Thrust is
 * always full, and the state returns itself, so it never leaves on its own.
 */
using Microsoft.Xna.Framework;

using LanraZo;

namespace CheneyStar
{
    public class EnemyAI_Protect : GameAIState
    {
        public GameActor GameActor;

        public EnemyAI_Protect(GameActor gameActor)
            : base(gameActor)
        {
            GameActor = gameActor;
        }

        public override gxFSMState Tick(float fElapsed)
        {
            float foundBombLenSq = 0.0f;
            float foundPlayerLenSq = 0.0f;
            float foundAsteroidLenSq = 0.0f;

            GameActor foundBomb = GameActor.GameWorld.FindClosest(GameActor.Transform.Position, GameHelper.IsBomb, out foundBombLenSq);
            GameActor foundPlayer = GameActor.GameWorld.FindClosest(GameActor.Transform.Position, GameHelper.IsPlayer, out foundPlayerLenSq);
            GameActor foundAsteroid = GameActor.GameWorld.FindClosest(GameActor.Transform.Position, GameHelper.IsAsteroid, out foundAsteroidLenSq);

            // Try to circle player if nearby
            if (foundPlayer != null && foundPlayerLenSq < foundPlayer.Bounds.Radius * foundPlayer.Bounds.Radius * 1.0)
            {
                Vector3 diff = gxTrig.SafeNormalize(foundPlayer.Transform.Position - GameActor.Transform.Position);
                Vector3 dirFrom = gxTrig.SafeNormalize(foundPlayer.Transform.Position);
                // The cross product of the direction to the target and the target's own direction
                // from the origin is perpendicular to both, so moving along it goes around the
                // target.
                Vector3 perp = gxTrig.SafeNormalize(Vector3.Cross(diff, dirFrom));
                GameActor.MoveDir = GameActor.DestFaceDir = perp;
            }
            else if (foundAsteroid != null && foundAsteroidLenSq < foundAsteroid.Bounds.Radius * foundAsteroid.Bounds.Radius * 4.0)
            {
                Vector3 diff = gxTrig.SafeNormalize(foundAsteroid.Transform.Position - GameActor.Transform.Position);
                Vector3 dirFrom = gxTrig.SafeNormalize(foundAsteroid.Transform.Position);
                Vector3 perp = gxTrig.SafeNormalize(Vector3.Cross(diff, dirFrom));
                GameActor.MoveDir = GameActor.DestFaceDir = perp;
            }
            else
            {
                // If no bomb is found either, MoveDir keeps its old value.
                if (foundBomb != null)
                    GameActor.MoveDir = GameActor.DestFaceDir = gxTrig.SafeNormalize(foundBomb.Transform.Position - GameActor.Transform.Position);
            }
            GameActor.Thrust = 1.0f;

            return this;
        }
    }
}
