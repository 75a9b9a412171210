using LanraZo;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace CheneyStar.Tests
{
    // A new gxGamePads takes over gxGamePads.Singleton, which the game's screens read: run one at a time with
    // the game's tests and give the game its pads back.
    [Collection("Game")]
    public class KeyboardPadTests : System.IDisposable
    {
        readonly gxGamePads gamePads = gxGamePads.Singleton;

        public void Dispose()
        {
            gxGamePads.Singleton = gamePads;
        }

        [Fact]
        public void MappedKeyPressesThenHoldsItsButtonAndClaimsThePad()
        {
            gxKeyboardSettings settings = new gxKeyboardSettings();
            gxGamePads pads = new gxGamePads(settings);
            gxGamePad pad = new gxGamePad();

            pad.Update(pads.GetState(PlayerIndex.One, new KeyboardState(settings.Player1A)));
            Assert.True(pad.IsConnected);
            Assert.True(pad.HasChanged);
            Assert.True(pad.APressed);
            Assert.False(pad.BPressed);

            pad.Update(pads.GetState(PlayerIndex.One, new KeyboardState(settings.Player1A)));
            Assert.False(pad.APressed);
            Assert.True(pad.AHeld);

            pad.Update(pads.GetState(PlayerIndex.One, new KeyboardState()));
            Assert.False(pad.AHeld);
        }

        [Fact]
        public void StickKeysPushTheStickFullyAndArrowKeysDriveTheDPad()
        {
            gxKeyboardSettings settings = new gxKeyboardSettings();
            gxGamePads pads = new gxGamePads(settings);

            GamePadState state = pads.GetState(PlayerIndex.One,
                new KeyboardState(settings.Player1ThumbstickLeftXmin, settings.Player1ThumbstickLeftYmax, settings.Player1Down));
            Assert.Equal(new Vector2(-1, 1), state.ThumbSticks.Left);
            Assert.Equal(ButtonState.Pressed, state.DPad.Down);
            Assert.Equal(ButtonState.Released, state.DPad.Up);

            // Keys of player One do nothing for player Two.
            GamePadState two = pads.GetState(PlayerIndex.Two, new KeyboardState(settings.Player1A));
            Assert.Equal(ButtonState.Released, two.Buttons.A);
        }
    }
}
