/*
 * State that ends a round of play for a given reason. It keeps ticking the world while unpaused,
 * also calling Destroyer on a victory, then waits at least one second and for a voice-finished or
 * dead event, or for CheneyLives to be false while lives remain, before moving to the end-level,
 * end-game or a fresh start-play state.
 */
using LanraZo;
using LanraZo.UI;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Input;

using CheneyStar;

namespace CheneyStar
{
	public class GameState_EndPlay : GameState
	{
		public enum Reason
		{
			None,
			Victory,
			Death,
			Quit
		}

		float fTimer = 1.0f;
		bool bCheneyVoiceFinished;
		bool bNoMoreLives;

		/// <summary>
		/// 0 corresponds to Reason.None, whose case never leaves this state.
		/// </summary>
		public Reason EndReason = 0;

		public GameState_EndPlay(Reason endReason)
		{
			EndReason = endReason;
		}

		public override void Start(gxFSMState prevState)
		{
			gxEventSystem.Event(new gxEvent("EndPlay"));
			base.Start(prevState);

			gxEventSystem.RegisterEvent("CheneyVoiceFinished", new gxEventHandler(OnCheneyVoiceFinished));
			gxEventSystem.RegisterEvent("CheneyDead", new gxEventHandler(OnCheneyDead));

			if (EndReason == Reason.Death)
			{
				// Lives are sampled once at start, so the later choice between end-game and
				// another attempt uses this value.
				bNoMoreLives = GameFSM.Singleton.GameData.NoMoreLives();
			}
		}

		public override void Stop(gxFSMState nextState)
		{
			base.Stop(nextState);
			gxEventSystem.UnregisterEvent("CheneyVoiceFinished", new gxEventHandler(OnCheneyVoiceFinished));
			gxEventSystem.UnregisterEvent("CheneyDead", new gxEventHandler(OnCheneyDead));
		}

		public override gxFSMState Tick(float elapsedTime)
		{
			// We continue ticking the world after the player has died...
			if (!GameFSM.Singleton.Paused)
			{
				GameFSM.Singleton.GameWorld.Tick(elapsedTime);

				if (EndReason == Reason.Victory)
				{
					GameFSM.Singleton.GameWorld.Destroyer(elapsedTime);
				}
			}

			fTimer -= elapsedTime;
			// Wait until Cheney's done talking...
			if (fTimer <= 0.0f && (bCheneyVoiceFinished || (!GameFSM.Singleton.GameData.CheneyLives && !GameFSM.Singleton.GameData.NoMoreLives())))
			{
				switch (EndReason)
				{
					case Reason.None: break;

					case Reason.Victory:
						return new GameState_EndLevel();

					case Reason.Death:
						if (bNoMoreLives)
						{
							return new GameState_EndGame();
						}
						else
						{
							return new GameState_StartPlay();
						}

					case Reason.Quit:
						return new GameState_EndGame();
				}
			}

			return this;
		}

		/// <summary>
		/// Both handlers set the same flag, so either event ends the wait once the timer has run
		/// out.
		/// </summary>
		protected void OnCheneyVoiceFinished(gxEvent ev)
		{
			bCheneyVoiceFinished = true;
		}

		protected void OnCheneyDead(gxEvent ev)
		{
			bCheneyVoiceFinished = true;
		}
	}
}
