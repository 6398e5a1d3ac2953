/*
 * Works out which Excel version to target and, from it, fills in sheet size limits, default Excel
 * and Access extensions, and file dialog filter strings. The constructor does all the work. A web
 * service call fixes the version at 2007. Otherwise the add-in edition picks the version, and an
 * unlisted edition falls back to SetDefaults_XL, which reads the installed Excel. A single
 * comparison against XL2007 then chooses between the large-grid values and the older limits. The
 * properties only expose or overwrite the stored values; changing Version later does not recompute
 * the limits or filters.
 */
using System;
using System.Reflection;
using log4net;
using ShuttleEngine.UtilityFiles;

namespace ShuttleEngine.AppOptions
{
    /// <summary>
    /// Class to Excel character set column row boundaries.
    /// </summary>
    public sealed class MsOfficeStructure
    {
        /// <summary>
        /// The member values are Excel major version numbers, and there is no member for 13.
        /// Ordering comparisons such as the one in the constructor use these numbers directly.
        /// </summary>
        public enum XLVersion { XL2000 = 9, XL2002 = 10, XL2003 = 11, XL2007 = 12, XL2010 = 14, XL2013 = 15 };
        static readonly ILog objLog = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Written only by SetDefaults_XL, which stores the major version text read from the
        /// executable; otherwise it keeps the initial text.
        /// </summary>
        string mstrVersion = "11"; //set default version to 11 if not installed
        XLVersion _version = XLVersion.XL2003;
        private long _lngRowCount;
        private long _lngColumn;
        private string _strLastColumnName;
        private string _strFilterString_XL_Open;
        private string _filterString_XL_Save;
        private string _filterStringXLSpreadSheet;
        private string _filterString_XLTemplate;
        private string _filterString_XLTemplateOrWorkBook;
        private string _strFilterString_DB;
        private string _strExtension_XL;
        private string _strExtension_DB;

        /// <summary>
        /// Constructor of MsOfficeStructure options as per the installed edition
        /// </summary>
        /// <param name="pEdition"> Edition determeined by the installed edition</param>
        public MsOfficeStructure(TxApp.Edition pEdition)
        {
            objLog.Debug("According to AddIn installed edition excel version is set");
            // On a web service call, both the edition and the local Excel install are ignored.
            if (!ApplicationOptions.Instance.IsWebServiceCall)
            {
                //start with default 2003
                _version = XLVersion.XL2003;
                switch (pEdition)
                {
                    case TxApp.Edition.TxRunnerAddIn2000:
                        //set excel version to 2000
                        _version = XLVersion.XL2000;
                        break;
                    case TxApp.Edition.TxRunnerAddIn2002:
                        _version = XLVersion.XL2002;
                        break;
                    case TxApp.Edition.TxRunnerAddIn2003:
                        _version = XLVersion.XL2003;
                        break;
                    case TxApp.Edition.TxRunnerAddIn2007:
                        _version = XLVersion.XL2007;
                        break;
                    case TxApp.Edition.TxRunnerAddIn2010:
                        _version = XLVersion.XL2010;
                        break;
                    case TxApp.Edition.TxRunnerAddIn2013:
                        _version = XLVersion.XL2013;
                        break;
                    // Editions not named above fall through to detection. Because _version was
                    // already set to XL2003, a failed detection still leaves 2003.
                    default:
                        objLog.Debug("Setting Default version excel 2003 or below");
                        //Get the excel version directly
                        SetDefaults_XL();
                        break;
                }
            }
            else //Webservice call
            {
                _version = XLVersion.XL2007;
            }
            objLog.Debug("Installed Microsoft Excel: " + _version);
            // Any version number of 12 or more takes this branch, including a detected major
            // version with no named member, such as 16.
            if (_version >= XLVersion.XL2007)
            {
                objLog.Debug("Setting parameters as per Excel version 2007 and above");
                // These are the grid limits for 2007 and later: 1048576 rows (2^20) and 16384
                // columns (2^14), the last column being XFD. The older branch uses 65536 rows
                // (2^16) and 256 columns, ending at IV.
                _lngRowCount = 1048576;
                _lngColumn = 16384;
                _strLastColumnName = "XFD";
                _strExtension_XL = "XLSX";
                _strExtension_DB = "ACCDB";
                // Each filter is made of "description|pattern" pairs joined by pipes. That is the
                // format .NET file dialog filters expect. The pattern *.xls* matches xls, xlsx,
                // xlsm and xlsb in one entry.
                _strFilterString_XL_Open = "All Excel Files (.xls, .xlsm, .xlsx, .xlsb) | *.xls*";
                _filterStringXLSpreadSheet = "Excel Workbook (*.xlsx)| *.xlsx|Excel 97-2003 (*.xls)| *.xls";
                _filterString_XL_Save = "Excel Workbook (*.xlsx)| *.xlsx|Excel Macro-Enabled (*.xlsm)| *.xlsm|Excel 97-2003 (*.xls)| *.xls";
                _filterString_XLTemplate = "Excel Template (*.xltx)| *.xltx|Excel Macro-Enabled Template (*.xltm)| *.xltm|Excel 97-2003 Template(*.xlt)| *.xlt";
                _filterString_XLTemplateOrWorkBook = "Excel Workbook (*.xlsx)| *.xlsx|Excel Macro-Enabled (*.xlsm)| *.xlsm|Excel 97-2003 (*.xls)| *.xls|Excel Template (*.xltx)| *.xltx|Excel Macro-Enabled Template (*.xltm)| *.xltm|Excel 97-2003 Template(*.xlt)| *.xlt";
                _strFilterString_DB = "MSAccess (*.accdb, *.accde, *.accdr) | *.acc*|MSAccess 97-2003 Temp(*.mdb) | *.mdb";
            }
            else
            {
                // Only XL2000, XL2002 and XL2003 reach this branch, and each of them gets the same
                // 2003-era values.
                objLog.Debug("Setting parameters as per Excel version 2003 and below");
                _lngRowCount = 65536;
                _lngColumn = 256;
                _strLastColumnName = "IV";
                _strExtension_XL = "XLS";
                _strExtension_DB = "MDB";
                _strFilterString_XL_Open = "All Excel Files (*.xls) | *.xls";
                _filterStringXLSpreadSheet = "All Excel Files (*.xls) | *.xls";
                _filterString_XL_Save = "Microsoft Excel Files (*.xls) | *.xls";
                _filterString_XLTemplate = "Microsoft Excel Template (*.xlt) | *.xlt";
                _filterString_XLTemplateOrWorkBook = "Microsoft Excel Files (*.xls) | *.xls|Microsoft Excel Template (*.xlt) | *.xlt";
                _strFilterString_DB = "Microsoft Access files (*.mdb) | *.mdb";
            }
        }

        /// <summary>
        /// The setter replaces only the version. RowCount, the extensions and the filters keep the
        /// values the constructor chose.
        /// </summary>
        public XLVersion Version
        {
            get { return _version; }
            set { _version = value; }
        }

        public long RowCount
        {
            get { return _lngRowCount; }
            set { _lngRowCount = value; }
        }

        public long Column
        {
            get { return _lngColumn; }
            set { _lngColumn = value; }
        }

        public string LastColumnName
        {
            get { return _strLastColumnName; }
            set { _strLastColumnName = value; }
        }

        public string FilterString_XL_Open
        {
            get { return _strFilterString_XL_Open; }
            set { _strFilterString_XL_Open = value; }
        }

        public string FilterString_XL_Save
        {
            get { return _filterString_XL_Save; }
            set { _filterString_XL_Save = value; }
        }

        public string FilterStringXLSpreadSheet
        {
            get { return _filterStringXLSpreadSheet; }
            set { _filterStringXLSpreadSheet = value; }
        }

        public string FilterString_XLTemplate
        {
            get { return _filterString_XLTemplate; }
            set { _filterString_XLTemplate = value; }
        }

        public string FilterString_XLTemplateOrWorkBook
        {
            get { return _filterString_XLTemplateOrWorkBook; }
            set { _filterString_XLTemplateOrWorkBook = value; }
        }

        public string FilterString_DB
        {
            get { return _strFilterString_DB; }
            set { _strFilterString_DB = value; }
        }

        public string Extension_XL
        {
            get { return _strExtension_XL; }
            set { _strExtension_XL = value; }
        }

        public string Extension_DB
        {
            get { return _strExtension_DB; }
            set { _strExtension_DB = value; }
        }

        /// <summary>
        /// Mehtod to find the version of Excel Installed
        /// </summary>
        private void SetDefaults_XL()
        {
            // Any exception raised while reading the registry or the file version is caught and
            // only logged as a warning. _version then keeps whatever it held before the failing
            // step, which is XL2003 when called from the constructor.
            try
            {
                objLog.Debug("Getting instance of excel");
                //Instantiate the registry handler
                RegistryHandler objReg = new RegistryHandler();

                //Get the excel installation path
                string strXLPath;
                // Reads the "path" value of the App Paths entry for excel.exe under
                // HKEY_LOCAL_MACHINE. That value names a folder, and "excel.exe" is appended to it
                // with no separator added, so the folder text must already end with one.
                strXLPath = objReg.GetKeyValueString("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\excel.exe", "path", Microsoft.Win32.Registry.LocalMachine);

                //Excel not installed
                if (string.IsNullOrEmpty(strXLPath))
                {
                    // No registry value, or an empty one, counts as Excel not being installed.
                    _version = XLVersion.XL2003;
                    
                }
                else
                {
                    //Get the version info of the exe
                    System.Diagnostics.FileVersionInfo objVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(strXLPath + @"excel.exe");

                    //Get the version of excel
                    mstrVersion = objVersion.FileMajorPart.ToString();
                    // The FileMajorPart number is turned into text and back to an int before the
                    // cast. For example, major part 14 gives XL2010 and 15 gives XL2013. A value
                    // such as 16 becomes an unnamed enum value, which still compares as at least
                    // XL2007.
                    _version = (XLVersion)System.Convert.ToInt32(mstrVersion);
                }
            }
            catch
            {
                //No excel is installed so the version set so far is kept
                objLog.Warn("Excel NOT installed, so default version assumed is Excel 2003 or below");
            }
            // Logged whether detection succeeded or the exception path was taken.
            objLog.Debug("Checking Microsoft Excel version finished");
        }
    }
}
