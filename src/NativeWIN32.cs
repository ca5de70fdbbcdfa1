using System;
using System.Runtime.InteropServices;

namespace Raldavan
{
    public static class NativeWIN32
    {
        public enum SHOWWINDOW
        {
            HIDE = 0,
            MINIMIZE = 6,
            RESTORE = 9
        }

        public enum WINDOWMESSAGE
        {
            CLOSE = 0x0010
        }

        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        private static extern IntPtr FindWindow(string className, string windowName);

        [DllImport("user32.dll")]
        public static extern int GetWindowThreadProcessId(IntPtr hWnd, out int processId);

        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, int flags);

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool FlashWindow(IntPtr hWnd, bool invert);

        public static IntPtr FindWindow(string title)
        {
            return FindWindow(null, title);
        }

        public static void BringToFront(IntPtr hWnd)
        {
            ShowWindow(hWnd, (int)SHOWWINDOW.RESTORE);
            SetForegroundWindow(hWnd);
        }

        public static void FlashWindow(IntPtr hWnd)
        {
            FlashWindow(hWnd, true);
        }
    }
}
