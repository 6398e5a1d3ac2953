/*
 * Holds the options for logon, recording, running and field extraction, mostly as plain stored
 * values with defaults from the field initializers. Three behaviours go beyond storage. The logon
 * INI path default is looked up on disk when an instance is built. The SSO config getter hides its
 * stored value unless the process is 64-bit. Two string setters trim their input. Field
 * initializers run before the constructor body, so the INI lookup and its log entries happen
 * before the constructor's own debug entry.
 */
namespace ShuttleEngine.AppOptions
{
    using log4net;
    using ShuttleEngine.UtilityFiles;
    using System;
    using System.IO;
    using System.Reflection;

    public sealed class SapDefaults
    {
        private bool _blnSustainLogon;
        /// <summary>
        /// Unsigned 16-bit, so the timeout holds 0 to 65535 and defaults to 15. The unit is not
        /// fixed in this class.
        /// </summary>
        private ushort _sustainLogonTimeout = 15;
        private string _strDefLogonLanguage = "EN";
        private bool _blnRemLastPassword;
        private bool _blnUseFireFighter;
        private bool _blnTransDebugMsg = true;
        /// <summary>
        /// A static method is called from an instance initializer, so every new instance repeats
        /// the file checks. The static logger that method uses is already set, because static
        /// fields are initialized before any instance is created.
        /// </summary>
        private string _file_SapLogonIni = SetDefaultSapLogonIniFileName();
        private string _file_SSOConfig = string.Empty;
        private RecordingModes _defRecordingMode = RecordingModes.CATTWITHOUTCTRLS;
        /// <summary>
        /// Run modes are single characters, 'S' and 'N' by default. They are stored without being
        /// checked against any allowed set.
        /// </summary>
        private char _updateModeForRun = 'S';
        private char _rEADModeForRun = 'N';
        private bool _defScreenSizeForRecord;
        private bool _extract_ScreenDesc = true;
        private bool _extract_FieldDesc = true;
        private bool _extract_SkipDisabledDesc;
        private bool _extract_SkipReadOnlyDesc;
        private bool _extract_DisableReadOnly = true;
        private string _sapDefSize = "X";
        private string _sapNoBiend = string.Empty;
        private bool _extract_FieldType = true;
        private readonly static ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private bool _useAbap4CallforGuiScripting;
        private bool _useNonBatchInputCustomRFM = true;

        public SapDefaults()
        {
            objLog.Debug("SAP Defaults Intialized");
        }

        public string DefLogonLanguage
        {
            get
            {
                return this._strDefLogonLanguage;
            }
            set
            {
                this._strDefLogonLanguage = value;
            }
        }

        public bool SustainLogon
        {
            get
            {
                return this._blnSustainLogon;
            }
            set
            {
                this._blnSustainLogon = value;
            }
        }

        public bool RemLastPassword
        {
            get
            {
                return this._blnRemLastPassword;
            }
            set
            {
                this._blnRemLastPassword = value;
            }
        }

        public bool TransDebugMsg
        {
            get
            {
                return this._blnTransDebugMsg;
            }
            set
            {
                this._blnTransDebugMsg = value;
            }
        }

        public bool UseFireFighter
        {
            get
            {
                return this._blnUseFireFighter;
            }
            set
            {
                this._blnUseFireFighter = value;
            }
        }

        public RecordingModes DefRecordingMode
        {
            get
            {
                return this._defRecordingMode;
            }
            set
            {
                this._defRecordingMode = value;
            }
        }

        public char UpdateModeForRun
        {
            get
            {
                return this._updateModeForRun;
            }
            set
            {
                this._updateModeForRun = value;
            }
        }

        public char READModeForRun
        {
            get
            {
                return this._rEADModeForRun;
            }
            set
            {
                this._rEADModeForRun = value;
            }
        }

        public bool DefScreenSizeForRecord
        {
            get
            {
                return this._defScreenSizeForRecord;
            }
            set
            {
                this._defScreenSizeForRecord = value;
            }
        }

        public bool Extract_ScreenDesc
        {
            get
            {
                return this._extract_ScreenDesc;
            }
            set
            {
                this._extract_ScreenDesc = value;
            }
        }

        public bool Extract_FieldDesc
        {
            get
            {
                return this._extract_FieldDesc;
            }
            set
            {
                this._extract_FieldDesc = value;
            }
        }

        public bool Extract_SkipDisabledDesc
        {
            get
            {
                return this._extract_SkipDisabledDesc;
            }
            set
            {
                this._extract_SkipDisabledDesc = value;
            }
        }

        public bool Extract_SkipReadOnlyDesc
        {
            get
            {
                return this._extract_SkipReadOnlyDesc;
            }
            set
            {
                this._extract_SkipReadOnlyDesc = value;
            }
        }

        public bool Extract_DisableReadOnly
        {
            get
            {
                return this._extract_DisableReadOnly;
            }
            set
            {
                this._extract_DisableReadOnly = value;
            }
        }

        public string SapDefSize
        {
            get
            {
                return this._sapDefSize;
            }
            // SapDefSize and SapNoBiend both trim whitespace on assignment, so " X " is stored as
            // "X". Assigning null throws NullReferenceException from Trim.
            set
            {
                this._sapDefSize = value.Trim();
            }
        }

        public string SapNoBiend
        {
            get
            {
                return this._sapNoBiend;
            }
            set
            {
                this._sapNoBiend = value.Trim();
            }
        }

        public bool Extract_FieldType
        {
            get
            {
                return this._extract_FieldType;
            }
            set
            {
                this._extract_FieldType = value;
            }
        }

        public bool UseAbap4CallforGuiScripting
        {
            get
            {
                return this._useAbap4CallforGuiScripting;
            }
            set
            {
                this._useAbap4CallforGuiScripting = value;
            }
        }

        public ushort SustainLogonTimeout
        {
            get
            {
                return this._sustainLogonTimeout;
            }
            set
            {
                this._sustainLogonTimeout = value;
            }
        }

        public string File_SapLogonIni
        {
            get
            {
                return this._file_SapLogonIni;
            }
            set
            {
                this._file_SapLogonIni = value;
            }
        }

        public string File_SSOConfig
        {
            get
            {
                // Starts empty and copies the stored path only when the running assembly reports
                // 64-bit. In every other case the getter returns empty even if a path was
                // assigned, while the setter always stores the value.
                string strSSOconfig = string.Empty;
                if (UtilityFunctions.GetAssemblyType() == AssemblyType._64_Bit)
                {
                    strSSOconfig = this._file_SSOConfig;
                }
                return strSSOconfig;
            }
            set
            {
                this._file_SSOConfig = value;
            }
        }

        public bool UseNonBatchInputCustomRFM
        {
            get
            {
                return this._useNonBatchInputCustomRFM;
            }
            set
            {
                this._useNonBatchInputCustomRFM = value;
            }
        }

        /// <summary>
        /// Returns the first Saplogon.ini found under the user's VirtualStore, checking the Local
        /// folder before the Roaming one. The search runs only when UAC is reported enabled.
        /// Otherwise, or when neither file exists, the method returns empty.
        /// </summary>
        private static string SetDefaultSapLogonIniFileName()
        {
            objLog.Debug("Setting default SapLogon Ini file name");

            string strSapLogonIni = string.Empty; //Return empty if the saplogon.ini cannot found from AppData

            try
            {
                if (SystemInfo.IsUACEnabled())
                {
                    string strUserProfilePath = Environment.GetEnvironmentVariable("USERPROFILE");
                    string strSapLogonPath = strUserProfilePath.TrimEnd(new char[] { '\\' }) + "\\AppData\\Local\\VirtualStore\\Windows\\Saplogon.ini";

                    if (File.Exists(strSapLogonPath))
                    {
                        strSapLogonIni = strSapLogonPath;
                    }
                    else
                    {
                        // Roaming is checked only when the Local copy is missing, so a file in
                        // Local wins if both exist.
                        strSapLogonPath = strUserProfilePath.TrimEnd(new char[] { '\\' }) + "\\AppData\\Roaming\\VirtualStore\\Windows\\Saplogon.ini";

                        if (File.Exists(strSapLogonPath))
                        {
                            strSapLogonIni = strSapLogonPath;
                        }
                    }
                }
            }
            catch
            {
                // Any exception during the lookup ends here and yields empty instead of failing
                // construction of the owning object. An unset USERPROFILE, which leaves
                // strUserProfilePath null, is one such case.
                strSapLogonIni = string.Empty;
            }

            // An empty result is logged as well, so the log shows whether a file was found.
            objLog.Debug("Returning Saplogon Ini File name: " + strSapLogonIni);
            return strSapLogonIni;
        }
    }

}
