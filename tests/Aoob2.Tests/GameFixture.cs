using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Aoob2;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Aoob2.Tests
{
    /// <summary>
    /// The one real game of the test run, started and run as the program runs it, on a thread
    /// of its own. Tests act inside its frames: an early part runs before any other component's
    /// Update, a late part after them all. Input goes in through the keyboard stand-in pad, as
    /// player one's gamepad.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        public AOoBGGame Game;
        VirtualGamePad pad;
        Driver early, late;
        Exception crash;

        /// <summary>
        /// Runs the actions queued for it in its Update.
        /// </summary>
        class Driver : GameComponent
        {
            public readonly ConcurrentQueue<Action> Actions = new ConcurrentQueue<Action>();

            public Driver(Game game, int updateOrder) : base(game)
            {
                UpdateOrder = updateOrder;
            }

            public override void Update(GameTime gameTime)
            {
                // Only what was queued before this frame: what a test queues while these run
                // belongs to the next frame.
                Action action;
                for (int count = Actions.Count; count > 0 && Actions.TryDequeue(out action); count--)
                    action();
            }
        }

        public GameFixture()
        {
            using (ManualResetEventSlim created = new ManualResetEventSlim())
            {
                new Thread(() =>
                {
                    try
                    {
                        Game = new AOoBGGame();
                        early = new Driver(Game, int.MinValue);
                        late = new Driver(Game, int.MaxValue);
                        Game.Components.Add(early);
                        Game.Components.Add(late);
                        created.Set();
                        Game.Run();
                    }
                    catch (Exception e)
                    {
                        crash = e;
                    }
                }) { IsBackground = true }.Start();
                created.Wait();
            }
            Run(() =>
            {
                pad = Game.Components.OfType<VirtualGamePad>().Single();
                pad.Enabled = false;
            });
            Frames(10);
        }

        /// <summary>
        /// Holds the pad inputs of these keys in the next frame and runs the action at the end of
        /// that frame's Update, after every other component.
        /// </summary>
        public void HoldThen(Keys[] keys, Action action)
        {
            ExceptionDispatchInfo error = null;
            Run(() =>
            {
                pad.Apply(new KeyboardState(keys));
                late.Actions.Enqueue(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                });
            });
            Frames(1);
            error?.Throw();
            Hold();
        }

        /// <summary>
        /// Runs the action at the start of the next frame's Update and waits for it.
        /// </summary>
        public void Run(Action action)
        {
            ExceptionDispatchInfo error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                early.Actions.Enqueue(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                    done.Set();
                });
                while (!done.Wait(100))
                {
                    if (crash != null)
                        throw new InvalidOperationException("The game stopped", crash);
                }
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
            for (int i = 0; i < count; i++)
                Run(() => { });
        }

        /// <summary>
        /// Runs frames until the condition holds, at most this many.
        /// </summary>
        public bool Until(Func<bool> condition, int frames = 300)
        {
            for (int i = 0; i < frames; i++)
                if (Run(condition))
                    return true;
            return false;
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
            // Held before the frame's own Update, with nothing else queued: the late part runs in
            // the same frame.
            early.Actions.Enqueue(() => pad.Apply(new KeyboardState(keys)));
        }

        public GameScreen Top
        {
            get { return Run(() => G.screenManager.GetScreens().Last()); }
        }

        /// <summary>
        /// Starts over from a new main menu, as the program's start leaves it.
        /// </summary>
        public void ToMainMenu()
        {
            Hold();
            Run(() =>
            {
                foreach (GameScreen screen in G.screenManager.GetScreens())
                    G.screenManager.RemoveScreen(screen);
                G.screenManager.AddScreen(new MainMenuScreen());
            });
            Frames(30);
        }

        /// <summary>
        /// Presses the pad's d-pad down until the named entry of the top menu is selected, then
        /// A.
        /// </summary>
        public void Choose(string entry)
        {
            for (int i = 0; Entries(Top)[Selected(Top)] != entry; i++)
            {
                Assert.True(i < 10, entry + " is not in " + string.Join(", ", Entries(Top)));
                Press(Keys.NumPad2);
            }
            Press(Keys.A);
            Frames(30);
        }

        public static T Field<T>(object owner, string name)
        {
            Type type = owner.GetType();
            FieldInfo field = null;
            while (field == null)
            {
                field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                type = type.BaseType;
            }
            return (T)field.GetValue(owner);
        }

        public static int Selected(GameScreen screen)
        {
            return Field<int>(screen, "selectedEntry");
        }

        public static string Message(GameScreen box)
        {
            return Field<string>(box, "message");
        }

        public static string[] Entries(GameScreen screen)
        {
            return Field<System.Collections.Generic.List<MenuEntry>>(screen, "menuEntries").Select(e => e.Text).ToArray();
        }

        public void Dispose()
        {
            if (crash == null)
                Run(() => Game.Exit());
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
