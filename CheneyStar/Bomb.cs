/*
 * Bomb launched by an actor. The constructor builds a camera-facing sprite, a sound component and
 * a BombController. It then sets the bomb up as a very light, non-solid, homing weapon projectile
 * that starts at its owner's position, rotation, velocity and facing, and plays a launch cue. Tick
 * only defers to the Weapon base.
 */
using Microsoft.Xna.Framework;
using LanraZo;
using Microsoft.Xna.Framework.Graphics;


namespace CheneyStar
{
   public class Bomb : Weapon
    {
        gxSFXComponent sfxComp;

        public Bomb(GameActor owner) : base(owner)
        {
            var spriteComponent = new gxSpriteComponent(this, @"Objects/Bullet/bomb", gxSpriteAlignment.CameraFacingYawPitch, 32.0f);
            {
                sfxComp = new gxSFXComponent(this, "BulletBeamUSA");

                AttachComponent(spriteComponent);
                AttachComponent(sfxComp);
            }

            Controller = new BombController(this);

            IsTethered = false;
            Mass = 0.0001f;

            IsCollidable = true;
            IsSolidCollider = false;
            ActorType = ActorType.Weapon;
            Drag = 0.0f;
            MovementMode = EMovementMode.Projectile;
            FacingMode = EFacingMode.User;
            float speed = GameFSM.Singleton.GameData.SpeedScale;

            // Without an owner, the bomb keeps its default transform, velocity and faction.
            if (Owner != null)
            {
                Transform.Position = Owner.Transform.Position;
                Transform.Rotation = Owner.Transform.Rotation;
                Velocity = Owner.Velocity;
                MoveDir = DestFaceDir = FaceDir = gxTrig.SafeNormalize(Owner.FaceDir, GameFSM.Singleton.GameData.CameraUp);
                DestFaceDir = Owner.FaceDir;
                Faction = Owner.Faction;
            }
            Damage = 1.0f;
            Health = 10.5f;
            HomingDelay = 0.0f;
            Homing = true;
            TurnSpeed = 8.25f;
            // The cap scales with GameData.SpeedScale; for example, a scale of 0.5 gives a cap of
            // 1000.
            MaxVelocity = 2000.0f * speed;

            // Collision sphere of radius 18, centred on the bomb's own origin.
            BoundingSphere sphere = new BoundingSphere(Vector3.Zero, 18.0f);
            Bounds = new gxBoundingBoxSphere(ref sphere);

            gxSound.PlayCue("SFX_Missle_03");
        }

        public override void Tick(float elapsedTime)
        {
            base.Tick(elapsedTime);
        }
    }
}
