// Stand-in for XNA 3.1 Microsoft.Xna.Framework.Net: compile-level only. There is no Xbox LIVE or
// System Link networking: sessions cannot be created or joined, a search finds nothing, and packets
// written are discarded. The game never constructs its network session (gxNetworkSession).

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public enum NetworkSessionType
    {
        Local,
        SystemLink,
        PlayerMatch,
        Ranked,
    }

    public enum SendDataOptions
    {
        None = 0,
        Reliable = 1,
        InOrder = 2,
        ReliableInOrder = 3,
        Chat = 4,
    }

    /// <summary>
    /// Search and creation properties of a session; holds nothing here.
    /// </summary>
    public class NetworkSessionProperties
    {
    }

    /// <summary>
    /// A session found by NetworkSession.Find. No instance is ever made.
    /// </summary>
    public sealed class AvailableNetworkSession
    {
        internal AvailableNetworkSession()
        {
        }
    }

    /// <summary>
    /// Result of NetworkSession.Find; always empty.
    /// </summary>
    public sealed class AvailableNetworkSessionCollection : ReadOnlyCollection<AvailableNetworkSession>
    {
        internal AvailableNetworkSessionCollection()
            : base(new List<AvailableNetworkSession>())
        {
        }
    }

    /// <summary>
    /// A network session. Create and Join always fail, so no instance is ever made.
    /// </summary>
    public sealed class NetworkSession
    {
        private NetworkSession()
        {
            LocalGamers = new GamerCollection<LocalNetworkGamer>(new List<LocalNetworkGamer>());
            RemoteGamers = new GamerCollection<NetworkGamer>(new List<NetworkGamer>());
        }

        /// <summary>
        /// Always throws PlatformNotSupportedException: there is no networking.
        /// </summary>
        public static NetworkSession Create(NetworkSessionType sessionType, int maxLocalGamers, int maxGamers, int privateGamerSlots, NetworkSessionProperties sessionProperties)
        {
            throw new PlatformNotSupportedException("Network sessions are not available.");
        }

        /// <summary>
        /// Always finds nothing.
        /// </summary>
        public static AvailableNetworkSessionCollection Find(NetworkSessionType sessionType, int maxLocalGamers, NetworkSessionProperties searchProperties)
        {
            return new AvailableNetworkSessionCollection();
        }

        /// <summary>
        /// Always throws PlatformNotSupportedException: there is no networking.
        /// </summary>
        public static NetworkSession Join(AvailableNetworkSession availableSession)
        {
            throw new PlatformNotSupportedException("Network sessions are not available.");
        }

        public bool AllowHostMigration { get; set; }

        public bool AllowJoinInProgress { get; set; }

        public GamerCollection<LocalNetworkGamer> LocalGamers { get; private set; }

        public GamerCollection<NetworkGamer> RemoteGamers { get; private set; }

#pragma warning disable 67 // never raised: there is no session
        public event EventHandler<GamerJoinedEventArgs> GamerJoined;
        public event EventHandler<GamerLeftEventArgs> GamerLeft;
        public event EventHandler<GameStartedEventArgs> GameStarted;
        public event EventHandler<GameEndedEventArgs> GameEnded;
        public event EventHandler<NetworkSessionEndedEventArgs> SessionEnded;
#pragma warning restore 67

        public void Update()
        {
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// A gamer in a network session. No instance is ever made.
    /// </summary>
    public class NetworkGamer : Gamer
    {
        internal NetworkGamer()
        {
        }

        public byte Id { get; internal set; }

        public bool IsLocal
        {
            get { return this is LocalNetworkGamer; }
        }
    }

    /// <summary>
    /// A network gamer playing on this machine. No data ever arrives, and data sent is discarded.
    /// </summary>
    public class LocalNetworkGamer : NetworkGamer
    {
        internal LocalNetworkGamer()
        {
        }

        public SignedInGamer SignedInGamer { get; internal set; }

        public bool IsDataAvailable
        {
            get { return false; }
        }

        /// <summary>
        /// Nothing is ever received: returns 0 bytes and no sender.
        /// </summary>
        public int ReceiveData(PacketReader data, out NetworkGamer sender)
        {
            sender = null;
            return 0;
        }

        /// <summary>
        /// Discards the packet and empties the writer, as a send would.
        /// </summary>
        public void SendData(PacketWriter data, SendDataOptions options)
        {
            data.BaseStream.SetLength(0);
        }
    }

    /// <summary>
    /// Reads a packet from its own memory stream.
    /// </summary>
    public class PacketReader : BinaryReader
    {
        public PacketReader()
            : base(new MemoryStream())
        {
        }

        public Vector2 ReadVector2()
        {
            float x = ReadSingle();
            float y = ReadSingle();
            return new Vector2(x, y);
        }
    }

    /// <summary>
    /// Writes a packet into its own memory stream.
    /// </summary>
    public class PacketWriter : BinaryWriter
    {
        public PacketWriter()
            : base(new MemoryStream())
        {
        }

        public void Write(Vector2 value)
        {
            Write(value.X);
            Write(value.Y);
        }
    }

    public class GamerJoinedEventArgs : EventArgs
    {
        public GamerJoinedEventArgs(NetworkGamer gamer)
        {
            Gamer = gamer;
        }

        public NetworkGamer Gamer { get; private set; }
    }

    public class GamerLeftEventArgs : EventArgs
    {
        public GamerLeftEventArgs(NetworkGamer gamer)
        {
            Gamer = gamer;
        }

        public NetworkGamer Gamer { get; private set; }
    }

    public class GameStartedEventArgs : EventArgs
    {
    }

    public class GameEndedEventArgs : EventArgs
    {
    }

    public class NetworkSessionEndedEventArgs : EventArgs
    {
    }
}
