// ============================================================================================================
// ============================================================================================================
using LanraZo;

namespace CheneyStar
{
    // ============================================================================================================
    // ============================================================================================================
    public class GameState_None : gxFSMState
    {
        /// <summary>
        /// Start and Stop do nothing, so entering or leaving this state has no side effects.
        /// </summary>
        public override void Start(gxFSMState prevState) { }
        public override void Stop(gxFSMState nextState) { }
        /// <summary>
        /// Always returns itself, so the machine idles here until something outside replaces the
        /// state.
        /// </summary>
        public override gxFSMState Tick(float fElapsed)
        {
            return this;
        }
    }
}
