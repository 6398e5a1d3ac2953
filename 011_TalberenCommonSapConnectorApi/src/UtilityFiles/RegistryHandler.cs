using Microsoft.Win32;

namespace Talberen.Common.SapConnectorApi.UtilityFiles
{
    /// <summary>
    /// Reads values from the registry's 32-bit view, where the SAP GUI keeps its settings.
    /// </summary>
    public sealed class RegistryHandler
    {
        /// <summary>
        /// Reads the string value pstrKey of the sub key; empty when the key or value is missing.
        /// </summary>
        public string GetKeyValueString(string pstrSubKey, string pstrKey, RegistryKey pobjBaseRegistryKey)
        {
            RegistryHive hive = pobjBaseRegistryKey == Registry.LocalMachine ? RegistryHive.LocalMachine : RegistryHive.CurrentUser;
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Registry32))
            using (RegistryKey subKey = baseKey.OpenSubKey(pstrSubKey))
            {
                object value = subKey == null ? null : subKey.GetValue(pstrKey);
                return value == null ? string.Empty : value.ToString();
            }
        }
    }
}
