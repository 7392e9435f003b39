using System;
using System.Runtime.InteropServices;

namespace SelvaZa
{
    /// <summary>
    /// The user32 calls Keyboard uses. INPUT carries the full union (MOUSEINPUT is its largest
    /// member), so Marshal.SizeOf(INPUT) is sizeof(INPUT) as SendInput expects: 28 on x86, 40 on x64.
    /// </summary>
    internal static class NativeMethods
    {
        public const int INPUT_KEYBOARD = 1;
        public const int KEYEVENTF_EXTENDEDKEY = 0x0001;
        public const int KEYEVENTF_KEYUP = 0x0002;
        public const int KEYEVENTF_SCANCODE = 0x0008;

        [StructLayout(LayoutKind.Sequential)]
        public struct INPUT
        {
            public int type;
            /// <summary>
            /// On x64 the union starts at offset 8, after padding, because it holds an IntPtr;
            /// Sequential layout pads as C does.
            /// </summary>
            public INPUTUNION union;
        }

        [StructLayout(LayoutKind.Explicit)]
        public struct INPUTUNION
        {
            /// <summary>
            /// Both members start at offset 0, so the keyboard data overlays the mouse fields.
            /// </summary>
            [FieldOffset(0)]
            public MOUSEINPUT mouseInput;
            [FieldOffset(0)]
            public KEYBDINPUT keyboardInput;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct MOUSEINPUT
        {
            public int dx;
            public int dy;
            public int mouseData;
            public int dwFlags;
            public int time;
            public IntPtr dwExtraInfo;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct KEYBDINPUT
        {
            public short wVk;
            public short wScan;
            public int dwFlags;
            public int time;
            public IntPtr dwExtraInfo;
        }

        /// <summary>
        /// SetLastError lets Marshal.GetLastWin32Error give the cause when SendInput returns 0.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern uint SendInput(uint nInputs, ref INPUT pInputs, int cbSize);

        /// <summary>
        /// CharSet.Unicode binds the W entry point, so ch is passed as one UTF-16 unit.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern short VkKeyScan(char ch);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern int MapVirtualKey(int uCode, int uMapType);
    }
}
