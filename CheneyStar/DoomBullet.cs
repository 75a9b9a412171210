/*
 * Configures a straight-moving or homing projectile according to an integer bullet type. Init
 * copies position, rotation, facing and faction from the owner, then a switch on BulletType sets
 * health, speed scaled by the game's SpeedScale, bounding sphere and sprite or sound component;
 * for non-primary shots it also plays a firing cue and, for types 1 to 4, drains one energy. A
 * DoomBulletController is attached last, and PlayImpactEffect spawns an impact effect chosen by
 * type and faction.
 */
using LanraZo;
using Microsoft.Xna.Framework;

namespace CheneyStar
{
	/// <summary>
	/// Represents bullet that goes in one direction.
	/// </summary>
	public class DoomBullet : DoomBulletBase
	{
		/// <summary>
		/// Only type 3 creates this component; it is attached after the controller exists so the
		/// controller can be handed it.
		/// </summary>
		gxSFXComponent sfxComp;

		public int BulletType;
		public Vector3 OwnerVelocity = Vector3.Zero;

		public DoomBullet(GameActor owner) : base(owner) {
			Init(false);
		}

		public DoomBullet(GameActor owner, int iType) : base(owner) {
			BulletType = iType;
			Init(false);
		}

		public DoomBullet(GameActor owner, int iType, bool bPrimaryBullet)
			: base(owner)
		{
			BulletType = iType;
			Init(bPrimaryBullet);
		}


		/// <summary>
		/// Must run after BulletType is set, since the switch reads it; the owner's values are
		/// copied only when Owner is not null.
		/// </summary>
		public void Init(bool bPrimaryBullet)
		{
			IsTethered = false;
			Mass = 0.0001f;
			IsCollidable = true;
			IsSolidCollider = false;
			IsNotCollidableWithSameFaction = true;
			IgnoreCollidableWithSameFaction = true;
			DetectedOnlyCollider = true;
			ActorType = ActorType.Weapon;
			Drag = 0;
			MovementMode = EMovementMode.User;
			FacingMode = EFacingMode.User;


			// Speeds below are multiplied by this, so with a scale of 1.5 a type 1 bullet's top
			// speed is 450.
			float GameSpeedScale = GameFSM.Singleton.GameData.SpeedScale;
			if (Owner != null)
			{
				Transform.Position = Owner.Transform.Position;
				Transform.Rotation = Owner.Transform.Rotation;
				Velocity = Vector3.Zero;
				MoveDir = DestFaceDir = FaceDir = Owner.FaceDir;
				DestFaceDir = Owner.FaceDir;
				Faction = Owner.Faction;
			}

			switch (BulletType)
			{
				case 0:
					// Type 0 differs by faction: Evil shots are slow, large and durable, while
					// others are fast small bolts with health 0.5 that clear DetectedOnlyCollider.
					if (Faction == Faction.Evil)
					{
						Health = 4;
						MaxVelocity = 300 * GameSpeedScale;
						Transform.UniScale = 60;
						BoundingSphere s0 = new BoundingSphere(Vector3.Zero, 30.0f);
						Bounds = new gxBoundingBoxSphere(ref s0);
						AttachComponent(new gxSpriteComponent(this, "Objects/Bullet/bullet3"));
						if (!bPrimaryBullet)
						{
							gxSound.PlayCue("SFX_Laser_01");
						}
					} else {
						Health = 0.5f;
						MaxVelocity = 3000 * GameSpeedScale;
						DetectedOnlyCollider = false;
						BoundingSphere s = new BoundingSphere(Vector3.Zero, 18.0f);
						Bounds = new gxBoundingBoxSphere(ref s);
						AttachComponent(new AdditiveSpriteComponent(this, "Textures/Sprites/bolt", 128));
						if (!bPrimaryBullet)
						{
							gxSound.PlayCue("SFX_Laser_02");
						}
					}
					break;
				case 1:
					Health = 4;
					MaxVelocity = 300 * GameSpeedScale;
					BoundingSphere s1 = new BoundingSphere(Vector3.Zero, 32.0f);
					Bounds = new gxBoundingBoxSphere(ref s1);
					AttachComponent(new AdditiveSpriteComponent(this, "Textures/Sprites/bullet02", 64));
					if (!bPrimaryBullet)
					{
						gxSound.PlayCue("SFX_Shot_02");
						GameFSM.Singleton.GameData.DrainEnergy(1);
					}
					break;
				case 2:
					Health = 4;
					MaxVelocity = 300 * GameSpeedScale;
					BoundingSphere s2 = new BoundingSphere(Vector3.Zero, 22.0f);
					Bounds = new gxBoundingBoxSphere(ref s2);
					AttachComponent(new AdditiveSpriteComponent(this, "Textures/Sprites/bolt3", 64));
					if (!bPrimaryBullet)
					{
						gxSound.PlayCue("SFX_Shot_03");
						GameFSM.Singleton.GameData.DrainEnergy(1);
					}
					break;
				// Type 3 homes with no start delay, and its only component is the BulletBeam
				// effect attached after the switch.
				case 3:
					Damage = 1.0f;
					Health = 5;
					HomingDelay = 0.0f;
					Homing = true;
					TurnSpeed = 0.5f;
					MaxVelocity = 300 * GameSpeedScale;
					BoundingSphere s3 = new BoundingSphere(Vector3.Zero, 18.0f);
					Bounds = new gxBoundingBoxSphere(ref s3);
					sfxComp = new gxSFXComponent(this,"BulletBeam");
					if (!bPrimaryBullet)
					{
						gxSound.PlayCue("SFX_Laser_03");
						GameFSM.Singleton.GameData.DrainEnergy(1);
					}
					break;
				// Type 4 survives collisions, homes at half the turn speed of type 3, moves at
				// half the usual speed and carries a CrystalSpawnCount of 1.
				case 4:
					DieOnCollision = false;
					Damage = 1.0f;
					Health = 10;
					Homing = true;
					TurnSpeed = 0.25f;
					MaxVelocity = 150 * GameSpeedScale;
					CrystalSpawnCount = 1;
					BoundingSphere s4 = new BoundingSphere(Vector3.Zero, 32.0f);
					Bounds = new gxBoundingBoxSphere(ref s4);
					AttachComponent(new AdditiveSpriteComponent(this, "Textures/Sprites/fireball", 72));
					if (!bPrimaryBullet)
					{
						gxSound.PlayCue("SFX_Shot_05");
						GameFSM.Singleton.GameData.DrainEnergy(1);
					}
					break;
			}

			// Any BulletType outside 0 to 4 skips the switch and keeps only the base defaults, but
			// still gets a controller.
			Controller = new DoomBulletController(this);

			if (sfxComp != null)
			{
				AttachComponent(sfxComp);
				if (Controller != null && Controller is DoomBulletController)
				{
					(Controller as DoomBulletController).SfxComp = sfxComp;
				}
			}
		}

		/// <summary>
		/// Only type 0 follows faction; types 1 to 4 always use the red impact, and other types
		/// spawn nothing.
		/// </summary>
		public override void PlayImpactEffect()
		{
			if (World != null)
			{
				switch ((int)BulletType)
				{
					default:
						break;
					case 0:
						if (Faction == Faction.Evil)
							gxSFXActor.CreateSfxActor(World, "BulletImpact_Red", Transform.Position, 8.0f);
						else 
							gxSFXActor.CreateSfxActor(World, "BulletImpact", Transform.Position, 8.0f);
						break;
					case 1:
						gxSFXActor.CreateSfxActor(World, "BulletImpact_Red", Transform.Position, 8.0f);
						break;
					case 2:
						gxSFXActor.CreateSfxActor(World, "BulletImpact_Red", Transform.Position, 8.0f);
						break;
					case 3:
						gxSFXActor.CreateSfxActor(World, "BulletImpact_Red", Transform.Position, 8.0f);
						break;
					case 4:
						gxSFXActor.CreateSfxActor(World, "BulletImpact_Red", Transform.Position, 8.0f);
						break;
				}
			}
		}

		public override void Tick(float elapsedTime)
		{
			base.Tick(elapsedTime);
		}
	}
}
