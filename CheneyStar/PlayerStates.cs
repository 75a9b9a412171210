/*
 * Holds the player ship states. Player_User turns gamepad input into camera-relative movement and
 * firing, and changes restitution when the shield upgrade has energy. It reacts to boss events by
 * switching camera mode or starting and stopping a dark-matter sound. Its Tick runs the sticks,
 * then the base tick, then the buttons. Player_ZoomAway passes through to the base state, and its
 * OnStartPlay queues the wait-for-start state.
 */
using System;
using LanraZo;
using LanraZo.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using gxVector3 = Microsoft.Xna.Framework.Vector3;
using gxMatrix = Microsoft.Xna.Framework.Matrix;

namespace CheneyStar
{
	public class Player_User : GameAIState
	{
		/// <summary>
		/// Seconds between repeat shots while a fire button is held, used by both primary and
		/// upgrade fire.
		/// </summary>
		public const float PlayerFireRate = 0.1f;

		/// <summary>
		/// Separate countdowns for the A-button primary shot and the X-button upgrade weapon.
		/// </summary>
		public float FireTimer;
		public float FireTimer2;

		// The player
		public PlayerShip Player;

		public gxView				View					= null;
		public Microsoft.Xna.Framework.PlayerIndex playerIndex;

		public gxSFXComponent sfx = null;

		public Player_User( PlayerShip player, gxView view )
			: base( player )
		{
			View = view;
			Player = player;
		}

		public override void Start( gxFSMState prevState )
		{
			Player.Camera.Mode = CameraComponent.ECameraMode.GameCamera;
			// Every event registered here is unregistered in Stop; keep the two lists matching.
			gxEventSystem.RegisterEvent( "CheneyDying", OnCheneyDying );
			gxEventSystem.RegisterEvent( "CheneyDyingCompleted", OnCheneyDyingCompleted );
			gxEventSystem.RegisterEvent( "CheneyBlackholeStart", OnCheneyBlackHole );
			gxEventSystem.RegisterEvent( "CheneyBlackholeEnd", OnCheneyBlackHoleEnd );
			base.Start( prevState );
		}

		public override void Stop( gxFSMState nextState )
		{
			gxEventSystem.UnregisterEvent( "CheneyDying", OnCheneyDying );
			gxEventSystem.UnregisterEvent( "CheneyDyingCompleted", OnCheneyDyingCompleted );
			gxEventSystem.UnregisterEvent( "CheneyBlackholeStart", OnCheneyBlackHole );
			gxEventSystem.UnregisterEvent( "CheneyBlackholeEnd", OnCheneyBlackHoleEnd );
			if( sfx != null )
			{
				Player.DetachComponent( sfx );
				sfx = null;
			}
			base.Stop( nextState );
		}

		public override bool OnCollision( gxCollisionResults result )
		{
			// With a shield that has energy, touching another ship deals it 1 damage through its
			// ApplyDamage, with the player as attacker.
			if( GameFSM.Singleton.GameData.UpgradeType == UpgradeType.Shield && GameFSM.Singleton.GameData.HasEnergy() )
			{
				GameActor otherActor = result.CollisionInfo2.Collider.User as GameActor;

				gxVector3 dmgLocation	= result.CollisionInfo1.CollisionPt;
				if( otherActor.ActorType == ActorType.Ship )
				{
					otherActor.ApplyDamage( 1, ref dmgLocation, Player );
				}
			}
			return base.OnCollision( result );
		}

		protected void OnCheneyDying( gxEvent e )
		{
			// The player becomes invulnerable and the camera turns to the boss;
			// OnCheneyDyingCompleted restores only the camera.
			GameFSM.Singleton.GameData.PlayerGodMode = true;
			Player.Camera.Mode = CameraComponent.ECameraMode.InterestCamera;
			Player.SetInterestToCheneyStar();
		}

		protected void OnCheneyDyingCompleted( gxEvent e )
		{
			Player.Camera.Mode = CameraComponent.ECameraMode.GameCamera;	
		}

		protected void OnCheneyBlackHole( gxEvent e )
		{
			// A repeated blackhole start while the sound is attached adds no second sound.
			if( sfx == null )
			{
				sfx = new gxSFXComponent( Player, "DarkMatter" );
				Player.AttachComponent( sfx );
			}
		}
		protected void OnCheneyBlackHoleEnd( gxEvent e )
		{
			if( sfx != null )
			{
				// The sound is only stopped here; Tick detaches it once it reports finished.
				sfx.Stop();
			}
		}

		public override gxFSMState Tick( float fElapsed )
		{
			if( sfx != null && sfx.IsFinished )
			{	
				Player.DetachComponent( sfx );
				sfx = null;
			}

			// A shield with energy removes bounce; otherwise collisions bounce back at 0.75.
			if( GameFSM.Singleton.GameData.HasEnergy() && GameFSM.Singleton.GameData.UpgradeType == UpgradeType.Shield )
			{
				Player.Restitution = 0f;
			}
			else
			{
				Player.Restitution = 0.75f;
			}

			// Sticks run before the base tick so movement is set first; buttons run after it.
			UpdateSticks( fElapsed );
			gxFSMState ret = base.Tick( fElapsed );
			UpdateButtons( fElapsed );
			return ret;
		}

		public void UpdateSticks( float fElapsed )
		{
			// Dead zone: when both axes are 0.25 or less in size, thrust stops.
			if( Math.Abs( Player.GamePad.LeftThumbStickX ) > 0.25f || Math.Abs( Player.GamePad.LeftThumbStickY ) > 0.25f )
			{
				gxVector3	localDir	= new gxVector3( Player.GamePad.LeftThumbStickX, 0f, Player.GamePad.LeftThumbStickY );
				// Create a move direction based on the controller stick relative to the camera view
				gxVector3	offsetDir	= ( View.InverseViewMatrix.Right * localDir.X ) + ( View.InverseViewMatrix.Up * localDir.Z );
				Player.MoveDir		= Player.DestFaceDir = gxTrig.SafeNormalize( offsetDir );
				Player.Thrust		= 1f;
			}
			else
			{
				Player.Thrust = 0f;
			}
		}

		public void UpdateButtons( float fElapsed )
		{
			// A press fires at once and restarts the 0.1 s countdown, and holding fires again each
			// time it runs out. Because this is an else-if chain, A wins over X in the same frame.
			if( Player.GamePad.APressed )
			{
				Player.GameWorld.AddToWorld( new Bullet( Player ) );
				FireTimer = PlayerFireRate;
			}
			else if( Player.GamePad.AHeld )
			{
				FireTimer -= fElapsed;
				if( FireTimer <= 0 )
				{
					Player.GameWorld.AddToWorld( new Bullet( Player ) );
					FireTimer = PlayerFireRate;
				}
			}
			else if( Player.GamePad.XPressed )
			{
				FireWeapon();
				FireTimer2 = PlayerFireRate;
			}
			else if( Player.GamePad.XHeld )
			{
				FireTimer2 -= fElapsed;
				if( FireTimer2 <= 0 )
				{
					FireWeapon();
					FireTimer2 = PlayerFireRate;
				}
			}

			if( Player.GamePad.BPressed )
			{
				// AddBomb(-1) spends one bomb; a bomb is spawned only when it returns true.
				if( GameFSM.Singleton.GameData.AddBomb( -1 ) == true )
				{
					Player.GameWorld.AddToWorld( new Bomb( Player ) );
				}
			}

			// if not moving, keep facing direction
			if( Player.Velocity != gxVector3.Zero )
			{
				Player.FixupDestFacingDirection();
			}
		}

		private void FireWeapon()
		{
			if( GameFSM.Singleton.GameData.HasEnergy() )
			{
				if( GameFSM.Singleton.GameData.HasEnergy() == true )
				{
					// Each upgrade type has its own firing pattern; any other type fires a plain
					// bullet.
					switch( GameFSM.Singleton.GameData.UpgradeType )
					{
						case UpgradeType.TriShot: FireTriShot(); break;
						case UpgradeType.Homing: FireHomingShot(); break;
						case UpgradeType.Spread:
							FireSpreadShot();
							break;
						case UpgradeType.Sonic:
							FireSonicShot();
							break;
						default:
							Player.GameWorld.AddToWorld( new Bullet( Player ) );
							break;

					}
				}
			}
		}
		
		private void FireTriShot()
		{
			// Three bullets at -24, 0 and +24 degrees, made by rotating FaceDir about the player's
			// normalised position.
			const float spreadAmt = MathHelper.Pi * 2f / 15f; // 24 degrees
			gxVector3 perp = gxTrig.SafeNormalize( Player.Transform.Position );
			for( int i = -1; i < 2; ++i )
			{
				gxMatrix mat = gxMatrix.CreateFromAxisAngle( perp, spreadAmt * i );
				gxVector3 moveDir = gxVector3.Transform( Player.FaceDir, mat );
				// Only the centre bullet (i == 0) passes false as the third argument.
				Bullet bullet = new Bullet( Player, 1, i != 0 );
				bullet.MoveDir = bullet.FaceDir = bullet.DestFaceDir = moveDir;
				Player.GameWorld.AddToWorld( bullet );
			}
		}

		private void FireSpreadShot()
		{
			// Ten bullets 36 degrees apart cover a full circle, starting from the facing
			// direction.
			const float spreadAmt = MathHelper.Pi * 2f / 10f; // 36 degrees
			gxVector3 perp = gxTrig.SafeNormalize( Player.Transform.Position );
			for( int i = 0; i < 10; ++i )
			{
				gxMatrix mat = gxMatrix.CreateFromAxisAngle( perp, spreadAmt * i );
				gxVector3 moveDir = gxVector3.Transform( Player.FaceDir, mat );
				Bullet bullet = new Bullet( Player, 2, i != 0 );
				bullet.MoveDir = bullet.FaceDir = bullet.DestFaceDir = moveDir;
				bullet.SetFacingDirection( moveDir );
				Player.GameWorld.AddToWorld( bullet );
			}

		}

		private void FireHomingShot()
		{
			// Homing and sonic shots differ only in the constructor's second argument: 3 here, 4
			// for sonic.
			Bullet bullet = new Bullet( Player, 3 );
			Player.GameWorld.AddToWorld( bullet );
		}

		private void FireSonicShot()
		{
			Bullet bullet = new Bullet( Player, 4 );
			Player.GameWorld.AddToWorld( bullet );
		}

	}

	public class Player_ZoomAway : GameAIState
	{
		// The player
		public PlayerShip Player;

		public Player_ZoomAway( PlayerShip player )
			: base( player )
		{
			Player = player;
		}

		public override void Start( gxFSMState prevState )
		{
			base.Start( prevState );
		}

		public override void Stop( gxFSMState nextState )
		{
			base.Stop( nextState );
		}

		public override gxFSMState Tick( float fElapsed )
		{
			return base.Tick( fElapsed );
		}



		protected void OnStartPlay( gxEvent e )
		{
			// Queues the next state through FSM.NextState instead of returning it from Tick.
			FSM.NextState = new Player_WaitForStart( Player );

		}
	}

}
