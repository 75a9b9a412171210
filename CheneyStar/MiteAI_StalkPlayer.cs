/*
 * Steers a mite toward the closest player each tick at full thrust, and never leaves this state.
 * Two FindClosest searches give the closest player and the closest actor accepted by notMeFinder,
 * which is built from this actor and GameHelper.IsAsteroidOrIsEvil. One of three steering rules
 * then sets both the move direction and the desired facing.
 */
#region Using Statements

using Microsoft.Xna.Framework;

using LanraZo;
#endregion

namespace CheneyStar
{
    public class MiteAI_StalkPlayer : GameAIState
    {
        public GameActor GameActor;


        /// <summary>
        /// Built once in the constructor, so the filter always excludes this same actor.
        /// </summary>
        public GameHelper.NotMe notMeFinder;

        public MiteAI_StalkPlayer(GameActor gameActor)
            : base(gameActor)
        {
            this.GameActor = gameActor;
            notMeFinder = new GameHelper.NotMe(this.GameActor, GameHelper.IsAsteroidOrIsEvil);
        }

        public override void Start(gxFSMState prevState)
        {
            base.Start(prevState);
        }

        public override void Stop(gxFSMState nextState)
        {
            base.Stop(nextState);
        }

        public override gxFSMState Tick(float fElapsed)
        {
            Vector3 actorPos = GameActor.Transform.Position;
            Vector3 playerPos = Vector3.Zero;
            Vector3 objectPos = Vector3.Zero;
            float playerDistSq;
            float objectDistSq = 0.0f;

            float objectDistance = 0.0f;

            GameActor player = GameActor.GameWorld.FindClosest(actorPos, GameHelper.IsPlayer, out playerDistSq);
            GameActor obj = GameActor.GameWorld.FindClosest(actorPos, notMeFinder.IsNotMe, out objectDistSq);

            if (player != null)
            {
                playerPos = player.Transform.Position;
            }
            if (obj != null)
            {
                objectPos = obj.Transform.Position;
                // The "close to an object" threshold is 1.1 times the object's bounding radius.
                // For example, a radius of 100 gives 110, which is compared as 12100 against the
                // squared distance.
                objectDistance = obj.Bounds.Radius * (1.1f);
            }

            Vector3 dir = Vector3.Zero;

            // This branch runs only when the object is nearer than the player and within that
            // threshold. With no object found, objectDistance stays 0, so the branch cannot be
            // taken.
            if (objectDistSq < playerDistSq && objectDistSq < (objectDistance * objectDistance))
            {
                // the forward diff on the left and right facing directions of the grabbable object compared to 
                // the directions it would need to move to get back in the correct direction pointed north/south

                Vector3 objectToActorDir = gxTrig.SafeNormalize(objectPos - actorPos);
                Vector3 objectUp = gxTrig.SafeNormalize(objectPos);

                // Half of the direction comes from the tangent that crosses the object-to-actor
                // direction with the object's outward axis. The other half points at the player,
                // so the mite slides around the object while still closing in.
                dir += gxTrig.SafeNormalize(Vector3.Cross(objectToActorDir, objectUp)) * (0.5f);
                dir += gxTrig.SafeNormalize(playerPos - actorPos) * (0.5f);
            }
            else if (playerDistSq < GameActor.Velocity.LengthSquared())
            {
                // moving behind us, so no super efficient pursuit
                dir = gxTrig.SafeNormalize(playerPos - actorPos);
            }
            else
            {
                // fly ahead of actorvelocity
                dir = gxTrig.SafeNormalize(playerPos - actorPos - GameActor.Velocity);
            }

            GameActor.MoveDir = GameActor.DestFaceDir = dir;
            GameActor.Thrust = 1.0f;

            return this;
        }
    }
}
