using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace LanraZo
{
    /// <summary>
    /// A singleton class to hold xbox controller objects.
    /// </summary>
    public class gxGamePads
    {
        /// <summary>
        /// Each constructor call overwrites this, so it points at the most recently built instance.
        /// </summary>
        public static gxGamePads Singleton;
        public gxGamePad[] GamePads;

        public List<PlayerIndex> UnusedGamePads = new List<PlayerIndex>();
        public List<PlayerIndex> UsedGamePads = new List<PlayerIndex>();

        public gxGamePads(gxKeyboardSettings settings)
        {
            // The array is indexed by (int)PlayerIndex, with One through Four mapping to 0 through
            // 3.
            GamePads = new gxGamePad[4] { new gxGamePad(), new gxGamePad(), new gxGamePad(), new gxGamePad() };
            Singleton = this;
            ClearUsedControllers();
        }

        public gxGamePad this[PlayerIndex player]
        {
            get
            {
                // This returns the pad whether or not it has been claimed.
                return GamePads[(int)player];
            }
        }

        /// <summary>
        /// controllerID is a position in claim order, not a PlayerIndex. Any ID at or past the
        /// claimed count falls back to pad One, and a negative ID throws from the list.
        /// </summary>
        public gxGamePad this[int controllerID]
        {
            get
            {
                if (controllerID >= UsedGamePads.Count)
                {
                    return GamePads[0];
                }
                else
                {
                    return GamePads[(int)UsedGamePads[controllerID]];
                }
            }
        }

        /// <summary>
        /// This uses the same fallback to PlayerIndex.One as the int indexer, so both agree for
        /// unclaimed IDs.
        /// </summary>
        public PlayerIndex GetPlayerIndex(int controllerID)
        {
            if (controllerID >= UsedGamePads.Count)
            {
                return PlayerIndex.One;
            }
            else
            {
                return UsedGamePads[controllerID];
            }
        }
        /// <summary>
        /// All four pads return to the idle list, and each must show activity again before it gets
        /// an ID.
        /// </summary>
        public void ClearUsedControllers()
        {
            UnusedGamePads.Clear();
            UnusedGamePads.Add(PlayerIndex.One);
            UnusedGamePads.Add(PlayerIndex.Two);
            UnusedGamePads.Add(PlayerIndex.Three);
            UnusedGamePads.Add(PlayerIndex.Four);
            UsedGamePads.Clear();
        }

        /// <summary>
        /// Copies the state of the connected controllers to this object
        /// </summary>
        public void Update()
        {
            #region Used Pad Update
            //poll used game pads
            foreach (PlayerIndex player in UsedGamePads)
            {
                GamePadState gamePad = GamePad.GetState(player);

                //update Xbox class
                GamePads[(int)player].Update(gamePad);
            }
            #endregion
            #region Check Unused Controllers for Activity
            //check for unused controllers
            if (UnusedGamePads.Count > 0)
            {
                // The loop runs backward so RemoveAt does not skip an entry. Pads changing in the
                // same call are claimed from the end: if Two and Three both change, Three gets ID
                // 0 and Two gets ID 1.
                for (int i = UnusedGamePads.Count - 1; i >= 0; i--)
                {
                    PlayerIndex player = UnusedGamePads[i];

                    GamePadState gamePad = GamePad.GetState(player);

                    //update controller
                    GamePads[(int)player].Update(gamePad);

                    // A pad claimed here was already polled in this loop, so it is not updated
                    // twice in one call.
                    if (GamePads[(int)player].HasChanged)
                    {
                        UnusedGamePads.RemoveAt(i);
                        UsedGamePads.Add(player);
                    }
                }
            }
            #endregion
        }
    }
}
