using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Aoob2;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Aoob2.Tests
{
    /// <summary>
    /// The one real game of the test run, started as the program starts it and stepped a frame at
    /// a time on a thread of its own (the graphics context belongs to that thread). Input goes in
    /// through the keyboard stand-in pad, as player one's gamepad.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        public AOoBGGame Game;
        VirtualGamePad pad;

        public GameFixture()
        {
            new Thread(() => { foreach (Action action in work.GetConsumingEnumerable()) action(); }) { IsBackground = true }.Start();
            Run(() =>
            {
                Game = new AOoBGGame();
                Game.RunOneFrame();
                pad = Game.Components.OfType<VirtualGamePad>().Single();
                pad.Enabled = false;
            });
            Frames(10);
        }

        /// <summary>
        /// Runs the action on the game's thread and waits for it.
        /// </summary>
        public void Run(Action action)
        {
            ExceptionDispatchInfo error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                    done.Set();
                });
                done.Wait();
            }
            error?.Throw();
        }

        public T Run<T>(Func<T> func)
        {
            T result = default(T);
            Run(() => { result = func(); });
            return result;
        }

        public void Frames(int count)
        {
            Run(() => { for (int i = 0; i < count; i++) Game.RunOneFrame(); });
        }

        /// <summary>
        /// Holds the pad inputs of these keys (see VirtualGamePad's map) for one frame, then lets
        /// go for one.
        /// </summary>
        public void Press(params Keys[] keys)
        {
            Hold(keys);
            Frames(1);
            Hold();
            Frames(1);
        }

        public void Hold(params Keys[] keys)
        {
            Run(() => pad.Apply(new KeyboardState(keys)));
        }

        public GameScreen Top
        {
            get { return Run(() => G.screenManager.GetScreens().Last()); }
        }

        public static string[] Entries(GameScreen screen)
        {
            FieldInfo entries = typeof(MenuScreen).GetField("menuEntries", BindingFlags.NonPublic | BindingFlags.Instance);
            return ((System.Collections.Generic.List<MenuEntry>)entries.GetValue(screen)).Select(e => e.Text).ToArray();
        }

        public void Dispose()
        {
            Run(() => Game.Dispose());
            work.CompleteAdding();
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
