/*
 * Holds one recording's settings as a mutable bag of properties, each backed by a private field
 * that carries its default value. The class does no validation and has no behaviour between
 * properties, so callers can set them in any order. Four string setters (RowSource, DefLogCol,
 * TxrTitle, AppVersion) trim their input; every other property stores the assigned value
 * unchanged.
 */
using System;

namespace ShuttleEngine.ShuttleFile
{
    internal class RecordingOptions
    {
        private string _txnName = String.Empty;
        private short _txnMode = 0;
        /// <summary>
        /// These two character defaults are stored as given, and neither setter checks which
        /// character is assigned.
        /// </summary>
        private char _sAPUpdateMode = 'S';
        private char _sAPReadMode = 'N';
        private bool _useDefaultWindowSize = true;
        private string _defaultLogonLanguage = "EN";
        private string _rowSource = String.Empty;
        private string _defLogCol = String.Empty;
        private bool _extractScreenDesc = true;
        private bool _extractFieldDesc = true;
        private bool _extractSkipDisabledDesc = true;
        private bool _extractSkipReadOnlyDesc = true;
        private bool _extractDisableReadOnly = true;
        /// <summary>
        /// Starts at zero and accepts any int, negatives included; nothing in this class links it
        /// to RowSource.
        /// </summary>
        private int _recordedRowCount = 0;
        private bool _commentBDCCURSOR = false;
        private bool _commentREADOnly = true;
        private string _txrTitle = String.Empty;
        private string _appVersion = String.Empty;
        private bool _licSecure = false;

        public string TxnName
        {
            get { return _txnName; }
            // Not trimmed and not null-checked, so assigning null makes the getter return null
            // despite the empty-string default.
            set { _txnName = value; }
        }

        public short TxnMode
        {
            get { return _txnMode; }
            set { _txnMode = value; }
        }

        public char SAPUpdateMode
        {
            get { return _sAPUpdateMode; }
            set { _sAPUpdateMode = value; }
        }

        public char SAPReadMode
        {
            get { return _sAPReadMode; }
            set { _sAPReadMode = value; }
        }

        public bool UseDefaultWindowSize
        {
            get { return _useDefaultWindowSize; }
            set { _useDefaultWindowSize = value; }
        }

        public String DefaultLogonLanguage
        {
            get { return _defaultLogonLanguage; }
            // Unlike the trimmed strings below, a value such as " EN" keeps its leading space.
            set { _defaultLogonLanguage = value; }
        }

        public String RowSource
        {
            get { return _rowSource; }
            // Trimming stores " A1 " as "A1". Assigning null throws NullReferenceException from
            // Trim before the assignment, so the previous value is kept.
            set { _rowSource = value.Trim(); }
        }

        public String DefLogCol
        {
            get { return _defLogCol; }
            // Trimmed the same way as RowSource, with the same exception on null.
            set { _defLogCol = value.Trim(); }
        }

        public bool Extract_ScreenDesc
        {
            get { return _extractScreenDesc; }
            set { _extractScreenDesc = value; }
        }

        public bool Extract_FieldDesc
        {
            get { return _extractFieldDesc; }
            set { _extractFieldDesc = value; }
        }

        public bool Extract_SkipDisabledDesc
        {
            get { return _extractSkipDisabledDesc; }
            set { _extractSkipDisabledDesc = value; }
        }

        public bool Extract_SkipReadOnlyDesc
        {
            get { return _extractSkipReadOnlyDesc; }
            set { _extractSkipReadOnlyDesc = value; }
        }

        public bool Extract_DisableReadOnly
        {
            get { return _extractDisableReadOnly; }
            set { _extractDisableReadOnly = value; }
        }

        public int RecordedRowCount
        {
            get { return _recordedRowCount; }
            set { _recordedRowCount = value; }
        }

        public bool Comment_BDC_CURSOR
        {
            get { return _commentBDCCURSOR; }
            set { _commentBDCCURSOR = value; }
        }

        public bool CommentREADOnly
        {
            get { return _commentREADOnly; }
            set { _commentREADOnly = value; }
        }

        public String TxrTitle
        {
            get { return _txrTitle; }
            // Trimmed the same way as RowSource, so surrounding whitespace is never stored.
            set { _txrTitle = value.Trim(); }
        }

        public String AppVersion
        {
            get { return _appVersion; }
            // Trimmed the same way; assigning null throws here too.
            set { _appVersion = value.Trim(); }
        }

        public bool LicSecure
        {
            get { return _licSecure; }
            set { _licSecure = value; }
        }
    }
}
