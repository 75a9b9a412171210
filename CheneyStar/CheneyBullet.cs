/*
 * Builds a projectile weapon that copies its owner's position, rotation, velocity, facing and
 * faction, carries a sprite and a sound component, and hands that sound component to its
 * WeaponController. Tick and OnDestroy add nothing to the base Weapon behaviour.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using LanraZo;

namespace CheneyStar
{
    public class CheneyBullet : Weapon
    {
        private gxSFXComponent sfxComp;

        public CheneyBullet(GameActor owner) : base(owner)
        {
            sfxComp = new gxSFXComponent(this, "CheneyBullet");

            AttachComponent(new gxSpriteComponent(this, "Objects/Bullet/bullet2"));
            AttachComponent(sfxComp);

            Controller = new WeaponController(this);
            (Controller as WeaponController).SfxComp = sfxComp;
            // A collision alone does not remove the bullet, and the same-faction and same-type
            // flags keep it from colliding with its owner's side or with other weapons of its
            // type.
            DieOnCollision = false;
            IsNotCollidableWithSameFaction = true;
            IsNotCollidableWithSameType = true;

            Transform.Position = owner.Transform.Position;
            Transform.Rotation = owner.Transform.Rotation;
            Transform.UniScale = 72f;

            Velocity = owner.Velocity;
            MoveDir = FaceDir = owner.FaceDir;
            DestFaceDir = owner.FaceDir;
            Health = 5f;
            IsTethered = true;
            Mass = 0.0001f;
            Damage = 10000;
            float scale = GameFSM.Singleton.GameData.SpeedScale;
            MaxVelocity = 800f * scale;

            // The collision sphere has radius 18 around the actor's origin and is set apart from
            // the sprite scale of 72.
            BoundingSphere sphere = new BoundingSphere(Vector3.Zero, 18);
            Bounds = new gxBoundingBoxSphere(ref sphere);
            IsCollidable = true;
            IsSolidCollider = false;
            Faction = owner.Faction;
            Owner = owner;
            ActorType = ActorType.Weapon;

            // This replaces the scaled cap set above, so the bullet's limit ends at 1200 whatever
            // SpeedScale is.
            MaxVelocity = 1200;
            Drag = 0;
            MovementMode = EMovementMode.Projectile;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        public override void Tick(float elapsedTime)
        {
            base.Tick(elapsedTime);
        }
    }
}
