/*
 * Keeps five working folder paths, each defaulting to a subfolder of the current user's Personal
 * (Documents) folder, with one flag per path. A flag records whether its path has been assigned
 * since the flag was last cleared. Assigning a path property also sets its flag to true, while the
 * flag properties can be written on their own. A caller can therefore read which paths changed and
 * then reset the flags. The defaults are recomputed from Environment.GetFolderPath for every new
 * instance.
 */
namespace ShuttleEngine.AppOptions
{
    using System;
    using log4net;

    public sealed class PathDefaults
    {
        
        //Path Defaults tab variables
        private bool _blnFolderDatasourceChanged;
        /// <summary>
        /// This default has no trailing backslash, whereas the other four defaults end with one.
        /// Appending a file name by plain concatenation therefore gives a different shape of path
        /// here than for the others.
        /// </summary>
        private string _folderforDatasource = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\Talberen\\TRANSACTION\\Data";

        private bool _blnFolderTxRChanged;
        private string _folderforTxR = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\Talberen\\TRANSACTION\\TRANSACTION scripts\\";

        private bool _blnFolderALFChanged;
        private string _folderforALF = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\Talberen\\TRANSACTION\\Alf\\";

        private bool _blnFolderLogChanged;
        private string _folderforLog = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\Talberen\\TRANSACTION\\Log\\";

        private bool _blnFolderTemplatesChanged;
        private string _folderforTemplates = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\TalbeRen\\TRANSACTION\\TRANSACTION scripts\\Templates\\";

        /// <summary>
        /// The constructor is empty: all values come from the field initializers, which run before
        /// it.
        /// </summary>
        public PathDefaults()
        {
        }

        public string Folder_Datasource
        {
            get
            {
                return this._folderforDatasource;
            }
            // The setter marks the path as changed even when the new value equals the old one, and
            // it stores null or an empty string without checks. For example, assigning
            // Folder_Datasource its current value still turns Folder_Datasource_Changed true.
            set
            {
                this._folderforDatasource = value;
                this._blnFolderDatasourceChanged = true;
            }
        }

        public string Folder_TxR
        {
            get
            {
                return this._folderforTxR;
            }
            set
            {
                this._folderforTxR = value;
                this._blnFolderTxRChanged = true;
            }
        }

        public string Folder_ALF
        {
            get
            {
                return this._folderforALF;
            }
            set
            {
                this._folderforALF = value;
                this._blnFolderALFChanged = true;
            }
        }

        public string Folder_Log
        {
            get
            {
                return this._folderforLog;
            }
            set
            {
                this._folderforLog = value;
                this._blnFolderLogChanged = true;
            }
        }

        public string Folder_Templates
        {
            get
            {
                return this._folderforTemplates;
            }
            set
            {
                this._folderforTemplates = value;
                this._blnFolderTemplatesChanged = true;
            }
        }

        /// <summary>
        /// Flags start false and are set by the matching path setter. Writing false here clears the
        /// record without touching the path itself.
        /// </summary>
        public bool Folder_Datasource_Changed
        {
            get
            {
                return this._blnFolderDatasourceChanged;
            }
            set
            {
                this._blnFolderDatasourceChanged = value;
            }
        }

        public bool Folder_TxR_Changed
        {
            get
            {
                return this._blnFolderTxRChanged;
            }
            set
            {
                this._blnFolderTxRChanged = value;
            }
        }

        public bool Folder_ALF_Changed
        {
            get
            {
                return this._blnFolderALFChanged;
            }
            set
            {
                this._blnFolderALFChanged = value;
            }
        }

        public bool Folder_Log_Changed
        {
            get
            {
                return this._blnFolderLogChanged;
            }
            set
            {
                this._blnFolderLogChanged = value;
            }
        }

        public bool Folder_Templates_Changed
        {
            get
            {
                return this._blnFolderTemplatesChanged;
            }
            set
            {
                this._blnFolderTemplatesChanged = value;
            }
        }
    }
}
