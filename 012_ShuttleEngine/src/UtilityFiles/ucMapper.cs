namespace ShuttleEngine.UtilityFiles
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using ShuttleEngine.AppOptions;

    /// <summary>
    /// Contains function for MapperColName structure
    /// </summary>
    public abstract class MapperColName
    {
        /// <summary>
        /// Holds the line number.
        /// </summary>
        public const int LineNo = 0;

        /// <summary>
        /// Holds the enable check box.
        /// </summary>
        public const int Enable = 1;

        /// <summary>
        /// Represents the basic screen column number.
        /// </summary>
        public const int Screen_Basic = 2;

        /// <summary>
        /// Represents the expert screen column number.
        /// </summary>
        public const int Screen_Expert = 3;

        /// <summary>
        /// Holds field description.
        /// </summary>
        public const int FldDesc = 4;

        /// <summary>
        /// Holds field name.
        /// </summary>
        public const int FldName = 5;

        /// <summary>
        /// Holds the field type.
        /// </summary>
        public const int FieldType = 6;

        /// <summary>
        /// Holds the mapping type.
        /// </summary>
        public const int MappingType = 7;

        /// <summary>
        /// Holds value to which it is mapped.
        /// </summary>
        public const int MappedToValue_txt = 8;

        /// <summary>
        /// Holds notes of the field.
        /// </summary>
        public const int Notes = 9;

        /// <summary>
        /// Holds the row type.
        /// </summary>
        public const int RowType = 10;

        /// <summary>
        /// Holds the loop column.
        /// </summary>
        public const int LoopXL = 11;

        /// <summary>
        /// Contains the command which is to be performed on the field
        /// </summary>
        public const int ShtCmd = 12;

        /// <summary>
        /// Holds the field length.
        /// </summary>
        public const int FieldLength = 13;

        /// <summary>
        /// Holds the field object.
        /// </summary>
        public const int FieldObject = 14;
    }

    /// <summary>
    /// Holds new column names
    /// </summary>
    public abstract class ColsForNewFieldsDirect
    {
        /// <summary>
        /// Holds new column from mapper
        /// </summary>
        public const string Select = "SELECT";

        /// <summary>
        /// Holds new column from mapper
        /// </summary>
        public const string FieldName = "FIELDNAME";

        /// <summary>
        /// Holds new column from mapper
        /// </summary>
        public const string PaddingType = "PADDINGTYPE";

        /// <summary>
        /// Holds new column from mapper
        /// </summary>
        public const string FieldType = "FIELDTYPE";

        /// <summary>
        /// Holds new column from mapper
        /// </summary>
        public const string FieldLength = "FIELDLENGTH";

        /// <summary>
        /// Holds new column from mapper
        /// </summary>
        public const string FieldOffset = "FIELDOFFSET";

        /// <summary>
        /// Holds new column from mapper
        /// </summary>
        public const string FieldDecimal = "FIELDDECIMAL";
    }

    /// <summary>
    /// This abstract class contains the MapperColNameForCtrls structure.
    /// </summary>
    public abstract class MapperColNameForCtrls
    {
        /// <summary>
        /// Holds serial number column.
        /// </summary>
        public const int SNo = 0;

        /// <summary>
        /// Holds the enable check box.
        /// </summary>
        public const int Enable = 1;

        /// <summary>
        /// Holds field desc.
        /// </summary>
        public const int FldDesc = 2;

        /// <summary>
        /// Holds the mapping type
        /// </summary>
        public const int MappingType = 3;

        /// <summary>
        /// Holds the mapping field index.
        /// </summary>
        public const int MappedToValue_txt = 4;

        /// <summary>
        /// Constant for unchanged Value
        /// </summary>
        public const int OriginalValue = 5;     // Constant with unchanged Value

        /// <summary>
        /// Constant for RowType
        /// </summary>
        public const int LongTextRowType = 6;   // Constant for RowType
    }

    /// <summary>
    /// Used to display Macro in Mapper
    /// </summary>
    public class MacroParamAttribute : Attribute
    {
        #region Fields

        private string _propertyName = string.Empty;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the MacroParamAttribute class using the specified name as the value of the PropertyName property.
        /// </summary>
        /// <param name="propertyName">The MacroParam name of the argument (or macro) for which a MacroParamAttribute is declared.</param>
        public MacroParamAttribute(string propertyName)
        {
            this._propertyName = propertyName;
        }

        /// <summary>
        /// Gets the MacroParam name of the argument (or macro) for which a MacroParamAttribute is declared.
        /// </summary>
        /// <value>The Property Name.</value>
        public string PropertyName
        {
            get
            {
                return this._propertyName;
            }
        }

        #endregion
    }

    /// <summary>
    /// Used to store macro paarameters in Mapper
    /// </summary>
    /// <typeparam name="T1">Variable data Type</typeparam>
    /// <typeparam name="T2">Class Name</typeparam>
    public class MacroParamNameValueCollection<T1, T2> : Dictionary<T1, T2>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new, empty instance of the MacroParamNameValueCollection class.
        /// </summary>
        public MacroParamNameValueCollection() : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the MacroParamNameValueCollection class with the entries of the given collection.
        /// </summary>
        /// <param name="properties">The collection whose entries are copied.</param>
        public MacroParamNameValueCollection(MacroParamNameValueCollection<T1, T2> properties)
            : base(properties)
        {
        }

        /// <summary>
        /// Adds an entry with the specified name and value.
        /// </summary>
        /// <param name="propertyName">The key of the entry to add. The key cannot be a null reference (Nothing in Visual Basic).</param>
        /// <param name="propertyValue">The value of the entry to add. The value can be a null reference.</param>
        /// <exception cref="ArgumentNullException">Key is a null reference (Nothing).</exception>
        public void Add(T1 propertyName, T2 propertyValue)
        {
            base.Add(propertyName, propertyValue);
        }

        #endregion
    }

    /// <summary>
    /// Static class for helping the application
    /// </summary>
    public static class UtilityFunctions
    {
        /// <summary>
        /// The app options path - Stores the default path of the app options file
        /// </summary>
        public static readonly string AppOptionsPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\TalbeRen\TRANSACTION";

        /// <summary>
        /// Hold images for different type of macro
        /// </summary>
        internal static Image[] MpTypePic = new Image[6];

        /// <summary>
        /// Object for log creation
        /// </summary>
        private static readonly log4net.ILog objLog = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);


        /// <summary>
        /// Function for generating the log for detecting errors in saving the trace during execution.
        /// </summary>
        /// <param name="strTrace">String parameter for generating the log file.</param>
        public static void SaveWFMTrace(string strTrace)
        {
            try
            {
                // Null or empty traces are skipped, so no empty file is created.
                if (!(string.IsNullOrEmpty(strTrace)))
                {
                    // File name has second precision, so two traces written within the same second
                    // go to the same path and the later one replaces the earlier. Folder_Log is
                    // joined with no separator added, so it must already end in a backslash.
                    using (StreamWriter objWfmTrace = File.CreateText(ApplicationOptions.Instance.PathDefaults.Folder_Log + "SapTrace_" + DateTime.Now.ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture) + ".txt"))
                    {
                        objWfmTrace.WriteLine(strTrace);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged as a warning and otherwise swallowed, so saving a trace
                // never stops the caller.
                objLog.Warn(ex.StackTrace);
            }
        }

        /// <summary>
        /// Function to build the message in the running tab.
        /// </summary>
        /// <param name="intCodePage">Contains the code page of the region which is to be actived.</param>
        /// <param name="strValue">Contains the string value of the value to be displayed in the Running Tab.</param>
        /// <returns>string after encoding.</returns>
        public static string ConvertToMbyteStr(int intCodePage, string strValue)
        {
            string strValueMByte = string.Empty;
            try
            {
                // The text is encoded in the target code page and then read back as if it were in
                // the system default ANSI code page. The result is the target code page's bytes
                // shown as default-code-page characters, not a proper conversion.
                Encoding cdpDefault = Encoding.Default;
                // An unknown code page number makes GetEncoding throw; the empty catch below then
                // returns an empty string.
                Encoding cdpTarget = Encoding.GetEncoding(intCodePage);
                byte[] byTarget = cdpTarget.GetBytes(strValue);
                strValueMByte = cdpDefault.GetString(byTarget);
            }
            catch
            {
            }

            // Empty when any step failed, so callers cannot tell a failure apart from an empty
            // input.
            return strValueMByte;
        }
        
        /// <summary>
        /// Converts the string to integer value
        /// </summary>
        /// <param name="pstrVar">string</param>
        /// <returns>integer value</returns>
        public static int GetVal(string pstrVar)
        {
            objLog.Debug("Converting String to Integer");
            string strIntNum = string.Empty;
            if (pstrVar == null)
            {
                return 0;
            }

            // Keeps only the ASCII digits before the first decimal separator and drops all else,
            // including a minus sign. For example, "1.234,56" with a "," separator gives 1234, and
            // "-7" gives 7.
            for (int intPos = 0; intPos < pstrVar.Length; intPos++)
            {
                // The separator comes from the installed OS UI culture, not the thread culture, so
                // the same text can give different results on machines with different regional
                // settings.
                if (pstrVar.Substring(intPos, 1) == CultureInfo.InstalledUICulture.NumberFormat.NumberDecimalSeparator)
                {
                    break;
                }

                // 48 to 57 are the ASCII codes of '0' to '9'; other Unicode digits are not kept.
                if ((Convert.ToChar(pstrVar.Substring(intPos, 1)) >= 48) &&
                    (Convert.ToChar(pstrVar.Substring(intPos, 1)) <= 57))
                {
                    strIntNum += pstrVar.Substring(intPos, 1);
                }
            }

            objLog.Debug("Converting String to Integer : Success");
            if (strIntNum.Length == 0)
            {
                // Returns 0 for input that has no digits before the separator.
                return 0;
            }
            else
            {
                // More digits than int can hold make int.Parse throw OverflowException; this is
                // not caught here.
                return int.Parse(strIntNum);
            }
        }
        
        /// <summary>
        /// Checks if a character is numeric.
        /// </summary>
        /// <param name="pChar">character</param>
        /// <returns>boolean</returns>
        public static bool IsNumeric(char pChar)
        {
            objLog.Debug("Checking if character is numeric");
            // Covers ASCII '0' to '9' only.
            if (pChar >= 48 && pChar <= 57)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the Application version from MSI
        /// </summary>
        /// <returns>Version</returns>
        public static string GetAppVersionFromMSI()
        {
            objLog.Debug("Showing the Descriptive Application Version");
            // ProductVersion is split on dots; any part that does not parse as a number becomes 0.
            string strVersion = GetVersion();
            string strDescriptiveVersion = string.Empty;

            // ProductVersion may be null when the file has no version resource; this Length check
            // would then throw.
            if (strVersion.Length > 0)
            {
                var strVersionData = strVersion.Split('.');
                strDescriptiveVersion = strVersionData[0];
                if (strVersionData.Length > 1)
                {
                    // Parsing drops leading zeros, so "10.06" becomes "10.6".
                    int.TryParse(strVersionData[1], out int intMinorVersionNum);
                    strDescriptiveVersion = strDescriptiveVersion + "." + intMinorVersionNum;

                    if (strVersionData.Length > 2)
                    {
                        int.TryParse(strVersionData[2], out int intUpdateVersionNum);
                        if (intUpdateVersionNum > 0)
                        {
                            strDescriptiveVersion = strDescriptiveVersion + "  Update " + intUpdateVersionNum;
                        }

                        if (strVersionData.Length > 3)
                        {
                            int.TryParse(strVersionData[3], out int intHotfixVersionNum);
                            if (intHotfixVersionNum > 0)
                            {
                                strDescriptiveVersion = strDescriptiveVersion + "  Hotfix " + intHotfixVersionNum;
                            }
                        }
                    }
                }
            }

            objLog.Debug("Showing the Descriptive Application Version : Success");
            return strDescriptiveVersion;
        }

        /// <summary>
        /// Gets the Application version for activation
        /// </summary>
        /// <returns>Version for Activation</returns>
        public static string GetAppVersionForActivation()
        {
            objLog.Debug("Showing the Descriptive Application Version");
            string strVersion = GetVersion();
            string strDescriptiveVersion = string.Empty;

            if (strVersion.Length > 0)
            {
                var strVersionData = strVersion.Split('.');
                strDescriptiveVersion = strVersionData[0];
                if (strVersionData.Length > 1)
                {
                    int.TryParse(strVersionData[1], out int intMinorVersionNum);
                    strDescriptiveVersion = strDescriptiveVersion + "." + intMinorVersionNum;
                    if (strVersionData.Length > 2)
                    {
                        int.TryParse(strVersionData[2], out int intUpdateVersionNum);
                        strDescriptiveVersion = strDescriptiveVersion + "." + intUpdateVersionNum;
                    }
                }
            }
            
            objLog.Debug("Showing the Descriptive Application Version : Success");
            return strDescriptiveVersion;
        }
        

        /// <summary>
        /// Returns the Application version for links (major and minor number).
        /// </summary>
        /// <returns>Descriptive version</returns>
        public static string GetAppVersionForLinks()
        {
            objLog.Debug("Showing the Descriptive Application Version");
            string strVersion = GetVersion();
            string strDescriptiveVersion = string.Empty;

            if (strVersion.Length > 0)
            {
                var strVersionData = strVersion.Split('.');
                strDescriptiveVersion = strVersionData[0];
                if (strVersionData.Length > 1)
                {
                    int.TryParse(strVersionData[1], out int intMinorVersionNum);
                    strDescriptiveVersion = strDescriptiveVersion + "." + intMinorVersionNum;
                }
            }

            objLog.Debug("Showing the Descriptive Application Version : Success");
            return strDescriptiveVersion;
        }
        
        /// <summary>
        /// Returns the Application version e.g. 10.6.120
        /// </summary>
        /// <returns>Version string</returns>
        public static string GetVersion()
        {
            objLog.Debug("Returning version string");
            // Get Version information for display  
            Assembly assemblyInformation;
            assemblyInformation = Assembly.GetExecutingAssembly();
            // Reads the Win32 file version resource of this assembly's file, not AssemblyVersion,
            // so the two can differ.
            FileVersionInfo myFileVersionInfo = FileVersionInfo.GetVersionInfo(assemblyInformation.Location);
            return myFileVersionInfo.ProductVersion;
        }

        /// <summary>
        /// Returns the Application version to be used for license validation e.g. 10611234
        /// </summary>
        /// <returns>Version string</returns>
        public static string GetVersionForLicenseValidation()
        {
            objLog.Debug("Returning version string for License Validation");
            // Get Version information for display  
            Assembly assemblyInformation;
            assemblyInformation = Assembly.GetExecutingAssembly();
            FileVersionInfo myFileVersionInfo = FileVersionInfo.GetVersionInfo(assemblyInformation.Location);
            string strFileVersion = myFileVersionInfo.FileVersion;
            
            if (strFileVersion.Length > 8)
            {
                strFileVersion = strFileVersion.Substring(0, 8);
            }

            objLog.Debug("Version string is " + strFileVersion);
            return strFileVersion;
        }

        /// <summary>
        /// Returns the Shuttle Assembly type - 32-bit, 64-bit or AnyCPU
        /// </summary>
        /// <returns>Assembly type</returns>
        public static AssemblyType GetAssemblyType()
        {
            ImageFileMachine machine;
            PortableExecutableKinds peKind;
            AssemblyType asmType = AssemblyType._Any_Cpu;
            Assembly assemblyInformation;
            assemblyInformation = Assembly.GetExecutingAssembly();
            // GetPEKind reports how the module was compiled. Flag sets not matched below, such as
            // a mixed-mode image, fall back to _Any_Cpu.
            assemblyInformation.ManifestModule.GetPEKind(out peKind, out machine);
            if (peKind == PortableExecutableKinds.ILOnly)
            {
                asmType = AssemblyType._Any_Cpu;
            }
            else if (peKind == (PortableExecutableKinds.ILOnly | PortableExecutableKinds.Required32Bit))
            {
                asmType = AssemblyType._32_Bit;
            }
            else if (peKind == (PortableExecutableKinds.ILOnly | PortableExecutableKinds.PE32Plus))
            {
                asmType = AssemblyType._64_Bit;
            }

            return asmType;
        }


        /// <summary>
        /// Removes the characters which are not allowed in a filename. <para/> 
        /// It replaces each invalid character with "_".
        /// </summary>
        /// <param name="fileName">The string name of file</param>
        /// <returns>The sanitized filename without invalid characters.</returns>
        public static string CheckInvalidCharacterInFileName(string fileName)
        {
            objLog.Debug("Checking if there is any invalid character in file name");
            // Only the nine characters Windows forbids in a file name are replaced. Control
            // characters and reserved names such as CON are not handled. A null fileName throws on
            // ToCharArray.
            string cleanName = fileName;
            char[] chars = fileName.ToCharArray();
            char[] invalidChars = new char[] { '\x005C', '\x002F', '\x003A', '\x002A', '\x003F', '\x0022', '\x003C', '\x003E', '\x007C' };
            ////0x005C = \ 
            ////0x002F = / 
            ////0x003A = : 
            ////0x002A = * 
            ////0x003F = ? 
            ////0x0022 = double quotation mark 
            ////0x003C = < 
            ////0x003E = > 
            ////0x007C = | 
            foreach (char ch in chars)
            {
                foreach (char invalidChar in invalidChars)
                {
                    if (ch == invalidChar)
                    {
                        // Replace changes every occurrence at once; a repeated character is just
                        // replaced again, which does no harm.
                        cleanName = cleanName.Replace(ch, '_');
                    }
                }
            }

            objLog.Debug("Checking if there is any invalid character in file name : Success");
            return cleanName;
        }

        /// <summary>
        /// This function reads the installed Language Pack Culture from the OS
        /// If language pack is not installed, then it gets the current UI locale
        /// </summary>
        /// <returns>os locale</returns>
        public static string GetLangPackOrOSCulture()
        {
            objLog.Debug("Getting Installed Language Pack or Os locale");

            // Only German, French, Spanish and Dutch are mapped; anything else gives en-US.
            string osLocale = "en-US"; // default locale
            string strInstalledUICulture = string.Empty;
            string strCurrentUICulture = string.Empty;

            // Get the current culture of the OS
            CultureInfo.InstalledUICulture.ClearCachedData();
            // ClearCachedData resets the cached culture and regional data, so OS changes made
            // while the process runs are picked up.
            strInstalledUICulture = CultureInfo.InstalledUICulture.TwoLetterISOLanguageName;
            CultureInfo.InstalledUICulture.ClearCachedData();
            strCurrentUICulture = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            // The thread UI culture is checked only for de and fr.
            if (strCurrentUICulture == "de")
            {
                osLocale = "de-DE";
            }
            else if (strCurrentUICulture == "fr")
            {
                osLocale = "fr-FR";
            }

            // The installed OS UI culture is checked second, so when it is de, fr, es or nl it
            // wins over the thread UI culture.
            if (strInstalledUICulture == "de")
            {
                osLocale = "de-DE";
            }
            else if (strInstalledUICulture == "fr")
            {
                osLocale = "fr-FR";
            }
            else if (strInstalledUICulture == "es")
            {
                osLocale = "es-ES";
            }
            else if (strInstalledUICulture == "nl")
            {
                osLocale = "nl-NL";
            }

            objLog.Debug("Getting Installed Language Pack or Os locale : Success");
            return osLocale;
        }

        /// <summary>
        /// Function for getting the installed culture of Ms Excel. 
        /// Runs a VBScript through ScriptControlClass to read the install language of Ms Excel.
        /// It is mainly used to find the request locale id to be specified in many methods of Excel application.
        /// </summary>
        /// <returns>The request locale id to be used in automation code for MS Excel .</returns>
        public static int GetExcelCulture()
        {
            objLog.Debug("Getting installed Excel culture");
            // 1033 is the LCID for en-US. It is returned whenever starting Excel or running the
            // script fails.
            int localeId = 1033; // defaults to en-US
            try
            {
                MSScriptControl.ScriptControlClass objScriptCtrl = new MSScriptControl.ScriptControlClass();
                string vbCode = string.Empty;
                vbCode = "Function GetXLLang_InstalledUI()" + Environment.NewLine;
                vbCode += "Dim objXL" + Environment.NewLine;
                vbCode += "Set objXL = CreateObject(\"Excel.Application\")" + Environment.NewLine;
                // LanguageID(2) asks for Excel's install language.
                vbCode += "GetXLLang_InstalledUI  = objXL.LanguageSettings.LanguageID(2)" + Environment.NewLine; // Install Language
                // Quit closes the hidden Excel instance started by CreateObject. If the line above
                // fails first, Quit is not reached and that instance is left running.
                vbCode += "objXL.Quit()" + Environment.NewLine;
                vbCode += "End Function" + Environment.NewLine;

                objScriptCtrl.Language = "VBScript";
                // The full VBScript set is needed so the script can call CreateObject.
                objScriptCtrl.UseSafeSubset = false;
                objScriptCtrl.AddCode(vbCode);
                object[] args = new object[0];
                // Starts a whole Excel process just to read one setting, which costs time.
                localeId = Convert.ToInt32(objScriptCtrl.Run("GetXLLang_InstalledUI", ref args));
            }
            catch (Exception exception)
            {
                objLog.Warn(exception.Message, exception);
            }

            objLog.Debug("Getting installed Excel culture");
            return localeId;
        }

        /// <summary>
        /// This method checks file has read access or not, returns boolean
        /// It could be helpful when temp folder does not have write access and we need to use another folder
        /// </summary>
        /// <param name="filename">File Name</param>
        /// <param name="fileSystemRight">FileSystem Rights</param>
        /// <returns>Returns true or false</returns>
        public static bool CheckFileSystemPermission(string filename, System.Security.AccessControl.FileSystemRights fileSystemRight)
        {
            objLog.Debug("Checks if file has access rights, returns boolean");
            bool hasAccess = true;
            try
            {
                System.Security.AccessControl.FileSecurity fSecurity = System.IO.File.GetAccessControl(filename);
                System.Security.AccessControl.AuthorizationRuleCollection arCollection = fSecurity.GetAccessRules(true, true, typeof(System.Security.Principal.NTAccount));
                System.Security.Principal.WindowsIdentity current = System.Security.Principal.WindowsIdentity.GetCurrent();
                foreach (System.Security.AccessControl.FileSystemAccessRule currAccessRule in arCollection)
                {
                    // Denies access only when a Deny rule names the current user's exact account
                    // and that rule denies any of the requested rights. Deny rules
                    // that reach the user through a group are not matched, and Allow rules are
                    // never checked. So the result is true unless a matching Deny rule exists.
                    if ((currAccessRule.IdentityReference.Value.ToUpperInvariant() == current.Name.ToUpperInvariant()) &&
                        (currAccessRule.AccessControlType == System.Security.AccessControl.AccessControlType.Deny) &&
                        ((currAccessRule.FileSystemRights & fileSystemRight) != 0))
                    {
                        objLog.Debug("Access to File Denied");
                        hasAccess = false;
                        break;
                    }
                }
            }
            catch
            {
                // Any failure to read the ACL, such as a missing file or no right to read its
                // permissions, counts as no access.
                hasAccess = false;
            }

            objLog.Debug("Checks if file has access rights, returns boolean : Success");
            return hasAccess;
        }

        /// <summary>
        /// This function returns the Gui Kernel Release
        /// </summary>
        /// <param name="pstrKernelRelease">Kernel release</param>
        /// <returns>Gui Kernel Release number</returns>
        public static string GetKernelReleaseNumber(string pstrKernelRelease)
        {
            objLog.Debug("Gets the kernel release of the SAP Gui");
            string kernelNumber = string.Empty;
            // Keeps only the digits: "7200 Final" gives "7200". A null input throws.
            foreach (char c in pstrKernelRelease)
            {
                if (c >= '0' && c <= '9')
                {
                    kernelNumber += c.ToString();
                }
            }

            objLog.Debug("Gets the kernel release of the SAP Gui : Success");
            return kernelNumber;
        }

        
        /// <summary>
        /// This function consolidates categories in a Bapi. Get those categories containing at least one structure.
        /// </summary>
        /// <param name="pobjBapiXmlObject">Object of ScriptXml</param>
        /// <returns>list of categories</returns>
        public static IEnumerable<ShuttleEngine.CommandManager.Category> GetStructureCategory(this ShuttleEngine.CommandManager.Bapi pobjBapiXmlObject)
        {
            // Lazy query, so it runs each time the result is enumerated and sees the Bapi as it is
            // at that moment.
            return pobjBapiXmlObject.Information.Category.Where(x => x.Structure.Count > 0);
        }

        /// <summary>
        /// This function consolidates categories in a Bapi. Get those categories containing at least one table.
        /// </summary>
        /// <param name="pobjBapiXmlObject">Object of the ScriptXml</param>
        /// <returns>List of categories</returns>
        public static IEnumerable<ShuttleEngine.CommandManager.Category> GetTableCategories(this ShuttleEngine.CommandManager.Bapi pobjBapiXmlObject)
        {
            return pobjBapiXmlObject.Information.Category.Where(x => x.Table.Count > 0);
        }

        /// <summary>
        /// This function gets the names of all structures in the Bapi.
        /// </summary>
        /// <param name="pobjBapiXmlObject">Object of the ScriptXml</param>
        /// <returns> List of structures</returns>
        public static List<string> GetStructureNamesBapi(ShuttleEngine.CommandManager.Bapi pobjBapiXmlObject)
        {
            List<ShuttleEngine.CommandManager.Structure> SStructure = new List<ShuttleEngine.CommandManager.Structure>();
            // Structures are collected in category order. Names are not de-duplicated, so a
            // structure found under two categories shows up twice.
            pobjBapiXmlObject.Information.Category.Where(n => n.Structure.Count > 0).ToList().ForEach(x => 
                {
                    SStructure.AddRange(x.Structure);
                }
             );
            return SStructure.Select(x => x.Name).ToList();
        }

        /// <summary>
        /// This function gets the names of all the tables in the Bapi.
        /// </summary>
        /// <param name="pobjBapiXmlObject">Object of the ScriptXml</param>
        /// <returns>List of table names</returns>
        public static List<string> GetTableNamesBapi(ShuttleEngine.CommandManager.Bapi pobjBapiXmlObject)
        {
            List<ShuttleEngine.CommandManager.Table> STable = new List<ShuttleEngine.CommandManager.Table>();
            // Tables are collected in category order, with duplicates kept.
            pobjBapiXmlObject.Information.Category.Where(n => n.Table.Count > 0).ToList().ForEach(x => 
                {
                    STable.AddRange(x.Table);
                }
            );
            return STable.Select(x => x.Name).ToList();
        }

        /// <summary>
        /// This function generates the build information for the warnings in the event logs.
        /// </summary>
        /// <returns>Build information</returns>
        public static string GetBuildInformation()
        {
            objLog.Debug("Getting Build number info.");
            // Uses AssemblyVersion, which always has four parts, unlike the file version used
            // above.
            var strVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            string strBuild  = string.Empty;
            if (strVersion.Length > 0)
            {
                string[] sData = strVersion.Split('.');
                
                if (sData.Length > 2) 
                {
                    strBuild = sData[2].PadLeft(5, '0').Substring(2);
                    if (sData.Length > 3)
                    {
                        strBuild += sData[3].PadLeft(4, '0');
                    }
                }
            }

            objLog.Debug("Build number info generated.");
            return strBuild;
        }

        /// <summary>
        /// To generate short id used in Activity Logging in uiwindow
        /// </summary>
        /// <param name="pLength">Length to be cut from the character array</param>
        /// <returns>Characters exactly from the specified length.</returns>
        public static string GenerateShortId(short pLength)
        {
            string id = string.Empty;
            int idLength = 5;

            // The product of 16 values, each from 1 to 256, goes past the long range and wraps
            // around without an error in the default unchecked context. The result is just a mix
            // of bits, not a number with any meaning.
            long i = 1;
            Guid streamID = Guid.NewGuid();
            foreach (byte b in streamID.ToByteArray())
            {
                i *= (b + 1);
            }

            // The hex digits of a negative long are 16 characters long, but a small positive
            // difference can be shorter than idLength, and Substring then throws.
            id = string.Format("{0:x}", i - DateTime.Now.Ticks);
            // Lengths of 5 or less are raised to 5, so at least 5 characters are always taken.
            if (pLength > 5)
            {
                idLength = pLength;
            }

            return id.Substring(0, idLength);
        }

        /// <summary>
        /// Whether MS Excel file is a macro enabled file or not.
        /// </summary>
        /// <param name="strFileName">filename</param>
        /// <returns>True/False</returns>
        public static bool IsMacroEnabledFile(string strFileName)
        {
            bool isMacroEnabled = false;
            // The extension is matched without regard to case. ".xlsx" and ".xltx" count as not
            // macro-enabled; the older binary formats count as macro-enabled.
            strFileName = Path.GetExtension(strFileName);
            if (strFileName.Equals(".XLSM", StringComparison.InvariantCultureIgnoreCase) || 
                strFileName.Equals(".XLTM", StringComparison.InvariantCultureIgnoreCase) || 
                strFileName.Equals(".XLAM", StringComparison.InvariantCultureIgnoreCase) ||
                strFileName.Equals(".XLS", StringComparison.InvariantCultureIgnoreCase) ||
                strFileName.Equals(".XLT", StringComparison.InvariantCultureIgnoreCase) ||
                strFileName.Equals(".XLA", StringComparison.InvariantCultureIgnoreCase))
            {
                isMacroEnabled = true;
            }
            
            return isMacroEnabled;
        }

        /// <summary>
        /// The function considers the property of the TCode (the Macro) as a MacroParamAttribute attribute, and if it finds the property in the TCode, it sets the value of that property in the TCode.
        /// </summary>
        /// <param name="pTCodeMacro">holds the Tcode object </param>
        /// <param name="arguments">holds the key value pair for the argumnets that needed to be set in the Tcode </param>
        public static void ParseAttributes(ITCodeMacro pTCodeMacro, MacroParamNameValueCollection<string, object> arguments)
        {
            PropertyInfo[] myPropertyInfo = pTCodeMacro.GetType().GetProperties();
            foreach (PropertyInfo info in myPropertyInfo)
            {
                // Only public properties carrying MacroParamAttribute are set. They are matched to
                // argument keys by name, ignoring case.
                MacroParamAttribute attribute = Attribute.GetCustomAttribute(info, typeof(MacroParamAttribute)) as MacroParamAttribute;
                if (attribute != null)
                {
                    var argValue = from c in arguments
                                   where c.Key.Equals(attribute.PropertyName, StringComparison.InvariantCultureIgnoreCase)
                                   select c.Value;
                    // Keys that differ only in case can both match; the first one in the
                    // dictionary's enumeration order is used. A value of the wrong type makes
                    // SetValue throw.
                    if (argValue.Count() > 0)
                    {
                        info.SetValue(pTCodeMacro, argValue.First(), null);
                    }
                }
            }
        }

        /// <summary>
        /// Imports the SHGetSpecialFolderPath function from dll
        /// </summary>
        /// <param name="hwndOwner">This parameter is ignored; always pass (IntPtr)0.</param>
        /// <param name="lpszPath">This parameter can be null. If this parameter is not NULL, the returned value is a path. Path is stored into the specified buffer.</param>
        /// <param name="nFolder">Constant indicating the folder path.</param>
        /// <param name="fCreate">If TRUE, the folder is created if it does not already exist. If FALSE, no action is taken if the folder does not exist.</param>
        /// <returns>A Boolean value that indicates success or failure.</returns>
        [System.Runtime.InteropServices.DllImport("shell32.dll", EntryPoint = "SHGetSpecialFolderPath")]
        public static extern bool SHGetSpecialFolderPath(IntPtr hwndOwner, [System.Runtime.InteropServices.Out] System.Text.StringBuilder lpszPath, int nFolder, bool fCreate);

        /// <summary>
        /// This function gets the system directory path
        /// Uses the x86 system directory instead of Windows Directory
        /// </summary>
        /// <returns>String value of the directory path corresponding to the value it receives</returns>
        public static string GetxSystemDirectory()
        {
            // 260 is MAX_PATH, the buffer size SHGetSpecialFolderPath expects.
            System.Text.StringBuilder sb = new System.Text.StringBuilder(260);

            // To get X:\Windows\Syswow64\, 41 (0x0029) -> CSIDL_SYSTEMX86
            SHGetSpecialFolderPath(IntPtr.Zero, sb, 41, false);
            /* 
             * Given here are the CSIDL_values (as opposed to CSIDL_FLAGS) defined as constants in the Shlobj.h header file. 
             * Multiple constants are given for several values; these are aliases that reflect different usages of the folder.
             * 
             * CSIDL_APPDATA Application data. A typical path is C:\Documents and Settings\username\Application Data.
             * CSIDL_PROGRAM_FILES Program Files folder. A typical path is C:\Program Files.
             * CSIDL_PROGRAM_FILES_COMMON Program Files\Common. A typical path is C:\Program Files\Common.
             * CSIDL_SYSTEM Windows System folder. A typical path is C:\Windows\System32.
             * CSIDL_SYSTEMX86 Windows x86 System folder for RISC systems.
             * CSIDL_WINDOWS The Windows folder. A typical path is C:\Windows.
             */
            return sb.ToString();
        }
    }
}
