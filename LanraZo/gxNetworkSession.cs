/*
 * Extends the local session with a networked one: a host creates a session, or a client finds and
 * joins one. After that, local and remote gamers are mirrored in Players as gxNetPlayer entries,
 * and session events keep that list current. Each Update pumps the network session and reads
 * packets received by the local master gamer; the first byte of each packet selects gamepad state,
 * chat or user data. Gamepad packets are decoded into the matching net player's pad, while chat
 * and user packets are raised as events. Leaving turns signed-in local gamers back into plain
 * players and detaches every handler before disposing the session.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Input;
using System.IO;
using System;

namespace LanraZo
{
    public class gxNetworkSession : gxSession
    {
        /// <summary>
        /// Handlers get the shared PacketReader positioned just past the type byte, so they read
        /// the user payload directly. The next ReceiveData reuses that same reader.
        /// </summary>
        public class GamePacketArgs : EventArgs
        {
            private PacketReader packetReader;
            public PacketReader PacketReader { get { return packetReader; } }

            public GamePacketArgs(PacketReader reader)
            {
                packetReader = reader;
            }
        }

        public class ChatPacketArgs : EventArgs
        {
            private string text;
            public string Text { get { return text; } }

            public ChatPacketArgs(string str)
            {
                text = str;
            }
        }

        /// <summary>
        /// Enum describes the types of packets we send.
        /// </summary>
        public enum PacketType
        {
            /// <summary>
            /// Packet types travel as a single byte: they are written with a byte cast and read
            /// back with ReadByte.
            /// </summary>
            GamePadState,   // The main gamepad state, read by all other players in the session
            Chat,
            ChatChannelSubscribe,

            /// <summary>
            /// Only a type byte of exactly 32 is dispatched to GamePacketEvent, and the rest of
            /// that packet is left for the handler.
            /// </summary>
            User = 32
        };

        public EventHandler<GamePacketArgs> GamePacketEvent;
        public EventHandler<ChatPacketArgs> ChatPacketEvent;
        public gxSessionState SessionState;
        public NetworkSession Session;
        public NetworkSessionProperties SessionProperties;
        public AvailableNetworkSessionCollection AvailableSessions;
        /// <summary>
        /// HostGame sets this to true and JoinGame sets it to false.
        /// </summary>
        public bool IsHost = false;
        public bool GameRunning = false;

        public PacketReader PacketReader = new PacketReader();
        public PacketWriter PacketWriter = new PacketWriter();
        public int PrivateGamerSlots = 2;

        public gxNetworkSession(string sessionName, int maximumGamers, int maximumLocalPlayers, int privateGamerSlots, LocalSessionFlags flags)
            : base(sessionName, maximumGamers, maximumLocalPlayers, flags)
        {
            PrivateGamerSlots = privateGamerSlots;
        }

        public void HostGame(NetworkSessionType type, NetworkSessionProperties sessionProps)
        {
            SessionProperties = sessionProps;
            // Arguments are passed in the order local gamers, maximum gamers, then private slots,
            // using the values given to the constructor.
            Session = NetworkSession.Create( type, MaximumLocalPlayers, MaximumGamers, PrivateGamerSlots, SessionProperties);
            // With join in progress allowed, gamers can arrive after the game starts; they are
            // added through OnGamerJoined.
            Session.AllowHostMigration = true;
            Session.AllowJoinInProgress = true;
            IsHost = true;
            SessionState = gxSessionState.Host;
            // Handlers are attached first, and then players are built for the gamers already in
            // the new session.
            SetupCallbacks();

            SyncPlayers();
        }

        public void FindGame(NetworkSessionType type, NetworkSessionProperties sessionProps)
        {
            SessionProperties = sessionProps;
            // The found sessions are kept so that JoinGame can pick one by position.
            AvailableSessions = NetworkSession.Find(type, MaximumLocalPlayers, sessionProps);
        }

        public bool JoinGame(int iGame)
        {
            // Nothing changes and false is returned before FindGame has run or for an index
            // outside the list; with three sessions found, only 0 to 2 are valid.
            if (AvailableSessions == null || iGame < 0 || iGame >= AvailableSessions.Count)
                return false;

            Session = NetworkSession.Join( AvailableSessions[iGame] );
            if (Session == null)
                return false;

            IsHost = false;
            SessionState = gxSessionState.Client;
            SetupCallbacks();            
            SyncPlayers();

            return true;
        }

        public void LeaveGame()
        {
            // Each signed-in local gamer's net player is replaced by a plain player on the same
            // pad index, which inherits its storage device and pad state. The master role moves to
            // the new player if the master was that net player or was unset.
            foreach (LocalNetworkGamer gamer in Session.LocalGamers)
            {
                if (gamer.SignedInGamer != null)
                {
                    gxPlayer player = new gxPlayer(this, (int)gamer.SignedInGamer.PlayerIndex);
                    gxPlayer netPlayer = FindPlayerByPlayerIndex( gamer.SignedInGamer.PlayerIndex );
                    player.StorageDevice = netPlayer.StorageDevice;
                    player.GamePad.CopyState(netPlayer.GamePad);
                    Players.Remove(netPlayer);
                    if (LocalMaster == null || LocalMaster == netPlayer)
                        LocalMaster = player;
                    Players.Add(player);
                }
            }

            // Handlers are detached before Dispose so that the disposed session no longer calls
            // back into this object.
            SessionState = gxSessionState.Offline;
            Session.GamerJoined -= OnGamerJoined;
            Session.GamerLeft -= OnGamerLeft;
            Session.GameStarted -= OnGameStarted;
            Session.GameEnded -= OnGameEnded;
            Session.SessionEnded -= OnSessionEnded;
            Session.Dispose();
            // A null Session makes Update skip UpdateSession from here on.
            Session = null;
        }

        internal void SetupCallbacks()
        {
            Session.GamerJoined += OnGamerJoined;
            Session.GamerLeft += OnGamerLeft;
            Session.GameStarted += OnGameStarted;
            Session.GameEnded += OnGameEnded;
            Session.SessionEnded += OnSessionEnded;
        }

        internal void SyncPlayers()
        {
            // Local gamers keep their pad index. The first one becomes master if there is none,
            // and a gamer on the master's index takes the role over.
            foreach (LocalNetworkGamer gamer in Session.LocalGamers)
            {
                gxNetPlayer player = new gxNetPlayer((int)gamer.SignedInGamer.PlayerIndex, this, gamer);
                if(LocalMaster == null || LocalMaster.PlayerIndex == player.PlayerIndex)
                    LocalMaster = player;
                Players.Add(player);
            }

            foreach (NetworkGamer gamer in Session.RemoteGamers)
            {
                // Remote gamers get InvalidIndex, which AreAllPlayersSignedIn skips when it checks
                // sign-in.
                gxNetPlayer player = new gxNetPlayer(gxPlayer.InvalidIndex, this, gamer);
                Players.Add(player);                
            }
        }

        // Session is ready and has players/masterplayer
        // send session updates
        public override void Update()
        {
            if (Session != null)
                UpdateSession();

            base.Update();
        }

        internal void UpdateSession()
        {
            // Session.Update can raise SessionEnded, whose handler runs LeaveGame and sets Session
            // to null, so the check below is needed before reading gamers.
            Session.Update();
            if (Session == null)
                return;

            NetworkGamer remoteGamer;
            foreach (LocalNetworkGamer gamer in Session.LocalGamers)
            {
                // Every queued packet for this local gamer is drained each update.
                while (gamer.IsDataAvailable)
                {
                    gamer.ReceiveData(PacketReader, out remoteGamer);

                    // Only packets received by the local master are decoded; other local gamers'
                    // packets are dequeued and dropped.
                    if (LocalMaster.Gamer == gamer)
                    {
                        PacketType packType = (PacketType)PacketReader.ReadByte();
                        // inputs from all gamers
                        if (packType == PacketType.GamePadState)
                        {
                            foreach (gxPlayer player in Players)
                            {
                                if (player is gxNetPlayer)
                                {
                                    gxNetPlayer netPlayer = player as gxNetPlayer;
                                    
                                    // Match the remote gamer by ID
                                    if (netPlayer.NetworkGamer.Id == remoteGamer.Id)
                                    {
                                        // The payload order is left stick, right stick, four D-pad
                                        // bytes (up, down, left, right), left and right trigger
                                        // floats, then a 32-bit button mask. A sender has to write
                                        // them in this order.
                                        GamePadThumbSticks thumbsticks = new GamePadThumbSticks(PacketReader.ReadVector2(),PacketReader.ReadVector2());
                                        GamePadDPad dpad = new GamePadDPad((ButtonState)PacketReader.ReadByte(), (ButtonState)PacketReader.ReadByte(), (ButtonState)PacketReader.ReadByte(), (ButtonState)PacketReader.ReadByte());
                                        GamePadTriggers triggers = new GamePadTriggers(PacketReader.ReadSingle(), PacketReader.ReadSingle());
                                        GamePadButtons buttons = new GamePadButtons((Buttons)PacketReader.ReadUInt32());
                                        netPlayer.GamePad.Update(new GamePadState(thumbsticks, triggers, buttons, dpad));
                                        // Gamer Ids identify one player, so the search stops at
                                        // the first match.
                                        break;
                                    }
                                }
                            }
                        }
                        else if (packType == PacketType.User)
                        {
                            if (GamePacketEvent != null)
                                GamePacketEvent(remoteGamer, new GamePacketArgs(PacketReader));
                        }
                        else if (packType == PacketType.Chat)
                        {
                            if (ChatPacketEvent != null)
                                ChatPacketEvent(remoteGamer, new ChatPacketArgs(PacketReader.ReadString()));
                        }
                    }
                }
            }
        }

        public void SendGlobalChat(string s)
        {
            // The type byte is written before the string, which matches the Chat branch in
            // UpdateSession.
            PacketWriter.Write((byte)PacketType.Chat);
            PacketWriter.Write(s);
            if(LocalMaster.Gamer is LocalNetworkGamer)
                (LocalMaster.Gamer as LocalNetworkGamer).SendData(PacketWriter, SendDataOptions.None);
        }

        public void OnGamerJoined(Object sender, GamerJoinedEventArgs args)
        {
            gxNetPlayer player = null;
            // in lanrazo network sessions, the players list only contains player references from the owner
            // the actual players list is contained in the network session class
            // all we need here are gamers to send input packets to, so we don't need to
            // generate proper player indices for them - that is a local only concept since
            // all other player reference devices in lanrazo are local only (gamepads, storage)
            if (args.Gamer is LocalNetworkGamer)
            {
                // A signed-in local gamer replaces the existing player on the same pad index. It
                // carries over the storage device and pad state and takes the master role if that
                // player held it.
                LocalNetworkGamer netGamer = args.Gamer as LocalNetworkGamer;
                if (netGamer.SignedInGamer != null)
                {
                    gxPlayer oldPlayer = FindPlayerByPlayerIndex(netGamer.SignedInGamer.PlayerIndex);
                    player = new gxNetPlayer((int)netGamer.SignedInGamer.PlayerIndex, this, args.Gamer );
                    player.StorageDevice = oldPlayer.StorageDevice;
                    player.GamePad.CopyState(oldPlayer.GamePad);
                    Players.Remove(oldPlayer);
                    if (LocalMaster == null || LocalMaster == oldPlayer)
                        LocalMaster = player;
                    // The replacement player is added here, before returning.
                    Players.Add(player);
                    return;
                }
            }
            
            // Remote gamers, and local gamers without a signed-in profile, are added with
            // InvalidIndex.
            player = new gxNetPlayer(gxPlayer.InvalidIndex, this, args.Gamer);
            Players.Add(player);   
        }

        public void OnGamerLeft(Object sender, GamerLeftEventArgs args)
        {
            foreach (gxPlayer player in Players)
            {
                if (player is gxNetPlayer)
                {
                    gxNetPlayer netPlayer = player as gxNetPlayer;
                    if (netPlayer.NetworkGamer.Id == args.Gamer.Id)
                    {
                        // The break is required: removing from Players inside the foreach would
                        // make the next iteration throw.
                        Players.Remove(player);
                        break;
                    }
                }
            }
        }

        public void OnGameStarted( Object sender, GameStartedEventArgs args)
        {
            // GameRunning follows the session's own game start and end events.
            GameRunning = true;
        }

        public void OnGameEnded( Object sender, GameEndedEventArgs args)
        {
            GameRunning = false;
        }

        public void OnSessionEnded(Object sender, NetworkSessionEndedEventArgs args)
        {
            // A session that ends on the network side goes through the same teardown as a
            // voluntary leave.
            LeaveGame();
        }
    }
}
