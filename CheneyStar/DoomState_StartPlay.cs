using LanraZo;

namespace CheneyStar
{
    /// <summary>
    /// Play state of the bonus ("Doom") level: readies the player, starts play once the player
    /// reports ready, then runs the world and collisions until the player dies, quits, or CheneyStar
    /// dies or retreats, and hands over to DoomState_EndPlay with that reason.
    /// </summary>
    public class DoomState_StartPlay : GameState
    {
        bool bPlayerReady = false;
        bool bPlaying = false;

        private DoomState_EndPlay.Reason EndReason = DoomState_EndPlay.Reason.None;

        public override void Start(gxFSMState prevState)
        {
            // Registered before ReadyPlay so a ready raised at once is not missed.
            gxEventSystem.RegisterEvent("DoomPlayerReady", OnDoomPlayerReady);
            gxEventSystem.RegisterEvent("PlayerDeath", OnPlayerDeath);
            gxEventSystem.RegisterEvent("CheneyDeath", OnCheneyDefeated);
            gxEventSystem.RegisterEvent("CheneyRetreated", OnCheneyDefeated);
            gxEventSystem.RegisterEvent("PlayerQuit", OnPlayerQuit);
            gxEventSystem.Event(new gxEvent("ReadyPlay"));
        }

        public override void Stop(gxFSMState nextState)
        {
            gxEventSystem.UnregisterEvent("DoomPlayerReady", OnDoomPlayerReady);
            gxEventSystem.UnregisterEvent("PlayerDeath", OnPlayerDeath);
            gxEventSystem.UnregisterEvent("CheneyDeath", OnCheneyDefeated);
            gxEventSystem.UnregisterEvent("CheneyRetreated", OnCheneyDefeated);
            gxEventSystem.UnregisterEvent("PlayerQuit", OnPlayerQuit);

            GameFSM.Singleton.GameData.GameInPlay = false;
        }

        public override gxFSMState Tick(float elapsedTime)
        {
            // StartPlay is raised here, not inside the ready handler, because the player raises
            // DoomPlayerReady from its own state's tick.
            if (bPlayerReady && !bPlaying)
            {
                bPlaying = true;
                GameFSM.Singleton.GameData.GameInPlay = true;
                gxEventSystem.Event(new gxEvent("StartPlay"));
            }

            if (!GameFSM.Singleton.Paused)
            {
                if (bPlaying)
                    gxCollisionComponent.CollisionSystem.DetectCollision();

                GameFSM.Singleton.GameWorld.Tick(elapsedTime);
            }

            if (EndReason != DoomState_EndPlay.Reason.None)
            {
                return new DoomState_EndPlay(EndReason);
            }
            return null;
        }

        private void OnDoomPlayerReady(gxEvent ev)
        {
            bPlayerReady = true;
        }

        private void OnPlayerDeath(gxEvent ev)
        {
            EndReason = DoomState_EndPlay.Reason.Death;
        }

        private void OnCheneyDefeated(gxEvent ev)
        {
            EndReason = DoomState_EndPlay.Reason.Victory;
        }

        private void OnPlayerQuit(gxEvent ev)
        {
            EndReason = DoomState_EndPlay.Reason.Quit;
        }
    }
}
