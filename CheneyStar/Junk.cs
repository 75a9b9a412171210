/*
 * A small, fast enemy projectile-like actor that spins about its own position axis and counts how
 * many of its kind exist. The constructor attaches a sprite and a controller, sets scale, bounds
 * and collision rules, and then calls InitState for the movement and combat values. InitState
 * increments the static count and OnDestroy decrements it, so each InitState call needs a matching
 * destroy to keep the count right.
 */
#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using LanraZo;
#endregion

namespace CheneyStar
{
    public class Junk : GameActor
    {
        /// <summary>
        /// A one-second timer that is advanced on every Tick.
        /// </summary>
        public gxTimer noHit;
        public static int NumJunksInWorld = 0;
        public Junk()
        {
            noHit = new gxTimer(1.0f);

            AttachComponent(new SpriteComponent(this, "Textures/Sprites/junk", 1.0f));
            Controller = new JunkController(this);
         
            Transform.UniScale = 50;
            Mass = (0.0001f);
            Points = 50;
            Color = Color.DarkGray;


            // A 25-unit sphere, which is half of the 50 uniform scale, used as the collision
            // bounds.
            BoundingSphere bs = new BoundingSphere(Vector3.Zero, 25);

            Bounds = new gxBoundingBoxSphere(ref bs);

            IsCollidable = true;

            IsNotCollidableWithSameType = true;
            IsNotCollidableWithSameFaction = true;


            InitState();
        }

        public void InitState()
        {
            float speedScale = GameFSM.Singleton.GameData.SpeedScale;
            IsCollidable = true;

            MovementMode = EMovementMode.Projectile;
            FacingMode = EFacingMode.User;

            IsTethered = true;

            Health = 3;

            Drag = 0;

            // Both scale with the game speed. For example, a SpeedScale of 0.5 gives 600.
            Acceleration = 1200 * speedScale;
            MaxVelocity =1200 * speedScale;
            Restitution = 1.0f;
            TurnSpeed = 16;
            ShootRange = 0;
            ShootRateMin = 0;
            ShootRateVariance = 0;

            SetFacingDirection(FaceDir);
            Faction = Faction.Evil;
            ActorType = ActorType.Ship;

            // The count rises on every InitState call, not once per construction.
            NumJunksInWorld++;
        }

        protected override void OnDestroy()
        {
            NumJunksInWorld--;

            base.OnDestroy();
        }

        protected override void OnAddToWorld(gxWorld world)
        {
            base.OnAddToWorld(world);
        }
        protected override void OnRemoveFromWorld(gxWorld world)
        {
            base.OnRemoveFromWorld(world);
        }

        public override void Tick(float elapsedTime)
        {
            noHit.Update(elapsedTime);
            base.Tick(elapsedTime);
            // Spins about the normalised position axis at -6π radians per second. At 60 frames per
            // second that is -π/10, or -18 degrees, per frame.
            Matrix m = Matrix.CreateFromAxisAngle(NormalizedPos, MathHelper.Pi * elapsedTime * -6);

            // The spin is applied after base.Tick, so it builds on the transform that the movement
            // update has just produced.
            Transform.Matrix = Transform.Matrix * m;
        }
    }
}
