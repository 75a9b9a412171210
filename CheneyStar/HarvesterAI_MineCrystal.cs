/*
 * Runs the mining state for a harvester. It plays a mining-ray sound and holds the harvester
 * untethered in user movement, aimed at its target asteroid. It shakes the asteroid once a second.
 * When the sound finishes it releases a crystal and switches to stalking the player; if the
 * asteroid is gone, the sound is stopped early. Stop restores thrust movement and tethering,
 * clears the asteroid's mined flag and lowers the mining count.
 */
using System;
using LanraZo;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using gxVector3 = Microsoft.Xna.Framework.Vector3;

namespace CheneyStar
{
	public class HarvesterAI_MineCrystal : GameAIState
	{
		gxSFXComponent sfx = null;

		public Harvester Harvester;
		public Asteroid Asteroid;

		public float Timer;

		// Constructor
		public HarvesterAI_MineCrystal( Harvester harvester, Asteroid asteroid )
			: base( harvester )
		{
			Harvester = harvester;
			Asteroid = asteroid;
		}

		public override void Start( gxFSMState prevState )
		{
			sfx = new gxSFXComponent( Harvester, "Mineray" );
			Harvester.AttachComponent( sfx );
			Harvester.MovementMode = GameActor.EMovementMode.User;
			Harvester.IsTethered = false;

			if( Asteroid != null )
			{
				// Marks the asteroid as taken while this state runs; Stop clears the flag again.
				Asteroid.IsMined = true;
				Harvester.DestFaceDir = gxTrig.SafeNormalize( Asteroid.Transform.Position - Harvester.Transform.Position );
				Harvester.Velocity = Harvester.DestFaceDir;
			}
			base.Start( prevState );
		}

		public override void Stop( gxFSMState nextState )
		{
			Harvester.MovementMode = GameActor.EMovementMode.Thrust;
			Harvester.IsTethered = true;
			base.Stop( nextState );

			if( sfx != null )
			{
				Harvester.DetachComponent( sfx );
				sfx = null;
			}

			if( Asteroid != null )
			{
				// A destroyed asteroid keeps its flag; only a live one is freed for mining.
				if( Asteroid.IsDestroyed == false )
				{
					Asteroid.IsMined = false;
				}
			}
			// Clamped at zero so an extra Stop cannot push the count below zero.
			Harvester.NumHarvestersMining = Math.Max( Harvester.NumHarvestersMining - 1, 0 );
		}

		public override gxFSMState Tick( float fElapsed )
		{
			// Timer starts at zero, so the first tick already goes below zero and shakes the
			// asteroid at once.
			Timer -= fElapsed;
			if( Asteroid != null )
			{
			// Keeps the harvester 30 units beyond the asteroid's bounding radius while mining.
			Harvester.TetherToActor( Asteroid, Asteroid.Bounds.Radius + 30f );
			Harvester.Thrust = 0f;
			}

			// The end of the mining sound ends mining: one crystal, then five seconds of stalking.
			if( sfx.IsFinished )
			{
				if( Asteroid != null )
				{
					Asteroid.ReleaseCrystal();
				}
				return new EnemyAI_StalkPlayer( Harvester, 5.0f );
			}

			if( Asteroid == null || Asteroid.IsDestroyed == true )
			{
				if( !sfx.IsFinished )
				{
					// Cuts the mining sound short once the target is missing or destroyed.
					sfx.Stop();
				}
			}
			else if( Timer < 0 )
			{
				Timer = 1f;
				gxVector3 pos = Asteroid.Transform.Position;
				// Shakes the asteroid at its own centre; Timer repeats this every second.
				Asteroid.ShakeAsteroid( pos );
			}
			else
			{
				Harvester.MoveDir = Harvester.DestFaceDir = gxTrig.SafeNormalize( Asteroid.Transform.Position - Harvester.Transform.Position );
				Harvester.Velocity = Harvester.DestFaceDir;
			}
			return this;
		}

		public override bool OnCollision( gxCollisionResults result )
		{
			return false;
		}
	}
}
