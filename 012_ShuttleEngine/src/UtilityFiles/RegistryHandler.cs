/*
 * Reads and writes registry values under HKEY_LOCAL_MACHINE or HKEY_CURRENT_USER through advapi32
 * P/Invoke calls instead of the managed registry API. The RegistryKey argument only selects the
 * hive: Registry.LocalMachine means HKLM and anything else means HKCU. Each method maps the hive
 * to its predefined handle, decides from the OS and process bitness whether to add
 * KEY_WOW64_32KEY, then opens or creates the subkey and queries or sets the value. WriteKeyValue
 * calls GetKeyValue first, whose -1 result means nothing was read, and GetKeyValueString reads
 * through ReadKeyData.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using log4net;
using Microsoft.Win32;
using System.Reflection;

namespace ShuttleEngine.UtilityFiles
{
    /// <summary>
    /// This API is responsible for Operations in Registry File.
    /// </summary>
    public sealed class RegistryHandler
    {
        #region DLL Import

        // To open Registry Keys
        [DllImport("advapi32.dll", EntryPoint = "RegOpenKeyEx", CallingConvention = CallingConvention.StdCall)]
        private static extern int RegOpenKeyEx_DllImport(UIntPtr hKey, string subKey, uint options, int sam, out IntPtr phkResult);

        // To write Registry Keys
        [DllImport("advapi32.dll", EntryPoint = "RegSetValueEx", CallingConvention = CallingConvention.StdCall)]
        private static extern int RegSetValueEx_DllImport(IntPtr hKey, string subKey, int res, int dwType, ref uint lpData, int cbData);

        // To read Registry Keys
        [DllImport("advapi32.dll", EntryPoint = "RegQueryValueEx", CallingConvention = CallingConvention.StdCall)]
        private static extern int RegQueryValueEx_DllImport(IntPtr hKey, string lpValueName, int lpReserved, out uint lpType, StringBuilder lpData, ref uint lpcbData);

        // To Create Registry Keys
        [DllImport("advapi32.dll", EntryPoint = "RegCreateKeyEx", CallingConvention = CallingConvention.StdCall)]
        private static extern int RegCreateKeyEx_DllImport(UIntPtr hKey, string subKey, uint options, string lpClass, uint regoptions, int sam, string lpSecurityAttributes, out IntPtr phkResult, out IntPtr lpdwDisposition);

        // To Close Registry Key
        [DllImport("advapi32.dll", EntryPoint = "RegCloseKey", CallingConvention = CallingConvention.StdCall)]
        private static extern int RegCloseKey_DllImport(UIntPtr hKey);

        #endregion

        #region Common Variables

        // Create the Logging object of specified type.
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        // Predefined registry hive handles
        private const uint HKEY_CURRENT_USER = 0x80000001;
        private const uint HKEY_LOCAL_MACHINE = 0x80000002;

        // Access rights
        private const int KEY_QUERY_VALUE = 0x1;
        private const int KEY_SET_VALUE = 0x2;
        /// <summary>
        /// Directs access to the 32-bit registry view on 64-bit Windows; combined with the other
        /// rights by bitwise OR.
        /// </summary>
        private const int KEY_WOW64_32KEY = 0x200;

        // Registry value type of a 32-bit number
        private const int REG_DWORD = 4;

        #endregion

        #region APIs

        /// <summary>
        /// Creates/Writes a new sub keys and subkey value sets.
        /// </summary>
        /// <returns>bool</returns>
        public bool WriteKeyValue(string pstrSubKey, string pstrKey, int pintValue, RegistryKey pobjBaseRegistryKey, bool pblnNewKey)
        {
            objLog.Debug("Checking if key is new or already present");
            UIntPtr lngKeyValue;
            // Writes only when the value can already be read or pblnNewKey is true. Example: value
            // absent and pblnNewKey false gives -1 from GetKeyValue, so the method returns false
            // without touching the registry.
            if (GetKeyValue(pstrSubKey, pstrKey, pobjBaseRegistryKey) != -1 || pblnNewKey == true)
            {
                // Reference comparison with Registry.LocalMachine; every other key, including
                // Registry.Users, maps to HKCU.
                if (pobjBaseRegistryKey == Registry.LocalMachine)
                {
                    lngKeyValue = (UIntPtr)HKEY_LOCAL_MACHINE;
                }
                else
                {
                    lngKeyValue = (UIntPtr)HKEY_CURRENT_USER;
                }
                uint lngOptions = 0x0;

                IntPtr objNewSubKeyValue, pPointer;
                // lngOpenKeyResult holds the value type REG_DWORD, passed as dwType to
                // RegSetValueEx below.
                int lngOpenKeyResult = REG_DWORD;
                // In the default unchecked context the cast keeps the bits, so -1 is stored as
                // 0xFFFFFFFF (4294967295).
                uint intNewKeyValue = (uint)pintValue;
                int lngValueSetResult = 0;

                objLog.Debug("Creating SubKey under HKEY_LOCAL_MACHINE");

                // The | evaluates both sides; the 32-bit view flag is left off on Windows 2000 and
                // in 64-bit processes, so a 64-bit process writes to the native view.
                if (SystemInfo.GetOSName() == (SystemInfo.OsName.Windows2000) | IntPtr.Size == 8)
                {
                    // RegCreateKeyEx opens the subkey if it exists and creates it otherwise,
                    // asking only for KEY_SET_VALUE.
                    lngValueSetResult = RegCreateKeyEx_DllImport(lngKeyValue, pstrSubKey, 0, null, lngOptions, KEY_SET_VALUE, null, out objNewSubKeyValue, out pPointer);
                }

                else
                {
                    lngValueSetResult = RegCreateKeyEx_DllImport(lngKeyValue, pstrSubKey, 0, null, lngOptions, KEY_SET_VALUE | KEY_WOW64_32KEY, null, out objNewSubKeyValue, out pPointer);
                }

                // 0 is ERROR_SUCCESS; the value is set only on a key that was opened or created.
                if (lngValueSetResult == 0)
                {
                    // cbData is 4, the size of the DWORD passed by reference.
                    lngValueSetResult = RegSetValueEx_DllImport(objNewSubKeyValue, pstrKey, 0, lngOpenKeyResult, ref intNewKeyValue, 4);
                }

                RegCloseKey_DllImport(lngKeyValue);

                // True only when both the create and the set calls returned 0.
                if (lngValueSetResult == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the value of the key based on key path and passed Key - mobjBaseRegistryKey(Registry Hive).
        /// </summary>
        /// <returns>Integer</returns>
        public int GetKeyValue(string strSubKey, string strKey, RegistryKey pobjBaseRegistryKey)
        {
            objLog.Debug("Getting Registry Key Value");
            UIntPtr lngKeyValue;
            if (pobjBaseRegistryKey == Registry.LocalMachine)
            {
                lngKeyValue = (UIntPtr)HKEY_LOCAL_MACHINE;
            }
            else
            {
                lngKeyValue = (UIntPtr)HKEY_CURRENT_USER;
            }
            IntPtr objNewSubKeyValue;
            uint intType;
            uint lpData = 0;
            // Receives the value data as text; 1024 is its capacity in characters.
            StringBuilder intBuffer = new StringBuilder(1024);
            int intValue = 0;

            objLog.Debug("Opening Required Key Path");
            // Same view choice as WriteKeyValue, so reads and writes from one process hit the same
            // view.
            if (SystemInfo.GetOSName() == (SystemInfo.OsName.Windows2000) | IntPtr.Size == 8)
            {
                RegOpenKeyEx_DllImport(lngKeyValue, strSubKey, 0, KEY_QUERY_VALUE, out objNewSubKeyValue);
            }

            else
            {
                RegOpenKeyEx_DllImport(lngKeyValue, strSubKey, 0, KEY_QUERY_VALUE | KEY_WOW64_32KEY, out objNewSubKeyValue);
            }

            // lpData starts at 0, so this first query reports the size of the value in lpData, and
            // the second call uses that size to fill the buffer.
            RegQueryValueEx_DllImport(objNewSubKeyValue, strKey, 0, out intType, intBuffer, ref lpData);

            RegQueryValueEx_DllImport(objNewSubKeyValue, strKey, 0, out intType, intBuffer, ref lpData);

            objLog.Debug("Key Value Retrieved");

            // An empty buffer, as when the key or value is missing, becomes -1; otherwise the
            // result is the code of the first character, e.g. a buffer starting with the character
            // of code 1 gives 1.
            if (intBuffer.Length == 0)
            {
                intValue = -1;
            }
            else
            {
                intValue = Convert.ToInt32(intBuffer[0]);
            }

            RegCloseKey_DllImport(lngKeyValue);
            objLog.Debug("Getting Registry Key Value : Success");
            return intValue;
        }

        /// <summary>
        /// Returns True if SubKey path given in registory is found.
        /// </summary>
        /// <returns>bool</returns>
        public bool SubKeyExists(string strSubKey, RegistryKey pobjBaseRegistryKey)
        {
            objLog.Debug("Checking if Subkey exists, returns boolean");
            UIntPtr lngKeyValue;
            bool subkeyExists = false;
            if (pobjBaseRegistryKey == Registry.LocalMachine)
            {
                lngKeyValue = (UIntPtr)HKEY_LOCAL_MACHINE;
            }
            else
            {
                lngKeyValue = (UIntPtr)HKEY_CURRENT_USER;
            }
            IntPtr objNewSubKeyValue;
            int intValue = 0;
            try
            {
                objLog.Debug("Opening Required Key path");
                // Unlike GetKeyValue, a 64-bit process still adds KEY_WOW64_32KEY here, so only
                // Windows 2000 uses the plain view.
                if (SystemInfo.GetOSName() == (SystemInfo.OsName.Windows2000))
                {
                    intValue = RegOpenKeyEx_DllImport(lngKeyValue, strSubKey, 0, KEY_QUERY_VALUE, out objNewSubKeyValue);
                }
                else
                {
                    intValue = RegOpenKeyEx_DllImport(lngKeyValue, strSubKey, 0, KEY_QUERY_VALUE | KEY_WOW64_32KEY, out objNewSubKeyValue);
                }
            }
            catch (Exception er)
            {
                objLog.Warn(er.Message, er);
            }

            // RegOpenKeyEx returns 0 when the subkey opens, so any error code gives false.
            if (intValue == 0)
            {
                subkeyExists = true;
            }

            objLog.Debug("Checking if Subkey exists : Success");
            return subkeyExists;
        }

        /// <summary>
        /// Reads the passed string Key value from registry and returns the retrieved Key value.
        /// </summary>
        /// <returns>string</returns>
        public string GetKeyValueString(string pstrSubKey, string pstrKey, RegistryKey pobjBaseRegistryKey)
        {
            // An empty buffer, from a missing key or value, is returned as string.Empty.
            StringBuilder lstrKeyValue = ReadKeyData(pstrSubKey, pstrKey, pobjBaseRegistryKey);

            string lstrReturnKey = string.Empty;
            if (lstrKeyValue.Length != 0)
            {
                lstrReturnKey = lstrKeyValue.ToString();
            }
            return lstrReturnKey;
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Reads key data from mentioned path in parameters.
        /// </summary>
        /// <returns>StringBuilder</returns>
        private StringBuilder ReadKeyData(string pstrSubKey, string pstrKey, RegistryKey pobjBaseRegistryKey)
        {
            UIntPtr llngKeyValue;
            if (pobjBaseRegistryKey == Registry.LocalMachine)
            {
                llngKeyValue = (UIntPtr)HKEY_LOCAL_MACHINE;
            }
            else
            {
                llngKeyValue = (UIntPtr)HKEY_CURRENT_USER;
            }
            IntPtr lobjNewSubKeyValue;
            uint lintType;
            uint lpData = 0;
            StringBuilder lintBuffer = new StringBuilder(1024);
            try
            {
                // Same view rule as SubKeyExists: KEY_WOW64_32KEY is added everywhere except
                // Windows 2000, in 64-bit processes too.
                if (SystemInfo.GetOSName() == SystemInfo.OsName.Windows2000)
                {
                    RegOpenKeyEx_DllImport(llngKeyValue, pstrSubKey, 0, KEY_QUERY_VALUE, out lobjNewSubKeyValue);
                }

                else
                {
                    RegOpenKeyEx_DllImport(llngKeyValue, pstrSubKey, 0, KEY_QUERY_VALUE | KEY_WOW64_32KEY, out lobjNewSubKeyValue);
                }

                // The first query fills lpData with the needed size, and the second copies the
                // data into the buffer.
                RegQueryValueEx_DllImport(lobjNewSubKeyValue, pstrKey, 0, out lintType, lintBuffer, ref lpData);

                RegQueryValueEx_DllImport(lobjNewSubKeyValue, pstrKey, 0, out lintType, lintBuffer, ref lpData);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            RegCloseKey_DllImport(llngKeyValue);
            // The buffer is returned even when every call failed; it is then empty.
            return lintBuffer;
        }

        #endregion
    }
}
