/*
 * Ties a controller index to its signed-in gamer and gamepad state, and, in gxNetPlayer, to a
 * network session. Update polls the pad each frame. For a local network player it then serializes
 * the pad into the session's packet writer and sends it whenever the pad reports a change.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Net;

namespace LanraZo
{
	public class gxPlayer
	{
		public const int InvalidIndex = -1;

		public int PlayerIndex = InvalidIndex;
		public gxStorage StorageDevice;
		public Gamer Gamer;

		public gxSession Session;

		public gxGamePad GamePad = new gxGamePad();

		public gxPlayer(gxSession session, int playerIndex)
		{
			Session = session;
			PlayerIndex = playerIndex;

			// InvalidIndex marks a player with no controller; such a player gets no gamer, and
			// Update never polls a pad.
			if (PlayerIndex != InvalidIndex)
			{
				Gamer = Gamer.SignedInGamers[(PlayerIndex)playerIndex];
				// The Tag back-reference lets code holding the gamer find this player.
				if (Gamer != null)
					Gamer.Tag = this;
			}
		}

		public bool IsSignedIn { get { return Gamer != null && Gamer is SignedInGamer; } }
		public bool IsConnected { get { return GamePad.IsConnected; } }

		public virtual void Update()
		{
			if (PlayerIndex != InvalidIndex)
			{
				GamePad.Update(Microsoft.Xna.Framework.Input.GamePad.GetState((PlayerIndex)PlayerIndex));
			}
		}
	}


	public class gxNetPlayer : gxPlayer
	{
		public gxNetworkSession NetworkSession;
		public NetworkGamer NetworkGamer;

		public bool IsLocal { get { return NetworkGamer.IsLocal; } }

		public gxNetPlayer(int playerIndex, gxNetworkSession session, NetworkGamer n)
			:
			base(session, playerIndex)
		{
			// The base constructor has already set Gamer from the signed-in list; here it is
			// replaced by the network gamer, which also gets the Tag back-reference.
			NetworkSession = session;
			n.Tag = this;
			Gamer = n;
			NetworkGamer = n;
		}

		public void SendGlobalChat(string s)
		{
			if (IsLocal)
				NetworkSession.SendGlobalChat(s);
		}

		public override void Update()
		{
			base.Update();

			if (IsLocal && GamePad.HasChanged)
			{
				// Fields go out in a fixed order: a leading zero byte, both stick amounts, four
				// D-pad states, both trigger amounts, then the button mask. The reader must
				// consume them the same way.
				NetworkSession.PacketWriter.Write((byte)0);
				NetworkSession.PacketWriter.Write(GamePad.ThumbSticks.Left.Amount);
				NetworkSession.PacketWriter.Write(GamePad.ThumbSticks.Right.Amount);
				NetworkSession.PacketWriter.Write(GamePad.DPad.Up);
				NetworkSession.PacketWriter.Write(GamePad.DPad.Down);
				NetworkSession.PacketWriter.Write(GamePad.DPad.Left);
				NetworkSession.PacketWriter.Write(GamePad.DPad.Right);
				NetworkSession.PacketWriter.Write(GamePad.Triggers.Left.Amount);
				NetworkSession.PacketWriter.Write(GamePad.Triggers.Right.Amount);

				// buttons pack: one bit per held button
				UInt32 buttons = 0;
				// Each held button sets its own bit; for example, A and B held with nothing else
				// gives (1 << 12) | (1 << 13) = 12288.
				buttons |= (UInt32)((GamePad.AHeld == true) ? (1 << 12) : 0);
				buttons |= (UInt32)((GamePad.BHeld == true) ? (1 << 13) : 0);
				buttons |= (UInt32)((GamePad.BackHeld == true) ? (1 << 5) : 0);
				buttons |= (UInt32)((GamePad.BigButtonHeld == true) ? (1 << 11) : 0);
				buttons |= (UInt32)((GamePad.LeftShoulderHeld == true) ? (1 << 8) : 0);
				buttons |= (UInt32)((GamePad.LeftThumbStickHeld == true) ? (1 << 6) : 0);
				buttons |= (UInt32)((GamePad.RightShoulderHeld == true) ? (1 << 9) : 0);
				buttons |= (UInt32)((GamePad.RightThumbStickHeld == true) ? (1 << 7) : 0);
				buttons |= (UInt32)((GamePad.StartHeld == true) ? (1 << 4) : 0);
				buttons |= (UInt32)((GamePad.XHeld == true) ? (1 << 14) : 0);
				buttons |= (UInt32)((GamePad.YHeld == true) ? (1 << 15) : 0);
				NetworkSession.PacketWriter.Write(buttons);

				(Gamer as LocalNetworkGamer).SendData(NetworkSession.PacketWriter, SendDataOptions.None);
			}
		}
	}
}
