using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using System;
using System.Collections.Generic;

namespace LanraZo
{
    public class gxSession : gxSingleton<gxSession>
    {
        [FlagsAttribute]
        public enum LocalSessionFlags
        {
            None = 0,                       // no requirements
            RequiresMasterSignIn = 1,       // the master player must be signed in
            RequiresAllSignIn = 2,          // all players must be signed in
            RequiresOnline = 4,             // all players must be on xbox LIVE
            RequiresPlayerStorage = 8,      // all players must have storage devices
        };

        public string SessionName = "";
        public List<gxPlayer> Players = new List<gxPlayer>();
        public gxPlayer LocalMaster;
        public int MinimumGamers = 1;
        public int MaximumGamers = 1;
        public int MaximumLocalPlayers = 1;
        public LocalSessionFlags Flags;

        /// <summary>
        /// This constructor registers the instance as the singleton.
        /// </summary>
        public gxSession()
        {
            theSingleton = this;
        }

        /// <summary>
        /// Minimum gamers keeps its default here; the instance is registered as the singleton.
        /// </summary>
        public gxSession(string sessionName, int maximumGamers, int maximumLocalPlayers, LocalSessionFlags flags)
        {
            theSingleton = this;
            this.SessionName = sessionName;
            this.MaximumGamers = maximumGamers;
            this.MaximumLocalPlayers = maximumLocalPlayers;
            this.Flags = flags;
        }

        public int NumPlayers
        {
            get { return Players.Count; }
        }

        public bool AreAllPlayersSignedIn
        {
            get
            {
                foreach (gxPlayer player in Players)
                {
                    // Players with index -1 are remote and are skipped, so only local players must
                    // be signed in.
                    if (player.PlayerIndex != gxPlayer.InvalidIndex && !player.IsSignedIn)
                        return false;
                }
                return true;
            }
        }

        public bool IsMasterPlayerSignedIn
        {
            get
            {
                if (LocalMaster != null && LocalMaster.IsSignedIn)
                    return true;
                return false;
            }
        }

        public bool CheckSessionFlag(LocalSessionFlags flag)
        {
            // True if any bit of the given flag is set, so a combined mask passes when only one of
            // its bits matches.
            if ((Flags & flag)!=0)
                return true;
            return false;
        }

        public gxPlayer FindPlayerByPlayerIndex(PlayerIndex index)
        {
            foreach (gxPlayer player in Players)
            {
                if (player.PlayerIndex == (int)index)
                    return player;
            }
            return null;
        }

        /// <summary>
        /// Scans pad indices 0 to 3, and adds a pad only while a face, Start or Back button is
        /// held.
        /// </summary>
        public void PollForPlayers()
        {
            for (int i = 0; i < 4; ++i)
            {
                GamePadState padState = GamePad.GetState((PlayerIndex)i);
                if (     padState.Buttons.A != ButtonState.Pressed
                      && padState.Buttons.B != ButtonState.Pressed
                      && padState.Buttons.X != ButtonState.Pressed
                      && padState.Buttons.Y != ButtonState.Pressed
                      && padState.Buttons.Start != ButtonState.Pressed
                      && padState.Buttons.Back != ButtonState.Pressed
                    )
                    continue;

                // If this player is not in the list, lets add him/her
                bool bFound = false;
                foreach (gxPlayer player in Players)
                {
                    if (player.PlayerIndex == i)
                    {
                        bFound = true;
                        break;
                    }
                }

                if (!bFound)
                {
                    gxPlayer newPlayer = new gxPlayer(this, i);
                    Players.Add(newPlayer);
                    // The first pad to press a button becomes the master, and later joins never
                    // replace it.
                    if (LocalMaster==null)
                        LocalMaster = newPlayer;
                }
            }
        }

        /// <summary>
        /// Returns false until every requirement named by Flags is met, and may open the sign-in
        /// guide on the way; call it each frame until it returns true.
        /// </summary>
        public bool ReadyLocalSession()
        {
            // if something is covering the screen, don't continue more
            if (Guide.IsVisible)
                return false;

            // If we require all players to be signed in as a session flag
            // if session still not ready, not all players signed in
            // force the sign in screen and return
            if (    CheckSessionFlag(LocalSessionFlags.RequiresAllSignIn)
                &&  !AreAllPlayersSignedIn )
            {
                // Lets up to MaximumLocalPlayers sign in at once, restricted to online profiles
                // when RequiresOnline is set.
                Guide.ShowSignIn(MaximumLocalPlayers, CheckSessionFlag(LocalSessionFlags.RequiresOnline));
                return false;
            }

            if (    CheckSessionFlag(LocalSessionFlags.RequiresMasterSignIn) 
                &&  !IsMasterPlayerSignedIn)
            {
                Guide.ShowSignIn(1, CheckSessionFlag(LocalSessionFlags.RequiresOnline));
                return false;
            }

            // With RequiresPlayerStorage set this always returns false, so the session never
            // reports ready.
            if (CheckSessionFlag(LocalSessionFlags.RequiresPlayerStorage))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// At this point our local session will have all of its demands met (signed in etc)
        /// Time to do an update of all other logic and the write to the network
        /// </summary>
        public virtual void Update()
        {
            // Polls only while the list is empty, so once one player is found no other pads are
            // picked up here.
            if (Players.Count == 0)
            {
                PollForPlayers();
            }

            foreach (gxPlayer player in Players)
            {
                player.Update();
            }
        }
    };
}
