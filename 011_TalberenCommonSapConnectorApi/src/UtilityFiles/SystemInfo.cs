using System;
using Microsoft.Win32;

namespace Talberen.Common.SapConnectorApi.UtilityFiles
{
    /// <summary>
    /// Information about the system the connector runs on.
    /// </summary>
    public static class SystemInfo
    {
        /// <summary>
        /// True on Windows Vista or later when user account control is on (EnableLUA is 1).
        /// </summary>
        public static bool IsUACEnabled()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT || Environment.OSVersion.Version.Major < 6)
            {
                return false;
            }

            return new RegistryHandler().GetKeyValueString(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\System", "EnableLUA", Registry.LocalMachine) == "1";
        }
    }
}
