/*
 * Runs the boss's shotgun attack as a state. Start stops the boss, attaches the tell and
 * electric-field sounds, and queues a randomly chosen list of volleys. Tick waits for the tell
 * sound, then fires one queued volley each time the delay runs out, and returns a chase state
 * after the last volley. Stop detaches the sounds and pops the movement mode that Start pushed, so
 * the two must stay paired.
 */
using System;
using System.Collections.Generic;
using LanraZo;
using Microsoft.Xna.Framework;


namespace CheneyStar
{
	/// <summary>
	/// One queued volley: the bullet count, the angle added to every bullet, the seconds to wait
	/// after firing before the next volley, and whether the voice event is raised.
	/// </summary>
	public struct ShotgunInfo
	{
		public bool voice;
		public int shotCount;
		public float offset;
		public float Timer;
		public ShotgunInfo(int sc, float off, float timer)
		{
			shotCount = sc;
			offset = off;
			Timer = timer;
			voice = false;
		}

		public ShotgunInfo(int sc, float off, float timer, bool usevoice)
		{
			shotCount = sc;
			offset = off;
			Timer = timer;
			voice = usevoice;
		}
	}


	public class CheneyStarAI_Shotgun : GameAIState
	{
		public float Timer;
		public CheneyStar CheneyStar;
		LanraZo.gxSFXComponent sfx;
		LanraZo.gxSFXComponent ElectricFieldSfxComp;

		gxTimer CueTimer = new gxTimer(2.0f);
		/// <summary>
		/// -1 means no volley has fired yet; Tick increments before reading, so the first volley
		/// used is entry 0.
		/// </summary>
		public int index = -1;
		List<ShotgunInfo> ShotgunInfo = new List<ShotgunInfo>();


		public CheneyStarAI_Shotgun(CheneyStar cheneyStar)
			: base( cheneyStar)
		{
			CheneyStar = cheneyStar;
		}


		/// <summary>
		/// Bullets are spread evenly around the axis from the world origin to the boss, starting
		/// from FaceDir. With 16 shots, each bullet is 0.3927 rad (22.5 degrees) from the next,
		/// plus fOffset. A count of zero fires no bullets but still plays the shot cue.
		/// </summary>
		public void FireShotgun(int iShotCount, float fOffset, bool voice)
		{
			Vector3 vNormal = gxTrig.SafeNormalize(CheneyStar.Transform.Position);

			for (int i = 0; i < iShotCount; i++)
			{
				float fAngle = MathHelper.TwoPi*(1.0f / iShotCount) * i + fOffset;
				Matrix rotMat = Matrix.CreateFromAxisAngle(vNormal, fAngle);
				Vector3 vNewDir = Vector3.Transform(CheneyStar.FaceDir, rotMat);
				Bullet bullet = new Bullet(CheneyStar, 6, false);

				bullet.MoveDir = bullet.FaceDir = bullet.DestFaceDir = vNewDir;
				CheneyStar.GameWorld.AddToWorld(bullet);
			}

			if (voice)
			{
				gxEventSystem.Event(new gxEvent("CheneyShotgun"));
			}
			gxSound.PlayCue("SFX_Cheney_Shot_01");
		}

		public override void Start(LanraZo.gxFSMState prevState)
		{
			CheneyStar.Velocity = Vector3.Zero;
			index = -1;
			sfx = new gxSFXComponent(CheneyStar, "TellShotgunblast");
			CheneyStar.AttachComponent(sfx);
			gxEventSystem.Event(new gxEvent("CheneyShotgunStart"));
			ElectricFieldSfxComp = new gxSFXComponent(CheneyStar, "CheneyStar_Electric_Field");
			CheneyStar.AttachComponent(ElectricFieldSfxComp);
			gxSound.PlayCue("SFX_Cheney_Charge_01");

			// Picks one volley pattern. 0.19634955 is half the 16-shot spacing, so that volley's
			// bullets fall midway between the previous volley's. Only the first volley of each
			// pattern raises the voice event.
			switch (CheneyStar.GameWorld.Random.RandomInt(0,2))
			{
				case 0:
					ShotgunInfo.Add(new global::CheneyStar.ShotgunInfo(16, 0.0f, 0.5f, true));
					ShotgunInfo.Add(new global::CheneyStar.ShotgunInfo(16, 0.19634955f, 0.5f));
					break;
				case 1:
					ShotgunInfo.Add(new global::CheneyStar.ShotgunInfo(16, 0.0f, 2.0f, true));
					ShotgunInfo.Add(new global::CheneyStar.ShotgunInfo(16, 0.19634955f,2.0f ));
					ShotgunInfo.Add(new global::CheneyStar.ShotgunInfo(16, 0.0f,2.0f ));
					break;
				case 2:
					ShotgunInfo.Add(new global::CheneyStar.ShotgunInfo(24, 0.0f, 0.3f, true));
					break;
			}
			
			CheneyStar.PushMoveMode(GameActor.EMovementMode.User);
	
			base.Start(prevState);
		}


		public override void Stop(LanraZo.gxFSMState nextState)
		{
			if (sfx != null)
			{
				CheneyStar.DetachComponent(sfx);
				sfx = null;
			}
			if (ElectricFieldSfxComp != null)
			{
				CheneyStar.DetachComponent(ElectricFieldSfxComp);
				ElectricFieldSfxComp = null;
			}
			gxEventSystem.Event(new gxEvent("CheneyShotgunEnd"));
			
			CheneyStar.PopMoveMode();
			base.Stop(nextState);
		}


		public override gxFSMState Tick(float fElapsed)
		{
			CheneyStar.Velocity = Vector3.Zero;
			CheneyStar.Thrust = 0.0f;

			if (!GameFSM.Singleton.GameData.GameInPlay)
			{
				return new CheneyStarAI_Chase(CheneyStar);
			}

			// sfx is created in Start, which must run before Tick. Volleys wait until the tell
			// sound is finished or finishing.
			if (sfx.IsFinished || sfx.IsFinishing)
			{
				Timer -= fElapsed;
				if (Timer <= 0.0f)
				{
					index++;
					if (index >= ShotgunInfo.Count)
					{
						return new CheneyStarAI_Chase(CheneyStar);
					}
					else
					{
						Timer = ShotgunInfo[index].Timer;
						FireShotgun(ShotgunInfo[index].shotCount, ShotgunInfo[index].offset, ShotgunInfo[index].voice);
					}
				}
			}
			return this;
		}
	}

}
