using System;
using System.Runtime.InteropServices;

namespace BrineRio.Worker
{
    /// <summary>
    /// Utility class for BrineRio Worker service
    /// </summary>
    public static class WorkerUtility
    {
        /// <summary>
        /// Import the OS call LogonUser
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "LogonUser", SetLastError = true)]
        internal static extern bool LogonUser(string principal, string authority, string password, LogonTypes logonType, LogonProviders logonProvider, out IntPtr token);

        /// <summary>
        /// Releases a handle, such as the token returned by LogonUser. Each successful LogonUser
        /// call needs one matching CloseHandle; skipping it leaks the token handle for every
        /// impersonated request.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CloseHandle", SetLastError = true)]
        internal static extern bool CloseHandle(IntPtr handle);
    }
}
