/*
 * Merges one player's gamepad and keyboard into a single button and axis interface. Init copies
 * that player's key bindings from gxKeyboardSettings into a gxKeymap. Update must then run once
 * per frame to snapshot the pad and keyboard and re-arm the release latches. Held properties
 * report the raw current state, while Pressed properties go through checkPressed, which fires once
 * per press and consumes a latch that only Update can set again. Axis and trigger properties start
 * from the analog value and let a bound key override it to a full -1 or 1.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace LanraZo
{
    public class gxGamePadHelper
    {
        /// <summary>
        /// player selects both the pad polled in Update and which Player1 or Player2 bindings
        /// apply.
        /// </summary>
        PlayerIndex		player;
        /// <summary>
        /// Filled by Init and read by every property. Update reads settings directly instead, from
        /// the same fields.
        /// </summary>
        gxKeymap        keyMapping;
        /// <summary>
        /// The keyboard state handed to the last Update. All keyboard checks in the properties read
        /// this snapshot, not the live keyboard.
        /// </summary>
        KeyboardState   keyState;
        /// <summary>
        /// Set only by Update. checkPressed reads game.IsActive, so every Pressed property throws
        /// NullReferenceException if read before the first Update.
        /// </summary>
        Game            game;
        gxKeyboardSettings settings;

        /// <summary>
        /// Pad latches: each is set once Update has seen the control up, and cleared by
        /// checkPressed when it reports a press. They start false, so a button already held when
        /// the helper is created does not count until it has been released once.
        /// </summary>
        bool AWasReleased, BWasReleased, YWasReleased, XWasReleased,
            StartWasReleased, BackWasReleased, UpWasReleased, DownWasReleased,
            LeftWasReleased, RightWasReleased, LeftTriggerWasReleased, RightTriggerWasReleased;

        /// <summary>
        /// The same latches for the bound keys, kept apart so a pad press and a key press each
        /// consume only their own latch.
        /// </summary>
        bool kbAWasReleased, kbBWasReleased, kbYWasReleased, kbXWasReleased,
            kbStartWasReleased, kbBackWasReleased, kbUpWasReleased, kbDownWasReleased,
            kbLeftWasReleased, kbRightWasReleased, kbLeftTriggerWasReleased, kbRightTriggerWasReleased;

        public gxGamePadHelper(gxKeyboardSettings settings, PlayerIndex player)
        {
            Init(settings, player);
        }
        /// <summary>
        /// Init can be called again later to switch player or settings. It builds a new keymap but
        /// leaves every latch as it is.
        /// </summary>
        public void Init(gxKeyboardSettings settings, PlayerIndex player )
        {
            this.player = player;
            this.settings = settings;
            // A fresh map each time, so bindings from an earlier Init are dropped.
            keyMapping = new gxKeymap();

            // Only PlayerIndex.One and PlayerIndex.Two get bindings; for Three or Four the map
            // stays empty.
            if (player == PlayerIndex.One)
            {
                // Each pad control gets the matching Player1 key. If two controls are bound to the
                // same key, that key drives both.
                keyMapping.Add(gxGamePadKeys.Start, settings.Player1Start);
                keyMapping.Add(gxGamePadKeys.Back, settings.Player1Back);
                keyMapping.Add(gxGamePadKeys.A, settings.Player1A);
                keyMapping.Add(gxGamePadKeys.B, settings.Player1B);
                keyMapping.Add(gxGamePadKeys.X, settings.Player1X);
                keyMapping.Add(gxGamePadKeys.Y, settings.Player1Y);
                keyMapping.Add(gxGamePadKeys.Up, settings.Player1Up);
                keyMapping.Add(gxGamePadKeys.Down, settings.Player1Down);
                keyMapping.Add(gxGamePadKeys.Left, settings.Player1Left);
                keyMapping.Add(gxGamePadKeys.Right, settings.Player1Right);
                keyMapping.Add(gxGamePadKeys.LeftTrigger, settings.Player1LeftTrigger);
                keyMapping.Add(gxGamePadKeys.RightTrigger, settings.Player1RightTrigger);
                keyMapping.Add(gxGamePadKeys.LeftButton, settings.Player1LeftButtton);
                keyMapping.Add(gxGamePadKeys.RightButton, settings.Player1RightButtton);
                keyMapping.Add(gxGamePadKeys.ThumbstickLeftXMin, settings.Player1ThumbstickLeftXmin);
                keyMapping.Add(gxGamePadKeys.ThumbstickLeftXMax, settings.Player1ThumbstickLeftXmax);
                keyMapping.Add(gxGamePadKeys.ThumbstickLeftYMin, settings.Player1ThumbstickLeftYmin);
                keyMapping.Add(gxGamePadKeys.ThumbstickLeftYMax, settings.Player1ThumbstickLeftYmax);
                keyMapping.Add(gxGamePadKeys.ThumbstickRightXMin, settings.Player1ThumbstickRightXmin);
                keyMapping.Add(gxGamePadKeys.ThumbstickRightXMax, settings.Player1ThumbstickRightXmax);
                keyMapping.Add(gxGamePadKeys.ThumbstickRightYMin, settings.Player1ThumbstickRightYmin);
                keyMapping.Add(gxGamePadKeys.ThumbstickRightYMax, settings.Player1ThumbstickRightYmax);
            }
            if (player == PlayerIndex.Two)
            {
                keyMapping.Add(gxGamePadKeys.Start, settings.Player2Start);
                keyMapping.Add(gxGamePadKeys.Back, settings.Player2Back);
                keyMapping.Add(gxGamePadKeys.A, settings.Player2A);
                keyMapping.Add(gxGamePadKeys.B, settings.Player2B);
                keyMapping.Add(gxGamePadKeys.X, settings.Player2X);
                keyMapping.Add(gxGamePadKeys.Y, settings.Player2Y);
                keyMapping.Add(gxGamePadKeys.Up, settings.Player2Up);
                keyMapping.Add(gxGamePadKeys.Down, settings.Player2Down);
                keyMapping.Add(gxGamePadKeys.Left, settings.Player2Left);
                keyMapping.Add(gxGamePadKeys.Right, settings.Player2Right);
                keyMapping.Add(gxGamePadKeys.LeftTrigger, settings.Player2LeftTrigger);
                keyMapping.Add(gxGamePadKeys.RightTrigger, settings.Player2RightTrigger);
                keyMapping.Add(gxGamePadKeys.LeftButton, settings.Player2LeftButton);
                keyMapping.Add(gxGamePadKeys.RightButton, settings.Player2RightButton);
                keyMapping.Add(gxGamePadKeys.ThumbstickLeftXMin, settings.Player2ThumbstickLeftXmin);
                keyMapping.Add(gxGamePadKeys.ThumbstickLeftXMax, settings.Player2ThumbstickLeftXmax);
                keyMapping.Add(gxGamePadKeys.ThumbstickLeftYMin, settings.Player2ThumbstickLeftYmin);
                keyMapping.Add(gxGamePadKeys.ThumbstickLeftYMax, settings.Player2ThumbstickLeftYmax);
                keyMapping.Add(gxGamePadKeys.ThumbstickRightXMin, settings.Player2ThumbstickRightXmin);
                keyMapping.Add(gxGamePadKeys.ThumbstickRightXMax, settings.Player2ThumbstickRightXmax);
                keyMapping.Add(gxGamePadKeys.ThumbstickRightYMin, settings.Player2ThumbstickRightYmin);
                keyMapping.Add(gxGamePadKeys.ThumbstickRightYMax, settings.Player2ThumbstickRightYmax);
            }
        }

        /// <summary>
        /// Returns the key bound to a pad control for this player, as stored by Init.
        /// </summary>
        public Keys GetKey(gxGamePadKeys gkey)
        {
            return keyMapping.Get(gkey);
        }

        GamePadState state;
        public GamePadState State { get { return state; } }


        /// <summary>
        /// Lists every key down in the last Update's snapshot, not only this player's bound keys.
        /// </summary>
        public Keys[] GetPressedKeys() { return keyState.GetPressedKeys(); }



        public bool IsConnected
        {
            // Reflects the snapshot from the last Update, not the live pad.
            get { return state.IsConnected; }
        }

        public float ThumbStickLeftX
        {
            get
            {
                // Starts at 0, takes the stick value only while the pad is connected, then lets
                // the keys override it. If both keys are down, the max key wins because it is
                // tested last: a stick at 0.4 with both keys held gives 1.
                float ret = 0;
                if (state.IsConnected)
                    ret = state.ThumbSticks.Left.X;

                if (keyState.IsKeyDown(keyMapping.Get(gxGamePadKeys.ThumbstickLeftXMin)))
                    ret = -1f;
                if (keyState.IsKeyDown(keyMapping.Get(gxGamePadKeys.ThumbstickLeftXMax)))
                    ret = 1f;

                return ret;
            }
        }

        public float ThumbStickLeftY
        {
            get
            {
                // Same rule as the X axis: a held key replaces the analog value with -1 or 1, and
                // the max key wins over the min key.
                float ret = 0;

                if (state.IsConnected)
                    ret = state.ThumbSticks.Left.Y;

                if (keyState.IsKeyDown(keyMapping.Get(gxGamePadKeys.ThumbstickLeftYMin)))
                    ret = -1f;
                if (keyState.IsKeyDown(keyMapping.Get(gxGamePadKeys.ThumbstickLeftYMax)))
                    ret = 1f;

                return ret;
            }
        }


        /// <summary>
        /// The right-stick axes repeat the left-stick logic with the right stick and its own min
        /// and max keys.
        /// </summary>
        public float ThumbStickRightX
        {
            get
            {
                float ret = 0;
                if (state.IsConnected)
                    ret = state.ThumbSticks.Right.X;

                if (keyState.IsKeyDown(keyMapping.Get(gxGamePadKeys.ThumbstickRightXMin)))
                    ret = -1f;
                if (keyState.IsKeyDown(keyMapping.Get(gxGamePadKeys.ThumbstickRightXMax)))
                    ret = 1f;
                
                return ret;
            }
        }

        public float ThumbStickRightY
        {
            get
            {
                float ret = 0;

                if (state.IsConnected)
                    ret = state.ThumbSticks.Right.Y;

                if (keyState.IsKeyDown(keyMapping.Get(gxGamePadKeys.ThumbstickRightYMin)))
                    ret = -1f;
                if (keyState.IsKeyDown(keyMapping.Get(gxGamePadKeys.ThumbstickRightYMax)))
                    ret = 1f;

                return ret;
            }
        }

        public float TriggerRight
        {
            get
            {
                // Takes the analog trigger value while the pad is connected. The bound key forces
                // a full 1, even when the trigger is only partly pulled.
                float ret = 0;

                if (state.IsConnected)
                {
                    ret = state.Triggers.Right;
                }
                if (keyState.IsKeyDown(keyMapping.Get(gxGamePadKeys.RightTrigger)))
                    ret = 1;

                return ret;
            }
        }

        public float TriggerLeft
        {
            get
            {
                // Mirrors TriggerRight for the left trigger and its key.
                float ret = 0;

                if (state.IsConnected)
                {
                    ret = state.Triggers.Left;
                }
                if (keyState.IsKeyDown(keyMapping.Get(gxGamePadKeys.LeftTrigger)))
                    ret = 1;

                return ret;
            }
        }


        /// <summary>
        /// Shares the trigger latches: the pad uses LeftTriggerWasReleased and the keyboard uses
        /// kbLeftTriggerWasReleased. Update sets these from the shoulder button and from
        /// Player1/2 left-button key.
        /// </summary>
        public bool LeftButtonPressed
        {
            get
            {
                // The keyboard check runs only if the pad check returned false, because ||
                // short-circuits. A press on both at once therefore consumes only the pad latch,
                // and the key can still report on a later read.
                return checkPressed(state.Buttons.LeftShoulder, ref LeftTriggerWasReleased) ||
                    checkPressed(keyState.IsKeyDown(keyMapping.Get(gxGamePadKeys.LeftButton)) , ref kbLeftTriggerWasReleased);
            }
        }

        /// <summary>
        /// True on every frame the shoulder button or the key is down.
        /// </summary>
        public bool LeftButtonHeld
        {
            get
            {
                return state.Buttons.LeftShoulder == ButtonState.Pressed || 
                       keyState.IsKeyDown(keyMapping.Get(gxGamePadKeys.LeftButton));
            }
        }

        public bool RightButtonPressed
        {
            get
            {
                // Uses the trigger-named latches for the right shoulder. Update re-arms them from
                // RightShoulder and from the Player1 or Player2 right-button key.
                return checkPressed(state.Buttons.RightShoulder, ref RightTriggerWasReleased) ||
                       checkPressed(keyState.IsKeyDown(keyMapping.Get(gxGamePadKeys.RightButton)) , ref kbRightTriggerWasReleased);
            }
        }

        public bool RightButtonHeld
        {
            get
            {
                return state.Buttons.RightShoulder == ButtonState.Pressed || 
                     keyState.IsKeyDown(keyMapping.Get(gxGamePadKeys.RightButton));
            }
        }


        public bool APressed
        {
            get
            {
                // Reading a Pressed property consumes the press. Within one frame the first read
                // of APressed returns true and a second read returns false, so read each one once
                // per frame and keep the result.
                return checkPressed(state.Buttons.A, ref AWasReleased) ||
                       checkPressed(keyState.IsKeyDown(keyMapping.Get(gxGamePadKeys.A)) , ref kbAWasReleased);
            }
        }

        public bool AHeld
        {
            get
            {
                // Held properties bypass both the latches and game.IsActive. They stay true on
                // every frame the control is down, even while the game is inactive.
                return state.Buttons.A == ButtonState.Pressed ||
                    keyState.IsKeyDown(keyMapping.Get(gxGamePadKeys.A));
            }
        }

        public bool BPressed
        {
            get
            {
                return  checkPressed(state.Buttons.B, ref BWasReleased) ||
                        checkPressed(keyState.IsKeyDown(keyMapping.Get(gxGamePadKeys.B)) , ref kbBWasReleased);            }
        }

        public bool BHeld
        {
            get
            {
                return state.Buttons.B == ButtonState.Pressed ||
                       keyState.IsKeyDown(keyMapping.Get(gxGamePadKeys.B));
            }
        }



        public bool YPressed
        {
            get
            {
                return checkPressed(state.Buttons.Y, ref YWasReleased) ||
                       checkPressed(keyState.IsKeyDown(keyMapping.Get(gxGamePadKeys.Y)) , ref kbYWasReleased);
            }
        }

        public bool YHeld
        {
            get
            {
                return state.Buttons.Y == ButtonState.Pressed || 
                       keyState.IsKeyDown(keyMapping.Get(gxGamePadKeys.Y));
            }
        }




        public bool XPressed
        {
            get
            {
                return checkPressed(state.Buttons.X, ref XWasReleased) ||
                       checkPressed(keyState.IsKeyDown(keyMapping.Get(gxGamePadKeys.X)) , ref kbXWasReleased);
            }
        }

        public bool XHeld
        {
            get
            {
                return state.Buttons.X == ButtonState.Pressed || 
                       keyState.IsKeyDown(keyMapping.Get(gxGamePadKeys.X));
            }
        }


        /// <summary>
        /// Start and Back have only this once-per-press form here, with no Held property.
        /// </summary>
        public bool StartPressed
        {
            
            get
            {
                return checkPressed(state.Buttons.Start, ref StartWasReleased) ||
                       checkPressed(keyState.IsKeyDown(keyMapping.Get(gxGamePadKeys.Start)) , ref kbStartWasReleased);
            }
        }

        public bool BackPressed
        {
            get
            {
                return checkPressed(state.Buttons.Back, ref BackWasReleased) ||
                       checkPressed(keyState.IsKeyDown(keyMapping.Get(gxGamePadKeys.Back)) ,ref kbBackWasReleased);
            }
        }

        public bool UpPressed
        {
            get
            {
                // D-pad directions read the DPad state instead of Buttons, with the same latch
                // rule.
                return checkPressed(state.DPad.Up, ref UpWasReleased) || 
                      checkPressed( keyState.IsKeyDown(keyMapping.Get(gxGamePadKeys.Up)) ,ref kbUpWasReleased);
            }
        }

        public bool UpHeld
        {
            get
            {
                return state.DPad.Up == ButtonState.Pressed ||
                       keyState.IsKeyDown(keyMapping.Get(gxGamePadKeys.Up));
            }
        }


        public bool DownPressed
        {
            get
            {
                return checkPressed(state.DPad.Down, ref DownWasReleased) ||
                       checkPressed(keyState.IsKeyDown(keyMapping.Get(gxGamePadKeys.Down)) , ref kbDownWasReleased);
            }
        }

        public bool DownHeld
        {
            get
            {
                return state.DPad.Down == ButtonState.Pressed ||
                                keyState.IsKeyDown(keyMapping.Get(gxGamePadKeys.Down));
            }
        }


        public bool LeftPressed
        {
            get
            {
                return checkPressed(state.DPad.Left, ref LeftWasReleased) || 
                       checkPressed( keyState.IsKeyDown(keyMapping.Get(gxGamePadKeys.Left)) , ref kbLeftWasReleased);
            }
        }

        public bool LeftHeld
        {
            get
            {
                return state.DPad.Left == ButtonState.Pressed ||
                       keyState.IsKeyDown(keyMapping.Get(gxGamePadKeys.Left));
            }
        }


        public bool RightPressed
        {
            get
            {
                return checkPressed(state.DPad.Right, ref RightWasReleased) || 
                       checkPressed( keyState.IsKeyDown(keyMapping.Get(gxGamePadKeys.Right)) , ref kbRightWasReleased);
            }
        }

        public bool RightHeld
        {
            get
            {
                return state.DPad.Right == ButtonState.Pressed ||
                       keyState.IsKeyDown(keyMapping.Get(gxGamePadKeys.Right));
            }
        }

        // checks to see if the button is not only pressed, but was previously released
        // this prevents the button pressed being misinterpreted as multiple buttons presses
        bool checkPressed(ButtonState buttonState, ref bool controlWasReleased)
        {
            return checkPressed(buttonState == ButtonState.Pressed, ref controlWasReleased);
        }

        bool checkPressed(float triggerState, ref bool controlWasReleased)
        {
            // Any value above 0 counts as pressed, so the slightest trigger pull registers.
            return checkPressed((triggerState > 0 ? true : false), ref controlWasReleased);
        }

        /// <summary>
        /// Trace for A: Update sees it up and sets the latch; next frame it is down, so APressed
        /// returns true and clears the latch; while it stays down, later frames return false; once
        /// Update sees it up again, the next press counts.
        /// </summary>
        bool checkPressed(bool pressed, ref bool controlWasReleased)
        {
            bool b = (controlWasReleased) ? pressed : false;
            // While the game is not active the result is false and the latch stays set. A control
            // still held when the game becomes active is therefore reported then.
            if (game.IsActive)
            {
                if (b)
                    controlWasReleased = false;
            }
            else
                return false;
            return b;
        }

        /// <summary>
        /// Call once per frame before reading any property. It replaces the pad and keyboard
        /// snapshots and the stored game, then re-arms the latches of controls that are up.
        /// </summary>
        public void Update(Game game, KeyboardState keyState)
        {

            state = GamePad.GetState(player);
            this.keyState = keyState;
            this.game = game;

            // Keyboard latches test the settings directly. Every player other than One uses the
            // Player2 keys here.
            if (player == PlayerIndex.One)
            {
                if (keyState.IsKeyUp(settings.Player1A))
                    kbAWasReleased = true;
                if (keyState.IsKeyUp(settings.Player1B))
                    kbBWasReleased = true;
                if (keyState.IsKeyUp(settings.Player1Y))
                    kbYWasReleased = true;
                if (keyState.IsKeyUp(settings.Player1X))
                    kbXWasReleased = true;
                if (keyState.IsKeyUp(settings.Player1Start))
                    kbStartWasReleased = true;
                if (keyState.IsKeyUp(settings.Player1Back))
                    kbBackWasReleased = true;
                if (keyState.IsKeyUp(settings.Player1Up))
                    kbUpWasReleased = true;
                if (keyState.IsKeyUp(settings.Player1Down))
                    kbDownWasReleased = true;
                if (keyState.IsKeyUp(settings.Player1Left))
                    kbLeftWasReleased = true;
                if (keyState.IsKeyUp(settings.Player1Right))
                    kbRightWasReleased = true;
                // The shoulder-button keys re-arm the latches named for triggers, which are the
                // ones LeftButtonPressed and RightButtonPressed consume.
                if (keyState.IsKeyUp(settings.Player1LeftButtton))
                    kbLeftTriggerWasReleased = true;
                if (keyState.IsKeyUp(settings.Player1RightButtton))
                    kbRightTriggerWasReleased = true;
            }
            else
            {
                if (keyState.IsKeyUp(settings.Player2A))
                    kbAWasReleased = true;
                if (keyState.IsKeyUp(settings.Player2B))
                    kbBWasReleased = true;
                if (keyState.IsKeyUp(settings.Player2Y))
                    kbYWasReleased = true;
                if (keyState.IsKeyUp(settings.Player2X))
                    kbXWasReleased = true;
                if (keyState.IsKeyUp(settings.Player2Start))
                    kbStartWasReleased = true;
                if (keyState.IsKeyUp(settings.Player2Back))
                    kbBackWasReleased = true;
                if (keyState.IsKeyUp(settings.Player2Up))
                    kbUpWasReleased = true;
                if (keyState.IsKeyUp(settings.Player2Down))
                    kbDownWasReleased = true;
                if (keyState.IsKeyUp(settings.Player2Left))
                    kbLeftWasReleased = true;
                if (keyState.IsKeyUp(settings.Player2Right))
                    kbRightWasReleased = true;
                if (keyState.IsKeyUp(settings.Player2LeftButton))
                    kbLeftTriggerWasReleased = true;
                if (keyState.IsKeyUp(settings.Player2RightButton))
                    kbRightTriggerWasReleased = true;
            }

            // Pad latches are re-armed only while the pad is connected; when it is disconnected
            // they keep whatever value they had.
            if (state.IsConnected)
            {
                if (state.Buttons.A == ButtonState.Released)
                    AWasReleased = true;
                if (state.Buttons.B == ButtonState.Released)
                    BWasReleased = true;
                if (state.Buttons.Y == ButtonState.Released)
                    YWasReleased = true;
                if (state.Buttons.X == ButtonState.Released)
                    XWasReleased = true;
                if (state.Buttons.Start == ButtonState.Released)
                    StartWasReleased = true;
                if (state.Buttons.Back == ButtonState.Released)
                    BackWasReleased = true;
                if (state.DPad.Up == ButtonState.Released)
                    UpWasReleased = true;
                if (state.DPad.Down == ButtonState.Released)
                    DownWasReleased = true;
                if (state.DPad.Left == ButtonState.Released)
                    LeftWasReleased = true;
                if (state.DPad.Right == ButtonState.Released)
                    RightWasReleased = true;
                if (state.Buttons.LeftShoulder == ButtonState.Released)
                    LeftTriggerWasReleased = true;
                if (state.Buttons.RightShoulder == ButtonState.Released)
                    RightTriggerWasReleased = true;
            }
        }
    }
}
