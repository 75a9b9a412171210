/*
 * Asteroids are static, collidable model actors. The parameterless constructor places one at the
 * world radius along a random vector, with a random size of 30 to 120 and health half that size.
 * The second constructor spawns a half-size child next to a parent along a given direction. A
 * static counter follows adds to and removals from the world. Hits record the contact point and
 * build up shake time, and ReleaseCrystal rerolls the release value and adds a Crystal made from
 * this asteroid.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LanraZo;
using LanraZo.UI;

namespace CheneyStar
{
	/// <summary>
	/// Summary description for Asteroid.
	/// </summary>
	public class Asteroid : GameActor
	{
		public float MaxHealth			= 10;
		public float NextItemReleaseVal	= 0f;
		public float MinItemReleaseVal	= 1f;
		public float MaxItemReleaseVal	= 4f;

		public Vector3	LastHitLocation		= Vector3.Zero;
		public Vector3	RootPosition		= Vector3.Zero;
		public Vector3	ShakeVector			= Vector3.Zero;
		public float	ShakeTimer			= 0f;
		public float	ShakingTime			= 0f;

		public float	ThinkTimer			= 0f;

		public static int NumAsteroidsInWorld = 0;

		public bool IsMined = false;

		//-----------------------------------
		public Asteroid() : base()
		{
			gxRandom Rand = GameFSM.Singleton.GameWorld.Random;

			string model ="Objects/Asteroid/asteroid01";

			AttachComponent(new gxModelComponent(this, model));

			Vector3 rad = Rand.RandomNormal();
			Transform.Position	= rad * GameFSM.Singleton.GameWorld.Radius;
			Transform.Rotation	= Quaternion.CreateFromYawPitchRoll(Rand.RandomRadian(), Rand.RandomRadian(), Rand.RandomRadian());
            Transform.UniScale	= Rand.RandomFloat(30f, 120f);

			FaceDir		= Matrix.CreateFromAxisAngle(rad, Rand.RandomRadian()).Right;
			DestFaceDir	= FaceDir;

			// Health comes from the random scale, truncated: a scale of 91 gives 45.5, which
			// becomes 45.
			MaxHealth = Health = (int)(Transform.UniScale / 2);

			Mass		= 50000f;
			MaxVelocity = 64f;
			MovementMode = GameActor.EMovementMode.Static;
			FacingMode = EFacingMode.User;
			Color = Color.DarkGray;
			IsCollidable = true;
			BoundingSphere sphere = new BoundingSphere(Vector3.Zero, Transform.UniScale);
			// The radius equals the scale for now; OnAddToWorld replaces these bounds.
			Bounds = new gxBoundingBoxSphere(ref sphere);

			ResetReleaseVal();

			Controller = new AsteroidController(this);
		}
		//-----------------------------------
		public Asteroid(Asteroid asteroid, Vector3 dir) : base()
		{
			gxRandom Rand = GameFSM.Singleton.GameWorld.Random;

			// Attach render subscription
			string model ="Objects/Asteroid/asteroid01";
			AttachComponent(new gxModelComponent(this, model));

			// Attach AI/-Controller
			Controller = new AsteroidController(this);

			// Set initial asteroid properties
			Transform.Position	= asteroid.Transform.Position + (dir * asteroid.Transform.UniScale*0.6f);
			Transform.Rotation	= Quaternion.CreateFromYawPitchRoll(Rand.RandomRadian(), Rand.RandomRadian(), Rand.RandomRadian());
			Transform.UniScale	= asteroid.Transform.UniScale * 0.5f;

			// Set sane velocity direction
			FaceDir		= dir;
			DestFaceDir	= dir;

			// The child's health is a quarter of its own scale: a parent of 100 gives a child of
			// 50 and health 12, since 12.5 is truncated.
			MaxHealth = Health = (int)(Transform.UniScale / 4);

			Mass		= 50000f;
			MaxVelocity = 64f;
			MovementMode = GameActor.EMovementMode.Static;
			FacingMode = EFacingMode.User;
			IsCollidable = true;
			BoundingSphere sphere = new BoundingSphere(Vector3.Zero, Transform.UniScale);
			Bounds = new gxBoundingBoxSphere(ref sphere);

			ResetReleaseVal();
		}

		protected override void OnAddToWorld(gxWorld world)
		{
			Vector3 scale = Transform.Scale;
			// The bounds radius is 1.4 times the largest scale component, so a scale of 80 gives a
			// radius of 112.
			BoundingSphere sphere = new BoundingSphere(Vector3.Zero, gxMathHelper.LargestComponent(ref scale)*1.4f);
			Bounds = new gxBoundingBoxSphere(ref sphere);
			// The counter is static and shared by every asteroid; OnRemoveFromWorld takes it back
			// down.
			NumAsteroidsInWorld += 1;
			base.OnAddToWorld(world);
		}

		protected override void OnRemoveFromWorld(gxWorld world)
		{
			NumAsteroidsInWorld -= 1;
			base.OnRemoveFromWorld(world);
		}

		public override void Tick(float elapsedTime)
		{
			base.Tick(elapsedTime);
		}

		public void ResetReleaseVal()
		{
			gxRandom Rand = GameFSM.Singleton.GameWorld.Random;
			// The threshold is drawn between the min and max fields, 1 and 4 by default. Shake
			// time is cleared with it.
			NextItemReleaseVal = Rand.RandomFloat(MinItemReleaseVal, MaxItemReleaseVal);
			ShakingTime = 0f;
		}

		protected override void OnCollision(gxCollisionResults result)
		{
			LastHitLocation = result.CollisionInfo1.CollisionPt;
			base.OnCollision(result);
		}

		public void ShakeAsteroid(Vector3 damagePos)
		{
			// If you aren't currently shaking, start recording your position
			if (ShakeTimer <= 0f)
			{
				RootPosition = Transform.Position;

				// Fire off a sound effect for the impact
				gxSFXActor.CreateSfxActor(World, "SmallRockExplosion", damagePos, 8f);
			}

			// Add 0.5f to shake timer.
			ShakeVector = gxTrig.SafeNormalize(damagePos - Transform.Position);
			// Each hit adds half a second, capped at 2. Five quick hits give 0.5, 1.0, 1.5, 2.0
			// and 2.0.
			ShakeTimer = Math.Min(ShakeTimer + 0.5f, 2.0f);
		}

		public void ReleaseCrystal()
		{
			ResetReleaseVal();

			// Create a crystal (item)
			if (GameWorld != null)
			{
				GameActor newActor = new Crystal(this);
				GameWorld.AddToWorld(newActor);
			}
		}
	}
}
