/*
 * Defines the base actor for objects that move over a sphere centred on the origin, plus the
 * player ship built on it. Each Tick turns the actor by its facing mode, moves it by its movement
 * mode, optionally pulls it back onto the sphere, runs the base tick, and then records
 * LastPosition and LastVelocity. Later collisions and tethering read those recorded values.
 * Collision is set up when the actor enters a world: OnAddToWorld builds a collider whose handler
 * forwards to the controller, and static methods filter and bounce pairs of GameActors. PlayerShip
 * adds a model, shield, sound and camera, picks a controller by game mode, and registers event
 * handlers on add and unregisters the same set on remove.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LanraZo;

namespace CheneyStar
{
	/// <summary>
	/// The Thrust, UFOThrust and Projectile modes place the actor at NormalizedPos times the world
	/// radius, so it stays on the sphere's surface; the Velocity mode does so only when IsTethered
	/// is set.
	/// </summary>
	public class GameActor : gxActor
	{
		/// <summary>
		/// Set in OnAddToWorld when the world is a GameWorld and cleared on removal, so it is null
		/// while the actor is outside a world.
		/// </summary>
		public GameWorld GameWorld;
		/// <summary>
		/// When the attacker is an OwnableGameActor, ApplyDamage stores its Owner instead, so
		/// credit goes to whoever owns the projectile.
		/// </summary>
		public GameActor LastAttacker;

		/// <summary>
		/// Returns null when Controller is null or of another type, which is why callers check it
		/// before forwarding.
		/// </summary>
		public GameController GameController
		{
			get
			{
				if(Controller is GameController) return Controller as GameController;
				return null;
			}
		}
		public gxCollisionComponent CollisionComponent;
		/// <summary>
		/// Read only when the collider is built in OnAddToWorld; changing it later does not touch
		/// an existing collider. IsSolidCollider works the same way.
		/// </summary>
		public bool DetectedOnlyCollider = false;
		private bool isCollidable = false;
		/// <summary>
		/// The IsNotCollidable flags only suppress the bounce in ElasticCollision, while the Ignore
		/// flags reject the whole pair in OnGameActorCollisionPred; in both cases either actor
		/// setting the flag is enough.
		/// </summary>
		public bool IsNotCollidableWithSameType = false;
		public bool IsNotCollidableWithSameFaction = false;
		public bool IgnoreCollidableWithSameType = false;
		public bool IgnoreCollidableWithSameFaction = false;
        public bool IsSolidCollider = true;

		/// <summary>
		/// Before the actor is added, the setter only stores the value, and OnAddToWorld uses it to
		/// decide whether to build a collider at all.
		/// </summary>
		public bool IsCollidable
		{
			get { return isCollidable; }
			set
			{
				isCollidable = value;
				if (CollisionComponent != null)
					CollisionComponent.Collider.Active = value;
			}
		}
		public bool IsGodMode = false;
		public ActorType ActorType = ActorType.Other;
		public bool IsDead = false;
		public bool IsDying = false;
		public Faction Faction;
		public float Health;
		public int Difficulty = 0;
		public int Points = 0;
		public bool AdvancedAI = false;
		public int ShotMax = 0;

		public Vector3 NormalizedPos = Vector3.UnitZ;
		public Vector3 FaceDir = Vector3.Up;
		/// <summary>
		/// FaceDir is blended toward this target each tick in UpdateTransformToFacing.
		/// </summary>
		public Vector3 DestFaceDir = Vector3.Up;
		public Vector3 MoveDir = Vector3.UnitZ;

		/// <summary>
		/// Used as a blend fraction per second, clamped to 1: at 4 with a 0.1 s frame, FaceDir
		/// moves 40% of the way to DestFaceDir.
		/// </summary>
		public float TurnSpeed = 4;
		public float MaxVelocity = 64.0f;
		public float Drag = 4.0f;
		public float Acceleration = 8.0f;

		public float Restitution = 0.75f;
		public float Mass = 1.0f;
		public bool Pickups = true;
		public bool CanShoot = true;
		public bool Chainable = true;
		public float ShootRange = 400.0f;
		public float ShootRateMin = 10.0f;
		public float ShootRateVariance = 5.0f;

		public enum EFacingMode
		{
			MovingDirFacing,
			CameraFacing,
			User
		}
		public EFacingMode FacingMode = EFacingMode.MovingDirFacing;	// 0 - Dir Facing ; 1 - Camera Facing; 2 - User
		public enum EMovementMode
		{
			User,
			Thrust,
			UFOThrust,
			Projectile,
			Static,
			Velocity
		}
		public EMovementMode MovementMode = EMovementMode.Thrust;
		public bool IsTethered = false;
		public Vector3 Velocity = Vector3.Zero;
		/// <summary>
		/// LastVelocity and LastPosition are captured at the end of Tick; ElasticCollision uses
		/// LastVelocity as the incoming velocities, and the tether methods skip work when the
		/// position still equals LastPosition.
		/// </summary>
		public Vector3 LastVelocity = Vector3.Zero;
		public Vector3 LastPosition = Vector3.Zero;
		public bool IsColliderReady = false;
		/// <summary>
		/// In Thrust and UFOThrust only zero versus non-zero matters; in Projectile mode it scales
		/// the arc travelled.
		/// </summary>
		public float Thrust = 0.0f;
		public Color Color = Color.White;

		public GameActor()
			: base()
		{
		}
		/// <summary>
		/// Detaches every component, awards points by event only on the first destroy while the
		/// game is in play, disables collision, and runs OnDestroy only if not already destroyed.
		/// </summary>
		public override void Destroy()
		{
			// The loop ends only because DetachComponent removes the component from Components.
			while (Components.Count() > 0)
				DetachComponent(Components[0]);
			if (Points > 0 && !IsDestroyed && GameFSM.Singleton.GameData.GameInPlay)
			{
				if(Chainable)
					gxEventSystem.Event(new gxParamEvent("AddChainPoints", this));
				else
					gxEventSystem.Event(new gxParamEvent("AddPoints", this));
			}
			IsCollidable = false;
			if (!IsDestroyed)
				OnDestroy();
			base.Destroy();
		}
		/// <summary>
		/// The default AI stalks the player; subclasses override it to choose other states.
		/// </summary>
		public virtual GameAIState FindNextAI(GameAIState currentState)
		{
			return new EnemyAI_StalkPlayer(this, 9999.0f);
		}
		/// <summary>
		/// The base version does not change Health itself; it records the attacker and leaves the
		/// damage to the controller.
		/// </summary>
		public virtual void ApplyDamage(float amt, ref Vector3 damagePos, GameActor attacker)
		{
			if (attacker is OwnableGameActor)
				LastAttacker = (attacker as OwnableGameActor).Owner;
			else
				LastAttacker = attacker;
			if (this.GameController != null)
				this.GameController.ApplyDamage(amt, ref  damagePos, attacker);
		}
		/// <summary>
		/// Two separate rolls: an Evil Asteroid that fails the pickup roll falls through to the
		/// else branch and still gets the bonus roll, unless a Doom game is next.
		/// </summary>
		protected virtual void OnDestroy()
		{
			if (
				Faction == Faction.Evil
				&& !(this is CheneyStar)
				&& !(this is Weapon)
				&& Pickups
				&& GameWorld.Random.RollPercentChance() <= GameFSM.Singleton.GameData.PickupChance)
			{
				GameWorld.AddToWorld(new Pickup(this));
			}
			else if (
				this is Asteroid
				&& !GameFSM.Singleton.GameData.DoomGameNext
				&& GameWorld.Random.RollPercentChance() <= GameFSM.Singleton.GameData.BonusChance)
			{
				GameWorld.AddToWorld(new Pickup(this, UpgradeType.Bonus));
			}
		}
		/// <summary>
		/// Installed as the collider's CollisionHandler in OnAddToWorld.
		/// </summary>
		protected virtual void OnCollision(gxCollisionResults result)
		{
			if (this.GameController != null)
				this.GameController.OnCollision(result);
		}
		/// <summary>
		/// The pair bounces only when both colliders are solid; a detected-only or non-solid
		/// collider still reports the collision without any bounce.
		/// </summary>
		public static void OnGameActorCollision(gxCollisionResults result)
		{
			if (result.CollisionInfo1.Collider.Solid
				&& result.CollisionInfo2.Collider.Solid)
				ElasticCollision(result);
		}
		/// <summary>
		/// Returning false drops the pair, e.g. two actors of the same ActorType when either one
		/// sets IgnoreCollidableWithSameType.
		/// </summary>
		public static bool OnGameActorCollisionPred(gxCollider c1, gxCollider c2)
		{
			var a1 = c1.User as GameActor;
			var a2 = c2.User as GameActor;
			if (a1.IgnoreCollidableWithSameType || a2.IgnoreCollidableWithSameType)
				if (a1.ActorType == a2.ActorType)
					return false;
			if (a1.IgnoreCollidableWithSameFaction || a2.IgnoreCollidableWithSameFaction)
				if (a1.Faction == a2.Faction)
					return false;
			return true;
		}
		/// <summary>
		/// Computes the new velocities from the last recorded velocities and masses, damps them by
		/// each actor's restitution, then pushes the bodies apart by the offset between the two
		/// collision points.
		/// </summary>
		public static void ElasticCollision(gxCollisionResults result)
		{
			var a1 = result.CollisionInfo1.Collider.User as GameActor;
			var a2 = result.CollisionInfo2.Collider.User as GameActor;

			if (a1 is CheneyStar || a2 is CheneyStar)
				return;

			if (a1.IsNotCollidableWithSameType || a2.IsNotCollidableWithSameType)
				if (a1.ActorType == a2.ActorType)
					return;

			if (a1.IsNotCollidableWithSameFaction || a2.IsNotCollidableWithSameFaction)
				if (a1.Faction == a2.Faction)
					return;

			gxElasticCollision.ElasticCollision3D(
				a1.Transform.Position,
				a2.Transform.Position,
				a1.LastVelocity,
				a2.LastVelocity,
				a1.Mass,
				a2.Mass,
				out a1.Velocity,
				out a2.Velocity);
			// With the default 0.75, each actor keeps three quarters of its post-bounce speed.
			a1.Velocity *= a1.Restitution;
			a2.Velocity *= a2.Restitution;

			// Alteration
			var p1 = a1.Transform.Position;
			var p2 = a2.Transform.Position;

			// The heavier actor stays put and only the lighter one is moved. With equal masses
			// each moves the full offset in opposite directions, e.g. masses 2 and 1 move only a2
			// by CollisionPt1 minus CollisionPt2.
			if (a1.Mass > a2.Mass)
			{
				p2 += result.CollisionInfo1.CollisionPt - result.CollisionInfo2.CollisionPt;
				a2.Transform.Position = p2;
			}
			else if (a1.Mass == a2.Mass)
			{
				p1 += result.CollisionInfo2.CollisionPt - result.CollisionInfo1.CollisionPt;
				a1.Transform.Position = p1;
				p2 += result.CollisionInfo1.CollisionPt - result.CollisionInfo2.CollisionPt;
				a2.Transform.Position = p2;
			}
			else
			{
				p1 += result.CollisionInfo2.CollisionPt - result.CollisionInfo1.CollisionPt;
				a1.Transform.Position = p1;
			}
		}

		protected override void OnAddToWorld(gxWorld world)
		{
			// A non-null world that is not a GameWorld leaves GameWorld unchanged.
			if (world is GameWorld)
				this.GameWorld = world as GameWorld;
			else if (world == null)
				this.GameWorld = null;
			// The collider is built once per add to a world; IsColliderReady prevents a second
			// component while the actor stays in a world.
			if (IsCollidable && !IsColliderReady)
			{
				IsColliderReady = true;
				CollisionComponent = new gxCollisionComponent(this);
				CollisionComponent.Collider.CollisionHandler = this.OnCollision;
				CollisionComponent.Collider.User = this;
				CollisionComponent.Collider.Solid = IsSolidCollider;
				CollisionComponent.Collider.DetectedOnly = DetectedOnlyCollider;
				CollisionComponent.Collider.Active = isCollidable;
				AttachComponent(CollisionComponent);
			}
			base.OnAddToWorld(world);
		}
		/// <summary>
		/// Detaches the collider and resets IsColliderReady so the next add builds a new one. The
		/// CollisionComponent field still refers to the old component.
		/// </summary>
		protected override void OnRemoveFromWorld(gxWorld world)
		{
			this.GameWorld = null;
			if (CollisionComponent != null)
				DetachComponent(CollisionComponent);
			IsColliderReady = false;
			base.OnRemoveFromWorld(world);
		}

		public override void Tick(float elapsedTime)
		{
			// A NaN X coordinate stops the tick with an exception instead of letting the bad
			// position keep moving.
			if (float.IsNaN(Transform.Position.X))
			{
				throw new InvalidOperationException();
			}

			switch (FacingMode)
			{
				case (EFacingMode.MovingDirFacing):
					UpdateTransformToFacing(elapsedTime);
					break;
				case (EFacingMode.CameraFacing):
					UpdateTransformToCameraFacing();
					break;
				case (EFacingMode.User):
					break;
			}

			// The User and Static modes fall through here with no movement.
			switch (MovementMode)
			{
				case (EMovementMode.Thrust):
					UpdateMovement_Thrust(elapsedTime);
					break;
				case (EMovementMode.Projectile):
					UpdateMovement_Projectile(elapsedTime);
					break;
				case (EMovementMode.Velocity):
					Transform.Position += Velocity * elapsedTime;
					break;
				case (EMovementMode.UFOThrust):
					UpdateMovement_UFOThrust(elapsedTime);
					break;
			}

			// Restrain to surface of the world.
			if (IsTethered)
			{
				this.TetherToOrigin();
			}

			// Fall threw to parent
			base.Tick(elapsedTime);

			// Recorded after base.Tick, so next frame's tether check and collisions compare
			// against the final position and velocity.
			LastPosition = Transform.Position;
			LastVelocity = Velocity;
		}

		/// <summary>
		/// Rotates the position about the origin by an arc angle toward MoveDir: MaxVelocity 64,
		/// Thrust 1, a 0.5 s frame and radius 320 give 0.1 radians. It then adds Velocity as drift
		/// and tethers back onto the sphere.
		/// </summary>
		public void UpdateMovement_Projectile(float fElapsed)
		{
			// Move the ship
			float fAngle = MaxVelocity * fElapsed * Thrust / (base.World as GameWorld).Radius;

			// Update our movement direction
			Vector3 v0 = NormalizedPos = Transform.Position.SafeNormalize();
			Vector3 v1 = MoveDir;
			Vector3 rotationAxis = Vector3.Cross(v0, v1);

			// Build a matrix from our rotation
			Matrix rotMat = Matrix.CreateFromAxisAngle(rotationAxis, fAngle);

			// Apply the rotation to our position
			NormalizedPos = Vector3.Transform(NormalizedPos, rotMat);
			Transform.Position = NormalizedPos * (base.World as GameWorld).Radius;
			Transform.Position += Velocity * fElapsed;
			this.TetherToOrigin();
		}
		/// <summary>
		/// Drag is subtracted every frame, even while thrusting. Thrust adds MoveDir times
		/// Acceleration times elapsed time, speed is clamped to MaxVelocity, and the position then
		/// rolls along the velocity direction. For example, speed 100 with Drag 10 over 0.1 s
		/// becomes 99 before thrust.
		/// </summary>
		public void UpdateMovement_Thrust(float fElapsed)
		{
			// Apply Conservation
			float fSpeed = Velocity.Length();
			// Fallback direction so a stationary actor still has a direction to rotate about.
			Vector3 vVelocityNormalized = Vector3.UnitZ;
			if (fSpeed > 0.0f)
				vVelocityNormalized = Velocity / fSpeed;
			if (fSpeed > 0.0f)
				fSpeed = Math.Max(fSpeed - fElapsed * Drag, 0.0f);

			// Apply Thrust
			if (Thrust != 0.0f)
			{
				Velocity = (vVelocityNormalized * fSpeed) + MoveDir * Acceleration * fElapsed;

				fSpeed = Velocity.Length();
				vVelocityNormalized = Velocity / fSpeed;

				if (fSpeed > MaxVelocity)
				{
					Velocity = vVelocityNormalized * MaxVelocity;
					fSpeed = MaxVelocity;
				}
			}
			else
			{
				Velocity = (vVelocityNormalized * fSpeed);
			}

			// Move the ship
			float fAngle = fSpeed / (base.World as GameWorld).Radius * fElapsed;

			// Update our movement direction
			Vector3 v0 = NormalizedPos = Transform.Position.SafeNormalize();
			Vector3 v1 = vVelocityNormalized;
			Vector3 rotationAxis = Vector3.Cross(v0, v1);

			// Build a matrix from our rotation
			Matrix rotMat = Matrix.CreateFromAxisAngle(rotationAxis, fAngle);

			// Apply the rotation to our position
			NormalizedPos = Vector3.Transform(NormalizedPos, rotMat);
			Transform.Position = NormalizedPos * (base.World as GameWorld).Radius;
		}

		/// <summary>
		/// Same as UpdateMovement_Thrust, except drag applies only while Thrust is zero, so a
		/// thrusting UFO loses no speed to drag.
		/// </summary>
		public void UpdateMovement_UFOThrust(float fElapsed)
		{
			// Apply Conservation
			float fSpeed = Velocity.Length();
			Vector3 vVelocityNormalized = Vector3.UnitZ;
			if (fSpeed > 0.0f)
				vVelocityNormalized = Velocity / fSpeed;

			// Apply Thrust
			if (Thrust != 0.0f)
			{
				Velocity = (vVelocityNormalized * fSpeed) + MoveDir * Acceleration * fElapsed;

				fSpeed = Velocity.Length();
				vVelocityNormalized = Velocity / fSpeed;

				if (fSpeed > MaxVelocity)
				{
					Velocity = vVelocityNormalized * MaxVelocity;
					fSpeed = MaxVelocity;
				}
			}
			else
			{
				if (fSpeed > 0.0f)
					fSpeed = Math.Max(fSpeed - fElapsed * Drag, 0.0f);
				Velocity = (vVelocityNormalized * fSpeed);
			}

			// Move the ship
			float fAngle = fSpeed / (base.World as GameWorld).Radius * fElapsed;

			// Update our movement direction
			Vector3 v0 = NormalizedPos = Transform.Position.SafeNormalize();
			Vector3 v1 = vVelocityNormalized;
			Vector3 rotationAxis = Vector3.Cross(v0, v1);

			// Build a matrix from our rotation
			Matrix rotMat = Matrix.CreateFromAxisAngle(rotationAxis, fAngle);

			// Apply the rotation to our position
			NormalizedPos = Vector3.Transform(NormalizedPos, rotMat);
			Transform.Position = NormalizedPos * (base.World as GameWorld).Radius;
		}

		/// <summary>
		/// Builds a rotation whose forward is FaceDir and whose up is the outward surface normal,
		/// so the model lies flat on the sphere.
		/// </summary>
		public void SetFacingDirection(Vector3 FaceDir)
		{
			Matrix mat = Matrix.CreateWorld(Vector3.Zero, FaceDir, Transform.Position.SafeNormalize());
			Transform.Rotation = Quaternion.CreateFromRotationMatrix(mat);
		}

		public void UpdateTransformToCameraFacing()
		{
			// Skipped at the origin, where the outward normal is undefined.
			if (Transform.Position != Vector3.Zero)
			{
				FaceDir = DestFaceDir = GameFSM.Singleton.GameData.CameraUp;
				SetFacingDirection(FaceDir);
			}
		}

		/// <summary>
		/// Clamping the blend to 1 makes a long frame snap straight to DestFaceDir instead of
		/// overshooting. The Forward check is an exact float comparison.
		/// </summary>
		public void UpdateTransformToFacing(float fElapsed)
		{
			if (Transform.Position != Vector3.Zero
				&& FaceDir != Vector3.Zero)
			{
				if (Transform.Matrix.Forward != DestFaceDir)
				{
					// interpolate towards the desired gaze vector
					float fLerpPct = Math.Max(0.0f, Math.Min(1.0f, fElapsed * TurnSpeed));
					FaceDir = (FaceDir * (1.0f - fLerpPct) + DestFaceDir * fLerpPct).SafeNormalize();
					SetFacingDirection(FaceDir);
				}
			}
		}

		/// <summary>
		/// Projects the vector onto the sphere using GameFSM's world radius; a zero vector is left
		/// as is.
		/// </summary>
		public static void TetherToOrigin(ref Vector3 v)
		{
			if (v != Vector3.Zero)
			{
				v = v.SafeNormalize() * GameFSM.Singleton.GameWorld.Radius;
			}
		}

		/// <summary>
		/// Uses this actor's GameWorld, which is null while the actor is out of a world.
		/// </summary>
		public void TetherToOrigin()
		{
			// If we have moved then apply tether again.
			if (Transform.Position != Vector3.Zero
				&& Transform.Position != LastPosition)
			{
				NormalizedPos = Transform.Position.SafeNormalize();
				Transform.Position = NormalizedPos * GameWorld.Radius;
			}
		}
		/// <summary>
		/// Keeps the actor fRadius from the other actor, then points Velocity along this frame's
		/// step from LastPosition while keeping its speed.
		/// </summary>
		public void TetherToActor(GameActor actor, float fRadius)
		{
			if (Transform.Position != Vector3.Zero
				&& Transform.Position != LastPosition)
			{
				Vector3 dir = (Transform.Position - actor.Transform.Position).SafeNormalize();
				Vector3 newPos = actor.Transform.Position + (dir * fRadius);
				Transform.Position = newPos;
				Vector3 normDelta = (newPos - LastPosition).SafeNormalize();
				Velocity = normDelta * Velocity.Length();
			}
		}
		/// <summary>
		/// With bChangeVelocity set, Amount is added to Velocity toward the surface point in the
		/// direction of v. Otherwise the position rotates about the origin by Amount divided by
		/// Radius radians, i.e. it moves Amount along the arc toward v.
		/// </summary>
		public void MoveTowards(Vector3 v, float Amount, bool bChangeVelocity)
		{
			Vector3 DeltaV = v - this.Transform.Position;
			if (bChangeVelocity)
			{
				Vector3 newV = DeltaV.SafeNormalize() * GameWorld.Radius;
				Vector3 newVel = (newV - Transform.Position).SafeNormalize();
				Vector3 newVelAmt = newVel * Amount;
				Velocity += newVelAmt;
			}
			else
			{
				float fDistance = Amount;
				float fAngle = fDistance / (base.World as GameWorld).Radius;

				// Update our movement direction
				NormalizedPos = Transform.Position.SafeNormalize();
				Vector3 v1 = DeltaV.SafeNormalize();
				Vector3 rotationAxis = Vector3.Cross(NormalizedPos, v1);

				// Build a matrix from our rotation
				Matrix rotMat = Matrix.CreateFromAxisAngle(rotationAxis, fAngle);

				// Apply the rotation to our position
				Transform.Position = Vector3.Transform(Transform.Position, rotMat);
			}
		}

		/// <summary>
		/// Projects a point one DestFaceDir step ahead onto the sphere and takes the direction to
		/// it, so the target facing follows the curved surface.
		/// </summary>
		public void FixupDestFacingDirection()
		{
			Vector3 newPos = Transform.Position + DestFaceDir;
			newPos = Vector3.Normalize(newPos) * GameFSM.Singleton.GameWorld.Radius;
			DestFaceDir = Vector3.Normalize(newPos - Transform.Position);
		}
		/// <summary>
		/// Same projection as FixupDestFacingDirection, but for any direction, and the result is
		/// returned instead of stored.
		/// </summary>
		public Vector3 FixupDestDirection(Vector3 dir)
		{
			Vector3 newPos = Transform.Position + dir;
			newPos = Vector3.Normalize(newPos) * GameFSM.Singleton.GameWorld.Radius;
			return Vector3.Normalize(newPos - Transform.Position);
		}
	}

	public class PlayerShip : GameActor
	{
		public const float kRestitution = 0.75f;
		public gxGamePad GamePad;
		public CameraComponent Camera;
		private gxSFXComponent sfx;
		private gxSFXComponent sfx2;
		private gxSFXComponent sfx3;
		/// <summary>
		/// Starts true so the first tick without thrust pauses the thruster emitter.
		/// </summary>
		private bool bThrustingOn = false;
        public AdditiveSpriteComponent Shield;
		/// <summary>
		/// Shield alpha in 0..1, ramping up or down at one unit per second.
		/// </summary>
		private float fShield = 0;
		private GameMode CurrGameMode;

		public Vector3 InterestPoint = Vector3.Zero;

		public PlayerShip(GameMode gameMode, gxGamePad gamePad)
			: base()
		{
			gxModelComponent model_component = new gxModelComponent(this
				, "Models/spaceship01"
				, "Material/playership");
			Transform.UniScale = 1.0f;
			AttachComponent(model_component);
            Shield = new AdditiveSpriteComponent(this, "Textures/Sprites/bubble", 64);
            AttachComponent(Shield);
			sfx = new gxSFXComponent(this, "Player_Thruster");
			AttachComponent(sfx);
			// Fixed bounding sphere of radius 18 around the ship's origin.
			BoundingSphere sphere = new BoundingSphere(Vector3.Zero, 18.0f);
			Bounds = new gxBoundingBoxSphere(ref sphere);
			Transform.Position = Vector3.Zero;
			CurrGameMode = gameMode;

			Color = Color.Blue;
			ResetState();
			GamePad = gamePad;

			bThrustingOn = true;
		}
		/// <summary>
		/// Restores the player's movement and collision settings; with SpeedScale 1.5, Acceleration
		/// and MaxVelocity both become 1200.
		/// </summary>
		public void ResetState()
		{
			float SpeedScale = GameFSM.Singleton.GameData.SpeedScale;
			IsCollidable = true;
			MovementMode = GameActor.EMovementMode.Thrust;
			IsTethered = true;
			Drag = 10.0f;
			Acceleration = 800.0f * SpeedScale;
			MaxVelocity = 800.0f * SpeedScale;
			Restitution = PlayerShip.kRestitution;
			Health = 1.0f;
			TurnSpeed = 8;

			ActorType = ActorType.Ship;
			Faction = Faction.Player01;
		}
        public void AddCrystal()
        {
			GameFSM.Singleton.GameData.AddBomb(1);
        }
		/// <summary>
		/// Reuses an existing camera on re-add and creates a controller only if none exists yet.
		/// The same five event handlers are registered here and unregistered in OnRemoveFromWorld,
		/// so adds and removes stay paired.
		/// </summary>
		protected override void OnAddToWorld(gxWorld world)
		{
			// Setup our camera parameters.
			Camera = FindComponentByType(typeof(CameraComponent)) as CameraComponent;
			if (Camera == null)
			{
				Camera = new CameraComponent(this);
				AttachComponent(Camera);
			}
			if (Controller == null)
			{
				if (CurrGameMode == GameMode.Doom)
				{
					Controller = new DoomPlayerController(this, Camera.View);
					(Controller as DoomPlayerController).FSM.NextState = new DoomPlayer_WaitForStart(this);
				}
				else
				{
					Controller = new PlayerController(this, Camera.View);
				}
			}
			// Announces the player, together with the camera view, to listeners of RegisterPlayer.
			gxEventSystem.Event(new gxParamListEvent("RegisterPlayer", this, Camera.View));
			gxEventSystem.RegisterEvent("ReadyPlay", OnReadyPlay);
			gxEventSystem.RegisterEvent("StartPlay", OnStartPlay);
			gxEventSystem.RegisterEvent("WarpIn", OnWarpIn);
			gxEventSystem.RegisterEvent("WarpOut", OnWarpOut);
			gxEventSystem.RegisterEvent("CheneyRoar", OnCheneyRoar);

			base.OnAddToWorld(world);
		}
		protected override void OnRemoveFromWorld(gxWorld world)
		{
			gxEventSystem.UnregisterEvent("ReadyPlay", OnReadyPlay);
			gxEventSystem.UnregisterEvent("StartPlay", OnStartPlay);
			gxEventSystem.UnregisterEvent("WarpIn", OnWarpIn);
			gxEventSystem.UnregisterEvent("WarpOut", OnWarpOut);
			gxEventSystem.UnregisterEvent("CheneyRoar", OnCheneyRoar);
			gxEventSystem.Event(new gxParamListEvent("UnregisterPlayer", this));
			base.OnRemoveFromWorld(world);
		}

		/// <summary>
		/// Base movement runs first. The shield then fades: at 0.25 s frames it goes from 0 to
		/// fully opaque in four ticks. The thruster sound is paused or resumed only when its state
		/// changes.
		/// </summary>
		public override void Tick(float elapsedTime)
		{
			// Update base
			base.Tick(elapsedTime);

			// Update Shield
			if (GameFSM.Singleton.GameData.UpgradeType == UpgradeType.Shield && GameFSM.Singleton.GameData.HasEnergy())
				fShield = Math.Min(1.0f, fShield + elapsedTime);
			else
				fShield = Math.Max(0.0f, fShield - elapsedTime);
			// Keeps the shield's RGB and replaces only its alpha.
			Shield.Color = new Color(Shield.Color, fShield);

			// Handle sound
			if (Thrust > 0.0f && !bThrustingOn && IsVisible)
			{
				sfx.PauseEmitter(false);
				bThrustingOn = true;
			}
			else if ((Thrust == 0.0f || !IsVisible) && bThrustingOn)
			{
				sfx.PauseEmitter(true);
				bThrustingOn = false;
			}
		}
		/// <summary>
		/// Leaves InterestPoint unchanged when no actor matches GameHelper.IsCheneyStar.
		/// </summary>
		public void SetInterestToCheneyStar()
		{
			float distance;
			GameActor cheneyStar = GameWorld.FindClosest(Transform.Position, GameHelper.IsCheneyStar, out distance);
			if (cheneyStar != null)
			{
				InterestPoint = cheneyStar.Transform.Position;
			}
		}
		/// <summary>
		/// Each play event sets the controller's next state, choosing the Doom or normal variant by
		/// the game mode fixed in the constructor.
		/// </summary>
		protected void OnReadyPlay(gxEvent e)
		{
			if (CurrGameMode == GameMode.Doom)
				(Controller as DoomPlayerController).FSM.NextState = new DoomPlayer_WaitForStart(this);
			else
				(GameController as GameAIController).FSM.NextState = new Player_WaitForStart(this);
		}
		protected void OnStartPlay(gxEvent e)
		{
			if (CurrGameMode == GameMode.Doom)
				(GameController as GameAIController).FSM.NextState = new DoomPlayer_User(this, (Controller as DoomPlayerController).View);
			else
				(GameController as GameAIController).FSM.NextState = new Player_User(this, (Controller as PlayerController).View);
		}
		/// <summary>
		/// WarpIn and WarpOut are ignored in Doom mode.
		/// </summary>
		protected void OnWarpIn(gxEvent e)
		{
			if (CurrGameMode == GameMode.Doom)
				return;
			(GameController as GameAIController).FSM.NextState = new Player_WarpIn(this);
		}
		protected void OnWarpOut(gxEvent e)
		{
			if (CurrGameMode == GameMode.Doom)
				return;
			(GameController as GameAIController).FSM.NextState = new Player_WarpOut(this);
		}
		/// <summary>
		/// Shakes the camera only if one has been set, which happens in OnAddToWorld.
		/// </summary>
		protected void OnCheneyRoar(gxEvent e)
		{
			if(Camera != null)
				Camera.Shake();
		}
	}
}
