using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Principal;
using BrineRio.Common;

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

        /// <summary>
        /// Runs an engine call as the request's Windows user, as ExecuteF4Help does: under the
        /// worker's own identity when there are no Windows credentials or X.509 SSO is used.
        /// </summary>
        internal static void RunAs(WindowsCreds creds, bool isX509SSOLogon, Action action)
        {
            if (creds == null || isX509SSOLogon)
            {
                action();
                return;
            }
            IntPtr token;
            if (!LogonUser(creds.UserName, creds.Domain, creds.Password, LogonTypes.Interactive, LogonProviders.Default, out token))
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
            try
            {
                using (WindowsIdentity.Impersonate(token))
                {
                    action();
                }
            }
            finally
            {
                CloseHandle(token);
            }
        }
    }
}
