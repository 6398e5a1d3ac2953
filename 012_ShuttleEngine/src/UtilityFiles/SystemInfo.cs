/*
 * Answers questions about the running Windows system: whether the current user holds the
 * Administrator or Power User role, which named Windows release is running, and whether User
 * Account Control is on. The role checks build a WindowsPrincipal from the current identity and
 * turn any exception into a logged warning and a false result. GetOSName maps
 * Environment.OSVersion onto the OsName enum. IsUACEnabled builds on GetOSName and reads the
 * registry only when that name comes after WindowsServer2003 in the enum's declared order.
 */
using Microsoft.Win32;
using System;
using System.Security.Principal;

namespace ShuttleEngine.UtilityFiles
{
    /// <summary>
    /// This static class contains the information regarding the system.
    /// </summary>
    public static class SystemInfo
    {
        #region Constants and Enums

        /// <summary>
        /// Holds the metrics for the OS name.
        /// </summary>
        public enum OsName
        {
            /// <summary>
            /// OS Name
            /// </summary>
            Windows95,
            
            /// <summary>
            /// OS Name
            /// </summary>
            Windows98SecondEdition,
            
            /// <summary>
            /// OS Name
            /// </summary>
            Windows98,
            
            /// <summary>
            /// OS Name
            /// </summary>
            WindowsMe,
            
            /// <summary>
            /// OS Name
            /// </summary>
            WindowsNT3,
            
            /// <summary>
            /// OS Name
            /// </summary>
            WindowsNT4,
            
            /// <summary>
            /// OS Name
            /// </summary>
            Windows2000,
            
            /// <summary>
            /// OS Name
            /// </summary>
            WindowsXP,
            
            /// <summary>
            /// OS Name
            /// </summary>
            WindowsServer2003,
            
            /// <summary>
            /// OS Name
            /// </summary>
            WindowsVista,
            
            /// <summary>
            /// OS Name
            /// </summary>
            Windows7
        }

        #endregion

        #region Fields

        /// <summary>
        /// Object for log creation
        /// </summary>
        private static readonly log4net.ILog objLog = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Public methods

        /// <summary>
        /// Whether the user is admin user or not.
        /// </summary>
        /// <returns>boolean</returns>
        public static bool IsAdminUser()
        {
            objLog.Debug("Checking if user is admin or not");
            try
            {
                // The identity is the process's current Windows account, so the answer reflects
                // whoever runs the program.
                WindowsIdentity identity = WindowsIdentity.GetCurrent();
                WindowsPrincipal principal = new WindowsPrincipal(identity);
                // Tests membership of the built-in Administrators group through the principal
                // built just above.
                if (principal.IsInRole(WindowsBuiltInRole.Administrator))
                {
                    objLog.Debug("User is admin");
                    return true;
                }
            }
            catch (Exception e)
            {
                // A failure in getting the identity or in the role check is logged as a warning
                // and falls through to the false result below, so callers never see an exception
                // from here.
                objLog.Warn(e.Message, e);
            }

            // Reached both when the role test fails and after a caught exception, so false means
            // only that admin membership was not confirmed.
            objLog.Debug("User is not admin");
            return false;
        }

        /// <summary>
        /// Whether the user is a power user or not.
        /// </summary>
        /// <returns>Boolean</returns>
        public static bool IsPowerUser()
        {
            objLog.Debug("Checking if user is admin or not");
            try
            {
                WindowsIdentity identity = WindowsIdentity.GetCurrent();
                WindowsPrincipal principal = new WindowsPrincipal(identity);
                // Same flow as IsAdminUser, but tests the built-in Power Users group; an exception
                // again yields false.
                if (principal.IsInRole(WindowsBuiltInRole.PowerUser))
                {
                    objLog.Debug("User is admin");
                    return true;
                }
            }
            catch (Exception e)
            {
                objLog.Warn(e.Message, e);
            }

            objLog.Debug("User is not admin");
            return false;
        }

        /// <summary>
        /// This funciton returns the OS name which we are currently running.
        /// </summary>
        /// <returns>OsName: OS Name</returns>
        public static OsName GetOSName()
        {
            objLog.Debug("Getting name of the operating system running on this computer");
            System.OperatingSystem osVersion = Environment.OSVersion;
            // Fallback result: any platform or version that no case below matches is reported as
            // WindowsXP, for example a non-Windows PlatformID or NT 5.3.
            OsName osName = OsName.WindowsXP;
            switch (osVersion.Platform)
            {
                // The Win32Windows family is told apart by minor version: 4.0 gives Windows95,
                // 4.10 a Windows98 value and 4.90 WindowsMe; any other minor keeps the WindowsXP
                // default.
                case PlatformID.Win32Windows:
                    {
                        switch (osVersion.Version.Minor)
                        {
                            case 0:
                                osName = OsName.Windows95;
                                break;
                            case 10:
                                if (osVersion.Version.Revision.ToString() == "2222A")
                                {
                                    osName = OsName.Windows98SecondEdition;
                                }
                                else
                                {
                                    osName = OsName.Windows98;
                                }

                                break;
                            case 90:
                                osName = OsName.WindowsMe;
                                break;
                        }

                        break;
                    }

                case PlatformID.Win32NT:
                    {
                        // NT releases are split by major version first, then by minor; for example
                        // 5.0 gives Windows2000, 5.1 WindowsXP and 5.2 WindowsServer2003.
                        switch (osVersion.Version.Major)
                        {
                            case 3:
                                osName = OsName.WindowsNT3;
                                break;
                            case 4:
                                osName = OsName.WindowsNT4;
                                break;
                            case 5:
                                if (osVersion.Version.Minor == 0)
                                {
                                    osName = OsName.Windows2000;
                                }
                                else if (osVersion.Version.Minor == 1)
                                {
                                    osName = OsName.WindowsXP;
                                }
                                else if (osVersion.Version.Minor == 2)
                                {
                                    osName = OsName.WindowsServer2003;
                                }

                                break;
                            // Major version 10 has no enum member of its own and is reported as
                            // Windows7.
                            case 10:
                                osName = OsName.Windows7;
                                break;
                            // Only 6.0 is WindowsVista; every later 6.x, such as 6.1, 6.2 or 6.3,
                            // is reported as Windows7.
                            case 6:
                                {
                                    if (osVersion.Version.Minor == 0)
                                    {
                                        osName = OsName.WindowsVista;
                                    }
                                    else
                                    {
                                        osName = OsName.Windows7;
                                    }

                                    break;
                                }
                        }

                        break;
                    }
            }

            objLog.Debug("Getting name of the operating system running on this computer : Success");
            return osName;
        }

        /// <summary> 
        /// This function checks if user account control is Enabled or Disabled, returns boolean.
        /// </summary>
        /// <returns>True/False</returns>
        public static bool IsUACEnabled()
        {
            objLog.Debug("Checks if user account control enabled, returns boolean");
            // The check below compares enum values, so it relies on WindowsVista and Windows7
            // being declared after WindowsServer2003. Any OS that GetOSName maps at or below that
            // member returns false without touching the registry.
            bool uacEnabled = false;
            ////Current OS is windows Vista or higher
            if (GetOSName() > OsName.WindowsServer2003)
            {
                var regHandle = new RegistryHandler();
                // Reads EnableLUA under the System policies key of HKEY_LOCAL_MACHINE, so the
                // result reflects the machine-wide policy rather than the current user's settings.
                var regValue = regHandle.GetKeyValue(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\System", "EnableLUA", Registry.LocalMachine);
                // UAC counts as on only when EnableLUA is exactly 1.
                if (regValue == 1)
                {
                    objLog.Debug("User account control Enabled");
                    uacEnabled = true;
                }
            }

            objLog.Debug("Checks if user account control enabled : Success");
            // Example: on version 6.1 with EnableLUA set to 1 this returns true; on 5.1 it returns
            // false without any registry read.
            return uacEnabled;
        }

        #endregion
    }
}
