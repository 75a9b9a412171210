using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LanraZo
{
    /// <summary>
    /// Abstraction of an Xbox 360 controller/game pad/joystick
    /// </summary>
    public class gxGamePad
    {
        public static bool PauseGamePads = false;

        //four joysticks are supported by XNA
        public bool IsConnected;
        /// <summary>
        /// Update sets this when any control's stored state changed in that call, and CopyState and
        /// ClearState force it back to false. gxGamePads reads it to claim an idle controller.
        /// </summary>
        public bool HasChanged = false;

        //all the buttons
        public gxGamePadDPad DPad;
        /// <summary>
        /// These are never assigned here. ClearState in the constructor and every later update work
        /// on their members in place through ref.
        /// </summary>
        public gxGamePadSticks ThumbSticks;
        public gxGamePadButtons Buttons;
        public gxGamePadTriggers Triggers;

        /// <summary>
        /// Initializes the Xbox game pad instance (AKA Joystick)
        /// </summary>
        public gxGamePad()
        {
            // Every control starts released or at zero with HasChanged false. IsConnected keeps
            // its default of false until the first Update.
            ClearState();
        }

        /// <summary>
        /// Horizontal change of the Left Thumb Stick (-1.0f means to the left, 1.0f means to the right on most controllers)
        /// </summary>
        public float LeftThumbStickX
        {
            get
            {
                float amt = 0f;
                // A disconnected pad reads as 0 whatever was last stored. Every getter in this
                // class falls back to 0 or false in the same way.
                if (IsConnected)
                {
                    amt = ThumbSticks.Left.Amount.X;
                }
                return amt;
            }
        }

        /// <summary>
        /// Vertical change of the Left Thumb Stick (-1.0f means down, 1.0f means up on most Xbox style controllers)
        /// </summary>
        public float LeftThumbStickY
        {
            get
            {
                float amt = 0f;
                if (IsConnected)
                {
                    amt = ThumbSticks.Left.Amount.Y;
                }
                return amt;
            }
        }

        /// <summary>
        /// Holds the state of the left Thumb Stick being pressed.
        /// </summary>
        public bool LeftThumbStickPressed
        {
            // This reads the stick's own Flags, which the Vector2 overload of ApplyPressedState
            // writes from the stick position. The stick click is stored separately in
            // Buttons.LeftStick.
            get { return IsConnected && gxButton.IsPressed(ThumbSticks.Left.Flags); }
        }

        /// <summary>
        /// Holds the state of the left Thumb Stick being held.
        /// </summary>
        public bool LeftThumbStickHeld
        {
            get { return IsConnected && gxButton.IsHeld(ThumbSticks.Left.Flags); }
        }

        /// <summary>
        /// Horizontal change of the Right Thumb Stick (-1.0f means to the left, 1.0f means to the right on most controllers)
        /// </summary>
        public float RightThumbStickX
        {
            get
            {
                float amt = 0f;
                if (IsConnected)
                {
                    amt = ThumbSticks.Right.Amount.X;
                }
                return amt;
            }
        }

        /// <summary>
        /// Vertical change of the Right Thumb Stick (-1.0f means down, 1.0f means up on most Xbox style controllers)
        /// </summary>
        public float RightThumbStickY
        {
            get
            {
                float amt = 0f;
                if (IsConnected)
                {
                    amt = ThumbSticks.Right.Amount.Y;
                }
                return amt;
            }
        }

        /// <summary>
        /// Holds the state of the right Thumb Stick being pressed.
        /// </summary>
        public bool RightThumbStickPressed
        {
            // Like LeftThumbStickPressed, this reads the right stick's Flags, not
            // Buttons.RightStick.
            get { return IsConnected && gxButton.IsPressed(ThumbSticks.Right.Flags); }
        }

        /// <summary>
        /// Holds the state of the right Thumb Stick being held.
        /// </summary>
        public bool RightThumbStickHeld
        {
            get { return IsConnected && gxButton.IsHeld(ThumbSticks.Right.Flags); }
        }

        /// <summary>
        /// How much the Right Trigger has been pulled in (0.0f for not pulled in at all, 1.0f being fully pulled in)
        /// </summary>
        public float TriggerRight
        {
            get
            {
                float amt = 0f;
                if (IsConnected)
                {
                    amt = Triggers.Right.Amount;
                }
                return amt;
            }
        }

        /// <summary>
        /// How much the Left Trigger has been pulled in (0.0f for not pulled in at all, 1.0f being fully pulled in)
        /// </summary>
        public float TriggerLeft
        {
            get
            {
                float amt = 0f;
                if (IsConnected)
                {
                    amt = Triggers.Left.Amount;
                }
                return amt;
            }
        }

        /// <summary>
        /// Holds the state of the Left Shoulder button.
        /// </summary>
        public bool LeftShoulderPressed
        {
            get { return IsConnected && gxButton.IsPressed(Buttons.LeftShoulder); }
        }

        /// <summary>
        /// Holds the state of the Left Shoulder button.
        /// </summary>
        public bool LeftShoulderHeld
        {
            get { return IsConnected && gxButton.IsHeld(Buttons.LeftShoulder); }
        }

        /// <summary>
        /// Holds the state of the Right Shoulder button.
        /// </summary>
        public bool RightShoulderPressed
        {
            get { return IsConnected && gxButton.IsPressed(Buttons.RightShoulder); }
        }

        /// <summary>
        /// Holds the state of the Right Shoulder button.
        /// </summary>
        public bool RightShoulderHeld
        {
            get { return IsConnected && gxButton.IsHeld(Buttons.RightShoulder); }
        }

        /// <summary>
        /// Holds the state of the A button.
        /// </summary>
        public bool APressed
        {
            get { return IsConnected && gxButton.IsPressed(Buttons.A); }
        }

        /// <summary>
        /// Holds the state of the A button.
        /// </summary>
        public bool AHeld
        {
            get { return IsConnected && gxButton.IsHeld(Buttons.A); }
        }

        /// <summary>
        /// Holds the state of the B button.
        /// </summary>
        public bool BPressed
        {
            get { return IsConnected && gxButton.IsPressed(Buttons.B); }
        }

        /// <summary>
        /// Holds the state of the B button.
        /// </summary>
        public bool BHeld
        {
            get { return IsConnected && gxButton.IsHeld(Buttons.B); }
        }

        /// <summary>
        /// Holds the state of the Y button.
        /// </summary>
        public bool YPressed
        {
            get { return IsConnected && gxButton.IsPressed(Buttons.Y); }
        }

        /// <summary>
        /// Holds the state of the Y button.
        /// </summary>
        public bool YHeld
        {
            get { return IsConnected && gxButton.IsHeld(Buttons.Y); }
        }

        /// <summary>
        /// Holds the state of the X button.
        /// </summary>
        public bool XPressed
        {
            get { return IsConnected && gxButton.IsPressed(Buttons.X); }
        }

        /// <summary>
        /// Holds the state of the X button.
        /// </summary>
        public bool XHeld
        {
            get { return IsConnected && gxButton.IsHeld(Buttons.X); }
        }

        /// <summary>
        /// Holds the state of the Start button.
        /// </summary>
        public bool StartPressed
        {
            get { return IsConnected && gxButton.IsPressed(Buttons.Start); }
        }

        /// <summary>
        /// Holds the state of the Start button.
        /// </summary>
        public bool StartHeld
        {
            get { return IsConnected && gxButton.IsHeld(Buttons.Start); }
        }

        /// <summary>
        /// Holds the state of the Back button.
        /// </summary>
        public bool BackPressed
        {
            get { return IsConnected && gxButton.IsPressed(Buttons.Back); }
        }

        /// <summary>
        /// Holds the state of the Back button.
        /// </summary>
        public bool BackHeld
        {
            get { return IsConnected && gxButton.IsHeld(Buttons.Back); }
        }

        /// <summary>
        /// Holds the state of the Big Button.
        /// </summary>
        public bool BigButtonPressed
        {
            get { return IsConnected && gxButton.IsPressed(Buttons.BigButton); }
        }

        /// <summary>
        /// Holds the state of the Big Button.
        /// </summary>
        public bool BigButtonHeld
        {
            get { return IsConnected && gxButton.IsHeld(Buttons.BigButton); }
        }

        /// <summary>
        /// Holds the state of the Up button on the D-Pad.
        /// </summary>
        public bool UpPressed
        {
            get { return IsConnected && gxButton.IsPressed(DPad.Up); }
        }

        /// <summary>
        /// Holds the state of the Up button on the D-Pad.
        /// </summary>
        public bool UpHeld
        {
            get { return IsConnected && gxButton.IsHeld(DPad.Up); }
        }

        /// <summary>
        /// Holds the state of the Down button on the D-Pad.
        /// </summary>
        public bool DownPressed
        {
            get { return IsConnected && gxButton.IsPressed(DPad.Down); }
        }

        /// <summary>
        /// Holds the state of the Down button on the D-Pad.
        /// </summary>
        public bool DownHeld
        {
            get { return IsConnected && gxButton.IsHeld(DPad.Down); }
        }

        /// <summary>
        /// Holds the state of the Left button on the D-Pad.
        /// </summary>
        public bool LeftPressed
        {
            get { return IsConnected && gxButton.IsPressed(DPad.Left); }
        }

        /// <summary>
        /// Holds the state of the Left button on the D-Pad.
        /// </summary>
        public bool LeftHeld
        {
            get { return IsConnected && gxButton.IsHeld(DPad.Left); }
        }

        /// <summary>
        /// Holds the state of the Right button on the D-Pad.
        /// </summary>
        public bool RightPressed
        {
            get { return IsConnected && gxButton.IsPressed(DPad.Right); }
        }

        /// <summary>
        /// Holds the state of the Right button on the D-Pad.
        /// </summary>
        public bool RightHeld
        {
            get { return IsConnected && gxButton.IsHeld(DPad.Right); }
        }

        /// <summary>
        /// Copy in state from the XNA GamePadState object.
        /// </summary>
        /// <param name="state"></param>
        public void Update(GamePadState state)
        {
            // IsConnected is taken first, but every control below is applied whether or not the
            // pad is connected, so stored values follow whatever the state reports.
            IsConnected = state.IsConnected;

            //D-Pad
            HasChanged = gxButton.ApplyPressedState(ref DPad.Up, (state.DPad.Up == ButtonState.Pressed));
            // The first D-Pad line assigns, which resets HasChanged on each call; from here on
            // each result is ORed in. Unlike ||, |= always evaluates its right side, so every
            // control is still applied after one has already reported a change.
            HasChanged |= gxButton.ApplyPressedState(ref DPad.Down, (state.DPad.Down == ButtonState.Pressed));
            HasChanged |= gxButton.ApplyPressedState(ref DPad.Left, (state.DPad.Left == ButtonState.Pressed));
            HasChanged |= gxButton.ApplyPressedState(ref DPad.Right, (state.DPad.Right == ButtonState.Pressed));

            //Thumb Sticks
            HasChanged |= gxButton.ApplyPressedState(ref ThumbSticks.Left, state.ThumbSticks.Left);
            // Sticks pass their full Vector2 position instead of a pressed bool, so movement alone
            // can set HasChanged.
            HasChanged |= gxButton.ApplyPressedState(ref ThumbSticks.Right, state.ThumbSticks.Right);

            //Buttons
            HasChanged |= gxButton.ApplyPressedState(ref Buttons.A, (state.Buttons.A == ButtonState.Pressed));
            HasChanged |= gxButton.ApplyPressedState(ref Buttons.B, (state.Buttons.B == ButtonState.Pressed));
            HasChanged |= gxButton.ApplyPressedState(ref Buttons.X, (state.Buttons.X == ButtonState.Pressed));
            HasChanged |= gxButton.ApplyPressedState(ref Buttons.Y, (state.Buttons.Y == ButtonState.Pressed));
            HasChanged |= gxButton.ApplyPressedState(ref Buttons.BigButton, (state.Buttons.BigButton == ButtonState.Pressed));
            HasChanged |= gxButton.ApplyPressedState(ref Buttons.LeftShoulder, (state.Buttons.LeftShoulder == ButtonState.Pressed));
            HasChanged |= gxButton.ApplyPressedState(ref Buttons.RightShoulder, (state.Buttons.RightShoulder == ButtonState.Pressed));
            HasChanged |= gxButton.ApplyPressedState(ref Buttons.LeftStick, (state.Buttons.LeftStick == ButtonState.Pressed));
            HasChanged |= gxButton.ApplyPressedState(ref Buttons.RightStick, (state.Buttons.RightStick == ButtonState.Pressed));
            HasChanged |= gxButton.ApplyPressedState(ref Buttons.Start, (state.Buttons.Start == ButtonState.Pressed));
            HasChanged |= gxButton.ApplyPressedState(ref Buttons.Back, (state.Buttons.Back == ButtonState.Pressed));

            //Triggers
            HasChanged |= gxButton.ApplyPressedState(ref Triggers.Left, state.Triggers.Left);
            // Triggers pass their analog amount, so a partial pull can also set HasChanged.
            HasChanged |= gxButton.ApplyPressedState(ref Triggers.Right, state.Triggers.Right);
        }

        /// <summary>
        /// Copy in state from another gxGamePad object.
        /// </summary>
        public void CopyState(gxGamePad pad)
        {
            //D-Pad
            gxButton.ApplyPressedState(ref DPad.Up, pad.UpPressed);
            // The D-Pad, buttons and triggers are read through the source's getters, so they copy
            // as released or zero when the source is disconnected. IsConnected itself is never
            // copied.
            gxButton.ApplyPressedState(ref DPad.Down, pad.DownPressed);
            gxButton.ApplyPressedState(ref DPad.Left, pad.LeftPressed);
            gxButton.ApplyPressedState(ref DPad.Right, pad.RightPressed);

            //Thumb Sticks
            gxButton.ApplyPressedState(ref ThumbSticks.Left, pad.ThumbSticks.Left.Amount);
            // Stick positions are read straight from the source's fields, so unlike the buttons
            // they copy even when the source is disconnected.
            gxButton.ApplyPressedState(ref ThumbSticks.Right, pad.ThumbSticks.Right.Amount);

            //Buttons
            gxButton.ApplyPressedState(ref Buttons.A, pad.APressed);
            gxButton.ApplyPressedState(ref Buttons.B, pad.BPressed);
            gxButton.ApplyPressedState(ref Buttons.X, pad.XPressed);
            gxButton.ApplyPressedState(ref Buttons.Y, pad.YPressed);
            gxButton.ApplyPressedState(ref Buttons.BigButton, pad.BigButtonPressed);
            gxButton.ApplyPressedState(ref Buttons.LeftShoulder, pad.LeftShoulderPressed);
            gxButton.ApplyPressedState(ref Buttons.RightShoulder, pad.RightShoulderPressed);
            // Buttons.LeftStick and RightStick take the source's own Buttons.LeftStick and
            // RightStick, not the stick Flags behind the ThumbStickPressed getters.
            gxButton.ApplyPressedState(ref Buttons.LeftStick, pad.IsConnected && gxButton.IsPressed(pad.Buttons.LeftStick));
            gxButton.ApplyPressedState(ref Buttons.RightStick, pad.IsConnected && gxButton.IsPressed(pad.Buttons.RightStick));
            gxButton.ApplyPressedState(ref Buttons.Start, pad.StartPressed);
            gxButton.ApplyPressedState(ref Buttons.Back, pad.BackPressed);

            //Triggers
            gxButton.ApplyPressedState(ref Triggers.Left, pad.TriggerLeft);
            // The change results are discarded, and HasChanged is forced to false after the copy,
            // so copying never looks like player activity to gxGamePads.
            gxButton.ApplyPressedState(ref Triggers.Right, pad.TriggerRight);

            //turn off HasChanged
            HasChanged = false;
        }

        /// <summary>
        /// Clear all state values to false, emulating the lack of controller connected
        /// </summary>
        public void ClearState()
        {
            //D-Pad
            gxButton.ApplyPressedState(ref DPad.Up, false);
            gxButton.ApplyPressedState(ref DPad.Down, false);
            gxButton.ApplyPressedState(ref DPad.Left, false);
            gxButton.ApplyPressedState(ref DPad.Right, false);

            //Thumb Sticks
            gxButton.ApplyPressedState(ref ThumbSticks.Left, Vector2.Zero);
            gxButton.ApplyPressedState(ref ThumbSticks.Right, Vector2.Zero);

            //Buttons
            gxButton.ApplyPressedState(ref Buttons.A, false);
            gxButton.ApplyPressedState(ref Buttons.B, false);
            gxButton.ApplyPressedState(ref Buttons.X, false);
            gxButton.ApplyPressedState(ref Buttons.Y, false);
            gxButton.ApplyPressedState(ref Buttons.BigButton, false);
            gxButton.ApplyPressedState(ref Buttons.LeftShoulder, false);
            gxButton.ApplyPressedState(ref Buttons.RightShoulder, false);
            gxButton.ApplyPressedState(ref Buttons.LeftStick, false);
            gxButton.ApplyPressedState(ref Buttons.RightStick, false);
            gxButton.ApplyPressedState(ref Buttons.Start, false);
            gxButton.ApplyPressedState(ref Buttons.Back, false);

            //Triggers
            gxButton.ApplyPressedState(ref Triggers.Left, (float)0.0);
            // As in CopyState, the results are discarded and HasChanged ends false, so clearing is
            // never taken for activity. IsConnected is left as it was.
            gxButton.ApplyPressedState(ref Triggers.Right, (float)0.0);

            //turn off HasChanged
            HasChanged = false;
        }
    }
}
