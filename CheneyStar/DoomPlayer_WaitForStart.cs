/*
 * Puts the player ship into its starting pose for the Doom camera mode. Start resets the ship,
 * gives the user control of facing and movement, places it at (0, 0, -400) facing +Z and turns god
 * mode on. Tick raises "DoomPlayerReady" on every tick.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

using LanraZo;

namespace CheneyStar
{
	public class DoomPlayer_WaitForStart : GameAIState
	{
		public PlayerShip Player;
		public bool bReady;

		public DoomPlayer_WaitForStart(PlayerShip player)
			: base(player)
		{
			Player = player;
		}

		public override void Start(gxFSMState prevState)
		{
			Player.ResetState();
			Player.FacingMode = GameActor.EFacingMode.User;
			Player.MovementMode = GameActor.EMovementMode.User;

			Player.Camera.Mode = CameraComponent.ECameraMode.DoomCamera;

			base.Start(prevState);
			// These are assigned after base.Start, so they are the values left in place whatever
			// base.Start sets.
			Player.DestFaceDir = Player.FaceDir = Player.MoveDir = Vector3.UnitZ;
			Matrix PlayerNoseMatrix = Matrix.CreateWorld(Vector3.Zero, Player.FaceDir, Vector3.UnitY);
			Player.Transform.Rotation = Quaternion.CreateFromRotationMatrix(PlayerNoseMatrix);
			Player.Transform.Position = new Vector3(0, 0, -400);

            GameFSM.Singleton.GameData.PlayerGodMode = true;
		}

		public override void Stop(gxFSMState nextState)
		{
			base.Stop(nextState);
		}

		public override gxFSMState Tick(float fElapsed)
		{
			gxEventSystem.Event(new gxEvent("DoomPlayerReady"));

			return base.Tick(fElapsed);
		}

		protected void OnCheneyVoiceFinished(gxEvent ev)
		{
		}
	};
}
