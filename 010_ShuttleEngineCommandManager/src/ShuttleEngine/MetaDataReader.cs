using log4net;
using ShuttleEngine.CommandManager;
using ShuttleEngine.DataSources;
using ShuttleEngine.ShuttleFile;
using ShuttleEngine.UtilityFiles;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Talberen.Transaction.MetaDataReader.Resource;

namespace ShuttleEngine
{
	namespace DataSources
	{
		public static class DataSourceFactory
		{
			// Maps the data set type to the data source value
			public static DataSourceValue GetDataSourceObject(short mDataSetType, bool mUseComObjectOnly, string mTxRfilename)
			{
				DataSourceValue value = DataSourceValue.None;
				// Type 0 splits on the COM flag: true gives Excel, false gives Spreadsheet. Any
				// value outside 0..3 yields None, and the file name argument is not used.
				switch(mDataSetType){
					case 0:
						if (mUseComObjectOnly) {
							value = DataSourceValue.Excel;
						}
						else {
							value = DataSourceValue.Spreadsheet;
						}
						break;
					case 1:
						value = DataSourceValue.Access;
						break;
					case 2:
						value = DataSourceValue.XML;
						break;
					case 3:
						value = DataSourceValue.Google;
						break;
				}
				return value;
			}
		}
	}
	//----------------------------------------------------------------------------------
	namespace CommandManager
	{
		#region DataSourceType
		/// <summary>
		/// Command for the data source type
		/// </summary>
		[Serializable()]
		public sealed class DataSourceType : ShuttleCommand
		{
			#region declarations

			private short _value;
			#endregion

			#region constructors

			//-----------------------------------------------
			//Explanation: 
			//  default constructor
			//-----------------------------------------------
			public DataSourceType()
			{
				objLog.Debug("Default Constructor Called");
			}

			//-----------------------------------------------
			//Explanation: 
			//  loaded constructor calls setter of Value property
			//  invalid values are dealt inside the Value property
			//-----------------------------------------------
			public DataSourceType(short pValue)
			{
				objLog.Debug("Loaded Constructor Called");
				Value = pValue;
			}
			#endregion

			#region properties

			//-----------------------------------------------
			//Explanation: 
			//  If value is not in a valid range then it is sent to 0 which is the default data access type
			//-----------------------------------------------
			public short Value
			{
				get { return _value; }
				set {
					// Out-of-range values fall back to 0, so for example 7 becomes 0. The
					// data-changed flag is raised only when the clamped value differs from the
					// stored one.
					if ((value < 0) || (value > 3)) {
						value = 0;
					}
					if (value != _value) {
						ShuttleFile.TxScript.DataChanged = true;
					}
					_value = value;
				}
			}
			#endregion

			#region method overrides

			//-----------------------------------------------
			//Explanation: 
			//  used to compare two object types. If equal then return true otherwise false
			//-----------------------------------------------
			public override bool Equals(object pobjTemp)
			{
				// Equality is by type only, so any two DataSourceType commands compare equal. The
				// command list relies on this to find "the" data source command. Passing null
				// throws instead of returning false.
				if (pobjTemp.GetType() != GetType()) {
					return false;
				} else {
					return true;
				}
			}

			/// <summary>
			/// A constant hash keeps equal-by-type objects consistent with Equals; all instances
			/// fall into one hash bucket.
			/// </summary>
			public override int GetHashCode()
			{
				return 0;
			}

			//-----------------------------------------------
			//Explanation: 
			//  interprets the command string depending upon the command string
			//-----------------------------------------------
			public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
			{
				objLog.Debug("Parsing the command. MsExcel-0, MsAccess-1, DataForms-2");
				LineNo = plngLineNo;
				IndentLevel = pintIndentLevel;
				ErrorneousText[0] = string.Empty;
				// Matching is by substring and checked in this order, so a line containing both
				// "excel" and "access" becomes 0. Only "xmlforms" selects 2; a line with just
				// "xml" is an error.
				if (pstrCmd.IndexOf("excel", StringComparison.InvariantCultureIgnoreCase) >= 0) {
					_value = 0;
				} else if (pstrCmd.IndexOf("access", StringComparison.InvariantCultureIgnoreCase) >= 0) {
					_value = 1;
				} else if (pstrCmd.IndexOf("xmlforms", StringComparison.InvariantCultureIgnoreCase) >= 0) {
					_value = 2;
				} else if (pstrCmd.IndexOf("google", StringComparison.InvariantCultureIgnoreCase) >= 0) {
					_value = 3;
				} else {
					// Parse writes the field directly and skips the setter's range clamp. The -1
					// therefore survives to mark an invalid type, and ToString then writes "#DS"
					// with no name.
					_value = -1;
					ErrorneousText[0] = MetaDataResource.IDS_SyntaxError_DSInvalidType;
				}
			}

			//-----------------------------------------------
			//Explanation: 
			//  gets command string depending upon the Value
			//-----------------------------------------------
			public override string ToString()
			{
				objLog.Debug("Getting command string");
				string strVal = string.Empty;
				if (_value == 0) {
					strVal = "Microsoft Excel";
				} else if (_value == 1) {
					strVal = "Microsoft Access";
				} else if (_value == 2) {
					strVal = "xmlforms";
				} else if (_value == 3) {
					strVal = "GoogleSpreadSheet";
				}
				return "#DS" + strVal;
			}

			//-----------------------------------------------
			//Explanation: 
			//  sets the Enable flag of the command
			//-----------------------------------------------
			protected override void EnableCmd(bool pblnValue)
			{
				Enable = pblnValue;
			}
			#endregion

			private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		}
		#endregion

		#region GSpreadSheetIDCmd

		/// <summary>
		/// GSpreadSheetIDCmd
		/// </summary>
		[Serializable()]
		public sealed class GSpreadSheetIDCmd : ShuttleCommand
		{

			#region declarations

			private readonly string strCmdPrefix = "&GSpreadSheetID:";

			private string _value = string.Empty;

			#endregion

			#region constructors

			/// <summary>
			/// Default Constructor
			/// </summary>
			public GSpreadSheetIDCmd()
			{
				objLog.Debug("Default Constructor Called");
			}

			/// <summary>
			/// Constructor
			/// </summary>
			/// <param name="pValue">any sheetname</param>
			public GSpreadSheetIDCmd(string pValue)
			{
				objLog.Debug("Loaded Constructor Called");
				Value = pValue;
			}
			#endregion

			#region properties

			/// <summary>
			/// Value
			/// </summary>
			public string Value
			{
				get { return _value; }
				set {
					if (value != _value) {
						ShuttleFile.TxScript.DataChanged = true;
					}
					_value = value;
				}
			}

			#endregion

			#region method overrides

			/// <summary>
			/// Equals
			/// </summary>
			/// <param name="pobjTemp"></param>
			/// <returns></returns>
			public override bool Equals(object pobjTemp)
			{
				if (pobjTemp.GetType() != GetType()) {
					return false;
				} else {
					return true;
				}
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
			/// interprets the given command string and fills the properties
			/// </summary>
			/// <param name="pstrCmd"></param>
			/// <param name="plngLineNo"></param>
			/// <param name="pintIndentLevel"></param>
			public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
			{
				LineNo = plngLineNo;
				IndentLevel = pintIndentLevel;
				ErrorneousText[0] = string.Empty;
				// Everything after the "&GSpreadSheetID:" prefix is taken as is, untrimmed. A line
				// shorter than the prefix makes Substring throw.
				_value = pstrCmd.Substring(strCmdPrefix.Length);
			}

			/// <summary>
			/// gets the command string depending upon the internal values
			/// </summary>
			/// <returns></returns>
			public override string ToString()
			{
				objLog.Debug("Getting command string");
				return strCmdPrefix + _value;
			}

			/// <summary>
			/// sets the Enable flag of the command
			/// </summary>
			/// <param name="pblnValue"></param>
			protected override void EnableCmd(bool pblnValue)
			{
				Enable = pblnValue;
			}
			#endregion

			private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		}
		#endregion

		#region DatasourceNameCmd
		/// <summary>
		/// contains the name of the datasource as found in the recoding file
		/// </summary>
		[Serializable()]
		public sealed class DatasourceNameCmd : ShuttleCommand
		{
			#region declarations

			private string _filename = string.Empty;
			private string _fullFilename = string.Empty;
			#endregion

			#region constructors

			//-----------------------------------------------
			//Explanation: 
			//  default constructor
			//-----------------------------------------------
			public DatasourceNameCmd()
			{
			}

			//-----------------------------------------------
			//Explanation: 
			//  loaded constructor. sets the internal filename
			//-----------------------------------------------
			public DatasourceNameCmd(string pFileName)
			{
				_filename = pFileName;
			}
			#endregion

			#region properties

			//-----------------------------------------------
			//Explanation: 
			//  getter trims the internal filename and returns it to caller
			//  setter sets the internal filename to the new trimmed value
			//-----------------------------------------------
			public string Filename
			{
				get {
					// The getter trims and stores the result back, so reading the property
					// normalizes the field. The setter compares the untrimmed input, so "a "
					// against "a" still marks the script as changed.
					_filename = _filename.Trim();
					return _filename;
				}
				set {
					if (value != _filename) {
						ShuttleFile.TxScript.DataChanged = true;
					}
					// A null value throws on Trim after the changed flag may already have been
					// set.
					_filename = value.Trim();
				}
			}

			public string FullFilename
			{
				get { return _fullFilename; }
			}

			#endregion

			#region method overrides

			//-----------------------------------------------
			//Explanation: 
			//  used to compare two object types. If equal then return true otherwise false
			//-----------------------------------------------
			public override bool Equals(object pobjTemp)
			{
				if (pobjTemp.GetType() != GetType()) {
					return false;
				} else {
					return true;
				}
			}

			public override int GetHashCode()
			{
				return 0;
			}

			//-----------------------------------------------
			//Explanation: 
			//  parses the given command string and assigns the respective properties
			//-----------------------------------------------
			public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
			{
				objLog.Debug("Parsing the command - #F1");
				// The first three characters, the "#F1" tag, are cut off. The rest is stored
				// without trimming, unlike the setter, and FullFilename is left unchanged.
				_filename = pstrCmd.Substring(3);
				LineNo = plngLineNo;
				IndentLevel = pintIndentLevel;
			}

			//-----------------------------------------------
			//Explanation: 
			//  gets the command string
			//-----------------------------------------------
			public override string ToString()
			{
				objLog.Debug("Getting Command String -#F1");
				return "#F1" + _filename;
			}

			//-----------------------------------------------
			//Explanation: 
			//  sets the Enable flag of the command
			//-----------------------------------------------
			protected override void EnableCmd(bool pblnValue)
			{
				Enable = pblnValue;
			}
			#endregion

			private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		}
		#endregion

		#region RowSourceCmd
		/// <summary>
		/// contains the name of the row source (worksheet or database table)
		/// </summary>
		[Serializable()]
		public sealed class RowSourceCmd : ShuttleCommand
		{
			#region declarations

			private string _sheetName = string.Empty;
			private object _sheetObject = string.Empty;
			#endregion

			#region constructors

			//-----------------------------------------------
			//Explanation: 
			//  default constructor
			//-----------------------------------------------
			public RowSourceCmd()
			{
				objLog.Debug("Default Constructor Called");
			}

			//-----------------------------------------------
			//Explanation: 
			//  loaded constructor. sets the internal sheetname
			//-----------------------------------------------
			public RowSourceCmd(string pstrSheetName)
			{
				objLog.Debug("Overloaded Constructor Called");
				_sheetName = pstrSheetName;
			}
			#endregion

			#region properties

			//-----------------------------------------------
			//Explanation: 
			//  getter returns the SheetName
			//  setter sets the internal sheetname to the incoming value
			//-----------------------------------------------
			public string SheetName
			{
				get { return _sheetName; }
				set {
					if (value != _sheetName) {
						ShuttleFile.TxScript.DataChanged = true;
					}
					_sheetName = value;
				}
			}

			public object SheetObject
			{
				get { return _sheetObject; }
				set { _sheetObject = value; }
			}

			#endregion

			#region method overrides

			//-----------------------------------------------
			//Explanation: 
			//  used to compare two object types. If equal then return true otherwise false
			//-----------------------------------------------
			public override bool Equals(object pobjTemp)
			{
				if (pobjTemp.GetType() != GetType()) {
					return false;
				} else {
					return true;
				}
			}

			public override int GetHashCode()
			{
				return 0;
			}

			//-----------------------------------------------
			//Explanation: 
			//  parses the given command string and assigns the respective properties
			//-----------------------------------------------
			public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
			{
				objLog.Debug("Parsing the Command - Rowsource can be Worksheet/DatabaseTable");
				//reads the command text and accordingly fills the command properties
				_sheetName = pstrCmd.Substring(3);
				LineNo = plngLineNo;
				IndentLevel = pintIndentLevel;
			}

			//-----------------------------------------------
			//Explanation: 
			//  gets the command string
			//-----------------------------------------------
			public override string ToString()
			{
				objLog.Debug("Getting Command string - Rowsource can be Worksheet/DatabaseTable");
				// An empty sheet name writes no line at all; null tells the writer to skip this
				// command.
				if (_sheetName.Length > 0) {
					return "#S1" + _sheetName;
				} else {
					return null;
				}
			}

			//-----------------------------------------------
			//Explanation: 
			//  sets the Enable flag of the command
			//-----------------------------------------------
			protected override void EnableCmd(bool pblnValue)
			{
				Enable = pblnValue;
			}

			#endregion

			private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		}
		#endregion

		#region KC
		/// <summary>
		/// +KC flag command
		/// </summary>
		[Serializable()]
		public sealed class KC : ShuttleCommand
		{
			private bool _value;

			public KC()
			{
				objLog.Debug("Default Constructor Called - +KC");
			}

			public KC(bool pValue)
			{
				objLog.Debug("OverLoaded Constructor Called - +KC");
				Value = pValue;
			}

			public bool Value
			{
				get { return _value; }
				set { _value = value; }
			}

			public override bool Equals(object pobjTemp)
			{
				return pobjTemp.GetType() == GetType();
			}

			public override int GetHashCode()
			{
				return 0;
			}

			public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
			{
				objLog.Debug("Parsing the Command - +KC");
				LineNo = plngLineNo;
				IndentLevel = pintIndentLevel;
				// The flag's presence in the script is what sets it, so Parse ignores the line's
				// text.
				_value = true;
			}

			public override string ToString()
			{
				objLog.Debug("Getting Command String - +KC");
				// A cleared flag is not written back, so saving then reloading keeps it off.
				if (!_value) {
					return null;
				}
				return "+KC";
			}

			protected override void EnableCmd(bool pblnValue)
			{
				Enable = pblnValue;
			}

			private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		}
		#endregion

		#region NoProdServerWarning
		/// <summary>
		/// suppresses the production server warning
		/// </summary>
		[Serializable()]
		public sealed class NoProdServerWarning : ShuttleCommand
		{
			private bool _value;

			public NoProdServerWarning()
			{
				objLog.Debug("Default Constructor Called");
			}

			public NoProdServerWarning(bool pValue)
			{
				objLog.Debug("OverLoaded Constructor Called");
				Value = pValue;
			}

			public bool Value
			{
				get { return _value; }
				set { _value = value; }
			}

			public override bool Equals(object pobjTemp)
			{
				return pobjTemp.GetType() == GetType();
			}

			public override int GetHashCode()
			{
				return 0;
			}

			public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
			{
				objLog.Debug("Parsing the Command - No Prod Server Warning");
				LineNo = plngLineNo;
				IndentLevel = pintIndentLevel;
				_value = true;
			}

			public override string ToString()
			{
				objLog.Debug("Getting Command String - No Prod Server Warning");
				if (!_value) {
					return null;
				}
				return "&NoProductionServerWarning";
			}

			protected override void EnableCmd(bool pblnValue)
			{
				Enable = pblnValue;
			}

			private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		}
		#endregion

		#region ValidateRun
		/// <summary>
		/// marks the run as a validation run
		/// </summary>
		[Serializable()]
		public sealed class ValidateRun : ShuttleCommand
		{
			private bool _value;

			public ValidateRun()
			{
				objLog.Debug("Default Constructor Called");
			}

			public ValidateRun(bool pValue)
			{
				objLog.Debug("OverLoaded Constructor Called");
				Value = pValue;
			}

			public bool Value
			{
				get { return _value; }
				set { _value = value; }
			}

			public override bool Equals(object pobjTemp)
			{
				return pobjTemp.GetType() == GetType();
			}

			public override int GetHashCode()
			{
				return 0;
			}

			public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
			{
				objLog.Debug("Parsing the Command - ValidateRun");
				LineNo = plngLineNo;
				IndentLevel = pintIndentLevel;
				_value = true;
			}

			public override string ToString()
			{
				objLog.Debug("Getting Command String - ValidateRun");
				if (!_value) {
					return null;
				}
				return "&ValidateRun";
			}

			protected override void EnableCmd(bool pblnValue)
			{
				Enable = pblnValue;
			}

			private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		}
		#endregion

		#region EndSession
		/// <summary>
		/// number of the session after which the run ends
		/// </summary>
		[Serializable()]
		public sealed class EndSession : ShuttleCommand
		{
			private int _number = 1;

			public EndSession()
			{
				objLog.Debug("Default Constructor Called");
			}

			public EndSession(int pNumber)
			{
				objLog.Debug("OverLoaded Constructor Called");
				Number = pNumber;
			}

			// values less than 1 are set to 1
			public int Number
			{
				get { return _number; }
				set {
					if (value <= 0) {
						value = 1;
					}
					if (value != _number) {
						ShuttleFile.TxScript.DataChanged = true;
					}
					_number = value;
				}
			}

			public override bool Equals(object pobjTemp)
			{
				return pobjTemp.GetType() == GetType();
			}

			public override int GetHashCode()
			{
				return 0;
			}

			public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
			{
				objLog.Debug("Parsing the Command - &EndSession");
				// On a failed parse TryParse writes 0 into the field. The setter then raises it to
				// 1, and marks the data as changed when the stored value differs. For example,
				// "&EndSession:x" gives 1 and "&EndSession:3" gives 3.
				int.TryParse(pstrCmd.Substring(12), out _number);
				Number = _number;
				LineNo = plngLineNo;
				IndentLevel = pintIndentLevel;
			}

			public override string ToString()
			{
				objLog.Debug("Getting Command String - &EndSession");
				// The setter keeps the field at 1 or more, so this branch runs only if the field
				// was set some other way. It returns a bare "1" without the prefix.
				if (_number == 0) {
					return "1";
				}
				return "&EndSession:" + _number.ToString();
			}

			protected override void EnableCmd(bool pblnValue)
			{
				Enable = pblnValue;
			}

			private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		}
		#endregion

		#region StartRow
		/// <summary>
		/// first data row to process
		/// </summary>
		[Serializable()]
		public sealed class StartRow : ShuttleCommand
		{
			private long _number;

			public StartRow()
			{
				objLog.Debug("Default Constructor Called");
			}

			public StartRow(long pNumber)
			{
				objLog.Debug("OverLoaded Constructor Called");
				Number = pNumber;
			}

			// values less than 1 are set to 1
			public long Number
			{
				get { return _number; }
				set {
					if (value <= 0L) {
						value = 1L;
					}
					_number = value;
				}
			}

			public override bool Equals(object pobjTemp)
			{
				return pobjTemp.GetType() == GetType();
			}

			public override int GetHashCode()
			{
				return 0;
			}

			public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
			{
				objLog.Debug("Parsing the Command - StartRow");
				// A bad or non-positive number becomes 1 through the setter. Unlike EndSession,
				// the change is not flagged as a data change.
				long.TryParse(pstrCmd.Substring(3), out _number);
				Number = _number;
				LineNo = plngLineNo;
				IndentLevel = pintIndentLevel;
			}

			public override string ToString()
			{
				objLog.Debug("Getting Command string - StartRow");
				// The setter never stores 0, so after Parse or construction this branch does not
				// fire; only a default-constructed StartRow writes no line.
				if (_number == 0L) {
					return null;
				}
				return "+SR" + _number.ToString();
			}

			protected override void EnableCmd(bool pblnValue)
			{
				Enable = pblnValue;
			}

			private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		}
		#endregion

		#region StopAfterRow
		/// <summary>
		/// number of rows after which processing stops
		/// </summary>
		[Serializable()]
		public sealed class StopAfterRow : ShuttleCommand
		{
			private long _number;

			public StopAfterRow()
			{
				objLog.Debug("Default Constructor Called");
			}

			public StopAfterRow(long pNumber)
			{
				objLog.Debug("OverLoaded Constructor Called");
				Number = pNumber;
			}

			// negative values are set to 0
			public long Number
			{
				get { return _number; }
				set {
					// Zero and negatives both become 0, which the range constructor treats as "no
					// limit". The null branch in ToString therefore never fires, and "+SA0" is
					// always written.
					if (value <= 0L) {
						value = 0L;
					}
					_number = value;
				}
			}

			public override bool Equals(object pobjTemp)
			{
				return pobjTemp.GetType() == GetType();
			}

			public override int GetHashCode()
			{
				return 0;
			}

			public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
			{
				objLog.Debug("Parsing the Command - StopAfterRow");
				long.TryParse(pstrCmd.Substring(3), out _number);
				Number = _number;
				LineNo = plngLineNo;
				IndentLevel = pintIndentLevel;
			}

			public override string ToString()
			{
				objLog.Debug("Getting Command string - StopAfterRow");
				if (_number < 0L) {
					return null;
				}
				return "+SA" + _number.ToString();
			}

			protected override void EnableCmd(bool pblnValue)
			{
				Enable = pblnValue;
			}

			private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		}
		#endregion

		#region RangeOfRows
		/// <summary>
		/// range of data rows to process, as start:end
		/// </summary>
		[Serializable()]
		public sealed class RangeOfRows : ShuttleCommand
		{
			private string _range = string.Empty;

			public RangeOfRows()
			{
				objLog.Debug("Default Constructor Called");
			}

			public RangeOfRows(string pstrRange)
			{
				objLog.Debug("OverLoaded Constructor Called");
				_range = pstrRange;
			}

			// builds the range from the start row and the number of rows; 0 as end means no limit
			public RangeOfRows(long plngStartRow, long plngStopAfterRows)
			{
				objLog.Debug("OverLoaded Constructor Called");
				// End is start plus count minus one, so start 5 with 10 rows gives "5:14"; a count
				// of 0 or less gives "5:0".
				if (plngStopAfterRows > 0L) {
					_range = plngStartRow.ToString() + ":" + Convert.ToString(plngStartRow + plngStopAfterRows - 1L);
					return;
				}
				_range = plngStartRow.ToString() + ":0";
			}

			public string Range
			{
				get { return _range; }
				set { _range = value; }
			}

			public override bool Equals(object pobjTemp)
			{
				return pobjTemp.GetType() == GetType();
			}

			public override int GetHashCode()
			{
				return 0;
			}

			/// <summary>
			/// This command is never read from or written to a script line; it only carries the
			/// range set through the list.
			/// </summary>
			public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
			{
			}

			public override string ToString()
			{
				return null;
			}

			protected override void EnableCmd(bool pblnValue)
			{
				Enable = pblnValue;
			}

			private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		}
		#endregion

		#region SAPGuiRelease
		/// <summary>
		/// release of the GUI the recording was made with
		/// </summary>
		[Serializable()]
		public sealed class SAPGuiRelease : ShuttleCommand
		{
			private int _version;
			private string _versionString;

			public SAPGuiRelease()
			{
				objLog.Debug("Default Constructor Called");
			}

			public SAPGuiRelease(string pstrText)
			{
				objLog.Debug("OverLoaded Constructor Called");
				_versionString = pstrText;
				_version = UtilityFunctions.GetVal(pstrText);
			}

			public int Version
			{
				get { return _version; }
				set { _version = value; }
			}

			public string VersionString
			{
				get { return _versionString; }
				set { _versionString = value; }
			}

			public override bool Equals(object pobjTemp)
			{
				return pobjTemp.GetType() == GetType();
			}

			public override int GetHashCode()
			{
				return 0;
			}

			public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
			{
				objLog.Debug("Parsing the Command - SAP Gui release");
				_versionString = pstrCmd.Substring(3).Trim();
				// The version number is derived from the same trimmed text, so VersionString and
				// Version stay in step only when set through Parse or the text constructor.
				_version = UtilityFunctions.GetVal(pstrCmd.Substring(3).Trim());
				LineNo = plngLineNo;
				IndentLevel = pintIndentLevel;
			}

			public override string ToString()
			{
				objLog.Debug("Getting Command string - SAP Gui release");
				return "+RL" + _versionString;
			}

			protected override void EnableCmd(bool pblnValue)
			{
				Enable = pblnValue;
			}

			private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		}
		#endregion

		#region TxVersion
		/// <summary>
		/// version of the application that wrote the recording
		/// </summary>
		[Serializable()]
		public sealed class TxVersion : ShuttleCommand
		{
			private string _text = string.Empty;

			public TxVersion()
			{
				objLog.Debug("Default Constructor Called");
			}

			public TxVersion(string pText)
			{
				objLog.Debug("OverLoaded Constructor Called");
				_text = pText;
			}

			public string Text
			{
				get { return _text; }
				set { _text = value; }
			}

			public override bool Equals(object pobjTemp)
			{
				return pobjTemp.GetType() == GetType();
			}

			public override int GetHashCode()
			{
				return 0;
			}

			// an empty version is reported as a syntax error
			public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
			{
				objLog.Debug("Parsing the Command - Version of TxShuttle");
				_text = pstrCmd.Substring(3).Trim();
				LineNo = plngLineNo;
				IndentLevel = pintIndentLevel;
				// Errors from an earlier parse are cleared first, so a reparse with a non-empty
				// version drops a stale error.
				ClearErrorneousText();
				if (_text.Length == 0) {
					ErrorneousText[0] = string.Format(MetaDataResource.IDS_SyntaxError_TxVersion, string.Empty);
				}
			}

			public override string ToString()
			{
				objLog.Debug("Getting Command string - Version of TxShuttle");
				return "+TV" + _text;
			}

			protected override void EnableCmd(bool pblnValue)
			{
				Enable = pblnValue;
			}

			private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		}
		#endregion

		#region SAPTxnDesc
		/// <summary>
		/// description of the recorded transaction
		/// </summary>
		[Serializable()]
		public sealed class SAPTxnDesc : ShuttleCommand
		{
			private string _text = string.Empty;

			public SAPTxnDesc()
			{
				objLog.Debug("Default Constructor Called");
			}

			public SAPTxnDesc(string pText)
			{
				objLog.Debug("OverLoaded Constructor Called");
				_text = pText;
			}

			public string Text
			{
				get { return _text; }
				set { _text = value; }
			}

			public override bool Equals(object pobjTemp)
			{
				return pobjTemp.GetType() == GetType();
			}

			public override int GetHashCode()
			{
				return 0;
			}

			public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
			{
				objLog.Debug("Parsing the Command - Description of SAP Transaction");
				_text = pstrCmd.Substring(3);
				LineNo = plngLineNo;
				IndentLevel = pintIndentLevel;
			}

			public override string ToString()
			{
				objLog.Debug("Getting Command string - Description of SAP Transaction");
				return "+TT" + _text;
			}

			protected override void EnableCmd(bool pblnValue)
			{
				Enable = pblnValue;
			}

			private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		}
		#endregion

		#region TextRow
		/// <summary>
		/// comment/remarks row
		/// </summary>
		[Serializable()]
		public sealed class TextRow : ShuttleCommand
		{
			private string _text = string.Empty;

			public TextRow()
			{
				objLog.Debug("Default Constructor Called");
			}

			public TextRow(string pText)
			{
				objLog.Debug("OverLoaded Constructor Called");
				// The constructor adds a leading apostrophe, while Parse keeps the line exactly as
				// given. Text passed to the constructor should therefore not already carry it.
				_text = "'" + pText;
			}

			public string Text
			{
				get { return _text; }
				set { _text = value; }
			}

			public override bool Equals(object pobjTemp)
			{
				return pobjTemp.GetType() == GetType();
			}

			public override int GetHashCode()
			{
				return 0;
			}

			public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
			{
				objLog.Debug("Parsing the Command - TextRow is a comment/remarks row");
				_text = pstrCmd;
				LineNo = plngLineNo;
				IndentLevel = pintIndentLevel;
				// Marking the row as text is what lets the set's validity check treat it as a
				// comment.
				RowType = EnuRowType.TEXT_ROW;
			}

			public override string ToString()
			{
				objLog.Debug("Getting Command string - TextRow is a comment/remarks row");
				return _text;
			}

			protected override void EnableCmd(bool pblnValue)
			{
				Enable = pblnValue;
			}

			private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		}
		#endregion

		#region BapiCommand
		/// <summary>
		/// holds the serialized BAPI definition of the recording
		/// </summary>
		[Serializable()]
		public sealed class BapiCommand : ShuttleCommand
		{
			private string _text = string.Empty;

			public BapiCommand()
			{
				objLog.Debug("Default constructor called");
			}

			public BapiCommand(string strCommandText)
			{
				objLog.Debug("Overloaded constructor called");
				_text = strCommandText;
			}

			public string Text
			{
				get { return _text; }
				// Trim throws on null, so Text cannot be cleared by assigning null.
				set { _text = value.Trim(); }
			}

			public override bool Equals(object objTemp)
			{
				return objTemp.GetType() == GetType();
			}

			public override int GetHashCode()
			{
				return 0;
			}

			public override void Parse(string strCommandd, int intLineNo, int intIndentLevel)
			{
				objLog.Debug("Parsing the command - &BAPI:");
				// Six characters remove the "&BAPI:" tag. The remainder is stored untrimmed, while
				// the Text setter trims.
				_text = strCommandd.Substring(6);
				LineNo = intLineNo;
				IndentLevel = intIndentLevel;
				objLog.Debug("Parsed the command - &BAPI:");
			}

			public override string ToString()
			{
				objLog.Debug("Getting Command String - &BAPI");
				// A BAPI command with no text writes no line.
				if (string.IsNullOrEmpty(_text)) {
					return null;
				}
				return "&BAPI:" + _text;
			}

			private DataGridViewCellStyle GetScreenCellStyle()
			{
				objLog.Debug("Setting Data grid view cell style");
				DataGridViewCellStyle cellStyle = new DataGridViewCellStyle();
				Font cellFont = new Font("Tahoma", 11f, FontStyle.Bold, GraphicsUnit.Pixel);
				cellStyle.BackColor = Color.FromArgb(89, 129, 187);
				cellStyle.SelectionBackColor = Color.FromArgb(0, 218, 237);
				cellStyle.Font = cellFont;
				cellStyle.ForeColor = Color.FromArgb(240, 240, 240);
				cellStyle.SelectionForeColor = Color.FromArgb(0, 0, 0);
				objLog.Debug("Setting Data grid view cell style : Success");
				return cellStyle;
			}

			private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		}
		#endregion
	}

	namespace ShuttleFile
	{
		//-----------------------------------------------
		//Class: ShuttleEngine.ShuttleFile.ShuttleCmdSet
		//Explanation: 
		//  adding or modifying commands to the existing collection of commands
		//  commands are stored in an arraylist
		//-----------------------------------------------
		#region ShuttleCommandSet

		[Serializable()]
		internal sealed class ShuttleCmdSet
		{

			#region declarations

			/// <summary>
			/// array denoting internal ordering of the commands
			/// </summary>
			private ArrayList mobjArrCmd;
			/// <summary>
			/// holds BAPI command text. Used for BD command also.
			/// </summary>
			private Bapi mobjBapiXmlObject;

			/// <summary>
			/// If in a recording if a clock mapper sheet is present the MappingPattern object is formed along with timing details
			/// </summary>
			private MappingPatternType mobjMappingPattern;
			private MapperSheetType _mapperSheetType;
			private Dictionary<string, bool> mIfConditionDictionary = new Dictionary<string, bool>();

			//Dictionary to hold the Invalid log entry
			private ArrayList objInvalidLogList = new ArrayList();
			//Dictionary to hold the skipped data log entries
			private Dictionary<string, string> _objInvaliddataLog = new Dictionary<string, string>();
			#endregion

			#region constructors

			//-----------------------------------------------
			//Explanation: 
			//  loaded constructor
			//-----------------------------------------------
			internal ShuttleCmdSet(ref ArrayList pobjArrayList)
			{
				// The list is shared with the caller, not copied; changes made through this set
				// are seen by whoever passed it in.
				mobjArrCmd = pobjArrayList;
			}
			#endregion

			#region properties

			public MapperSheetType MapperSheetType
			{
				get { return _mapperSheetType; }
				set { _mapperSheetType = value; }
			}

			//-----------------------------------------------
			//Explanation: 
			//  property to retrieve list. used by other classes to get commands
			//-----------------------------------------------
			internal ArrayList CommandArray
			{
				get { return mobjArrCmd; }
				set { mobjArrCmd = value; }
			}

			//-----------------------------------------------
			//Explanation: 
			//  property to retrieve/populate MappingPattern object 
			//  this is used by the reecoing file loader to get the clock mapper sheet if present
			//-----------------------------------------------
			internal MappingPatternType MappingPattern
			{
				get { return mobjMappingPattern; }
				set { mobjMappingPattern = value; }
			}

			internal Bapi BapiXmlObject
			{
				get { return mobjBapiXmlObject; }
				set { mobjBapiXmlObject = value; }
			}

			#endregion
			//-----------------------------------------------
			//Procedure: ShuttleEngine.ShuttleFile.ShuttleCmdSet.ModifyCommand
			//Explanation: 
			//  modifies the incoming command by getting the ShuttleCommand object
			//  removes and reinserts the new command after retrieveing the index of the existing one in the commandarray
			//-----------------------------------------------
			#region method overrides

			internal void ModifyCommand(string pstrCommandName, bool pblnbyPassCommandinBapi)
			{
				objLog.Debug("Modify command in command list");
				int intIndex = -1;
				ShuttleCommand objNewCmd = ShuttleCommand.GetCommandObject(pstrCommandName, 0, 0, 0);
				//if bypass is requested and the command is a BD command, it is not modified
				if (pblnbyPassCommandinBapi) {
					// With bypass requested, a BD command is logged and left as it is. The list is
					// neither searched nor changed.
					if (objNewCmd is BD) {
						objLog.Error(string.Format("Command {0} can not be modified", pstrCommandName));
						return;
					}
				}
				// Every command's Equals compares only the runtime type, so IndexOf finds the
				// first command of the same type, whatever its value. At most one command per type
				// is replaced, and a type not yet in the list is appended at the end.
				intIndex = mobjArrCmd.IndexOf(objNewCmd, 0);
				//if command can not be found then add at the end of the list otherwise insert command into the determined index
				if (intIndex == -1) {
					mobjArrCmd.Add(objNewCmd);
				} else {
					// Removing and inserting at the same index keeps the command's position in the
					// script order; the old object is dropped, not updated.
					mobjArrCmd.RemoveAt(intIndex);
					mobjArrCmd.Insert(intIndex, objNewCmd);
				}
				objLog.Debug(string.Format("Command {0} is modified in the command list", pstrCommandName));
			}

			//-----------------------------------------------
			//Procedure: ShuttleEngine.ShuttleFile.ShuttleCmdSet.AddCommand
			//Explanation: 
			//  gets the respective ShuttleCommand object and adds it to the commandarray at or at the end of the list
			//-----------------------------------------------
			internal void AddCommand(string pstrCmd, int pintLineNo, int pintInsertPosition, ref int pintIndentLevel, ref int pintDoIndentLevel)
			{
				objLog.Debug("Adding command into commandlist");
				ShuttleCommand objNewCmd = ShuttleCommand.GetCommandObject(pstrCmd, pintLineNo, pintIndentLevel, pintDoIndentLevel);
				if (objNewCmd is BapiCommand) {
					BapiCommand bcmd = objNewCmd as BapiCommand;
					// The deserialized BAPI object is put into the list ahead of the BapiCommand
					// itself and always at the end, even when an insert position is given. The
					// list can therefore hold non-command objects, and the index of what follows
					// shifts by one.
					mobjArrCmd.Add(Controller.DeserializeToObject(bcmd.Text) as Bapi);
				}
				// An insert position of -1 means append; any other value must be between 0 and the
				// current count, or ArrayList.Insert throws.
				if (pintInsertPosition == -1) {
					mobjArrCmd.Add(objNewCmd);
				} else {
					mobjArrCmd.Insert(pintInsertPosition, objNewCmd);
				}
				objLog.Debug("command added: " + pstrCmd);
			}

			//-----------------------------------------------
			//Procedure: ShuttleEngine.ShuttleFile.ShuttleCmdSet.IsCommandSetValid
			//Explanation: 
			//  checks if the commandarray contains only comment rows or no command at all
			//  based on that returns true (valid) or false (invalid)
			//-----------------------------------------------
			internal bool IsCommandSetValid()
			{
				objLog.Debug("Checking if commandlist contains any command");
				//if datasource command is not present mark this as invalid
				if (mobjArrCmd.IndexOf(new DatasourceNameCmd(), 0) == -1) {
					return false;
				}
				// The datasource check above means the list already holds a non-TextRow, so in
				// practice this loop returns true once it reaches that command. The loop casts
				// every element to ShuttleCommand, so the list must hold only commands when it
				// runs.
				foreach ( ShuttleCommand ocmd in mobjArrCmd ) {
					if (!(ocmd is TextRow)) {
						return true;
					}
				}
				return false;
			}

			//-----------------------------------------------
			//Procedure: ShuttleEngine.ShuttleFile.ShuttleCmdSet.AddRangeCommand
			//Explanation: 
			//  modifies the RangeOfRRows commands range property
			//-----------------------------------------------
			internal void AddRangeCommand(string pstrRangeOfRows)
			{
				objLog.Debug("Adding Range command to command list");
				// RangeOfRows matches by type alone, so this updates the one existing range
				// command rather than adding a second.
				int intIndex = mobjArrCmd.IndexOf(new RangeOfRows());
				if (intIndex == -1) {
					mobjArrCmd.Add(new RangeOfRows(pstrRangeOfRows));
					return;
				}
				((RangeOfRows)(mobjArrCmd[intIndex])).Range = pstrRangeOfRows;
			}
			#endregion

			private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		}
		#endregion

		//Snapshot of Shuttle
		[Serializable()]
		internal class ShuttleSnapShot
		{
			#region Declarations
			private string mstrFileName = string.Empty;
			private bool mblnDataChanged;
			private bool mblnMapperDataChanged;
			private ArrayList mobjCommandList;
			private ArrayList mobjSyntaxError;
			#endregion

			#region Properties

			public bool BlnDataChanged
			{
				get { return mblnDataChanged; }
				set { mblnDataChanged = value; }
			}

			public bool BlnMapperDataChanged
			{
				get { return mblnMapperDataChanged; }
				set { mblnMapperDataChanged = value; }
			}

			public ArrayList ObjCommandList
			{
				get { return mobjCommandList; }
				set { mobjCommandList = value; }
			}

			public string StrFileName
			{
				get { return mstrFileName; }
				set { mstrFileName = value; }
			}

			public ArrayList ObjSyntaxError
			{
				get { return mobjSyntaxError; }
				set { mobjSyntaxError = value; }
			}
			#endregion
		}
	}
}
