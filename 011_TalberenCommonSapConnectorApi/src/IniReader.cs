/*
 * Reads a saplogon.ini-style file, in which each system entry appears under the same ItemN key in
 * several sections such as Description, MSSysName, Server and Router. It turns those entries into
 * rows of a table whose string columns are named after SapSystemTableFields. Two internal entry
 * points list all entries or fetch one entry by its key name. Every lookup goes through
 * GetPrivateProfileString, a managed parser that rereads the whole file on each call, so each
 * listed entry costs nine file reads.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Text;

namespace Talberen.Common.SapConnectorApi
{
    /// <summary>
    /// Read SAPLogon.ini file - connection details
    /// </summary>
    internal sealed class IniReader
    {
        private static readonly log4net.ILog mobjLog = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region Classs Variables and Properties

        /// <summary>
        /// Path read on every lookup; the file is not held open between calls.
        /// </summary>
        private string mstrSapLogonIniFileName = string.Empty;

        #endregion

        /// <summary>
        /// IniReader Class paramter constructor to set parameters.
        /// </summary>
        /// <param name="pstrSapLogonIniFileName">ini file name</param>
        public IniReader(string pstrSapLogonIniFileName)
        {
            mobjLog.Debug("Entering, IniReader constructor with file: " + pstrSapLogonIniFileName);

            //Intialize class variables with calling parameters.
            mstrSapLogonIniFileName = pstrSapLogonIniFileName;

            mobjLog.Debug("Exiting, IniReader constructor");
        }
       
        internal DataTable ReadSystemsListFromIniFile()
        {
            return ReadSystemsListFromIni();
        }

        internal DataRow GetSystemInfoBySapLogonIniItemNumber(string pstrSapLogonIniItemNumber)
        {              
            return GetSystemInfoBySapLogonId(pstrSapLogonIniItemNumber);
        }

        /// <summary>
        /// Returns all sub-keys matching the specified category.
        /// </summary>
        /// <param name="iniFile">The INI file in which to look.</param>
        /// <param name="category">The category to fetch.</param>
        /// <returns>All sub-keys for the category.</returns>
        private static List<string> GetKeys(string iniFile, string category)
        {
            // With a null key name, the parser returns each key followed by a NUL, then a closing
            // NUL and a space. Splitting on NUL leaves an empty element and a one-space element at
            // the end, which RemoveRange drops. For keys Item1 and Item2 the text is Item1, NUL,
            // Item2, NUL, NUL, space; it splits into four parts and keeps the two names. A missing
            // section gives an empty list.
            string smallReturnString = GetPrivateProfileString(category, null, null, iniFile);

            List<string> keys = new List<string>(smallReturnString.Split((char)0));
            keys.RemoveRange(keys.Count - 2, 2);

            return keys;
        }

        /// <summary>
        /// Keeps the text before the first NUL. The parser adds no NULs to values, so the whole
        /// value comes back, or the default when the key is absent.
        /// </summary>
        private static string GetIniFileString(string iniFile, string category, string key, string defaultValue)
        {
            string smallReturnString = GetPrivateProfileString(category, key, defaultValue, iniFile);
            return smallReturnString.Split((char)0)[0];
        }

        /// <summary>
        /// Read SAP systems information from SAPLOGON.INI file.
        /// </summary>
        private DataTable ReadSystemsListFromIni()
        {
            mobjLog.Debug("Entering, Read list of sap systems from saplogon.ini");
            string strItemNumber = string.Empty;
            string strMsgServer = string.Empty;
            int iCounter;
            DataRow dr = null;
            string strValue = string.Empty;

            // The loop probes Item1 to ItemN, where N is the number of keys under Description.
            // Entries are therefore expected to be numbered from 1 without gaps; a key name
            // outside that range is not read.
            var sectionKeys = GetKeys(mstrSapLogonIniFileName, "Description");
  
            int iCount = sectionKeys.Count;

            CreateSysTableDataColumns(out DataTable dtblSystemList);

            for (int i = 0; i < iCount; i++)
            {
                iCounter = i + 1;
                strItemNumber = "Item" + iCounter.ToString();

                strValue = GetIniFileString(mstrSapLogonIniFileName, "Description", strItemNumber, string.Empty);
                // Entries with an empty or absent description add no row.
                if (strValue.Length > 0)
                {
                    dr = dtblSystemList.NewRow();
                    dr[SapSystemTableFields.SystemDescription.ToString()] = strValue;
                    dr[SapSystemTableFields.SAPSystemName.ToString()] = GetIniFileString(mstrSapLogonIniFileName, "MSSysName", strItemNumber, string.Empty);
                    
                    // Test for message server.
                    // Note: Make sure message server value is not empty and string length is greater than zero, else default value is assigned.
                    strMsgServer = GetIniFileString(mstrSapLogonIniFileName, "MSSrvName", strItemNumber, string.Empty).Trim();
                    // A non-blank MSSrvName selects message-server logon, and the Server value
                    // becomes the logon group. Otherwise Server is the application server host and
                    // Database the system number. For MSSrvName "msg01" and Server "PUBLIC",
                    // LogonGroup is "PUBLIC" and the host and number columns stay empty.
                    if (String.IsNullOrEmpty(strMsgServer))
                    {
                        // Use Application Server
                        dr[SapSystemTableFields.AppServerHost.ToString()] = GetIniFileString(mstrSapLogonIniFileName, "Server", strItemNumber, string.Empty);
                        dr[SapSystemTableFields.SystemNumber.ToString()] = GetIniFileString(mstrSapLogonIniFileName, "Database", strItemNumber, string.Empty);
                        dr[SapSystemTableFields.LogonGroup.ToString()] = string.Empty;
                        dr[SapSystemTableFields.MsgServerHost.ToString()] = string.Empty;
                    }
                    else
                    {
                       // Use Message Server
                        dr[SapSystemTableFields.AppServerHost.ToString()] = string.Empty;
                        dr[SapSystemTableFields.SystemNumber.ToString()] = string.Empty;
                        dr[SapSystemTableFields.LogonGroup.ToString()] = (IniReader.GetIniFileString(mstrSapLogonIniFileName, "Server", strItemNumber, string.Empty));
                        dr[SapSystemTableFields.MsgServerHost.ToString()] = IniReader.GetIniFileString(mstrSapLogonIniFileName, "MSSrvName", strItemNumber, string.Empty);
                    }
                    
                    dr[SapSystemTableFields.SAPRouterString.ToString()] = GetIniFileString(mstrSapLogonIniFileName, "Router", strItemNumber, string.Empty);
                    // SncChoice fills both SNCMode and SNCQOP. SNCLib and SNCMyName are not read
                    // from the file and stay empty.
                    dr[SapSystemTableFields.SNCMode.ToString()] = GetIniFileString(mstrSapLogonIniFileName, "SncChoice", strItemNumber, string.Empty);
                    dr[SapSystemTableFields.SNCPartnerName.ToString()] = GetIniFileString(mstrSapLogonIniFileName, "SncName", strItemNumber, string.Empty);
                    dr[SapSystemTableFields.SNCLib.ToString()] = string.Empty;
                    dr[SapSystemTableFields.SNCMyName.ToString()] = string.Empty;
                    dr[SapSystemTableFields.SNCQOP.ToString()] = GetIniFileString(mstrSapLogonIniFileName, "SncChoice", strItemNumber, string.Empty);
                    // ItemNumber keeps the key name, so a caller can later fetch the same entry
                    // through GetSystemInfoBySapLogonIniItemNumber.
                    dr[SapSystemTableFields.ItemNumber.ToString()] = strItemNumber;
                    dtblSystemList.Rows.Add(dr);
                }
            }

            mobjLog.Debug("Exiting, Read list of sap systems from saplogon.ini");
            return dtblSystemList;
        }

        /// <summary>
        /// Read SAP systems information from SAPLOGON.INI file - Returns single active row details
        /// </summary>
        private DataRow GetSystemInfoBySapLogonId(string pstrSapLogonIniItemNumber)
        {
            // Returns a row created by NewRow on a new table but never added to it, or null when
            // the entry has no description. Only the description, system name, server columns,
            // router and SNCQOP are set; SNCMode, SNCPartnerName, SNCLib, SNCMyName and ItemNumber
            // stay DBNull.
            mobjLog.Debug("Entering, Get system information by saplogon.ini itemnumber.");
            string strItemNumber = string.Empty;
            string strMsgServer = string.Empty;
            DataRow dr = null;
            var sectionKeys = GetKeys(mstrSapLogonIniFileName, "Description");
            CreateSysTableDataColumns(out DataTable dtblSystemList);
            // The argument is used directly as the key name, so it must take the form Item3, as
            // stored in the ItemNumber column.
            strItemNumber = pstrSapLogonIniItemNumber;
            var strValue = GetIniFileString(mstrSapLogonIniFileName, "Description", strItemNumber, string.Empty);

            if (strValue.Length > 0)
            {
                dr = dtblSystemList.NewRow();
                dr[SapSystemTableFields.SystemDescription.ToString()] = strValue;
                dr[SapSystemTableFields.SAPSystemName.ToString()] = GetIniFileString(mstrSapLogonIniFileName, "MSSysName", strItemNumber, string.Empty);

                // Test for message server.
                strMsgServer = GetIniFileString(mstrSapLogonIniFileName, "MSSrvName", strItemNumber, string.Empty).Trim();
                if (String.IsNullOrEmpty(strMsgServer))
                {
                    dr[SapSystemTableFields.AppServerHost.ToString()] = GetIniFileString(mstrSapLogonIniFileName, "Server", strItemNumber, string.Empty);
                    dr[SapSystemTableFields.SystemNumber.ToString()] = GetIniFileString(mstrSapLogonIniFileName, "Database", strItemNumber, string.Empty);
                    dr[SapSystemTableFields.LogonGroup.ToString()] = string.Empty;
                    dr[SapSystemTableFields.MsgServerHost.ToString()] = string.Empty;
                }
                else
                {
                    dr[SapSystemTableFields.AppServerHost.ToString()] = string.Empty;
                    dr[SapSystemTableFields.SystemNumber.ToString()] = string.Empty;
                    dr[SapSystemTableFields.LogonGroup.ToString()] = IniReader.GetIniFileString(mstrSapLogonIniFileName, "Server", strItemNumber, string.Empty);
                    dr[SapSystemTableFields.MsgServerHost.ToString()] = IniReader.GetIniFileString(mstrSapLogonIniFileName, "MSSrvName", strItemNumber, string.Empty);
                }
                
                dr[SapSystemTableFields.SAPRouterString.ToString()] = GetIniFileString(mstrSapLogonIniFileName, "Router", strItemNumber, string.Empty);
                dr[SapSystemTableFields.SNCQOP.ToString()] = GetIniFileString(mstrSapLogonIniFileName, "SncChoice", strItemNumber, string.Empty);
            }
           
            mobjLog.Debug("Exiting, Get system information by saplogon.ini itemnumber.");
            return dr;
        }

        /// <summary>
        /// Create system table columns using design time column names.
        /// </summary>
        /// <param name="pdtblSystemList">out parameter as table to contain design time columns</param>
        private void CreateSysTableDataColumns(out DataTable pdtblSystemList)
        {
            // All 13 columns are strings named by SapSystemTableFields ToString. Rows are written
            // through the same names, so writing to a name missing here throws ArgumentException.
            mobjLog.Debug("Entering, create data columns in data table SystemList.");
            //Create SAP Systems list data table with column names.
            pdtblSystemList = new DataTable("SAPSystemList");
            pdtblSystemList.Columns.Add(SapSystemTableFields.SAPSystemName.ToString(), typeof(System.String));
            pdtblSystemList.Columns.Add(SapSystemTableFields.AppServerHost.ToString(), typeof(System.String));
            pdtblSystemList.Columns.Add(SapSystemTableFields.SystemNumber.ToString(), typeof(System.String));
            pdtblSystemList.Columns.Add(SapSystemTableFields.SAPRouterString.ToString(), typeof(System.String));
            pdtblSystemList.Columns.Add(SapSystemTableFields.MsgServerHost.ToString(), typeof(System.String));
            pdtblSystemList.Columns.Add(SapSystemTableFields.LogonGroup.ToString(), typeof(System.String));
            pdtblSystemList.Columns.Add(SapSystemTableFields.SystemDescription.ToString(), typeof(System.String));
            pdtblSystemList.Columns.Add(SapSystemTableFields.SNCMode.ToString(), typeof(System.String));
            pdtblSystemList.Columns.Add(SapSystemTableFields.SNCPartnerName.ToString(), typeof(System.String));
            pdtblSystemList.Columns.Add(SapSystemTableFields.SNCLib.ToString(), typeof(System.String));
            pdtblSystemList.Columns.Add(SapSystemTableFields.SNCMyName.ToString(), typeof(System.String));
            pdtblSystemList.Columns.Add(SapSystemTableFields.SNCQOP.ToString(), typeof(System.String));
            pdtblSystemList.Columns.Add(SapSystemTableFields.ItemNumber.ToString(), typeof(System.String));
            mobjLog.Debug("Exiting, create data columns in data table SystemList.");

        }

        #region API Functions

        /// <summary>
        /// Reads the ini file as the Windows profile API does, also where that API is missing:
        /// section and key names match without regard to case, the first section of a name
        /// counts, values are trimmed and lose enclosing quotes. Without a key name it returns the
        /// section's key names, each followed by a NUL, then a closing NUL.
        /// </summary>
        private static string GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, string lpFilename)
        {
            List<string> keys = new List<string>();
            bool inSection = false;
            // A missing file yields no lines, so the call returns the default, or just the closing
            // NUL and space for a key list. Encoding.Default decodes the file with the platform's
            // default encoding.
            foreach (string fileLine in File.Exists(lpFilename) ? File.ReadAllLines(lpFilename, Encoding.Default) : new string[0])
            {
                string line = fileLine.Trim();
                int equals = line.IndexOf('=');
                // A line counts as a header when it starts with '[' and contains ']'; any text
                // after the ']' is ignored.
                if (line.StartsWith("[") && line.IndexOf(']') > 0)
                {
                    if (inSection)
                    {
                        // The break falls through to the final return, so a key not found in the
                        // section yields the default.
                        break;
                    }

                    // The name between the brackets is trimmed, so "[ Description ]" matches
                    // "description".
                    inSection = line.Substring(1, line.IndexOf(']') - 1).Trim().Equals(lpAppName, StringComparison.OrdinalIgnoreCase);
                }
                else if (inSection && line.Length > 0 && !line.StartsWith(";"))
                {
                    string key = (equals < 0 ? line : line.Substring(0, equals)).Trim();
                    string value = equals < 0 ? string.Empty : line.Substring(equals + 1).Trim();
                    if (lpKeyName == null)
                    {
                        keys.Add(key);
                    }
                    else if (key.Equals(lpKeyName, StringComparison.OrdinalIgnoreCase))
                    {
                        // A value of 'abc' or "abc" gives abc; mismatched quotes or a lone quote
                        // character stay as they are.
                        bool quoted = value.Length > 1 && (value[0] == '"' || value[0] == '\'') && value[value.Length - 1] == value[0];
                        return quoted ? value.Substring(1, value.Length - 2) : value;
                    }
                }
            }

            // With no key name, the list ends with a NUL and a space, which GetKeys relies on when
            // it drops two trailing elements. Otherwise a null default becomes an empty string.
            return lpKeyName == null ? string.Concat(keys.Select(k => k + "\0")) + "\0 " : lpDefault ?? string.Empty;
        }

        #endregion
    }
}
