// Stand-in for a gamepad, a device these machines don't have. Every action in a level reads
// GamePad.GetState only, so this attaches one SDL virtual game controller (through the SDL 2
// library that ships with MonoGame) and sets it every frame from the keyboard: MonoGame then
// reports it as player one's pad, connected, like a real one.
//
// Keyboard map. Left free: the keys the game reads itself (C, W, S, numpad + and -, top-row
// 1 and 2) and the menu keys (Up, Down, Left, Right, Enter, Space, Escape).
//
//   Pad input                              Keys
//   -------------------------------------  ---------------------------------------------
//   Left stick up / left / down / right    T / F / G / H
//   Right stick up / left / down / right   I / J / K / L (full deflection, so it fires)
//   A / B / X / Y                          A / B / X / Y
//   Start / Back                           P / Backspace
//   Left / right shoulder (LB / RB)        Q / E
//   Left / right trigger (LT / RT)         U / O (fully pulled)
//   Left / right stick click               V / M
//   D-pad up / left / down / right         numpad 8 / 4 / 2 / 6, or Home / Delete / End /
//                                          Page Down
using System;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Aoob2
{
    /// <summary>
    /// A virtual game controller driven by the keyboard (see the map at the top of this file).
    /// </summary>
    public class VirtualGamePad : GameComponent
    {
        private const string Sdl = "libSDL2-2.0.so.0";

        // SDL_GameControllerButton numbers; a virtual game controller's buttons come in this order.
        private const int A = 0, B = 1, X = 2, Y = 3, Back = 4, Start = 6, LeftStick = 7,
            RightStick = 8, LeftShoulder = 9, RightShoulder = 10, DPadUp = 11, DPadDown = 12,
            DPadLeft = 13, DPadRight = 14, ButtonCount = 21;

        // SDL_GameControllerAxis numbers, likewise. SDL's Y axes point down (MonoGame turns
        // them up), and a trigger runs from -32768 (released) to 32767 (pulled).
        private const int LeftX = 0, LeftY = 1, RightX = 2, RightY = 3, TriggerLeft = 4,
            TriggerRight = 5, AxisCount = 6;

        private static readonly (Keys Key, int Button)[] ButtonKeys =
        {
            (Keys.A, A), (Keys.B, B), (Keys.X, X), (Keys.Y, Y), (Keys.Back, Back), (Keys.P, Start),
            (Keys.V, LeftStick), (Keys.M, RightStick), (Keys.Q, LeftShoulder),
            (Keys.E, RightShoulder), (Keys.NumPad8, DPadUp), (Keys.Home, DPadUp),
            (Keys.NumPad2, DPadDown), (Keys.End, DPadDown), (Keys.NumPad4, DPadLeft),
            (Keys.Delete, DPadLeft), (Keys.NumPad6, DPadRight), (Keys.PageDown, DPadRight),
        };

        private IntPtr joystick;

        /// <summary>
        /// Attaches the virtual controller; SDL must be up (it is once the Game is constructed).
        /// MonoGame sees it from the next frame on.
        /// </summary>
        public VirtualGamePad(Game game)
            : base(game)
        {
            int index = SDL_JoystickAttachVirtual(1 /* SDL_JOYSTICK_TYPE_GAMECONTROLLER */,
                AxisCount, ButtonCount, 0);
            joystick = index < 0 ? IntPtr.Zero : SDL_JoystickOpen(index);
            if (joystick == IntPtr.Zero)
            {
                throw new InvalidOperationException("No virtual gamepad: " +
                    Marshal.PtrToStringUTF8(SDL_GetError()));
            }
            UpdateOrder = int.MinValue;
        }

        /// <summary>
        /// Adds the stand-in to the game unless a real game controller is attached. Call once,
        /// from the game's Initialize. Returns the stand-in, or null when there is a real pad.
        /// </summary>
        public static VirtualGamePad AddIfNoPad(Game game)
        {
            for (int i = 0; i < SDL_NumJoysticks(); i++)
            {
                if (SDL_IsGameController(i))
                {
                    return null;
                }
            }
            VirtualGamePad pad = new VirtualGamePad(game);
            game.Components.Add(pad);
            return pad;
        }

        /// <summary>
        /// Sets the controller from the keyboard, before the other components read it.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            Apply(Keyboard.GetState());
            base.Update(gameTime);
        }

        /// <summary>
        /// Sets the controller as the given keys would (tests may call it); GamePad.GetState
        /// answers accordingly at once.
        /// </summary>
        public void Apply(KeyboardState keys)
        {
            bool[] down = new bool[ButtonCount];
            foreach ((Keys key, int button) in ButtonKeys)
            {
                down[button] |= keys.IsKeyDown(key);
            }
            for (int i = 0; i < ButtonCount; i++)
            {
                SDL_JoystickSetVirtualButton(joystick, i, (byte)(down[i] ? 1 : 0));
            }
            SetStick(LeftX, LeftY, keys, Keys.T, Keys.F, Keys.G, Keys.H);
            SetStick(RightX, RightY, keys, Keys.I, Keys.J, Keys.K, Keys.L);
            SDL_JoystickSetVirtualAxis(joystick, TriggerLeft,
                keys.IsKeyDown(Keys.U) ? short.MaxValue : short.MinValue);
            SDL_JoystickSetVirtualAxis(joystick, TriggerRight,
                keys.IsKeyDown(Keys.O) ? short.MaxValue : short.MinValue);
            SDL_JoystickUpdate();
        }

        /// <summary>
        /// Pushes a stick fully towards the held keys (a diagonal is kept to length one).
        /// </summary>
        private void SetStick(int axisX, int axisY, KeyboardState keys,
            Keys up, Keys left, Keys down, Keys right)
        {
            Vector2 v = new Vector2((keys.IsKeyDown(right) ? 1 : 0) - (keys.IsKeyDown(left) ? 1 : 0),
                (keys.IsKeyDown(down) ? 1 : 0) - (keys.IsKeyDown(up) ? 1 : 0));
            if (v.LengthSquared() > 1)
            {
                v.Normalize();
            }
            SDL_JoystickSetVirtualAxis(joystick, axisX, (short)(v.X * short.MaxValue));
            SDL_JoystickSetVirtualAxis(joystick, axisY, (short)(v.Y * short.MaxValue));
        }

        /// <summary>
        /// Detaches the controller (before the game shuts SDL down).
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (joystick != IntPtr.Zero)
            {
                SDL_JoystickClose(joystick);
                joystick = IntPtr.Zero;
                for (int i = SDL_NumJoysticks() - 1; i >= 0; i--)
                {
                    if (SDL_JoystickIsVirtual(i))
                    {
                        SDL_JoystickDetachVirtual(i);
                    }
                }
            }
            base.Dispose(disposing);
        }

        [DllImport(Sdl)] private static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(Sdl)] private static extern int SDL_JoystickDetachVirtual(int deviceIndex);
        [DllImport(Sdl)] private static extern bool SDL_JoystickIsVirtual(int deviceIndex);
        [DllImport(Sdl)] private static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport(Sdl)] private static extern void SDL_JoystickClose(IntPtr joystick);
        [DllImport(Sdl)] private static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
        [DllImport(Sdl)] private static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(Sdl)] private static extern void SDL_JoystickUpdate();
        [DllImport(Sdl)] private static extern int SDL_NumJoysticks();
        [DllImport(Sdl)] private static extern bool SDL_IsGameController(int joystickIndex);
        [DllImport(Sdl)] private static extern IntPtr SDL_GetError();
    }
}
