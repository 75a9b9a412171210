/*
 * Static holder for the gamepad state. It starts with default keyboard settings, Init replaces the
 * gamepads with ones built from the given settings, and each Update call advances them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace LanraZo
{
    public static class gxInputState
    {
        public static void Init(gxKeyboardSettings settings)
        {
            gamePads = new gxGamePads(settings);
        }

        public static gxGamePads GamePads
        {
            get { return gamePads; }
        }

        public static void Update(Game game, KeyboardState keyState)
        {
            gamePads.Update();
        }

        /// <summary>
        /// This field is declared before gamePads because static initializers run in text order.
        /// Swapping the two would pass null settings to gxGamePads.
        /// </summary>
        static private gxKeyboardSettings defaultSettings = new gxKeyboardSettings();
        static private gxGamePads gamePads = new gxGamePads(defaultSettings);
    }
}
