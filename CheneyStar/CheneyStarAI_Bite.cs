/*
 * AI state for the Cheney star's bite. Start sets Biting, zeroes its velocity, pushes the User
 * movement mode, raises a mouth-open event and sets the player's controller state machine to a
 * Player_DeathSpiril state. Each tick holds the star still and counts a 2.5 second timer down;
 * when it reaches zero the player takes 99999 damage. Stop clears Biting, pops the movement mode
 * and raises the mouth-close event.
 */
using LanraZo;
using LanraZo.UI;
using Microsoft.Xna.Framework;

namespace CheneyStar
{
	public class CheneyStarAI_Bite : GameAIState
	{
		public float Timer = 2.5f;
		public PlayerShip Player;

		public CheneyStar CheneyStar;

		public CheneyStarAI_Bite(CheneyStar cheneyStar, PlayerShip player)
			: base (cheneyStar)
		{
			CheneyStar = cheneyStar;
			Player = player;
		}

		public override void Start(gxFSMState prevState)
		{
			base.Start(prevState);
			CheneyStar.Biting = true;
			(Player.GameController as GameAIController).FSM.NextState = new Player_DeathSpiril(Player, CheneyStar);
			CheneyStar.Velocity = Vector3.Zero;
			Timer = 2.5f;

			gxEventSystem.Event(new gxEvent("CheneyMouthOpenStart"));
			CheneyStar.PushMoveMode(GameActor.EMovementMode.User);
		}

		public override void Stop(gxFSMState nextState)
		{
			CheneyStar.Biting = false;
			CheneyStar.PopMoveMode();

			gxEventSystem.Event(new gxEvent("CheneyMouthOpenEnd"));
			base.Stop(nextState);
		}

		public override gxFSMState Tick(float fElapsed)
		{
			Timer -= fElapsed;
			CheneyStar.Velocity = Vector3.Zero;
			CheneyStar.Thrust = 0;
			if (Timer <= 0)
			{
				Vector3 nul = Player.Transform.Position;
				Player.ApplyDamage(99999, ref nul, CheneyStar);
				gxEventSystem.Event(new gxEvent("CheneyBitePlayer"));
			}
			return this;
		}
	}
}
