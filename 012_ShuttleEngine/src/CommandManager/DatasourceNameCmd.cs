/*
 * Stores a file name for a script line that starts with "#F1" and checks whether that file can be
 * used. Parse keeps everything after the three-character prefix, and ToString puts the prefix
 * back. The Filename property trims on read and write and flags the shared script as changed.
 * CheckFileExist reports its result only through the first error slot: an empty name or a local
 * file that does not exist sets an error. The disk check is skipped for a name whose last path
 * part is "xmlforms" and for names that PathFunctions.IsServerFile accepts. FullFilename starts
 * empty and this class never assigns it.
 */
using System;
using System.Windows.Forms;


namespace ShuttleEngine.CommandManager
{
    #region CommandClass - DatasourceName/SheetName

    /// <summary>
    /// DatasourceNameCmd - Command Class for - #F1FileName
    /// </summary>
    [Serializable()]
    public sealed class DatasourceNameCmd : ShuttleCommand
    {
        private static readonly log4net.ILog objLog = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        #region Private Variables
        /// <summary>
        /// Raw name: Parse and the loaded constructor store it untrimmed, and Filename trims it
        /// when read or written.
        /// </summary>
        private string _filename = string.Empty;
        private string _fullFilename = string.Empty;
        #endregion


        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public DatasourceNameCmd()
        {
        }

        /// <summary>
        /// Loaded Constructor
        /// </summary>
        /// <param name="pFileName"></param>
        public DatasourceNameCmd(string pFileName)
        {
            // Stored as given, without trimming and without marking the script changed.
            this._filename = pFileName;
        }
        #endregion


        #region Public Interfaces

        /// <summary>
        ///     Filename for the command
        /// </summary>
        public string Filename
        {
            get
            {
                // Writes the trimmed name back to the field, so later ToString calls also see the
                // trimmed form.
                _filename = _filename.Trim();
                return _filename;
            }
            set
            {
                // Compares before trimming: setting " a " over "a" flags a change even though "a"
                // stays stored.
                if (value != _filename)
                    ShuttleEngine.ShuttleFile.TxScript.DataChanged = true;
                _filename = value.Trim();
            }
        }

        /// <summary>
        /// Fully qualified file path
        /// </summary>
        public string FullFilename
        {
            get { return _fullFilename; }
        }

        /// <summary>
        /// Checks if the file exists, and sets the error text
        /// </summary>
        /// <param name="pstrFilename"></param>
        public void CheckFileExist(string pstrFilename)
        {
            objLog.Debug("Checking if file exists");
            // Both slots are reset here, and only slot 0 is written below, so slot 1 always ends
            // empty after this call.
            base.ErrorneousText[0] = String.Empty;
            base.ErrorneousText[1] = String.Empty;

            pstrFilename = pstrFilename.Trim();

            // The empty-name message does not stop the checks: File.Exists returns false for an
            // empty path, so unless IsServerFile accepts it, slot 0 is overwritten with the
            // not-exist message.
            if (pstrFilename.Length == 0)
            {
                base.ErrorneousText[0] = ShuttleEngine.Resource.ShuttleResource.IDM_DataFile_Specify;
            }


            // GetFileName drops directories, so "C:\data\xmlforms" also matches; such a name is
            // never looked up on disk.
            if (System.IO.Path.GetFileName(pstrFilename).Equals("xmlforms", StringComparison.InvariantCultureIgnoreCase))
            {
                // Leaves both error slots empty and skips the success log below.
                return;
            }            
            else if (ShuttleEngine.UtilityFiles.PathFunctions.IsServerFile(pstrFilename))
            {
                // nothing to do
            }
            else if (!System.IO.File.Exists(pstrFilename))
            {
                // Reached only for a name that is neither "xmlforms" nor accepted by IsServerFile
                // and that File.Exists cannot find.
                base.ErrorneousText[0] = ShuttleEngine.Resource.ShuttleResource.IDS_SyntaxError_F1FilenotExist;                
            }
            // Logged even when an error was set; callers learn the outcome only from
            // ErrorneousText[0].
            objLog.Debug("Checking if file exists : Success");
        }




        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="pobjTemp"></param>
        /// <returns></returns>
        public override bool Equals(object pobjTemp)
        {
            // Any two instances of this type are equal whatever their file name; a null argument
            // throws on GetType.
            return (pobjTemp.GetType() == this.GetType());
        }

        /// <summary>
        /// GetHashCode
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return 0;
        }

        /// <summary>
        /// Parse
        /// </summary>
        /// <param name="pstrCmd"></param>
        /// <param name="pintIndentLevel"></param>
        /// <param name="plngLineNo"></param>
        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing the command - #F1");
            // Takes the text after "#F1" untrimmed: "#F1 data.xlsx" keeps the leading space. A
            // line shorter than three characters makes Substring throw.
            this._filename = pstrCmd.Substring(3);
            this.LineNo = plngLineNo;
            this.IndentLevel = pintIndentLevel;
        }

        /// <summary>
        /// Returns the command string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            objLog.Debug("Getting Command String -#F1");
            // Reads the field directly, so the name is trimmed only if Filename was read or set
            // since Parse.
            return "#F1" + this._filename;
        }

        #endregion


        /// <summary>
        /// EnableCmd
        /// </summary>
        /// <param name="pblnValue"></param>
        protected override void EnableCmd(bool pblnValue)
        {
            this.Enable = pblnValue;
        }

    }

    #endregion
}
