/*
 * Tracks one button's state in a byte of bit flags. Pressed means down now, Held means it was also
 * down on the previous update, and Changed means this update altered the state. ApplyPressedState
 * is meant to be called once per update with the latest input, and the Is/Has queries then read
 * the resulting byte. The analog and thumbstick overloads reuse the byte logic on their Flags
 * field and also raise Changed when the amount moves by more than 0.01.
 */
using System;

namespace LanraZo
{
    static public class gxButton
    {
        public const byte Pressed = 0x01;
        public const byte Held = 0x02;
        public const byte PressedAndHeld = Pressed | Held;
        public const byte Changed = 0x04;

        /// <summary>
        /// Either bit counts, so this is already true on the first update of a press, before Held
        /// is set.
        /// </summary>
        static public bool IsHeld(byte state)
        {
            byte mask = PressedAndHeld;
            if ((state & mask) != 0x00)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True only on the first update of a press, when Pressed is set and Held is not: 0x05
        /// gives true, 0x03 or 0x07 gives false.
        /// </summary>
        static public bool IsPressed(byte state)
        {
            byte mask = PressedAndHeld;
            if ((state & mask) == Pressed)
            {
                return true;
            }

            return false;
        }

        static public bool HasChanged(byte state)
        {
            if ((state & Changed) == 0x0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true only when the pressed bit flips. Trace from 0x00: a press gives 0x05
        /// (true); the next pressed update sets Held and clears Changed, giving 0x03 (false); a
        /// release gives 0x03 ^ 0x01 | 0x04 = 0x06, then Held is cleared to 0x04 (true); a further
        /// released update gives 0x00.
        /// </summary>
        static public bool ApplyPressedState(ref byte state, bool bPressed)
        {
            bool CurrState = (state & Pressed) != 0x00 ? true : false;

            // If state has changed
            if (CurrState != bPressed)
            {
                // Toggle pressed and set as changed, preserving all other bits
                state = (byte)((state ^ Pressed) | Changed);

                // Clear 'was held'
                if (!bPressed)
                {
                    state = (byte)(state & ~Held);
                }
                return true;
            }
            // Otherwise, the state is the same as before
            else
            {
                if (CurrState)
                {
                    // Held appears only on the second consecutive pressed update, which is what
                    // limits IsPressed to a single update.
                    state = (byte)(state | Held);
                }
                state = (byte)(state & ~Changed);
            }
            return false;
        }

        static public bool ApplyPressedState(ref gxAnalogButtonState state, float fAmt)
        {
            // Any amount above 0.01 counts as pressed.
            bool bPressed       = (gxButton.ApplyPressedState(ref state.Flags, fAmt > 0.01));
            // A change in amount beyond 0.01 is reported even while the pressed bit is steady.
            // Changed is raised again here because the byte call clears it whenever the pressed
            // bit did not flip.
            if (Math.Abs(state.Amount - fAmt) > 0.01)
            {
                state.Amount    = fAmt;
                state.Flags     = (byte)(state.Flags | gxButton.Changed);
                return true;
            }

            return bPressed;
        }

        static public bool ApplyPressedState(ref gxThumbStickState state, Microsoft.Xna.Framework.Vector2 vAmt)
        {
            // Uses |X| + |Y| as the stick's magnitude, so (0.006, 0.006) sums to 0.012 and counts
            // as pressed.
            bool bPressed       = gxButton.ApplyPressedState(ref state.Flags, Math.Abs(vAmt.X) + Math.Abs(vAmt.Y) > 0.01);
            if (Math.Abs(state.Amount.X - vAmt.X) > 0.01 || Math.Abs(state.Amount.Y - vAmt.Y) > 0.01)
            {
                state.Amount    = vAmt;
                state.Flags     = (byte)(state.Flags | gxButton.Changed);
                return true;
            }

            return bPressed;
        }
    }

}
