/*
 * Drives one asteroid each frame. Once health reaches zero it plays an explosion, destroys the
 * asteroid and, if the asteroid is big enough, splits it into two drifting children; otherwise it
 * slowly regains health. Hits shake the asteroid, and the shaking that builds up releases
 * crystals, as do bullets that carry crystal spawns.
 */
using System;
using LanraZo;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using gxVector3 = Microsoft.Xna.Framework.Vector3;

namespace CheneyStar
{
	public class AsteroidController : GameAIController
	{
		public Asteroid				Asteroid;
		
		public AsteroidController( Asteroid asteroid )
			: base( asteroid )
		{
			Asteroid				= asteroid;
		}
		
		public override void Tick( float fElapsed )
		{
			if( Asteroid.Health <= 0f )
			{
				GameWorld world = Asteroid.GameWorld;

				//BlowUpFx
				gxSFXActor.CreateSfxActor( world, "RockExplosion", Actor.Transform.Position, 8f );
				Asteroid.Destroy();

				// Only asteroids of scale 80 or more split, and not when health has fallen to
				// -1000 or below.
				if( Asteroid.Transform.UniScale >= 80f && Asteroid.Health > -1000 )
				{
					// Crossing the hit direction with the asteroid's outward direction gives an
					// axis perpendicular to both; the two children leave in opposite directions
					// along it.
					gxVector3 hitVector = gxTrig.SafeNormalize( Asteroid.LastHitLocation - Asteroid.Transform.Position );
					gxVector3 baseVector = gxTrig.SafeNormalize( Asteroid.Transform.Position );
					gxVector3 cross = gxVector3.Cross( hitVector, baseVector );
					gxVector3 newDir = Asteroid.DestFaceDir = Asteroid.FaceDir = cross;

					Asteroid asteroid = new Asteroid( Asteroid, newDir );
					world.AddToWorld( asteroid );
					AsteroidController controller = asteroid.GameController as AsteroidController;
					controller.FSM.NextState = new AsteroidAI_Drift( asteroid );

					asteroid = new Asteroid( Asteroid, -newDir );
					world.AddToWorld( asteroid );
					controller = asteroid.GameController as AsteroidController;
					controller.FSM.NextState = new AsteroidAI_Drift( asteroid );
				}
			}
			else if( Asteroid.Health < Asteroid.MaxHealth )
			{
				// Regains 0.5 health per second, capped at MaxHealth: health 10 of 20 with 0.1 s
				// elapsed becomes 10.05.
				Asteroid.Health = Math.Min( Asteroid.Health + fElapsed * 0.5f, Asteroid.MaxHealth );
			}

			if( Asteroid.ShakeTimer > 0f )
			{
				Asteroid.ShakeTimer -= fElapsed;
				if( Asteroid.ShakeTimer < 0f )
				{
					Asteroid.ShakeTimer = 0f;
				}

				if( Asteroid.ShakeTimer > 0f )
				{
					// A sine wobble whose size shrinks with the timer: at ShakeTimer 0.03125 the
					// sine is 1 and the offset from RootPosition is 0.15625 along ShakeVector.
					float amt = (float)Math.Sin( Asteroid.ShakeTimer * Math.PI * 16f ) * Asteroid.ShakeTimer * 5f;
					Asteroid.Transform.Position = Asteroid.RootPosition + Asteroid.ShakeVector * amt;
				}
				Asteroid.IsTethered = false;

				// Elapsed time is weighted by the remaining shake, so harder shakes reach the
				// release threshold sooner.
				Asteroid.ShakingTime += fElapsed * Asteroid.ShakeTimer;
				if( Asteroid.ShakingTime >= Asteroid.NextItemReleaseVal )
				{
					Asteroid.ReleaseCrystal();
				}
			}
			else
			{
				// Without shaking, the total drains at 0.25 per second and never drops below zero.
				Asteroid.ShakingTime = Math.Max( Asteroid.ShakingTime - fElapsed * 0.25f, 0f );
			}
			
			base.Tick( fElapsed );
		}

		public override void ApplyDamage( float amt, ref gxVector3 damagePos, GameActor attacker )
		{
			Asteroid.ShakeAsteroid( damagePos );
			if( Asteroid.Health > 0f && attacker is Bullet )
			{
				// The count is cleared on the bullet so a later hit by the same bullet releases
				// none; the base class then subtracts the damage.
				int shotCount = ( attacker as Bullet ).CrystalSpawnCount;
				( attacker as Bullet ).CrystalSpawnCount = 0;
				for( int i = 0; i < shotCount; ++i )
					Asteroid.ReleaseCrystal();
			}
			base.ApplyDamage( amt, ref damagePos, attacker );
		}
	}
}
