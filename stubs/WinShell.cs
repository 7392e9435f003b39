// Replacement for the WinShell library's shell call: shell32's ShellExecute (opens a file with its
// associated program).
using System;
using System.Runtime.InteropServices;

namespace WinShell
{
    public enum ShowCommands
    {
        SW_SHOWNORMAL = 1,
        SHOWNORMAL = 1
    }

    public static class API
    {
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, ShowCommands nShowCmd);
    }
}
