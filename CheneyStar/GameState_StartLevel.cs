/*
 * A game state that sets up a level. It fades in, resets level data, loads and clears the world,
 * adds the particle manager and asteroids, and shows the world name with a difficulty label. Tick
 * runs the world while the game is not paused. The 5-second countdown starts only after a
 * "RegisterPlayer" event. The title is hidden with 1.5 s left, and play starts when the timer
 * drops below zero.
 */
using Microsoft.Xna.Framework;
using LanraZo;
using LanraZo.UI;

namespace CheneyStar
{
	/// <summary>
	/// Summary description for GameState_StartLevel.
	/// </summary>
	public class GameState_StartLevel : GameState
	{
		private float fTimer = 5;
		private bool bPlayerRegistered = false;
		private bool bSentHideTitle = false;

		public override void Start(gxFSMState prevState)
		{
			gxEventSystem.Event(new gxEvent("FadeIn"));
			gxEventSystem.RegisterEvent("RegisterPlayer", OnRegisterPlayer);
			GameFSM.Singleton.GameData.NewLevel();
			GameFSM.Singleton.LoadLevel();
			// The world is cleared before the particle manager and level content are added, so
			// those are kept.
			GameFSM.Singleton.GameWorld.Clear();
			GameFSM.Singleton.GameWorld.AddToWorld(gxParticleManager.Singleton());
			GameFSM.Singleton.GameWorld.LoadWorld(GameMode.Normal);
			GameFSM.Singleton.GameWorld.SpawnAsteroid(false);

			// Title.
			string sDifficulty = "Unknown";
			// Difficulties 0 to 5 get names; any other value keeps "Unknown".
			switch (GameFSM.Singleton.GameData.Difficulty)
			{
				case 0: sDifficulty = "Low"; break;
				case 1: sDifficulty = "High"; break;
				case 2: sDifficulty = "Extreme"; break;
				case 3: sDifficulty = "Nightmare"; break;
				case 4: sDifficulty = "Suicide"; break;
				case 5: sDifficulty = "Hell"; break;
			}
			string sTitle = GameFSM.Singleton.LevelData.WorldName;
			string sSubTitle = string.Format("Invasion Level: {0}", sDifficulty);
			gxEventSystem.Event(new gxParamListEvent("ShowLevelTitle", sTitle, sSubTitle));
		}

		public override void Stop(gxFSMState nextState)
		{
			// The handler is unregistered on leaving, so a later "RegisterPlayer" event no longer
			// sets this state's flag.
			gxEventSystem.Event(new gxEvent("StartLevel"));
			gxEventSystem.UnregisterEvent("RegisterPlayer", OnRegisterPlayer);
		}

		public override gxFSMState Tick(float elapsedTime)
		{
			if (!GameFSM.Singleton.Paused)
			{
				GameFSM.Singleton.GameWorld.Tick(elapsedTime);
			}

			if (bPlayerRegistered)
			{
				fTimer -= elapsedTime;
				// The flag makes the hide event go out once, 3.5 s after registration, 1.5 s
				// before play starts.
				if (fTimer < 1.5f && !bSentHideTitle)
				{
					gxEventSystem.Event(new gxEvent("HideLevelTitle"));
					bSentHideTitle = true;
				}
				if (fTimer < 0)
				{
					return new GameState_StartPlay();
				}
			}
			return null;
		}

		private void OnRegisterPlayer(gxEvent ev)
		{
			bPlayerRegistered = true;
		}

	}
}
