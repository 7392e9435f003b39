using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Windows.Input;

namespace SelvaZa
{
    /// <summary>
    /// 
    /// Calling SendInput via P/Invoke replaces the Windows Input Simulator (http://inputsimulator.codeplex.com/)
    /// 
    /// http://msdn.microsoft.com/en-us/library/windows/desktop/ms646310(v=vs.85).aspx
    /// 
    /// http://stackoverflow.com/questions/4382949/phantom-shift-keypress
    /// http://stackoverflow.com/questions/810113/is-there-an-easy-way-to-simulate-key-presses-and-or-mouse-clicks-in-net/812679#812679
    /// http://blogs.msdn.com/b/oldnewthing/archive/2003/09/26/55238.aspx
    /// </summary>
    public static class Keyboard
    {
        /// <summary>
        /// These keys are sent with KEYEVENTF_EXTENDEDKEY, because their scan code alone is shared
        /// with another key, such as a numeric keypad key.
        /// </summary>
        private static readonly Key[] ExtendedKeys = new[] { Key.RightAlt, Key.RightCtrl, Key.NumLock, Key.Insert, Key.Delete, Key.Home, Key.End, Key.Prior, Key.Next, Key.Up, Key.Down, Key.Left, Key.Right, Key.Apps, Key.RWin, Key.LWin };

        /// <summary>
        /// Press and hold a key so it appears "stuck down".
        /// </summary>
        static public void Press( Key key )
        {
            SendKeyboardInput( key, true );
        }

        /// <summary>
        /// Release a key that is being held or simulate a key up event.
        /// </summary>
        static public void Release ( Key key )
        {
            SendKeyboardInput( key, false );
        }

        /// <summary>
        /// Sends a key-up for every key WPF currently sees as down, such as a modifier left held by
        /// Press. Key.None is skipped because it has no virtual key.
        /// </summary>
        static public void Reset()
        {
            foreach (Key key in Enum.GetValues(typeof(Key)))
            {
                if (key != Key.None && (System.Windows.Input.Keyboard.GetKeyStates(key) & KeyStates.Down) > 0)
                {
                    Keyboard.Release(key);
                }
            }
        }

        /// <summary>
        /// Type a single key immediately while not holding down any other key.
        /// </summary>
        static public void Type(Key key)
        {
            Press(key);
            Release(key);
        }

        /// <summary>
        /// Type a string--character by character.
        /// </summary>
        static public void Type( string text )
        {
            foreach ( var ch in text )
            {
                // We could use KeyInterop.KeyFromVirtualKey(NativeMethods.VkKeyScan(ch)) but that only works for ASCII.
                // This function handles the full UTF-16 character set.
                var keyWithModifiers = NativeMethods.VkKeyScan(ch);
                
                // Most significant byte is modifier mask.
                // http://msdn.microsoft.com/en-us/library/windows/desktop/ms646329(v=vs.85).aspx
                var needsShift = ( keyWithModifiers & 0x0100 ) == 0x0100;
                
                // Least significant byte is virtual key code.
                var key = KeyInterop.KeyFromVirtualKey(keyWithModifiers & 0xff);

                // For example, 'A' yields 0x0141: the Shift bit is set and the key is 0x41, so it
                // is sent as LeftShift+A. The Ctrl and Alt bits are not acted on.
                if ( needsShift)
                {
                    Type( key, new[] { Key.LeftShift });
                }
                else
                {
                    Type( key );
                }
            }
        }

        /// <summary>
        /// Modifiers are pressed in the given order before the key and released in reverse order
        /// after it, so they are all down while the key is typed.
        /// </summary>
        static private void Type(Key key, Key[] modifierKeys)
        {
            foreach (var modifierKey in modifierKeys)
            {
                Press(modifierKey);
            }

            Type(key);

            foreach (var modifierKey in modifierKeys.Reverse())
            {
                Release(modifierKey);
            }
        }

        /// <summary>
        /// Simulate a key stroke.
        /// </summary>
        /// <param name="key">WPF key to push.</param>
        /// <param name="press">Press if true, release if false.</param>
        [PermissionSet(SecurityAction.Assert, Name="FullTrust")]
        static private void SendKeyboardInput(Key key, bool press)
        {
            // To convert WPF Key into into virtual key we use KeyInterop:
            // http://msdn.microsoft.com/en-us/library/system.windows.input.keyinterop.aspx

            PermissionSet permissionSet = new PermissionSet(PermissionState.Unrestricted);
            // Throws SecurityException when the callers lack full trust.
            permissionSet.Demand();            
          
            var inputs = new NativeMethods.INPUT[ 1 ];

            inputs[ 0 ].type = NativeMethods.INPUT_KEYBOARD;
            inputs[ 0 ].union.keyboardInput.wVk = (short) KeyInterop.VirtualKeyFromKey( key );

            // http://www.pinvoke.net/default.aspx/user32/MapVirtualKey.html
            // http://msdn.microsoft.com/en-us/library/ms646306.aspx
             
            // The scan code used by keyboard devices.            
            inputs[ 0 ].union.keyboardInput.wScan = (short)NativeMethods.MapVirtualKey(inputs[ 0 ].union.keyboardInput.wVk, 0 /*MAPVK_VK_TO_VSC*/);

            // With KEYEVENTF_SCANCODE, Windows uses wScan and ignores wVk. A zero scan code means
            // MapVirtualKey found no mapping, so the virtual key is used.
            var dwFlags = 0;

            // If the scan code for this key is valid, then use it for the key down.
            if ( inputs[ 0 ].union.keyboardInput.wScan > 0)
            {
                dwFlags |= NativeMethods.KEYEVENTF_SCANCODE;
            }

            if (false == press)
            {
                dwFlags |= NativeMethods.KEYEVENTF_KEYUP;
            }

            inputs[ 0 ].union.keyboardInput.dwFlags = dwFlags;

            // This is ORed after dwFlags is stored, so the scan-code and key-up bits are kept.
            if (ExtendedKeys.Contains(key))
            {
                inputs[ 0 ].union.keyboardInput.dwFlags |= NativeMethods.KEYEVENTF_EXTENDEDKEY;
            }
            
            // http://msdn.microsoft.com/en-us/library/windows/desktop/ms646271(v=vs.85).aspx
            inputs[ 0 ].union.keyboardInput.time = 0; // Windows will provide its own timestamp
            inputs[ 0 ].union.keyboardInput.dwExtraInfo = IntPtr.Zero;
            
            // The cbSize argument must equal the marshalled INPUT size, or Windows rejects the
            // call.
            NativeMethods.SendInput(1, ref inputs[ 0 ], Marshal.SizeOf(inputs[0]));
        }
    }
}
