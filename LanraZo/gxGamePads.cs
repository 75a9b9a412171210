/*
 * Owns the four pad objects and splits their PlayerIndex values into unused and used lists. Update
 * polls each used pad first, then polls the unused ones and moves any pad whose HasChanged is set
 * into the used list. A pad's position in that list is its controllerID. GetState merges keyboard
 * keys into the states of players One and Two before they reach the pads. The constructor makes
 * the newest instance the static Singleton.
 */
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
        public static gxGamePads Singleton;
        public gxGamePad[] GamePads;

        /// <summary>
        /// Pads not yet claimed by activity; a pad leaves this list only through Update or a reset
        /// in ClearUsedControllers.
        /// </summary>
        public List<PlayerIndex> UnusedGamePads = new List<PlayerIndex>();
        /// <summary>
        /// Pads in the order they were claimed; the int indexer and GetPlayerIndex treat a position
        /// in this list as a controllerID.
        /// </summary>
        public List<PlayerIndex> UsedGamePads = new List<PlayerIndex>();

        public gxGamePads(gxKeyboardSettings settings)
        {
            GamePads = new gxGamePad[4] { new gxGamePad(), new gxGamePad(), new gxGamePad(), new gxGamePad() };
            KeyboardSettings = settings;
            Singleton = this;
            ClearUsedControllers();
        }

        public gxGamePad this[PlayerIndex player]
        {
            get
            {
                return GamePads[(int)player];
            }
        }

        /// <summary>
        /// An ID at or past the count falls back to pad One; with two used pads, ID 2 returns
        /// GamePads[0].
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
        /// Uses the same fallback to PlayerIndex.One as the int indexer, so both agree on which pad
        /// an ID maps to.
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
        /// Only the lists reset; the gxGamePad objects keep their last state.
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
            // The keyboard is read once so every pad in this Update sees the same key snapshot.
            KeyboardState keys = Keyboard.GetState();

            #region Used Pad Update
            //poll used game pads
            foreach (PlayerIndex player in UsedGamePads)
            {
                GamePadState gamePad = GetState(player, keys);

                //update Xbox class
                GamePads[(int)player].Update(gamePad);
            }
            #endregion
            #region Check Unused Controllers for Activity
            //check for unused controllers
            if (UnusedGamePads.Count > 0)
            {
                // Walks backward so RemoveAt(i) does not shift entries still to be read. If Two
                // and Four both change in the same frame, Four is checked first and gets the lower
                // controllerID.
                for (int i = UnusedGamePads.Count - 1; i >= 0; i--)
                {
                    PlayerIndex player = UnusedGamePads[i];

                    GamePadState gamePad = GetState(player, keys);

                    //update controller
                    GamePads[(int)player].Update(gamePad);

                    // A pad moved here was just updated, and its next poll happens in the used
                    // loop of the next Update.
                    if (GamePads[(int)player].HasChanged)
                    {
                        UnusedGamePads.RemoveAt(i);
                        UsedGamePads.Add(player);
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Keys that players One and Two press in place of their pad controls; null reads pads only.
        /// </summary>
        gxKeyboardSettings KeyboardSettings;

        /// <summary>
        /// Each entry lines up by index with an entry of keyMap in GetState, so the two orders must
        /// stay the same.
        /// </summary>
        static readonly Buttons[] KeyButtons = { Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Start, Buttons.Back,
            Buttons.LeftShoulder, Buttons.RightShoulder, Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight };

        /// <summary>
        /// The pad's state with the mapped keys of players One and Two merged in, the way
        /// gxGamePadHelper merges them: a held key holds its button, a stick key pushes its stick
        /// fully, and a pad with keys mapped reads as connected.
        /// </summary>
        public GamePadState GetState(PlayerIndex player, KeyboardState keys)
        {
            GamePadState state = GamePad.GetState(player);
            // Players Three and Four, or null settings, get the raw pad state.
            if (KeyboardSettings == null || player > PlayerIndex.Two)
                return state;

            gxKeyboardSettings s = KeyboardSettings;
            bool one = (player == PlayerIndex.One);
            Keys[] keyMap = one
                ? new Keys[] { s.Player1A, s.Player1B, s.Player1X, s.Player1Y, s.Player1Start, s.Player1Back,
                    s.Player1LeftButtton, s.Player1RightButtton, s.Player1Up, s.Player1Down, s.Player1Left, s.Player1Right }
                : new Keys[] { s.Player2A, s.Player2B, s.Player2X, s.Player2Y, s.Player2Start, s.Player2Back,
                    s.Player2LeftButton, s.Player2RightButton, s.Player2Up, s.Player2Down, s.Player2Left, s.Player2Right };

            // LeftStick, RightStick and BigButton have no mapped keys, so only the pad can set
            // them.
            Buttons buttons = 0;
            foreach (Buttons b in new Buttons[] { Buttons.LeftStick, Buttons.RightStick, Buttons.BigButton })
                if (state.IsButtonDown(b)) buttons |= b;
            for (int i = 0; i < KeyButtons.Length; i++)
                if (state.IsButtonDown(KeyButtons[i]) || KeyIsDown(keys, keyMap[i]))
                    buttons |= KeyButtons[i];

            // The key vector is added to the pad's stick and clamped below; pad X 0.5 plus the
            // right key gives 1.5, clamped to 1.
            Vector2 left = state.ThumbSticks.Left + (one
                ? KeyStick(keys, s.Player1ThumbstickLeftXmin, s.Player1ThumbstickLeftXmax, s.Player1ThumbstickLeftYmin, s.Player1ThumbstickLeftYmax)
                : KeyStick(keys, s.Player2ThumbstickLeftXmin, s.Player2ThumbstickLeftXmax, s.Player2ThumbstickLeftYmin, s.Player2ThumbstickLeftYmax));
            Vector2 right = state.ThumbSticks.Right + (one
                ? KeyStick(keys, s.Player1ThumbstickRightXmin, s.Player1ThumbstickRightXmax, s.Player1ThumbstickRightYmin, s.Player1ThumbstickRightYmax)
                : KeyStick(keys, s.Player2ThumbstickRightXmin, s.Player2ThumbstickRightXmax, s.Player2ThumbstickRightYmin, s.Player2ThumbstickRightYmax));
            // A held trigger key sets the trigger fully to 1.0 instead of adding to the pad's
            // value.
            float leftTrigger = KeyIsDown(keys, one ? s.Player1LeftTrigger : s.Player2LeftTrigger) ? 1.0f : state.Triggers.Left;
            float rightTrigger = KeyIsDown(keys, one ? s.Player1RightTrigger : s.Player2RightTrigger) ? 1.0f : state.Triggers.Right;

            // The DPad is derived from the merged buttons, so a DPad key shows in both Buttons and
            // DPad.
            return new GamePadState(new GamePadThumbSticks(Vector2.Clamp(left, -Vector2.One, Vector2.One), Vector2.Clamp(right, -Vector2.One, Vector2.One)),
                new GamePadTriggers(leftTrigger, rightTrigger), new GamePadButtons(buttons),
                new GamePadDPad(Pressed(buttons, Buttons.DPadUp), Pressed(buttons, Buttons.DPadDown), Pressed(buttons, Buttons.DPadLeft), Pressed(buttons, Buttons.DPadRight)));
        }

        /// <summary>
        /// Keys.None marks an unmapped control and never counts as down.
        /// </summary>
        static bool KeyIsDown(KeyboardState keys, Keys key)
        {
            return key != Keys.None && keys.IsKeyDown(key);
        }

        static Vector2 KeyStick(KeyboardState keys, Keys xMin, Keys xMax, Keys yMin, Keys yMax)
        {
            // Opposite keys cancel, so holding both xMin and xMax gives X of 0.
            return new Vector2((KeyIsDown(keys, xMax) ? 1 : 0) - (KeyIsDown(keys, xMin) ? 1 : 0),
                (KeyIsDown(keys, yMax) ? 1 : 0) - (KeyIsDown(keys, yMin) ? 1 : 0));
        }

        static ButtonState Pressed(Buttons buttons, Buttons button)
        {
            return (buttons & button) != 0 ? ButtonState.Pressed : ButtonState.Released;
        }
    }
}
