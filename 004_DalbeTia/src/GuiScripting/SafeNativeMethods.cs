/*
 * Declares user32 imports and message constants for walking child windows and sending them text or
 * mouse-button messages. SuppressUnmanagedCodeSecurity drops the runtime's unmanaged-code
 * permission demand on each call.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace DalbeTia.GuiScripting
{
    [SuppressUnmanagedCodeSecurity]
    internal static class SafeNativeMethods
    {
        internal const int WM_SETTEXT = 0x000C;
        internal const int WM_LBUTTONDOWN = 0x0201;
        internal const int WM_LBUTTONUP = 0x0202;

        /// <summary>
        /// Callback for EnumChildWindows. Returning true continues to the next child window, and
        /// returning false stops the enumeration.
        /// </summary>
        public delegate bool EnumWindowProcess(IntPtr Handle, IntPtr Parameter);

        [DllImport("User32.dll", EntryPoint = "EnumChildWindows")]
        internal static extern bool EnumChildWindows(IntPtr windowHandle, EnumWindowProcess callback, IntPtr lParam);


        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern IntPtr GetParent(IntPtr hWnd);


        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern IntPtr GetDesktopWindow();


        /// <summary>
        /// Writes at most nMaxCount characters, including the terminator, so the StringBuilder
        /// needs at least that capacity or the class name is cut short.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern void GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);


        /// <summary>
        /// The string lParam is marshalled per CharSet.Auto, which suits WM_SETTEXT. SetLastError
        /// lets Marshal.GetLastWin32Error report a failure.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern IntPtr SendMessage(IntPtr hWnd, int intMsg, IntPtr wParam, string lParam);


        /// <summary>
        /// Binds the ANSI entry point by name, and ExactSpelling stops the runtime from probing
        /// other name variants.
        /// </summary>
        [DllImport("user32", EntryPoint = "SendDlgItemMessageA", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        internal static extern int SendDlgItemMessage(IntPtr hDlg, int nIDDlgItem, int wMsg, int wParam, int lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern IntPtr GetDlgItem(IntPtr hDlg, int nIDDlgItem);

    }
}
