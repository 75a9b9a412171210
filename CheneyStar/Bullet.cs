/*
 * Sets up projectiles fired by another actor. Each constructor sets BulletType and calls Init.
 * Init copies the owner's position, rotation, velocity, facing and faction, then picks health,
 * speed, collision sphere, visuals and firing sound by type. Types 3 and 4 build an effect
 * component instead of a sprite; after the switch that component is attached and handed to the new
 * WeaponController. PlayImpactEffect spawns a hit effect chosen by the same type, and Tick defers
 * entirely to Weapon.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using CheneyStar;
using LanraZo;

namespace CheneyStar
{
    /// <summary>
    /// Class defining customized bullets.
    /// 
    /// Inherits from Weapon.
    /// Bullet instantiation is as follows:
    /// <list>
    /// <item>
    /// -Player has a gun and when triggered, it creates a bullet.
    /// </item>
    /// <item>
    /// Controller instance created with owner "weapon" , sets several Controller values like mass, position, health, faction, scale,
    /// velocity, max velocity, and drag.  dirLine <see cref="gxLine"/> is defined here.
    /// Bullet Constructor is from base Weapon, and base GameActor.
    /// </item>
    /// <item>
    /// -MoveDir, Facedir, TurnSpeed based on owner.
    /// -bullet type specified.
    /// -specific effects instantiated: sprite/ sound/ particle
    /// -a controller object is made based on gameactor. (this sets the controller for the weapon)
    /// </item>
    /// </list>
    /// 
    /// </summary>
    public class Bullet : Weapon
    {
        /// <summary>
        /// Selects the configuration in Init and the hit effect in PlayImpactEffect, so it must be
        /// set before Init runs, as the constructors do. Values outside 0 to 6 get only the shared
        /// settings: no bounds, no visuals, no sound and no impact effect.
        /// </summary>
        public int BulletType;
        public Vector3 OwnerVelocity = Vector3.Zero;
        /// <summary>
        /// Built only by types 3 and 4. When it is non-null, Init attaches it and gives it to the
        /// WeaponController after the switch.
        /// </summary>
        private gxSFXComponent sfxComp;

        /// <summary>
        /// BulletType stays at its default of 0, and the shot counts as non-primary, so the type 0
        /// firing cue plays.
        /// </summary>
        public Bullet(GameActor owner) : base(owner)
        {
            Init(false);
        }

        public Bullet(GameActor owner, int iType) : base(owner)
        {
            BulletType = iType;
            Init(false);
        }

        /// <summary>
        /// Passing true for bPrimaryBullet suppresses the firing cue and, for types 1 to 4, the
        /// energy drain. Everything else is configured the same way.
        /// </summary>
        public Bullet(GameActor owner, int iType, bool bPrimaryBullet)
            : base(owner)
        {
            BulletType = iType;
            Init(bPrimaryBullet);
        }

        /// <summary>
        /// The shared settings come first so each type case only overrides what differs. For
        /// example, the non-Evil type 0 shot turns DetectedOnlyCollider back off, and type 5
        /// switches FacingMode to follow the movement direction.
        /// </summary>
        public void Init(bool bPrimaryBullet)
        {
            IsTethered = false;
            Mass = 0.0001f;
            IsCollidable = true;
            IsSolidCollider = false;
            ActorType = ActorType.Weapon;
            Drag = 0;
            MovementMode = EMovementMode.Projectile;
            FacingMode = EFacingMode.User;
            IsNotCollidableWithSameFaction = true;
            IgnoreCollidableWithSameFaction = true;
            DetectedOnlyCollider = true;

            // Every type except 6 multiplies its base speed by this factor. With SpeedScale 0.5, a
            // type 1 shot gets MaxVelocity 3000 × 0.5 = 1500.
            float bulletSpeedScale = GameFSM.Singleton.GameData.SpeedScale;

            // Without an owner, the bullet keeps its default transform, velocity and faction, so
            // the faction test in case 0 sees that default.
            if (Owner != null)
            {
                Transform.Position = Owner.Transform.Position;
                Transform.Rotation = Owner.Transform.Rotation;
                Velocity = Owner.Velocity;
                // Move and face directions start from the owner's facing passed through
                // SafeNormalize, so the shot leaves along the direction the owner points.
                MoveDir = DestFaceDir = FaceDir = gxTrig.SafeNormalize(Owner.FaceDir, GameFSM.Singleton.GameData.CameraUp);
                DestFaceDir = Owner.FaceDir;
                Faction = Owner.Faction;
            }

            switch (BulletType)
            {
                case 0:
                    // Type 0 splits by faction. Evil shots are large, slower, sprite-based and
                    // start with zero velocity. Other shots are small, fast additive bolts with
                    // DetectedOnlyCollider turned off.
                    if (Faction == Faction.Evil)
                    {
                        Health = 1.5f;
                        MaxVelocity = 1300 * bulletSpeedScale;
                        Transform.UniScale = 60f;

                        var sphere = (new BoundingSphere(Vector3.Zero, 30));
                        Bounds = new gxBoundingBoxSphere(ref sphere);

                        AttachComponent(new gxSpriteComponent(this, "Objects/Bullet/bullet3"));
                        if (!bPrimaryBullet)
                            gxSound.PlayCue("SFX_Laser_01");
                        Velocity = Vector3.Zero; // this particular weapon is ethereal
                    }
                    else
                    {
                        DetectedOnlyCollider = false;
                        Health = 0.5f;
                        MaxVelocity = 3000 * bulletSpeedScale;
                        var sphere = (new BoundingSphere(Vector3.Zero, 18));
                        Bounds = new gxBoundingBoxSphere(ref sphere);
                        
                        AttachComponent(new AdditiveSpriteComponent(this, "Textures/Sprites/bolt", 128));
                        if (!bPrimaryBullet)
                            gxSound.PlayCue("SFX_Laser_02");
                    }
                    break;

                // Types 1 and 2 differ only in bounding radius (32 against 18), sprite and cue.
                // Each non-primary shot drains 1 energy from GameData.
                case 1:
                    Health = 0.25f;
                    MaxVelocity = 3000 * bulletSpeedScale;
                    var sphere1 = (new BoundingSphere(Vector3.Zero, 32));
                    Bounds = new gxBoundingBoxSphere(ref sphere1);
                    
                    AttachComponent(new AdditiveSpriteComponent(this, "Textures/Sprites/red_flare", 64));
                    if (!bPrimaryBullet)
                    {
                        gxSound.PlayCue("SFX_Shot_02");
                        GameFSM.Singleton.GameData.DrainEnergy(1f);
                    }
                    break;

                case 2:
                    Health = 0.25f;
                    MaxVelocity = 3000 * bulletSpeedScale;
                    var sphere2 = (new BoundingSphere(Vector3.Zero, 18));
                    Bounds = new gxBoundingBoxSphere(ref sphere2);
                    
                    AttachComponent(new AdditiveSpriteComponent(this, "Textures/Sprites/bolt2", 64));
                    if (!bPrimaryBullet)
                    {
                        gxSound.PlayCue("SFX_Shot_03");
                        GameFSM.Singleton.GameData.DrainEnergy(1f);
                    }
                    break;

                // Homing type with zero HomingDelay and TurnSpeed 8.25, and far more health than
                // the other types. It gets no sprite; its visual is the BulletBeam effect
                // component created here.
                case 3:
                    Damage = 1f;
                    Health = 10.5f;
                    HomingDelay = 0f;
                    Homing = true;
                    TurnSpeed = 8.25f;
                    MaxVelocity = 3000 * bulletSpeedScale;

                    var sphere3 = (new BoundingSphere(Vector3.Zero, 18));
                    Bounds = new gxBoundingBoxSphere(ref sphere3);
                    
                    sfxComp = new gxSFXComponent(this, "BulletBeam");
                    if (!bPrimaryBullet)
                    {
                        gxSound.PlayCue("SFX_Laser_03");
                        GameFSM.Singleton.GameData.DrainEnergy(1f);
                    }
                    break;

                // A wide (radius 80), slower shot with DieOnCollision turned off, Damage 10 and
                // one crystal to spawn. Like type 3, it uses an effect component instead of a
                // sprite.
                case 4:
                    DieOnCollision = false;
                    Damage = 10f;
                    Health = 0.25f;
                    MaxVelocity = 1000 * bulletSpeedScale;
                    CrystalSpawnCount = 1;

                    var sphere4 = (new BoundingSphere(Vector3.Zero, 80));
                    Bounds = new gxBoundingBoxSphere(ref sphere4);
                    
                    sfxComp = new gxSFXComponent(this, "Sonic");
                    if (!bPrimaryBullet)
                    {
                        gxSound.PlayCue("SFX_Shot_05");
                        GameFSM.Singleton.GameData.DrainEnergy(1f);
                    }
                    break;

                // Slow shot at 600 × SpeedScale that faces its movement direction and starts with
                // zero velocity, like the Evil type 0 shot.
                case 5:
                    Health = 1.5f;
                    MaxVelocity = 600 * bulletSpeedScale;

                    var sphere5 = (new BoundingSphere(Vector3.Zero, 30));
                    Bounds = new gxBoundingBoxSphere(ref sphere5);
                    
                    AttachComponent(new AdditiveSpriteComponent(this, "Textures/Sprites/bolt3", 64));
                    if (!bPrimaryBullet)
                        gxSound.PlayCue("SFX_Laser_01");
                    FacingMode = EFacingMode.MovingDirFacing;
                    Velocity = Vector3.Zero; // this particular weapon is ethereal
                    break;

                // Type 6 copies the owner's transform and faction again and reads Owner without a
                // null check, so it needs a non-null owner. It is tethered, scaled to 100, skips
                // same-type collisions and deals 10000 damage.
                case 6:
                    AttachComponent(new gxSpriteComponent(this, "Objects/Bullet/bullet2"));
                    DieOnCollision = false;
                    IsNotCollidableWithSameFaction = true;
                    IsNotCollidableWithSameType = true;
                    Transform.Position = Owner.Transform.Position;
                    Transform.Rotation = Owner.Transform.Rotation;
                    Transform.UniScale = 100f;
                    Velocity = Owner.Velocity;
                    MoveDir = FaceDir = Owner.FaceDir;
                    DestFaceDir = Owner.FaceDir;
                    Health = 5f;
                    IsTethered = true;
                    Mass = 0.0001f;
                    Damage = 10000f;

                    MaxVelocity = 800 * bulletSpeedScale;
                    var sphere6 = (new BoundingSphere(Vector3.Zero, 18));
                    Bounds = new gxBoundingBoxSphere(ref sphere6);
                    
                    IsCollidable = true;
                    IsSolidCollider = false;
                    Faction = Owner.Faction;
                    Owner = Owner;
                    ActorType = ActorType.Weapon;
                    IgnoreCollidableWithSameType = true;

                    MaxVelocity = 1200f;
                    Drag = 0f;
                    MovementMode = EMovementMode.Projectile;
                    break;
            }

            // to be re-attached as needed
            Controller = new WeaponController(this);

            // Only cases 3 and 4 set sfxComp, so for every other type nothing is attached here.
            if (sfxComp != null)
            {
                AttachComponent(sfxComp);

                if (Controller != null && Controller is WeaponController)
                {
                    (Controller as WeaponController).SfxComp = sfxComp;
                }
            }
        }

        /// <summary>
        /// Unlike Weapon.PlayImpactEffect, this neither checks nor sets ImpactEffectDelay, so every
        /// call with a world spawns an effect. Types 1 to 4 share the large impact, type 0 picks
        /// red or plain by faction, and types 5, 6 and others show nothing.
        /// </summary>
        public override void PlayImpactEffect()
        {
            if (World != null)
            {
                switch (BulletType)
                {
                    case 0:
                        if (Faction == Faction.Evil)
                        {
                            gxSFXActor.CreateSfxActor(World, "BulletImpact_Red",
                                                      Transform.Position, 8f);
                        }
                        else
                        {
                            gxSFXActor.CreateSfxActor(World, "BulletImpact",
                                                      Transform.Position, 8f);
                        }
                        break;

                    case 1:
                        gxSFXActor.CreateSfxActor(World, "BulletImpactLg",
                                                  Transform.Position, 8f);
                        break;

                    case 2:
                        gxSFXActor.CreateSfxActor(World, "BulletImpactLg",
                                                  Transform.Position, 8f);

                        break;

                    case 3:
                        gxSFXActor.CreateSfxActor(World, "BulletImpactLg",
                                                  Transform.Position, 8f);
                        break;

                    case 4:
                        gxSFXActor.CreateSfxActor(World, "BulletImpactLg",
                                                  Transform.Position, 8f);
                        break;

                    default:
                        break;
                }
            }
        }
        
        /// <summary>
        /// Adds nothing to Weapon.Tick, which counts ImpactEffectDelay down.
        /// </summary>
        public override void Tick(float elapsedTime)
        {
            base.Tick(elapsedTime);
        }
    }
}
