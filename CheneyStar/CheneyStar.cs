/*
 * The boss actor is assembled from pieces. CompletePiece and DestroyPiece move a counter between 0
 * and 13, raise events and copy the count into game data; reaching 13 marks it completed. The
 * constructor picks the controller, bounds, scale and top speed for Doom mode or for any other
 * mode. Only while in the world does it listen for voice and player-death events. A player death
 * after completion, or with no lives left, either sets auto-complete or sends its AI into a taunt
 * state.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LanraZo;

namespace CheneyStar
{
	/// <summary>
	/// Summary description for CheneyStar.
	/// </summary>
	public class CheneyStar : GameActor
	{
		public int PiecesAttached;
		public float AbilityTimer;
		public float PulseTimer;
		public bool Operational;
		public bool VisibilityChanged;
		public bool Completed;
		public bool InPain;
		public bool Biting;
		public PlayerShip ChaseTarget;
		public const int PiecesForCompletion = 13;
		private CheneyComponent CheneyComponent;
		private List<gxModelComponent>	ModelPieces = new List<gxModelComponent>();
		public EMovementMode TempMoveMode;

		/// <summary>
		/// This property is write-only and does nothing when there is no component.
		/// </summary>
		public bool DisablePhasing
		{
			set { if (CheneyComponent != null) CheneyComponent.bDisablePhasing = value; }
		}

		public CheneyStar(GameMode gameMode)
			: base()
		{
			TempMoveMode = EMovementMode.Thrust;
			CheneyComponent = new CheneyComponent(this);
			AttachComponent(CheneyComponent);

			// SpeedScale multiplies every speed-related value below.
			float scale = GameFSM.Singleton.GameData.SpeedScale;
			if (gameMode == GameMode.Doom)
			{
				Controller = new DoomCheneyStarController(this);
				BoundingSphere sphere = new BoundingSphere(Vector3.Zero, 85);
				Bounds = new gxBoundingBoxSphere(ref sphere);
				Transform.UniScale = 0.75f;
				MaxVelocity = 200.0f * scale;
			}
			else
			{
				Controller = new CheneyStarController(this);
				BoundingSphere sphere = new BoundingSphere(Vector3.Zero, 170f);
				Bounds = new gxBoundingBoxSphere(ref sphere);
				Transform.UniScale = 1.0f;
				MaxVelocity = 800.0f * scale;
			}

			IsCollidable = true;
			IsTethered = true;
			Color = Color.White;
			Chainable = false;
			Points = 10000;
			Mass = 9999999.0f;
			TurnSpeed = 1.0f * scale;
			Drag = 10.0f * scale;
			Acceleration = 2000.0f * scale;
			Restitution = 0f;
			FacingMode = EFacingMode.CameraFacing;
			MovementMode = EMovementMode.Projectile;

			Faction = Faction.Evil;
			ActorType = ActorType.Ship;
		}

		/// <summary>
		/// Only one mode is saved, not a stack: a second push overwrites the saved mode, and a pop
		/// restores the most recent one.
		/// </summary>
		public void PushMoveMode(EMovementMode moveMode)
		{
			TempMoveMode = MovementMode;
			MovementMode = moveMode;
		}

		public void PopMoveMode()
		{
			MovementMode = TempMoveMode;
		}

		protected override void OnAddToWorld(gxWorld world)
		{
			// These registrations are undone in OnRemoveFromWorld, so the handlers run only while
			// the actor is in the world.
			gxEventSystem.RegisterEvent("CheneyVoiceStarted", OnCheneyVoiceStarted);
			gxEventSystem.RegisterEvent("CheneyVoiceFinished", OnCheneyVoiceFinished);
			gxEventSystem.RegisterEvent("PlayerDeath", OnPlayerDeath);
			gxEventSystem.Event(new gxParamEvent("CheneyAddedToWorld", this));
			base.OnAddToWorld(world);
		}

		protected override void OnRemoveFromWorld(gxWorld world)
		{
			gxEventSystem.UnregisterEvent("CheneyVoiceStarted", OnCheneyVoiceStarted);
			gxEventSystem.UnregisterEvent("CheneyVoiceFinished", OnCheneyVoiceFinished);
			gxEventSystem.UnregisterEvent("PlayerDeath", OnPlayerDeath);
			gxEventSystem.Event(new gxParamEvent("CheneyRemovedToWorld", this));
			base.OnRemoveFromWorld(world);
		}

		protected void OnPlayerDeath(gxEvent e)
		{
			// Not completed with lives left: nothing happens. Not completed with no lives:
			// auto-complete is set. Completed: the AI switches to a taunt.
			if (IsCompleted || GameFSM.Singleton.GameData.NoMoreLives())
			{
				if (!IsCompleted)
				{
					GameFSM.Singleton.GameData.CheneyAutoComplete = true;
				}
				else
				{
					CheneyStarAI_Taunt.TauntReason tauntReason = CheneyStarAI_Taunt.TauntReason.KilledByMinion;
					if (e is gxParamEvent)
					{
						gxParamEvent pe = e as gxParamEvent;
						if (pe.Parameter is GameActor)
						{
							// The dead actor's last attacker picks the KilledByCheney taunt only
							// while this actor is operational. Otherwise the reason stays
							// KilledByMinion.
							GameActor actor = (pe.Parameter as GameActor).LastAttacker;
							if (Operational && actor is CheneyStar)
							{
								tauntReason = CheneyStarAI_Taunt.TauntReason.KilledByCheney;
							}
						}
					}
					(Controller as GameAIController).FSM.NextState = new CheneyStarAI_Taunt(this, tauntReason);
				}
			}
		}

		public bool IsCompleted
		{
			get { return Completed; }
		}

		public void CompletePiece()
		{
			// Pieces are added only while the actor is not operational, and never past 13. The
			// thirteenth piece raises the completed event once.
			if (!Operational)
			{
				if (PiecesAttached < PiecesForCompletion)
				{
					PiecesAttached = PiecesAttached + 1;
					VisibilityChanged = true;

					gxEventSystem.Event(new gxParamEvent("CheneyAddPiece", this));

					if (PiecesAttached == PiecesForCompletion)
					{
						Completed = true;
						gxEventSystem.Event(new gxParamEvent("CheneyCompleted", this));
					}
				}
			}
			// The count is written to game data even when no piece was added.
			GameFSM.Singleton.GameData.CheneyPieces = PiecesAttached;
		}

		public void DestroyPiece()
		{
			// The count never goes below zero; a call at zero only rewrites game data.
			if (PiecesAttached > 0)
			{
				PiecesAttached = PiecesAttached - 1;
				VisibilityChanged = true;

				gxEventSystem.Event(new gxParamEvent("CheneyRemovePiece", this));
			}
			GameFSM.Singleton.GameData.CheneyPieces = PiecesAttached;
		}

		public void UpdateVisibility()
		{
		}

		public override void Tick(float elapsedTime)
		{
			base.Tick(elapsedTime);
			// The colour changes at random every tick, with alpha forced to 255 so the actor stays
			// opaque.
			Color = GameWorld.Random.RandomColor();
			Color.A = 255;
			if (VisibilityChanged)
			{
				UpdateVisibility();
			}
		}

		protected override void OnCollision(gxCollisionResults result)
		{
			GameActor actor = result.CollisionInfo2.Collider.User as GameActor;
			Vector3 position = result.CollisionInfo1.CollisionPt;
			if (actor is Asteroid)
			{
				// Touching an asteroid deals 10000 damage at the contact point.
				actor.ApplyDamage(10000, ref position, this);
			}
			base.OnCollision(result);
		}

		protected void OnCheneyVoiceStarted(gxEvent g)
		{
		}

		protected void OnCheneyVoiceFinished(gxEvent g)
		{
			InPain = false;
		}

		public void RandomizeTurnSpeed()
		{
			// The turn speed becomes 1 to 2 times the speed scale, and stays unchanged outside a
			// world.
			if (GameWorld != null)
				TurnSpeed = GameWorld.Random.RandomFloat(1f, 2f) * GameFSM.Singleton.GameData.SpeedScale;
		}
	}
}
