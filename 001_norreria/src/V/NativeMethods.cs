using System;
using System.Runtime.InteropServices;

namespace V
{
    /// <summary>
    /// The window message by which a second start of the client shows the first one.
    /// </summary>
    static class NativeMethods
    {
        public static readonly IntPtr HWND_BROADCAST = (IntPtr)0xffff;
        public static readonly int WM_SHOWME = RegisterWindowMessage("WM_SHOWME_NORRERIA_CLIENT");

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int RegisterWindowMessage(string message);

        [DllImport("user32.dll")]
        public static extern bool PostMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);
    }
}
