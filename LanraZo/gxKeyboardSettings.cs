using Microsoft.Xna.Framework.Input;

namespace LanraZo
{
    /// <summary>
    /// Keyboard keys that stand in for each pad control, read by gxGamePadHelper.
    /// Player 1 defaults, chosen so that no key serves two controls:
    ///   face buttons A/B/X/Y = Z/X/A/S, Start = Enter, Back = Escape,
    ///   d-pad = arrow keys, shoulders = Q/E, triggers = LeftShift/Space,
    ///   left stick = I/J/K/L (I up, K down, J left, L right),
    ///   right stick = NumPad8/4/2/6 (8 up, 2 down, 4 left, 6 right).
    /// Player 2 has no keys (Keys.None): one keyboard serves one player.
    /// The shoulder names of player 1 are spelled "Buttton" as gxGamePadHelper reads them.
    /// </summary>
    public class gxKeyboardSettings
    {
        public Keys Player1Start = Keys.Enter;
        public Keys Player1Back = Keys.Escape;
        public Keys Player1A = Keys.Z;
        public Keys Player1B = Keys.X;
        public Keys Player1X = Keys.A;
        public Keys Player1Y = Keys.S;
        public Keys Player1Up = Keys.Up;
        public Keys Player1Down = Keys.Down;
        public Keys Player1Left = Keys.Left;
        public Keys Player1Right = Keys.Right;
        public Keys Player1LeftTrigger = Keys.LeftShift;
        public Keys Player1RightTrigger = Keys.Space;
        public Keys Player1LeftButtton = Keys.Q;
        public Keys Player1RightButtton = Keys.E;
        public Keys Player1ThumbstickLeftXmin = Keys.J;
        public Keys Player1ThumbstickLeftXmax = Keys.L;
        public Keys Player1ThumbstickLeftYmin = Keys.K;
        public Keys Player1ThumbstickLeftYmax = Keys.I;
        public Keys Player1ThumbstickRightXmin = Keys.NumPad4;
        public Keys Player1ThumbstickRightXmax = Keys.NumPad6;
        public Keys Player1ThumbstickRightYmin = Keys.NumPad2;
        public Keys Player1ThumbstickRightYmax = Keys.NumPad8;

        public Keys Player2Start = Keys.None;
        public Keys Player2Back = Keys.None;
        public Keys Player2A = Keys.None;
        public Keys Player2B = Keys.None;
        public Keys Player2X = Keys.None;
        public Keys Player2Y = Keys.None;
        public Keys Player2Up = Keys.None;
        public Keys Player2Down = Keys.None;
        public Keys Player2Left = Keys.None;
        public Keys Player2Right = Keys.None;
        public Keys Player2LeftTrigger = Keys.None;
        public Keys Player2RightTrigger = Keys.None;
        public Keys Player2LeftButton = Keys.None;
        public Keys Player2RightButton = Keys.None;
        public Keys Player2ThumbstickLeftXmin = Keys.None;
        public Keys Player2ThumbstickLeftXmax = Keys.None;
        public Keys Player2ThumbstickLeftYmin = Keys.None;
        public Keys Player2ThumbstickLeftYmax = Keys.None;
        public Keys Player2ThumbstickRightXmin = Keys.None;
        public Keys Player2ThumbstickRightXmax = Keys.None;
        public Keys Player2ThumbstickRightYmin = Keys.None;
        public Keys Player2ThumbstickRightYmax = Keys.None;
    }
}
