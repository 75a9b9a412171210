/*
 * Collectible upgrade dropped at another actor. A constructor picks or receives the upgrade type,
 * and Init gives it a matching sprite and launches it outward from the source actor. Touching a
 * player ship plays an effect and credits the upgrade to the game data. The bounds set in Init are
 * replaced when the pickup enters the world.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LanraZo;

namespace CheneyStar
{
    public class Pickup : GameActor 
    {
        public bool Damagable = false;
        public UpgradeType UpgradeType;

        public float Timer = 10.0f;

        public Pickup(GameActor a)
        {
            // About a tenth of rolls give extra energy, but only while EnergyBonus is below 5;
            // otherwise the type is cast from RandomInt(1, 5).
            if (a.GameWorld.Random.RollPercentChance() <= 10 && GameFSM.Singleton.GameData.EnergyBonus < 5)
                UpgradeType = UpgradeType.ExtraEnergy;
            else
                UpgradeType = (UpgradeType)a.GameWorld.Random.RandomInt(1, 5);

            Init(a);
        }

        public Pickup(GameActor a, UpgradeType upgradeType)
        {
            UpgradeType = upgradeType;
            Init(a);
        }

        private void Init (GameActor a)
        {
            // Upgrade types without a case here get no sprite component.
            switch (UpgradeType)
            {
                case UpgradeType.TriShot: AttachComponent(new SpriteComponent(this, "Textures/Sprites/pickup_tri")); break;
                case UpgradeType.Shield: AttachComponent(new SpriteComponent(this, "Textures/Sprites/pickup_shield")); break;
                case UpgradeType.Homing: AttachComponent(new SpriteComponent(this, "Textures/Sprites/pickup_homing")); break;
                case UpgradeType.Spread: AttachComponent(new SpriteComponent(this, "Textures/Sprites/pickup_spread")); break;
                case UpgradeType.Sonic: AttachComponent(new SpriteComponent(this, "Textures/Sprites/pickup_wave")); break;
                case UpgradeType.Fireball: AttachComponent(new SpriteComponent(this, "Textures/Sprites/pickup_fireball")); break;
                case UpgradeType.ExtraEnergy: AttachComponent(new SpriteComponent(this, "Textures/Sprites/pickup_energy")); break;
                case UpgradeType.Bonus: AttachComponent(new SpriteComponent(this, "Textures/Sprites/pickup_surprise")); break;
            }          

            Controller = new PickupController(this);

            Vector3 normal = GameFSM.Singleton.GameWorld.Random.RandomNormal();

            // Spawned 8 units outside the source's bounding radius along a random direction, for
            // example 48 units from its centre for a radius of 40, and launched outward along the
            // same direction at 200 to 900 units per second.
            Transform.Position = a.Transform.Position + normal * (a.Bounds.Radius + 8);
            Velocity = normal * GameFSM.Singleton.GameWorld.Random.RandomFloat(200, 900);

            // Facing points back toward the source actor.
            FaceDir = DestFaceDir = gxTrig.SafeNormalize(a.Transform.Position - Transform.Position);
            Transform.Rotation = Quaternion.Identity;
            Transform.UniScale = 50;

            Health = 100;
            Mass = 0.0001f;

            Color = Color.Purple;

            Faction = Faction.Nuetral;
            ActorType = ActorType.Item;

            MaxVelocity = 200;
            MovementMode = EMovementMode.Projectile;
            FacingMode = EFacingMode.CameraFacing;
            IsTethered = true;
            IsCollidable = true;
            IsSolidCollider = false;

            // The radius matches UniScale for now; OnAddToWorld replaces these bounds.
            BoundingSphere sphere = new BoundingSphere(Vector3.Zero, Transform.UniScale);
            Bounds = new gxBoundingBoxSphere(ref sphere);

            Thrust = 1;
            Restitution = 1;
        }

        public virtual void PlayPickupEffect()
        {
            gxSFXActor.CreateSfxActor(World, "PickupReversePulse", Transform.Position, 8.0f);
        }

        public virtual void PlayDeathEffect()
        {
            gxSFXActor.CreateSfxActor(World, "PickupPulse", Transform.Position, 8.0f);
        }

        protected override void OnAddToWorld(gxWorld world)
        {
            Vector3 scale = Transform.Scale;
            // The radius is half the largest scale component, taken from the scale the pickup has
            // at the moment it is added.
            BoundingSphere sphere = new BoundingSphere(Vector3.Zero, 0.5f*gxMathHelper.LargestComponent(ref scale));
            Bounds = new gxBoundingBoxSphere(ref sphere);

            base.OnAddToWorld(world);
        }  

        public override void Tick(float elapsedTime)
        {
            base.Tick(elapsedTime);
        }


        protected override void OnCollision(gxCollisionResults result)
        {
            GameActor ga = result.CollisionInfo2.Collider.User as GameActor;

            // Only player ships collect it, and base collision handling runs only in that case.
            if (ga != null && ga is PlayerShip)
            {
                PlayPickupEffect();
                GameFSM.Singleton.GameData.AddPickup(UpgradeType);
                base.OnCollision(result);
            }
        }
    }
}
