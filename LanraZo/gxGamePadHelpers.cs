/*
 * Creates one gamepad helper for each of the four player indices, all sharing the same keyboard
 * settings. The static Singleton points at the most recently constructed set. Update forwards the
 * game and keyboard state to each helper in index order.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace LanraZo
{
    public class gxGamePadHelpers
    {
        static public gxGamePadHelpers Singleton = null;

        public gxGamePadHelper[] GamePads;
        public gxGamePadHelpers(gxKeyboardSettings settings)
        {
            GamePads = new gxGamePadHelper[4];
            GamePads[(int)PlayerIndex.One]      = new gxGamePadHelper(settings, PlayerIndex.One);
            GamePads[(int)PlayerIndex.Two]      = new gxGamePadHelper(settings, PlayerIndex.Two);
            GamePads[(int)PlayerIndex.Three]    = new gxGamePadHelper(settings, PlayerIndex.Three);
            GamePads[(int)PlayerIndex.Four]     = new gxGamePadHelper(settings, PlayerIndex.Four);

            Singleton   = this;
        }
        /// <summary>
        /// PlayerIndex values are cast directly to array slots 0 to 3.
        /// </summary>
        public gxGamePadHelper this[PlayerIndex player] { get { return GamePads[(int)player]; } }

        public void Update(Game game, KeyboardState keyState)
        {
            foreach (gxGamePadHelper p in GamePads)
            {
                p.Update(game, keyState);
            }
        }

    }
}
