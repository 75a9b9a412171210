/*
 * Enemy warp-in and warp-out AI states, controllers for pickups, rovers and junk, and the screen
 * that offers to buy the game. Both warp states save the actor's movement and facing modes in
 * Start, drive the actor by velocity with collision and tethering off, and put those settings back
 * in Stop; when their timer runs out they return GameActor.FindNextAI. The controllers add
 * behaviour for timeouts, death and collisions, then defer to their base Tick or ApplyDamage.
 * BuyGameScreen builds its option list on entry, moves the selection in OnUpdate, and pops itself
 * once a Guide overlay it opened has closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraZo;
using LanraZo.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;

namespace CheneyStar
{
	/// <summary>
	/// Moves an actor in from far away along a straight line over timeLeft seconds, so that it
	/// arrives at a random point on the world's radius.
	/// </summary>
	public class EnemyAI_WarpIn : GameAIState
	{
		public GameActor GameActor;
	
		public GameActor.EMovementMode MovementMode = GameActor.EMovementMode.Thrust;
		public GameActor.EFacingMode FacingMode;
		public Vector3 startPos=Vector3.Zero;
		public Vector3 endPos=Vector3.Zero;
		public Vector3 direction=Vector3.Zero;
		public float timeLeft = 1;
		public float warpEffectTimeLeft = 0.10f;
		public float moveDelta;
		public const float WarpInDistance = 2000;

		private gxSFXComponent sfx;

		public EnemyAI_WarpIn(GameActor gameActor)
			: base(gameActor)
		{
			GameActor = gameActor;
			// Kept hidden until the warp effect fires in Tick.
			GameActor.IsVisible = false;

		}

		public override void Start(gxFSMState prevState)
		{
			Vector3 dir = GameActor.GameWorld.Random.RandomVector3();

			dir = gxTrig.SafeNormalize(dir);

			// Scales the unit direction to the world radius, so the endpoint lies on that sphere.
			dir *= GameActor.GameWorld.Radius;

			GameActor.Transform.Position = dir;

			endPos = GameActor.Transform.Position;

			// Direction of travel is the Right vector of a rotation about the radial axis by a
			// random angle.
			Matrix rotation = Matrix.CreateFromAxisAngle(gxTrig.SafeNormalize(dir), GameActor.GameWorld.Random.RandomFloat()*MathHelper.TwoPi);

			direction = GameActor.DestFaceDir = GameActor.FaceDir = rotation.Right;

			startPos = endPos + (-direction * WarpInDistance);
			
			// Speed is distance over duration: 2000 / 1 = 2000 units per second.
			moveDelta = WarpInDistance / timeLeft;

			// Saved here and put back by Stop and by the final Tick.
			MovementMode = GameActor.MovementMode;
			FacingMode = GameActor.FacingMode;
			GameActor.Transform.Position = startPos;

			GameActor.MovementMode = GameActor.EMovementMode.Velocity;
			GameActor.FacingMode = GameActor.EFacingMode.User;
			GameActor.IsTethered = false;
			// Untethered and non-collidable while flying in; Stop turns both back on.
			GameActor.IsCollidable = false;

			GameActor.DestFaceDir = direction;
			GameActor.MoveDir = GameActor.FaceDir=direction;

			GameActor.Velocity = direction * moveDelta;


			base.Start(prevState);
		}

		public override void Stop(gxFSMState nextState)
		{
			GameActor.MovementMode = MovementMode;
			GameActor.FacingMode = FacingMode;
			GameActor.IsTethered = true;
			GameActor.IsCollidable = true;

			if (sfx != null)
			{
				sfx.Stop();
				GameActor.DetachComponent(sfx);

			}

			base.Stop(nextState);
		}

		public override gxFSMState Tick(float elapsedTime)
		{

			if (timeLeft > 0)
			{
				// Clamps the step so the base state never advances past the remaining warp time.
				float delt = Math.Min(elapsedTime, timeLeft);
				timeLeft -= delt;

				// Velocity is set again on every step so the approach speed stays constant.
				GameActor.Velocity = direction * moveDelta;

				if (timeLeft <= 0)
				{
					// Thrust and tethering come back as soon as the timer hits zero; the saved
					// mode is restored on the following Tick, which also picks the next AI state.
					GameActor.MovementMode = GameActor.EMovementMode.Thrust;
					GameActor.IsTethered = true;
				}
				base.Tick(delt);
			}
			else
			{
				GameActor.MovementMode = MovementMode;
				GameActor.IsTethered = true;
				return GameActor.FindNextAI(this);
			}
			GameActor.Thrust = 1.0f;
			GameActor.UpdateTransformToFacing(elapsedTime);

			if (warpEffectTimeLeft > 0)
			{
				// After 0.1 seconds the warp effects spawn and the actor becomes visible.
				warpEffectTimeLeft -= elapsedTime;
				if (warpEffectTimeLeft <= 0)
				{
					gxSFXActor fx = gxSFXActor.CreateSfxActor(Actor.World, "Warp", Actor.Transform.Position, 8);
					gxSFXActor.CreateSfxActor(Actor.World, "WarpIn", Actor.Transform.Position, 8);
					GameActor.IsVisible = true;

				}
			}

			


			return this;

		}
	}
	/// <summary>
	/// Removes a pickup when its timer runs out or when it collides with anything.
	/// </summary>
	public class PickupController : GameController
	{
		public LanraZo.gxSFXComponent SfxComp;
		public Pickup Pickup;
		public float scale = 1.0f;
		private GameActor target;
		public bool DieOnCollision = true;

		public PickupController(Pickup pickup)
			: base(pickup)
		{
			this.Pickup = pickup;
		}

		public override void Tick(float elapsedTime)
		{
			// Only a positive Timer counts down, so a pickup whose Timer starts at zero or below
			// is never removed by this timer.
			if (Pickup.Timer > 0)
			{
				Pickup.Timer -= elapsedTime;
				if (Pickup.Timer <= 0)
				{
					Pickup.PlayDeathEffect();
					Pickup.Destroy();
				}
			}

			base.Tick(elapsedTime);
		}

		public override bool OnCollision(gxCollisionResults result)
		{
			GameActor b = result.CollisionInfo2.Collider.User as GameActor;

			if (Pickup == null) return false;

			// Any collision removes the pickup and reports it as handled.
			Pickup.Destroy();

			return true;
		}
	}

	/// <summary>
	/// Sends a rover after the player and handles its death one time only.
	/// </summary>
	public class RoverController : GameAIController
	{
		public Rover Rover;
		private bool deathHandled;

		public RoverController(Rover rover)
			: base(rover)
		{
			this.Rover = rover;
			FSM.NextState = new RoverAI_StalkPlayer(Rover, 10000000f);
		}

		public override void Tick(float elapsedTime)
		{
			// The deathHandled flag keeps the death branch from running again on later ticks while
			// Health stays at or below zero.
			if (Rover.Health <= 0 && !deathHandled)
			{
				deathHandled = true;
				// When Roll4SidedDice returns 2 the rover switches to EnemyAI_Burnup; otherwise it
				// explodes and is removed at once.
				if (Rover.GameWorld.Random.Roll4SidedDice() == 2)
				{

					FSM.NextState = new EnemyAI_Burnup(Rover);
				}
				else
				{
					gxSFXActor.CreateSfxActor(GameActor.World, "MetalExplosion", GameActor.Transform.Position, 8);
					GameActor.Destroy();
				}
			}
			base.Tick(elapsedTime);
		}

		public override void ApplyDamage(float amt, ref Vector3 damagePos, GameActor attacker)
		{
			// The small explosion plays only when the hit leaves the rover alive; killing blows
			// are handled in Tick.
			base.ApplyDamage(amt, ref damagePos, attacker);
			if (Rover.Health > 0)
			{
				gxSFXActor.CreateSfxActor(GameActor.World, "SmallMetalExplosion", GameActor.Transform.Position, 8);
			}
		}
	}

	/// <summary>
	/// Junk starts in EnemyAI_Burnup, is removed once its health runs out, and cannot be hurt until
	/// its noHit timer has expired.
	/// </summary>
	public class JunkController : GameAIController
	{
		public Junk Junk;

		public JunkController(Junk junk)
			: base(junk)
		{
			this.Junk = junk;
			FSM.NextState = new EnemyAI_Burnup(Junk);
		}

		public override void Tick(float elapsedTime)
		{
			if (Junk.Health <= 0)
			{
				gxSFXActor.CreateSfxActor(GameActor.World, "MetalExplosion", GameActor.Transform.Position, 8);
				GameActor.Destroy();
			}
			base.Tick(elapsedTime);
		}

		public override void ApplyDamage(float amt, ref Vector3 damagePos, GameActor attacker)
		{
			// Damage is ignored until Junk.noHit has expired.
			if (Junk.noHit.Expired)
			{
				base.ApplyDamage(amt, ref damagePos, attacker);
			}
		}
		public override bool OnCollision(gxCollisionResults result)
		{
			GameActor a = result.CollisionInfo2.Collider.User as GameActor;
			// The nested check runs only for actors of a faction other than Evil or None; with
			// noHit expired such a contact destroys the junk and reports the collision handled,
			// and every other case goes to the base handler.
			if (a.Faction != Faction.Evil && a.Faction != Faction.None) 
			if (Junk.noHit.Expired)
			{
				if (Actor.World != null)
				{
				gxSFXActor.CreateSfxActor(Actor.World, "MetalExplosion", Actor.Transform.Position, 8);
				}
				Junk.Destroy();
				return true;
			}
			return base.OnCollision(result);
		}

	}
	/// <summary>
	/// Flies the actor forward along its facing, shows warp effects, and destroys it before the
	/// one-second move ends.
	/// </summary>
	public class EnemyAI_WarpOut : GameAIState
	{
		public GameActor GameActor;

		public GameActor.EMovementMode MovementMode = GameActor.EMovementMode.Thrust;
		public GameActor.EFacingMode FacingMode;
		public Vector3 startPos = Vector3.Zero;
		public Vector3 endPos = Vector3.Zero;
		public Vector3 direction = Vector3.Zero;
		public float timeLeft = 1;
		public float warpEffectTimeLeft = 0.90f;
		public float warpEffectTimeLeft2 = 0.30f;

		public float moveDelta;
		public const float WarpInDistance = 2000;
		private gxSFXComponent sfx;

		public EnemyAI_WarpOut(GameActor gameActor)
			: base(gameActor)
		{
			GameActor = gameActor;
			GameActor.IsVisible = true;

		}

		public override void Start(gxFSMState prevState)
		{

			// The actor keeps its current facing and gets the same velocity setup as a warp-in,
			// 2000 / 1 = 2000 units per second.
			startPos = GameActor.Transform.Position;
			direction = GameActor.DestFaceDir = GameActor.FaceDir;

			endPos = startPos + (-direction * WarpInDistance);

			moveDelta = WarpInDistance / timeLeft;

			MovementMode = GameActor.MovementMode;
			FacingMode = GameActor.FacingMode;
			GameActor.Transform.Position = startPos;

			GameActor.MovementMode = GameActor.EMovementMode.Velocity;
			GameActor.FacingMode = GameActor.EFacingMode.User;
			GameActor.IsTethered = false;
			GameActor.IsCollidable = false;

			GameActor.DestFaceDir = direction;
			GameActor.MoveDir = GameActor.FaceDir = direction;

			GameActor.Velocity = direction * moveDelta;
			base.Start(prevState);
		}

		public override void Stop(gxFSMState nextState)
		{
			GameActor.MovementMode = MovementMode;
			GameActor.FacingMode = FacingMode;
			GameActor.IsTethered = true;
			GameActor.IsCollidable = true;
			if (sfx != null)
			{
				sfx.Stop();
				GameActor.DetachComponent(sfx);

			}


			base.Stop(nextState);
		}
		
		public override gxFSMState Tick(float elapsedTime)
		{
			// The Warp effect fires at 0.9 seconds, when the actor is hidden, destroyed and the
			// warp sound plays; that comes before timeLeft reaches zero at 1 second.
			if (warpEffectTimeLeft > 0)
			{
				warpEffectTimeLeft -= elapsedTime;
				if (warpEffectTimeLeft <= 0)
				{

					gxSFXActor fx = gxSFXActor.CreateSfxActor(Actor.World, "Warp", Actor.Transform.Position, 8);

					GameActor.IsVisible = false;
					GameActor.Destroy();
					
					gxSound.PlayCue("SFX_Warp");
				}
			}
			// An earlier Warp effect at 0.3 seconds.
			if (warpEffectTimeLeft2 > 0)
			{
				warpEffectTimeLeft2 -= elapsedTime;
				if (warpEffectTimeLeft2 <= 0)
				{

					gxSFXActor fx = gxSFXActor.CreateSfxActor(Actor.World, "Warp", Actor.Transform.Position, 8);

				}
			}


			if (timeLeft > 0)
			{
				float delt = Math.Min(elapsedTime, timeLeft);
				timeLeft -= delt;

				if (timeLeft <= 0)
				{
					GameActor.MovementMode = GameActor.EMovementMode.Thrust;
					GameActor.IsTethered = true;
				}
				base.Tick(delt);
			}
			else
			{
				GameActor.MovementMode = MovementMode;
				GameActor.IsTethered = true;
				return GameActor.FindNextAI(this);
			}
			GameActor.Thrust = 1.0f;
			GameActor.UpdateTransformToFacing(elapsedTime);


			return this;

		}
	}

	/// <summary>
	/// Asks whether to buy the game and opens the Marketplace for the player if they say yes.
	/// </summary>
	public class BuyGameScreen : FrontendScreen
	{
		List<ComputerText> OptionsList = new List<ComputerText>();
		List<string> OptionStrings = new List<string>();
		int iSelected;


		UIImage CircleGrid;
		UIImage Cheney;
		UIImage title2;

		bool bCanBuy = true;
		bool bWaitingForGuide = false;

		string Message = "";


		public BuyGameScreen()
		{
			Color = Color.Black;
		}
		/// <summary>
		/// The given message is shown in a smaller font below the caption.
		/// </summary>
		public BuyGameScreen(string str)
		{
			Color = Color.Black;
			Message=str;
		}


		public override void OnEnterScreen(UIScreen lastScreen)
		{
			base.OnEnterScreen(lastScreen);


			DestPosition = new Vector3(0, -1000, -1200);
			DestLookAt = new Vector3(-900, 500, 0);


			HintText header = new HintText();
			header.AddHint(HintType.BButton, "Back");
			header.AddHint(HintType.AButton, "Select");
			Attach(header);

			Rectangle ScreenSafeArea= UIComponent.ScreenSafeArea;
			// Attach the Cheneystar Text
			ScreenSafeArea.X = ScreenSafeArea.X + UIComponent.ScreenCenter.X;
			ScreenSafeArea.Y =  ScreenSafeArea.Y+ 100;
			ComputerText caption = new ComputerText("BUY CHENEYSTAR?", "ui/fonts/BMachine_24", ScreenSafeArea, UIText.Alignment.Center, true);
			caption.DrawShadow = true;
			caption.DrawSpriteCarat = true;
			caption.CaretString = " ";
			Attach(caption);

			if (Message != "")
			{
				ScreenSafeArea.Y = ScreenSafeArea.Y + 50;
				ComputerText message = new ComputerText(Message, "ui/fonts/BMachine_12", ScreenSafeArea, UIText.Alignment.Center, true);
				message.DrawShadow = true;
				message.DrawSpriteCarat = true;
				message.CaretString = " ";
				Attach(message);

			}

			// see if you can buy the game
			SignedInGamer sg = Gamer.SignedInGamers[gxGamePads.Singleton.GetPlayerIndex(0)];

			// Purchasing needs a signed-in gamer on the first pad whose privileges allow buying
			// content; otherwise only a notice and OK are listed.
			if (sg == null || sg.Privileges.AllowPurchaseContent == false)
			{
				bCanBuy = false;
			}

			OptionStrings.Clear();
			if (bCanBuy) 
			{
				OptionStrings.Add("[ YES ]");
				OptionStrings.Add("[ NO ]");
			}
			else
			{
				OptionStrings.Add("MUST BE SIGNED IN TO MAKE PURCHASES");
				OptionStrings.Add("[ OK ]");
			}
			int iChoice = 0;
			foreach (string str in OptionStrings)
			{
				// Rows are 65 pixels apart, starting 60 above mid-screen: at 720 lines high they
				// fall at 300 and 365.
				Rectangle position = new Rectangle(ScreenResolution.Width / 2,
					ScreenResolution.Height / 2 + (65 * iChoice) - 60, 1024, 256);
				ComputerText ChoiceText = new ComputerText(
					str,
					 "UI/Fonts/Negative12_36",
					 position,
					UIText.Alignment.Center, false);
				Attach(ChoiceText);
				ChoiceText.DrawSpriteCarat = true;
				ChoiceText.DrawShadow = true;
				ChoiceText.CaretString = " ";
				OptionsList.Add(ChoiceText);
				iChoice++;
			}
			// The first entry always starts selected.
			OptionsList[0].SetSelected(true);
			iSelected = 0;

			AttachCheneyToCamera = false;
			ShowFace(true);
		}



		public override void OnExitScreen(UIScreen nextScreen)
		{
			// Clearing here lets the next OnEnterScreen rebuild the lists without duplicate
			// entries.
			OptionsList.Clear();
			OptionStrings.Clear();
			base.OnExitScreen(nextScreen);
		}

		public override void OnUpdate(float elapsedTime)
		{
			if (bWaitingForGuide)
			{
				// After the Marketplace or sign-in overlay opens, the screen waits for the Guide
				// to close and then pops itself.
				if (Guide.IsVisible == false) UIScreenStack.Singleton.Pop();
			}
			else
			{
				if (SelectPressed)
				{
					switch (iSelected)
					{
						case 0:
							{
								try
								{
								// A GamerPrivilegeException opens the sign-in guide instead;
								// either way the screen then waits for the Guide.
								Guide.ShowMarketplace(gxGamePads.Singleton.GetPlayerIndex(0));

								}
								catch(GamerPrivilegeException)
								{
									Guide.ShowSignIn(1, true);

								}
									bWaitingForGuide = true;

							}
							break;
						case 1:
							UIScreenStack.Singleton.Pop();
							break;
					}
				}
				else
					if (BackPressed)
					{
						UIScreenStack.Singleton.Pop();
					}
					else
						if (UpPressed && bCanBuy)
						{
							// Up and Down are ignored when purchase is not possible, and the index
							// stays within OptionsList.
							if (iSelected > 0)
							{
								OptionsList[iSelected].SetSelected(false);
								iSelected--;
								OptionsList[iSelected].SetSelected(true);
							}
						}
						else
							if (DownPressed && bCanBuy)
							{
								if (iSelected < OptionsList.Count - 1)
								{
									OptionsList[iSelected].SetSelected(false);
									iSelected++;
									OptionsList[iSelected].SetSelected(true);
								}
							}
			}
			CamPosSpeed = 1.5f;
			// Set on every update, so these camera targets replace the ones chosen in
			// OnEnterScreen.
			DestPosition = new Vector3(0, -1500, -2200);
			DestLookAt = new Vector3(1900, 700, 100);
			
			base.OnUpdate(elapsedTime);
		}




	}



}
