/*
 * Data contract that gathers every setting for one RunTxr call into a single message. Each private
 * field backs a public property marked DataMember, and only those properties are serialized. They
 * go out under their property names and, since no Order is given, in alphabetical order. Nothing
 * validates or defaults the values: unset strings arrive as null, numbers as zero, booleans as
 * false and the char as '\0'.
 */
using System.Runtime.Serialization;

namespace Talberen.GuiScriptingInterface
{

	[DataContract]
	public class ServiceRunOptions
	{

        #region MEMBERS

        /// <summary>
        /// These fields hold state only. Adding one does nothing on the wire until a property that
        /// exposes it carries DataMember.
        /// </summary>
        private string _strTxrFileName;
        private string _txrCommandlist;
        private string _strConnectString;
        private string _strCurCulture;
        private bool _blnDebugFlag;
        private int _intRunOption;
        private char _charDebugType;
        private bool _blnLicEval;
        private int _intMaxNumberOfRecords;
        private bool _blnLicSecure;
        private string _strAppVersion;
        private string _strAppName;
        private byte _byteAppEdition;
        private string _googleDocUserName;
        private string _googleDocPassword;
        private string _accessDb;
        private string _strRalnedorConnstring;
        private string _strCallingAppNameforRalnedor;
        private bool _blnSavetoCentral;
	    private string _rangeArray;
        private bool _blnDebugPromptEach;
        private bool _blnDebugExitOnfirst;
        private string _strEmailAddress;
        private string _xmlDataSource;
        private bool _isWebServiceCall;
	    private string _strHttpCentralPath;

	    #endregion

        #region Properties

		[DataMember]
		public string StrTxrFileName
		{
			get { return _strTxrFileName; }
			set { _strTxrFileName = value; }
		}

		/// <summary>
		/// Carried independently of StrTxrFileName, and nothing here requires either of them to be
		/// set.
		/// </summary>
		[DataMember]
		public string TxrCommandlist
		{
			get { return _txrCommandlist; }
			set { _txrCommandlist = value; }
		}

		[DataMember]
		public string StrConnectString
		{
			get { return _strConnectString; }
			set { _strConnectString = value; }
		}

		[DataMember]
		public string StrCurCulture
		{
			get { return _strCurCulture; }
			set { _strCurCulture = value; }
		}

		[DataMember]
		public bool BlnDebugFlag
		{
			get { return _blnDebugFlag; }
			set { _blnDebugFlag = value; }
		}

		/// <summary>
		/// A plain int with no range check, so any value is passed through.
		/// </summary>
		[DataMember]
		public int IntRunOption
		{
			get { return _intRunOption; }
			set { _intRunOption = value; }
		}

		/// <summary>
		/// DataContractSerializer writes a char as its numeric code, so an unset field still
		/// serializes, as 0.
		/// </summary>
		[DataMember]
		public char CharDebugType
		{
			get { return _charDebugType; }
			set { _charDebugType = value; }
		}

		[DataMember]
		public bool BlnLicEval
		{
			get { return _blnLicEval; }
			set { _blnLicEval = value; }
		}

		/// <summary>
		/// There is no upper limit or sign check, so zero or negative values are sent unchanged.
		/// </summary>
		[DataMember]
		public int IntMaxNumberOfRecords
		{
			get { return _intMaxNumberOfRecords; }
			set { _intMaxNumberOfRecords = value; }
		}

		[DataMember]
		public bool BlnLicSecure
		{
			get { return _blnLicSecure; }
			set { _blnLicSecure = value; }
		}

		[DataMember]
		public string StrAppVersion
		{
			get { return _strAppVersion; }
			set { _strAppVersion = value; }
		}

		[DataMember]
		public string StrAppName
		{
			get { return _strAppName; }
			set { _strAppName = value; }
		}

		/// <summary>
		/// A byte, so only values from 0 to 255 fit, and a wider value must be narrowed by the
		/// caller before assignment.
		/// </summary>
		[DataMember]
		public byte ByteAppEdition
		{
			get { return _byteAppEdition; }
			set { _byteAppEdition = value; }
		}

		[DataMember]
		public string GoogleDocUserName
		{
			get { return _googleDocUserName; }
			set { _googleDocUserName = value; }
		}

		[DataMember]
		public string GoogleDocPassword
		{
			get { return _googleDocPassword; }
			set { _googleDocPassword = value; }
		}

		[DataMember]
		public string AccessDb
		{
			get { return _accessDb; }
			set { _accessDb = value; }
		}

		[DataMember]
		public string StrRalnedorConnstring
		{
			get { return _strRalnedorConnstring; }
			set { _strRalnedorConnstring = value; }
		}

		[DataMember]
		public string StrCallingAppNameforRalnedor
		{
			get { return _strCallingAppNameforRalnedor; }
			set { _strCallingAppNameforRalnedor = value; }
		}

		[DataMember]
		public bool BlnSavetoCentral
		{
			get { return _blnSavetoCentral; }
			set { _blnSavetoCentral = value; }
		}

	    /// <summary>
	    /// A single string despite the name. How any list inside it is encoded is left to the
	    /// sender and the receiver.
	    /// </summary>
	    [DataMember]
	    public string RangeArray
	    {
	        get { return _rangeArray; }
	        set { _rangeArray = value; }
	    }

	    /// <summary>
	    /// Not tied to BlnDebugFlag here, so the two debug options below can be set while
	    /// BlnDebugFlag is false.
	    /// </summary>
	    [DataMember]
        public bool BlnDebugPromptEach
		{
			get { return _blnDebugPromptEach; }
			set { _blnDebugPromptEach = value; }
		}

		[DataMember]
		public bool BlnDebugExitOnfirst
		{
			get { return _blnDebugExitOnfirst; }
			set { _blnDebugExitOnfirst = value; }
		}

		[DataMember]
		public string StrEmailAddress
		{
			get { return _strEmailAddress; }
			set { _strEmailAddress = value; }
		}

        [DataMember]
        public string XmlDataSource
        {
            get { return _xmlDataSource; }
            set { _xmlDataSource = value; }
        }

        /// <summary>
        /// Lower-case property names become the wire names exactly as written, so both ends must
        /// spell them identically.
        /// </summary>
        [DataMember]
        public bool isWebServiceCall
        {
            get { return _isWebServiceCall; }
            set { _isWebServiceCall = value; }
        }

        [DataMember]
        public string strHttpCentralPath
        {
            get { return _strHttpCentralPath; }
            set { _strHttpCentralPath = value; }
        }
        #endregion
	}
}
