/*
 * Waits at the start of a game. Start resets GameData through NewGame and listens for
 * StartingGame, and Tick keeps the world running until that event arrives. It then moves to
 * DoomState_StartLevel when DoomGame is set, or to GameState_StartLevel otherwise.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

using LanraZo;
using LanraZo.UI;

namespace CheneyStar
{
    public class GameState_StartGame : GameState
    {
        // locals
        private bool bStartingGame = false;

        // Start
        public override void Start(gxFSMState prevState)
        {
            gxEventSystem.RegisterEvent("StartingGame", OnStartingGame);

            GameFSM.Singleton.GameData.NewGame();
        }

        // Stop
        public override void Stop(gxFSMState nextState)
        {
            gxEventSystem.UnregisterEvent("StartingGame", OnStartingGame);
        }

        // Tick
        public override gxFSMState Tick(float elapsedTime)
        {
            if (!GameFSM.Singleton.Paused)
                GameFSM.Singleton.GameWorld.Tick(elapsedTime);

            if (bStartingGame)
            {
                // DoomGame is read once StartingGame has arrived, not in Start, so it can be set
                // between the two.
                if(GameFSM.Singleton.GameData.DoomGame)
                {
                    return new DoomState_StartLevel();
                }
                return new GameState_StartLevel();
            }
            return this;
        }

        // OnStartingGame
        private void OnStartingGame(gxEvent ev)
        {
            bStartingGame = true;
        }
    }
}
