/*
 * An enemy ship. The constructor rolls against the game data's advanced chance to pick the
 * advanced variant and its sprite, then InitState sets movement, shooting and score values,
 * boosting them for advanced ships. FindNextAI always returns a stalk-player state. A static
 * counter follows adds to and removals from the world.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LanraZo;

namespace CheneyStar
{
	/// <summary>
	/// Summary description for Interceptor.
	/// </summary>
	public class Interceptor : GameActor
	{
		public static int NumInterceptorsInWorld = 0;

		//-----------------------------------

		public Interceptor()
			: base()
		{
			// The ship is advanced when the roll comes out below the configured chance.
			if (GameFSM.Singleton.GameWorld.Random.RollPercentChance() < GameFSM.Singleton.GameData.InterceptorAdvancedAIChance)
			{
				AdvancedAI = true;
				AttachComponent(new SpriteComponent(this, "Textures/Sprites/interceptor2", 1));
			}
			else
			{
				AttachComponent(new SpriteComponent(this, "Textures/Sprites/interceptor", 1));
			}
			Controller = new InterceptorController(this);
			Transform.UniScale = 60;
			BoundingSphere sphere = new BoundingSphere(Vector3.Zero, 28f);
			Bounds = new gxBoundingBoxSphere(ref sphere);
			// InitState runs after AdvancedAI is set because it reads that flag.
			InitState();
		}

		public override GameAIState FindNextAI(GameAIState currentState)
		{
			return new EnemyAI_StalkPlayer2(this, 9999);
		}

		//-----------------------------------

		public void InitState()
		{
			float scale = GameFSM.Singleton.GameData.SpeedScale;
			IsCollidable = true;
			MovementMode = EMovementMode.UFOThrust;
			IsTethered = true;
			Drag = 500.5f;
			Acceleration = 1200f * scale;
			MaxVelocity = 1200f * scale;
			Restitution = 1;
			Health = 1;
			TurnSpeed = 8f;
			ShootRateMin = 1;
			ShootRateVariance = 5;
			ShootRange = 500;
			ShotMax = 4;
			Color = Color.Yellow;
			Points = 250;
			// With a speed scale of 1, an advanced ship gets acceleration and top speed of 1320,
			// turn speed 16, 300 points and 2 health.
			if (AdvancedAI)
			{
				Acceleration *= 1.1f;
				MaxVelocity *= 1.1f;
				TurnSpeed *= 2;
				Points += 50;
				Health = 2;
			}
			// Ships of the same faction pass through each other.
			IsNotCollidableWithSameFaction = true;
			Faction = Faction.Evil;
			ActorType = ActorType.Ship;
		}

		//-----------------------------------

		public override void Tick(float elapsedTime)
		{
			base.Tick(elapsedTime);
		}

		#region Events

		protected override void OnAddToWorld(gxWorld world)
		{
			// The counter is static and shared; OnRemoveFromWorld takes it back down.
			NumInterceptorsInWorld += 1;
			base.OnAddToWorld(world);
		}
		protected override void OnRemoveFromWorld(gxWorld world)
		{
			NumInterceptorsInWorld -= 1;
			base.OnRemoveFromWorld(world);
		}

		#endregion

	}
}
