using System;
using LanraZo;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using gxVector3 = Microsoft.Xna.Framework.Vector3;

namespace CheneyStar
{
	/// <summary>
	/// Enemy that chases the nearest player, dodges asteroids and, with advanced AI, player
	/// bullets, and fires single shots or bursts.
	/// </summary>
	public class EnemyAI_StalkPlayer2 : GameAIState
	{
		public float				ShootTimer				= 0f;
		public float				StalkTimer				= 0f;
		/// <summary>
		/// Distances are compared squared; 160000 is 400 squared, and Start resets it from
		/// ShootRange.
		/// </summary>
		public float				ShootRangeSqr			= 160000f;
		public GameActor			GameActor;

		public PlayerShip			ChaseTarget				= null;
		public float				ChaseTargetDist			= 0f;

		public int					ShotCount				= 0;
		public bool					avoidance				= false;
		public bool					inRange					= false;

		public EnemyAI_StalkPlayer2( GameActor gameActor, float stalkTimer )
			: base( gameActor )
		{
			StalkTimer			= stalkTimer;
			GameActor			= gameActor;
		}

		public override void Start( gxFSMState prevState )
		{
			base.Start( prevState );
			ShootRangeSqr		= ( GameActor.ShootRange * GameActor.ShootRange );
			ShootTimer			= GameActor.GameWorld.Random.RandomFloat(
									GameActor.ShootRateMin, GameActor.ShootRateMin + GameActor.ShootRateVariance );
			avoidance			= GameActor.AdvancedAI;
		}

		public override void Stop( gxFSMState nextState )
		{
			base.Stop( nextState );
		}

		public void ResetShotTimer()
		{
			// Shots in a burst are 0.25 s apart; after the last one a new random delay is drawn
			// and the next volley is a single shot or ShotMax shots on a coin flip.
			ShotCount--;
			ShootTimer			= 0.25f;
			if( ShotCount <= 0 )
			{
				ShootTimer			= GameActor.GameWorld.Random.RandomFloat(
										GameActor.ShootRateMin, GameActor.ShootRateMin + GameActor.ShootRateVariance );
				if( GameActor.GameWorld.Random.FlipCoin() )
				{
					ShotCount			= 1; // single shot
				}
				else
				{
					ShotCount			= GameActor.ShotMax; // burst
				}
			}
		}

		public override gxFSMState Tick( float fElapsed )
		{
			gxVector3 chaserPos				= GameActor.Transform.Position;
			gxVector3 targetPos				= gxVector3.Zero;
			gxVector3 avoidPos				= gxVector3.Zero;
			float playerDist				= 0f;
			float avoidDist					= 0f;
			GameActor targetActor			= GameActor.GameWorld.FindClosest( chaserPos, GameHelper.IsPlayer, out playerDist );
			GameActor avoidActor			= null;

			if( avoidance )
			{
				avoidActor					= GameActor.GameWorld.FindClosest( chaserPos, GameHelper.IsAsteroidOrBullet, out avoidDist );
			}
			else
			{
				avoidActor					= GameActor.GameWorld.FindClosest( chaserPos, GameHelper.IsAsteroid, out avoidDist );
			}

			if( targetActor != null )
			{
				ChaseTarget					= targetActor as PlayerShip;
				ChaseTargetDist				= playerDist;
				targetPos					= targetActor.Transform.Position;
			}
			else
			{
				ChaseTarget					= null;
				ChaseTargetDist				= 0f;
			}

			float avoidSize					= 0;
			if( avoidActor != null )
			{
				avoidPos					= avoidActor.Transform.Position;
				// Bullets get twice the clearance of asteroids: 8 radii against 4.
				if( avoidance && avoidActor.Faction != Faction.Nuetral )
				{
					avoidSize				= avoidActor.Bounds.Radius * 8;
				}
				else
				{
					avoidSize				= avoidActor.Bounds.Radius * 4;
				}
			}

			// The enemy only evades what is inside avoidSize, bullets and asteroids alike.
			if( avoidActor != null && avoidDist < ( avoidSize * avoidSize ) )
			{
				// The dodge from bullets circles the player sideways while still facing them.
				if( avoidActor.Faction != Faction.Nuetral ) //Player bullets
				{
					// Determine the direction up from player to asteroid center
					gxVector3 radVect		= gxTrig.SafeNormalize( targetPos - chaserPos );
					gxVector3 perpVect		= gxTrig.SafeNormalize( targetPos );

					// Compute the difference between the two, giving us a perpendible vector
					gxVector3 spinVector	= gxTrig.SafeNormalize( gxVector3.Cross( radVect, perpVect ) );
					// Set that 
					GameActor.MoveDir			= spinVector;
					GameActor.DestFaceDir		= radVect;
				}
				else //Asteroid
				{
					// Determine the direction up from player to asteroid center
					gxVector3 radVect		= gxTrig.SafeNormalize( avoidPos - chaserPos );
					gxVector3 perpVect		= gxTrig.SafeNormalize( avoidPos );

					// Compute the difference between the two, giving us a perpendible vector
					gxVector3 spinVector	= gxTrig.SafeNormalize( gxVector3.Cross( radVect, perpVect ) );
					// Set that 
					GameActor.MoveDir			= GameActor.DestFaceDir = spinVector;
				}
			}
			else if( playerDist > ShootRangeSqr )
			{
				if( ChaseTarget != null && ChaseTarget.IsDead )
				{
					// Determine the direction up from player to asteroid center
					gxVector3 radVect		= gxTrig.SafeNormalize( targetPos - chaserPos );
					gxVector3 perpVect		= gxTrig.SafeNormalize( targetPos );

					// Compute the difference between the two, giving us a perpendible vector
					gxVector3 spinVector	= gxTrig.SafeNormalize( gxVector3.Cross( radVect, perpVect ) );
					// Set that 
					GameActor.MoveDir			= GameActor.DestFaceDir = spinVector;
				}
				else
				{
					GameActor.MoveDir			= GameActor.DestFaceDir = gxTrig.SafeNormalize( targetPos - chaserPos );
				}
				inRange					= false;
			}
			else if( playerDist < ( ShootRangeSqr * 0.25f ) )
			{
				GameActor.MoveDir			= GameActor.DestFaceDir = gxTrig.SafeNormalize( chaserPos - targetPos );
				ProcessShooting( fElapsed );
			}
			else if( playerDist < ( ShootRangeSqr * 0.5f ) )
			{
				// Determine the direction up from player to asteroid center
				gxVector3 radVect			= gxTrig.SafeNormalize( targetPos - chaserPos );
				gxVector3 perpVect			= gxTrig.SafeNormalize( targetPos );

				// Compute the difference between the two, giving us a perpendible vector
				gxVector3 spinVector		= gxTrig.SafeNormalize( gxVector3.Cross( radVect, perpVect ) );
				// Set that 
				GameActor.MoveDir				= spinVector;
				GameActor.Thrust				= ChaseTarget != null ? ChaseTarget.Thrust : 0f;
				// While circling it turns to face the player when a shot is due or it is moving
				// slowly.
				GameActor.DestFaceDir			= ( ShootTimer <= 0f || GameActor.Thrust <= 0.5f ? radVect : spinVector );
				ProcessShooting( fElapsed );
			}
			else
			{
				if( ChaseTarget != null && ChaseTarget.IsDead )
				{
					// Determine the direction up from player to asteroid center
					gxVector3 radVect		= gxTrig.SafeNormalize( targetPos - chaserPos );
					gxVector3 perpVect		= gxTrig.SafeNormalize( targetPos );

					// Compute the difference between the two, giving us a perpendible vector
					gxVector3 spinVector	= gxTrig.SafeNormalize( gxVector3.Cross( radVect, perpVect ) );
					GameActor.MoveDir			= spinVector;
					GameActor.DestFaceDir		= radVect;
					GameActor.Thrust			= ChaseTarget != null ? ChaseTarget.Thrust : 0f;
				}
				else
				{
					GameActor.MoveDir			= GameActor.DestFaceDir = gxTrig.SafeNormalize( targetPos - chaserPos );
				}
				GameActor.Thrust				= ChaseTarget != null ? ChaseTarget.Thrust : 0f;
				ProcessShooting( fElapsed );
			}
			// Every thrust set above is overwritten, so the enemy always moves at full thrust.
			GameActor.Thrust				= 1f;
			StalkTimer					-= fElapsed;

			// Handing over to the next AI also happens when the chased player is dead.
			if( StalkTimer <= 0 || ( ChaseTarget != null && ChaseTarget.IsDead ) )
			{
				return GameActor.FindNextAI( this );
			}

			return this;
		}

		public void ProcessShooting( float fElapsed )
		{
			if( !GameActor.CanShoot ) return;

			// Entering range starts a fresh shot timer and volley.
			if( !inRange )
			{
				ResetShotTimer();
				inRange						= true;
			}
			ShootTimer						-= fElapsed;
			if( ChaseTarget != null && !ChaseTarget.IsDead && ShootTimer <= 0 )
			{
				gxVector3 dir				= gxTrig.SafeNormalize( ChaseTarget.Transform.Position - GameActor.Transform.Position );
				// Fires only when facing within about 25 degrees of the target (cosine 0.9).
				if( gxVector3.Dot( dir, GameActor.FaceDir ) > 0.90f )
				{
					// Fire at the ship or a perpindicular
					GameActor.MoveDir				= GameActor.DestFaceDir = dir;
					GameActor.GameWorld.AddToWorld( new Bullet( GameActor ) );
					ResetShotTimer();
				}
			}
		}
	}
}
