/*
 * Do-nothing game state: Start and Stop are empty and Tick always stays put.
 */
using LanraZo;

namespace CheneyStar
{
	public class GameState : gxFSMState
	{
		public override void Start(gxFSMState prevState)
		{
		}

		public override void Stop(gxFSMState nextState)
		{
		}

		public override  gxFSMState Tick(float fElapsed)
		{
			return this;
		}
	}
}
