/*
 * Holds the game's state machine as a singleton, together with the shared GameWorld, GameData,
 * GameSettings and LevelData that states reach through GameFSM.Singleton. Start loads settings,
 * creates fresh data and a fresh world, defaults the first state to GameState_StartGame and
 * listens for RestartGame, which queues that state again. Level numbers come from a shuffled
 * playlist, and Tick reports true without advancing states while Paused is set.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

using LanraZo;
using LanraZo.UI;

namespace CheneyStar
{
    public class GameFSM : gxFSM<gxFSMState>
    {
        // Singleton
        public static GameFSM Singleton = new GameFSM();

        // locals
        public GameWorld GameWorld;
        public GameData GameData;
        public GameSettings GameSettings;
        public GameLevelData LevelData;

        public bool Paused = false;

        public List<LevelInfo> LevelPlayList = new List<LevelInfo>();

        // Constructor
        private GameFSM()
        {
        }

        public class LevelInfo
        {
            public int iSort;
            public int iLevel;
            public LevelInfo(int i, int r)
            {
                iLevel = i; iSort = r;
            }
        }
        /// <summary>
        /// Orders LevelInfo by iSort ascending; equal keys compare as 0.
        /// </summary>
        public class LevelSort : IComparer<LevelInfo>
        {
            public int Compare(LevelInfo x, LevelInfo y)
            {
                if(x.iSort < y.iSort)
                    return -1;
                if(x.iSort > y.iSort)
                    return 1;
                return 0;
            }
        }

        // Start
        public override void Start()
        {
            Singleton = this;

            GameSettings = GameSettings.CreateFromFile("Data/GameSettings");
            GameData = new GameData();
            GameWorld = new GameWorld();

            if (NextState == null)
                NextState = new GameState_StartGame();

            base.Start();

            gxEventSystem.RegisterEvent("RestartGame", OnRestartGame);
        }

        /// <summary>
        /// Whenever the playlist runs empty, refills it with levels 1 to 9, each given a random
        /// sort key, then takes the entry with the highest key from the end. Each level comes up
        /// once per nine calls in random order; for keys 5, 2, 9 on levels 1, 2, 3 the order is 3,
        /// then 1, then 2.
        /// </summary>
        public int GetNextLevel()
        {
            if (LevelPlayList.Count == 0)
            {
                for (int i = 0; i < 9; i++)
                {
                    LevelPlayList.Add(new LevelInfo(i+1, GameWorld.Random.RandomInt()));
                }
                LevelPlayList.Sort(new LevelSort());
            }
            int iLevel = LevelPlayList[LevelPlayList.Count-1].iLevel;
            LevelPlayList.RemoveAt(LevelPlayList.Count-1);
            return iLevel;
        }

        public void Restart()
        {
            // Replaces NextState only when no GameState_StartGame is already queued, so repeated
            // RestartGame events queue a single restart.
            if (NextState == null || !(NextState is GameState_StartGame))
                NextState = new GameState_StartGame();
        }

        // Stop
        public override void Stop()
        {
            GameWorld = null;
            NextState = (gxFSMState)new GameState_None();
            base.Stop();

            gxEventSystem.UnregisterEvent("RestartGame", OnRestartGame);
        }

        // LoadLevel
        public void LoadLevel()
        {
            try
            {
                 // Any load failure falls back to Level1; the playlist entry taken by GetNextLevel
                 // is consumed either way.
                 LevelData = GameLevelData.CreateFromFile(String.Format("Data/Levels/Level{0}", GetNextLevel()));
            }
            catch
            {
                LevelData = GameLevelData.CreateFromFile("Data/Levels/Level1");
            }
        }

               // LoadDoomLevel
        public void LoadDoomLevel()
        {
            try
            {
                // Failures are swallowed, leaving LevelData as it was.
                LevelData = GameLevelData.CreateFromFile(String.Format("Data/Levels/Doom"));
            }
            catch
            {
            }
        }
        // UnloadLevel
        public void UnloadLevel()
        {
        }

        // Tick
        public override bool Tick(float elapsedTime)
        {
            // While paused, the base Tick is skipped entirely and true is returned.
            return (Paused || base.Tick(elapsedTime));
        }

        // OnRestartGame
        private void OnRestartGame(gxEvent ev)
        {
            Restart();
        }
    }
}
