using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using LanraZo.UI;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace CheneyStar.Tests
{
    /// <summary>
    /// One CheneyGame for the whole test run (the engine's singletons allow one), stepped frame by
    /// frame, with keys pressed through MonoGame's own keyboard state, the way SDL presses them.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        static List<Keys> PressedKeys
        {
            get { return (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null); }
        }

        public readonly CheneyGame Game;

        /// <summary>
        /// Save data of the test run goes to a folder of its own.
        /// </summary>
        public static readonly string SaveRoot = Path.Combine(Path.GetTempPath(), "CheneyStarTests-" + Environment.ProcessId);

        public GameFixture()
        {
            Microsoft.Xna.Framework.Storage.StorageDevice.RootPath = SaveRoot;
            Game = new CheneyGame();
            Frames(1);
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Game.RunOneFrame();
        }

        /// <summary>
        /// Runs exactly one update. A fixed-step frame that falls behind real time (a first load,
        /// a collection) catches up with more than one.
        /// </summary>
        public void Step()
        {
            Game.IsFixedTimeStep = false;
            Game.RunOneFrame();
            Game.IsFixedTimeStep = true;
        }

        /// <summary>
        /// Holds the key for a few frames, then lets it go.
        /// </summary>
        public void Press(Keys key)
        {
            Hold(key);
            Frames(3);
            Release(key);
            Frames(3);
        }

        /// <summary>
        /// Holds the key down until Release, for a test that watches the frames in between.
        /// </summary>
        public void Hold(Keys key)
        {
            PressedKeys.Add(key);
        }

        public void Release(Keys key)
        {
            PressedKeys.Remove(key);
        }

        public UIScreen Top { get { return UIScreenStack.Singleton.Count > 0 ? UIScreenStack.Singleton.Peek() : null; } }

        /// <summary>
        /// Runs frames until the condition holds; fails after the given seconds of frames.
        /// </summary>
        public void RunUntil(Func<bool> condition, float seconds = 20.0f)
        {
            for (int i = 0; i < seconds * 60; i++)
            {
                if (condition())
                    return;
                Frames(1);
            }
            Assert.True(condition(), "timed out; top screen is " + Top);
        }

        /// <summary>
        /// From launch or any screen of the intro chain to the main menu, by the keys a player uses.
        /// </summary>
        public void ToMainMenu()
        {
            RunUntil(() => Top is LegalScreen || Top is JohnnyDeathScreen || Top is FrontendScreen || Top is FENTARO_Title);
            if (Top is LegalScreen)
                RunUntil(() => { Press(Keys.S); return !(Top is LegalScreen); });
            if (Top is JohnnyDeathScreen)
                RunUntil(() => { Press(Keys.Z); return !(Top is JohnnyDeathScreen); });
            // FENTARO title and intro leave on Y, the warning on B; each leads to the title.
            if (Top is FENTARO_Title || Top is IntroScreen)
                Press(Keys.S);
            if (Top is WarningScreen)
                Press(Keys.X);
            RunUntil(() => Top is TitleScreen || Top is MainMenuScreen);
            if (Top is TitleScreen)
                RunUntil(() => { Press(Keys.Z); return Top is MainMenuScreen; });
        }

        /// <summary>
        /// From anywhere in the front end to a level in play: main menu, then PLAY.
        /// </summary>
        public void PlayFromMainMenu()
        {
            ToMainMenu();
            Press(Keys.Z);
            RunUntil(() => GameFSM.Singleton.State is GameState_Play, 30);
        }

        /// <summary>
        /// Start pauses, SURRENDER leads back to the main menu.
        /// </summary>
        public void Surrender()
        {
            Press(Keys.Enter);
            Press(Keys.Down);
            Press(Keys.Z);
            RunUntil(() => Top is MainMenuScreen);
        }

        public void Dispose()
        {
            if (Directory.Exists(SaveRoot))
                Directory.Delete(SaveRoot, true);
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
