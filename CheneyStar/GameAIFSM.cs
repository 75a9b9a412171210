/*
 * Finite state machine whose states are GameAIState; it adds no members.
 */
using LanraZo;

namespace CheneyStar
{
    public class GameAIFSM : gxFSM<GameAIState>
    {
    }
}
