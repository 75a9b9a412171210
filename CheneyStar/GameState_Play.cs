/*
 * Runs the in-game state: each unpaused tick it counts down a 30-second invasion timer, raises the
 * invasion level and rewrites the spawn limits in the shared GameData, then updates the data,
 * spawns or removes actors, runs collision detection and ticks the world. Start registers eight
 * event handlers, and Stop unregisters the same ones. Those handlers only set flags and fields:
 * the spawning and despawning flags and EndReason. Tick reads them on the next frame and decides
 * whether to keep running or move to GameState_EndPlay. Music is handled through the single
 * MusicCue field.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

using LanraZo;

namespace CheneyStar
{
    public class GameState_Play : GameState
    {
        /// <summary>
        /// Cue for the current play music, or null when none is held; StopMusic is the only code
        /// here that clears it.
        /// </summary>
        public Cue MusicCue;
        /// <summary>
        /// True until an EnemyFlee, CheneyDying or CheneyDeath event arrives. While it is set, Tick
        /// spawns asteroids and the invasion.
        /// </summary>
        private bool bSpawning = true;
        /// <summary>
        /// Set together with clearing bSpawning, so Tick switches from spawning to running the
        /// world's Destroyer.
        /// </summary>
        private bool bDespawning = false;

        /// <summary>
        /// Stays None while play continues. Any other value makes the next Tick return a
        /// GameState_EndPlay carrying this reason, even while paused.
        /// </summary>
        private GameState_EndPlay.Reason EndReason = GameState_EndPlay.Reason.None;

        //---------------------------------------------------------------------
        public void ResetInvasionTimer()
        {
            // Sets the countdown to 30 seconds. Tick calls this when the timer runs out, so levels
            // rise every 30 seconds of unpaused play.
            GameFSM.Singleton.GameData.InvasionTimer = 30.0f;
        }
        //---------------------------------------------------------------------
        public void StartMusic()
        {
            // Stops and releases any cue still held, leaving MusicCue null.
            this.StopMusic();
        }
        //---------------------------------------------------------------------
        public void StopMusic()
        {
            // The cue is stopped only if one exists, has not been disposed and is still playing.
            // In every case the reference is dropped afterwards.
            if (MusicCue != null &&    // pre-mature stop
                (MusicCue.IsDisposed == false && MusicCue.IsStopped == false))
            {
                MusicCue.Stop(AudioStopOptions.Immediate);
            }

            MusicCue = null;
        }
        //---------------------------------------------------------------------
        public override void Start(gxFSMState prevState)
        {
            // CheneyDying and EnemyFlee both go to OnEnemyFlee, so either event ends spawning the
            // same way.
            gxEventSystem.RegisterEvent("PlayerDeath", new gxEventHandler(this.OnPlayerDeath));
            gxEventSystem.RegisterEvent("CheneyDeath", new gxEventHandler(this.OnCheneyDeath));
            gxEventSystem.RegisterEvent("CheneyDying", new gxEventHandler(this.OnEnemyFlee));
            gxEventSystem.RegisterEvent("EnemyFlee", new gxEventHandler(this.OnEnemyFlee));
            gxEventSystem.RegisterEvent("PlayerQuit", new gxEventHandler(this.OnPlayerQuit));
            gxEventSystem.RegisterEvent("CheneyAwaken", new gxEventHandler(this.OnCheneyAwaken));
            gxEventSystem.RegisterEvent("AddPoints", new gxEventHandler(this.OnAddPoints));
            gxEventSystem.RegisterEvent("AddChainPoints", new gxEventHandler(this.OnAddChainPoints));

            // Marks GameData as in play for the life of this state; Stop clears it again.
            GameFSM.Singleton.GameData.GameInPlay = true;

            this.StartMusic();
        }
        //---------------------------------------------------------------------
        public override void Stop(gxFSMState nextState)
        {
            // Mirrors the registrations made in Start, one for one, before the state is left.
            gxEventSystem.UnregisterEvent("PlayerDeath", new gxEventHandler(this.OnPlayerDeath));
            gxEventSystem.UnregisterEvent("CheneyDeath", new gxEventHandler(this.OnCheneyDeath));
            gxEventSystem.UnregisterEvent("CheneyDying", new gxEventHandler(this.OnEnemyFlee));
            gxEventSystem.UnregisterEvent("EnemyFlee", new gxEventHandler(this.OnEnemyFlee));
            gxEventSystem.UnregisterEvent("CheneyAwaken", new gxEventHandler(this.OnCheneyAwaken));
            gxEventSystem.UnregisterEvent("PlayerQuit", new gxEventHandler(this.OnPlayerQuit));
            gxEventSystem.UnregisterEvent("AddPoints", new gxEventHandler(this.OnAddPoints));
            gxEventSystem.UnregisterEvent("AddChainPoints", new gxEventHandler(this.OnAddChainPoints));

            GameFSM.Singleton.GameData.GameInPlay = false;

            StopMusic();
        }

        //---------------------------------------------------------------------
        public override gxFSMState Tick(float elapsedTime)
        {
            // When paused, timers, spawning, collisions and the world tick are all skipped. The
            // EndReason check below still runs, so a quit or death flagged during a pause still
            // ends the state.
            if (!GameFSM.Singleton.Paused)
            {
                GameFSM.Singleton.GameData.InvasionTimer -= elapsedTime;

                // When the timer reaches zero it is reset to a full 30 seconds and any overshoot
                // is discarded. For example, 0.2 s left with a 0.5 s tick gives -0.3, then 30, so
                // at most one level is gained per tick.
                if (GameFSM.Singleton.GameData.InvasionTimer <= 0.0f)
                {
                    ResetInvasionTimer();
                    GameFSM.Singleton.GameData.InvasionLevel += 1;

                    // Sets the base spawn limits and delays for the new level. Levels above 9 fall
                    // to the default row. The AI chance fields are assigned only on levels 2, 5,
                    // 8, 9 and the default row; on the other levels they keep their earlier
                    // values.
                    switch (GameFSM.Singleton.GameData.InvasionLevel)
                    {
                        case 0:
                            GameFSM.Singleton.GameData.MinHarvesters = 3;
                            GameFSM.Singleton.GameData.MaxHarvesters = 6;
                            GameFSM.Singleton.GameData.MaxInterceptors = 0;
                            GameFSM.Singleton.GameData.MaxMiner = 0;
                            GameFSM.Singleton.GameData.HarvesterDelay = 5.0f;
                            GameFSM.Singleton.GameData.InterceptorDelay = 20.0f;
                            break;
                        case 1:
                            GameFSM.Singleton.GameData.MaxHarvesters = 5;
                            GameFSM.Singleton.GameData.MaxInterceptors = 1;
                            GameFSM.Singleton.GameData.MaxMiner = 1;
                            GameFSM.Singleton.GameData.HarvesterDelay = 5.0f;
                            GameFSM.Singleton.GameData.InterceptorDelay = 10.0f;
                            break;
                        case 2:
                            GameFSM.Singleton.GameData.MaxHarvesters = 8;
                            GameFSM.Singleton.GameData.MaxInterceptors = 1;
                            GameFSM.Singleton.GameData.MaxMiner = 2;
                            GameFSM.Singleton.GameData.HarvesterDelay = 5.0f;
                            GameFSM.Singleton.GameData.InterceptorDelay = 8.0f;
                            GameFSM.Singleton.GameData.HarvesterAdvancedAIChance = 10;
                            GameFSM.Singleton.GameData.InterceptorAdvancedAIChance = 5;
                            break;
                        case 3:
                            GameFSM.Singleton.GameData.MaxHarvesters = 8;
                            GameFSM.Singleton.GameData.MaxInterceptors = 2;
                            GameFSM.Singleton.GameData.MaxMiner = 3;
                            GameFSM.Singleton.GameData.HarvesterDelay = 4.0f;
                            GameFSM.Singleton.GameData.InterceptorDelay = 8.0f;
                            break;
                        case 4:
                            GameFSM.Singleton.GameData.MaxHarvesters = 10;
                            GameFSM.Singleton.GameData.MaxInterceptors = 2;
                            GameFSM.Singleton.GameData.MaxMiner = 3;
                            GameFSM.Singleton.GameData.HarvesterDelay = 4.0f;
                            GameFSM.Singleton.GameData.InterceptorDelay = 8.0f;
                            break;
                        case 5:
                            GameFSM.Singleton.GameData.MaxHarvesters = 12;
                            GameFSM.Singleton.GameData.MaxInterceptors = 3;
                            GameFSM.Singleton.GameData.MaxMiner = 4;
                            GameFSM.Singleton.GameData.HarvesterDelay = 4.0f;
                            GameFSM.Singleton.GameData.InterceptorDelay = 5.0f;
                            GameFSM.Singleton.GameData.HarvesterAdvancedAIChance = 20;
                            GameFSM.Singleton.GameData.InterceptorAdvancedAIChance = 10;
                            break;
                        case 6:
                            GameFSM.Singleton.GameData.MaxHarvesters = 12;
                            GameFSM.Singleton.GameData.MaxInterceptors = 3;
                            GameFSM.Singleton.GameData.MaxMiner = 4;
                            GameFSM.Singleton.GameData.HarvesterDelay = 3.0f;
                            GameFSM.Singleton.GameData.InterceptorDelay = 5.0f;
                            break;
                        case 7:
                            GameFSM.Singleton.GameData.MaxHarvesters = 14;
                            GameFSM.Singleton.GameData.MaxInterceptors = 4;
                            GameFSM.Singleton.GameData.MaxMiner = 5;
                            GameFSM.Singleton.GameData.HarvesterDelay = 3.0f;
                            GameFSM.Singleton.GameData.InterceptorDelay = 5.0f;
                            break;
                        case 8:
                            GameFSM.Singleton.GameData.MaxHarvesters = 16;
                            GameFSM.Singleton.GameData.MaxInterceptors = 4;
                            GameFSM.Singleton.GameData.MaxMiner = 5;
                            GameFSM.Singleton.GameData.HarvesterDelay = 3.0f;
                            GameFSM.Singleton.GameData.InterceptorDelay = 5.0f;
                            GameFSM.Singleton.GameData.HarvesterAdvancedAIChance = 25;
                            GameFSM.Singleton.GameData.InterceptorAdvancedAIChance = 12;
                            break;
                        case 9:
                            GameFSM.Singleton.GameData.MaxHarvesters = 25;
                            GameFSM.Singleton.GameData.MaxInterceptors = 5;
                            GameFSM.Singleton.GameData.MaxGameEvents = 2;
                            GameFSM.Singleton.GameData.HarvesterDelay = 3.0f;
                            GameFSM.Singleton.GameData.InterceptorDelay = 0.0f;
                            GameFSM.Singleton.GameData.HarvesterAdvancedAIChance = 30;
                            GameFSM.Singleton.GameData.InterceptorAdvancedAIChance = 15;
                            break;
                        default:
                            GameFSM.Singleton.GameData.MaxHarvesters = 30;
                            GameFSM.Singleton.GameData.MaxInterceptors = 5;
                            GameFSM.Singleton.GameData.MaxMiner = 5;
                            GameFSM.Singleton.GameData.HarvesterDelay = 3.0f;
                            GameFSM.Singleton.GameData.InterceptorDelay = 0.0f;
                            GameFSM.Singleton.GameData.HarvesterAdvancedAIChance = 30;
                            GameFSM.Singleton.GameData.InterceptorAdvancedAIChance = 15;
                            break;
                    }

                    // These two assignments run for every level before the difficulty switch.
                    // MaxGameEvents therefore starts at 0 here, and only the difficulty branches
                    // below can raise it.
                    GameFSM.Singleton.GameData.EventDelay = 30.0f;
                    GameFSM.Singleton.GameData.MaxGameEvents = 0;

                    // Adjusts the table values by difficulty. For example, Hard on level 5 gives
                    // MaxHarvesters 12+4=16, HarvesterAdvancedAIChance (int)(20*1.25)=25 and
                    // InterceptorAdvancedAIChance (int)(10*1.25)=12, because the cast truncates
                    // 12.5. Hard also shortens EventDelay to 20 and allows 2 game events at 50%
                    // from level 2.
                    switch (GameFSM.Singleton.GameData.Difficulty)
                    {
                        case (int)GameData.DifficultyType.Easy:
                            // Multiplying by 0.0 sets both advanced-AI chances to 0 on Easy,
                            // whatever the level table set.
                            GameFSM.Singleton.GameData.HarvesterAdvancedAIChance = (int)((float)GameFSM.Singleton.GameData.HarvesterAdvancedAIChance * 0.0f);
                            GameFSM.Singleton.GameData.InterceptorAdvancedAIChance = (int)((float)GameFSM.Singleton.GameData.InterceptorAdvancedAIChance * 0.0f);
                            // Easy allows game events only from level 7, with one event at 20%.
                            // Normal and harder settings start them at level 2.
                            if (GameFSM.Singleton.GameData.InvasionLevel >= 7)
                            {
                                GameFSM.Singleton.GameData.MaxGameEvents = 1;
                                GameFSM.Singleton.GameData.GameEventsChance = 20;
                            }
                            break;
                        case (int)GameData.DifficultyType.Normal:
                            GameFSM.Singleton.GameData.MinHarvesters += 1;
                            GameFSM.Singleton.GameData.MaxHarvesters += 2;
                            // The 1.0 factor keeps the table value unchanged on Normal.
                            GameFSM.Singleton.GameData.HarvesterAdvancedAIChance = (int)((float)GameFSM.Singleton.GameData.HarvesterAdvancedAIChance * 1.0f);
                            GameFSM.Singleton.GameData.InterceptorAdvancedAIChance = (int)((float)GameFSM.Singleton.GameData.InterceptorAdvancedAIChance * 1.0f);
                            if (GameFSM.Singleton.GameData.InvasionLevel >= 2)
                            {
                                GameFSM.Singleton.GameData.MaxGameEvents = 1;
                                GameFSM.Singleton.GameData.GameEventsChance = 30;
                            }
                            break;
                        case (int)GameData.DifficultyType.Hard:
                            GameFSM.Singleton.GameData.EventDelay = 20.0f;
                            GameFSM.Singleton.GameData.MinHarvesters += 2;
                            GameFSM.Singleton.GameData.MaxHarvesters += 4;
                            GameFSM.Singleton.GameData.HarvesterAdvancedAIChance = (int)((float)GameFSM.Singleton.GameData.HarvesterAdvancedAIChance * 1.25f);
                            GameFSM.Singleton.GameData.InterceptorAdvancedAIChance = (int)((float)GameFSM.Singleton.GameData.InterceptorAdvancedAIChance * 1.25f);
                            if (GameFSM.Singleton.GameData.InvasionLevel >= 2)
                            {
                                GameFSM.Singleton.GameData.MaxGameEvents = 2;
                                GameFSM.Singleton.GameData.GameEventsChance = 50;
                            }
                            break;
                        case (int)GameData.DifficultyType.Impossible:
                            GameFSM.Singleton.GameData.EventDelay = 15.0f;
                            GameFSM.Singleton.GameData.MinHarvesters += 2;
                            GameFSM.Singleton.GameData.MaxHarvesters += 6;
                            GameFSM.Singleton.GameData.HarvesterAdvancedAIChance = (int)((float)GameFSM.Singleton.GameData.HarvesterAdvancedAIChance * 1.5f);
                            GameFSM.Singleton.GameData.InterceptorAdvancedAIChance = (int)((float)GameFSM.Singleton.GameData.InterceptorAdvancedAIChance * 1.5f);
                            if (GameFSM.Singleton.GameData.InvasionLevel >= 2)
                            {
                                GameFSM.Singleton.GameData.MaxGameEvents = 2;
                                GameFSM.Singleton.GameData.GameEventsChance = 70;
                            }
                            break;
                        // Any difficulty value not listed above gets the strongest scaling: 1.75x
                        // AI chances, +8 max harvesters and 90% event chance.
                        default:
                            GameFSM.Singleton.GameData.EventDelay = 15.0f;
                            GameFSM.Singleton.GameData.MinHarvesters += 2;
                            GameFSM.Singleton.GameData.MaxHarvesters += 8;
                            GameFSM.Singleton.GameData.HarvesterAdvancedAIChance = (int)((float)GameFSM.Singleton.GameData.HarvesterAdvancedAIChance * 1.75f);
                            GameFSM.Singleton.GameData.InterceptorAdvancedAIChance = (int)((float)GameFSM.Singleton.GameData.InterceptorAdvancedAIChance * 1.75f);
                            if (GameFSM.Singleton.GameData.InvasionLevel >= 2)
                            {
                                GameFSM.Singleton.GameData.MaxGameEvents = 2;
                                GameFSM.Singleton.GameData.GameEventsChance = 90;
                            }
                            break;
                    }

                    // Tells listeners that the level and spawn settings have just changed.
                    gxEventSystem.Event(new gxEvent("InvasionLevelUp"));
                }


                // Runs after the level-up block, so GameData updates with the new limits already
                // in place.
                GameFSM.Singleton.GameData.UpdateGameData(elapsedTime);

                if (bSpawning)
                {
                    // Asteroids spawn whenever spawning is on. Harvesters, interceptors and events
                    // also need GameData.SpawnInvasion.
                    GameFSM.Singleton.GameWorld.SpawnAsteroid(true);
                    if (GameFSM.Singleton.GameData.SpawnInvasion)
                    {
                        GameFSM.Singleton.GameWorld.SpawnHarvesters(elapsedTime);
                        GameFSM.Singleton.GameWorld.SpawnInterceptors(elapsedTime);
                        GameFSM.Singleton.GameWorld.SpawnEvents(elapsedTime);
                    }
                }
                else if (bDespawning)
                {
                    // After enemies flee or the boss dies, the world's Destroyer runs each tick
                    // instead of any spawner.
                    GameFSM.Singleton.GameWorld.Destroyer(elapsedTime);
                }

                // Collisions are detected before the world tick, on actor positions from the
                // previous frame.
                gxCollisionComponent.CollisionSystem.DetectCollision();

                GameFSM.Singleton.GameWorld.Tick(elapsedTime);
            }

            // Returning a new state makes the state machine call Stop on this one, which
            // unregisters the handlers. Returning this keeps play running.
            if (EndReason != GameState_EndPlay.Reason.None)
            {
                return new GameState_EndPlay(EndReason);
            }
            return this;
        }

        private void OnPlayerDeath(gxEvent ev)
        {
            // Only the end reason is recorded; the switch to the end state happens on the next
            // Tick.
            EndReason = GameState_EndPlay.Reason.Death;
        }

        private void OnEnemyFlee(gxEvent ev)
        {
            // Ends spawning and starts despawning, but leaves EndReason unchanged, so play goes
            // on.
            bSpawning = false;
            bDespawning = true;
        }


        private void OnCheneyDeath(gxEvent ev)
        {
            bSpawning = false;
            bDespawning = true;
            // Also flags a Victory end, so the next Tick leaves play. Music is stopped at once
            // rather than waiting for Stop.
            EndReason = GameState_EndPlay.Reason.Victory;
            StopMusic();
        }
        private void OnPlayerQuit(gxEvent ev)
        {
            EndReason = GameState_EndPlay.Reason.Quit;
        }

        protected void OnCheneyAwaken(gxEvent e)
        {
            // Flags the boss as alive in the shared data, then calls StartMusic, which releases
            // any current cue.
            GameFSM.Singleton.GameData.CheneyLives = true;
            this.StartMusic();
        }
        protected void OnAddPoints(gxEvent e)
        {
            // Only parameter events carry the scoring actor. The point value is read from the
            // GameActor passed as the parameter and added to the score.
            if (e is gxParamEvent)
            {
                int points = ((e as gxParamEvent).Parameter as GameActor).Points;
                GameFSM.Singleton.GameData.AddPoints(points);
            }
        }
        protected void OnAddChainPoints(gxEvent e)
        {
            if (e is gxParamEvent)
            {
                // Same as OnAddPoints, but the value goes through GameData's chain-points path.
                int points = ((e as gxParamEvent).Parameter as GameActor).Points;
                GameFSM.Singleton.GameData.AddChainPoints(points);
            }
        }
    }
}
