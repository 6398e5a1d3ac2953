using System;


namespace DalbeTia.Proxies
{
#pragma warning disable
	public partial class SAPContext
	{
		/// <summary>
		/// The single connection that every RFC wrapper below uses. The constructor stores it
		/// without opening it. Because the field is public, a caller can replace it, and the next
		/// wrapper call will then use the new connection.
		/// </summary>
		public ERPConnect.R3Connection Connection;

		/// <summary>
		/// Reads a remote table through one of two function modules, chosen by the last argument.
		/// The method returns nothing, so the caller reads the results from the DATA, FIELDS and
		/// OPTIONS table objects it passed in, which are bound to the call.
		/// </summary>
		public void RFC_READ_TABLE(string DELIMITER,string WFM_DISTINCT,string WFM_FIX,string NO_DATA,string QUERY_TABLE,int ROWCOUNT,int ROWSKIPS,DATATable datatable,FIELDSTable fieldstable,WHERECLAUSETable optionstable, bool pblnUsing_Talberen_FM)
		{
			// Every wrapper starts this way: if the ping fails, the connection is opened. A caller
			// never has to open the connection first, and a closed connection is reopened before
			// the function object is created from it.
			if (!(Connection.Ping())) { Connection.Open(); }
			ERPConnect.RFCFunction func=null;
            // true selects the /WINSHTL/ module and false selects the standard RFC_READ_TABLE.
            if (pblnUsing_Talberen_FM)
            {
                func = Connection.CreateFunction("/WINSHTL/TXC_RFC_READ_TABLE");
            }
            else
            {
                func=Connection.CreateFunction("RFC_READ_TABLE");
            }
			func.Exports["DELIMITER"].ParamValue=(object)DELIMITER;
            // DISTINCT and FIX are written only for the /WINSHTL/ module, so WFM_DISTINCT and
            // WFM_FIX are ignored when the standard function is called.
            if (pblnUsing_Talberen_FM)
            {
                func.Exports["DISTINCT"].ParamValue = (object)WFM_DISTINCT;
                func.Exports["FIX"].ParamValue      = (object)WFM_FIX;
            }
			func.Exports["NO_DATA"].ParamValue=(object)NO_DATA;
			func.Exports["QUERY_TABLE"].ParamValue=(object)QUERY_TABLE;
			func.Exports["ROWCOUNT"].ParamValue=(object)ROWCOUNT;
			func.Exports["ROWSKIPS"].ParamValue=(object)ROWSKIPS;
			// Each wrapper table is renamed to the parameter it fills before it replaces the
			// function's table under that key, so the bound table and its slot carry the same
			// name. The same rename-then-assign pair recurs in the methods below.
			datatable.Table.Name="DATA";
			func.Tables["DATA"]=datatable.Table;
			fieldstable.Table.Name="FIELDS";
			func.Tables["FIELDS"]=fieldstable.Table;
			optionstable.Table.Name="OPTIONS";
			func.Tables["OPTIONS"]=optionstable.Table;
			// No import is read afterwards, so everything the call returns arrives only in the
			// three bound tables.
			func.Execute();
		}

		/// <summary>
		/// Fetches the parameter list of the function named FUNCNAME into the caller's PARAMS
		/// table.
		/// </summary>
		public void RFC_GET_FUNCTION_INTERFACE(string FUNCNAME, string LANGUAGE, string NONE_UNICODE_LENGTH, GETINTERFACEPARAMSTable GETINTERFACEPARAMS)
		{
			if(!(Connection.Ping())) { Connection.Open(); }
			ERPConnect.RFCFunction func = Connection.CreateFunction("RFC_GET_FUNCTION_INTERFACE");
			func.Exports["FUNCNAME"].ParamValue				  = FUNCNAME;
			func.Exports["LANGUAGE"].ParamValue				  = LANGUAGE;
			// NONE_UNICODE_LENGTH is set only when the function exposes exactly three exports.
			// With any other count the argument is ignored and that export name is never looked
			// up.
			if (func.Exports.Count == 3)
			{
				func.Exports["NONE_UNICODE_LENGTH"].ParamValue = NONE_UNICODE_LENGTH;
			}
			GETINTERFACEPARAMS.Table.Name			= "PARAMS";
			func.Tables["PARAMS"]						= GETINTERFACEPARAMS.Table;
			func.Execute();
		}

		/// <summary>
		/// Sends an authorization object, a user and ten field/value pairs, with each FIELDn paired
		/// with VALUEn by position.
		/// </summary>
		public void AUTHORITY_CHECK(string FIELD1, string FIELD2, string FIELD3, string FIELD4, string FIELD5, string FIELD6, string FIELD7, string FIELD8, string FIELD9, string FIELD10, string OBJECT1, string USER, string VALUE1, string VALUE2, string VALUE3, string VALUE4, string VALUE5, string VALUE6, string VALUE7, string VALUE8, string VALUE9, string VALUE10)
		{
			if(!(Connection.Ping())) { Connection.Open(); }
			ERPConnect.RFCFunction func = Connection.CreateFunction("AUTHORITY_CHECK");
			func.Exports["FIELD1"].ParamValue					= FIELD1;
			func.Exports["FIELD2"].ParamValue					= FIELD2;
			func.Exports["FIELD3"].ParamValue					= FIELD3;
			func.Exports["FIELD4"].ParamValue					= FIELD4;
			func.Exports["FIELD5"].ParamValue					= FIELD5;
			func.Exports["FIELD6"].ParamValue					= FIELD6;
			func.Exports["FIELD7"].ParamValue					= FIELD7;
			func.Exports["FIELD8"].ParamValue					= FIELD8;
			func.Exports["FIELD9"].ParamValue					= FIELD9;
			func.Exports["FIELD10"].ParamValue					= FIELD10;
			// The C# argument is named OBJECT1, but the export it fills is OBJECT.
			func.Exports["OBJECT"].ParamValue					= OBJECT1;
			func.Exports["USER"].ParamValue						= USER;
			func.Exports["VALUE1"].ParamValue					= VALUE1;
			func.Exports["VALUE2"].ParamValue					= VALUE2;
			func.Exports["VALUE3"].ParamValue					= VALUE3;
			func.Exports["VALUE4"].ParamValue					= VALUE4;
			func.Exports["VALUE5"].ParamValue					= VALUE5;
			func.Exports["VALUE6"].ParamValue					= VALUE6;
			func.Exports["VALUE7"].ParamValue					= VALUE7;
			func.Exports["VALUE8"].ParamValue					= VALUE8;
			func.Exports["VALUE9"].ParamValue					= VALUE9;
			func.Exports["VALUE10"].ParamValue					= VALUE10;
			// No import is read after the call, so the only outcome that can reach the caller from
			// here is an exception thrown by Execute.
			func.Execute();
			
		}

		// This RFC has no documentation.
		public void RHF4_RFC_FIELD_VALUE_REQUEST(string CALLBACK_FORM,string CALLBACK_PROGRAM,string CBK_OTYPE,string CBK_PLVAR,string CBK_TITLE,string DISPLAY,string DYNPNR,string DYNPPROG,string DYNPROFIELD,string FIELDNAME,string MULTIPLE_CHOICE,string RETURN_ALL_FIELDS,string SEARCHHELP,string SHLPPARAM,int STEPL,string SUPPRESS_RECORDLIST,string TABNAME,string VALUE1,INTERFACETable1 INTERFACE1,RETURN_TABTable return_tabtable)
		{
			if(!(Connection.Ping())) { Connection.Open(); }
			// Unlike the wrappers above, this one walks the function's own parameter lists and
			// sets only the names it recognises. An export the function lacks is simply never
			// visited, and an export the switch does not name keeps whatever value the library
			// gave it.
			ERPConnect.RFCFunction func = Connection.CreateFunction("RHF4_RFC_FIELD_VALUE_REQUEST");
			//Check EXPORTS collection
            foreach (ERPConnect.RFCParameter objParameter in func.Exports)
            {
                // Names are upper-cased with the invariant culture, so a lower- or mixed-case
                // parameter name still matches the uppercase case labels.
                switch (objParameter.Name.ToUpperInvariant())
                {
                    case "CALLBACK_FORM":
                        {
                            objParameter.ParamValue = CALLBACK_FORM;
                            break;
                        }
                    case "CALLBACK_PROGRAM":
                        {
                            objParameter.ParamValue = CALLBACK_PROGRAM;
                            break;
                        }
                    case "CBK_OTYPE":
                        {
                            objParameter.ParamValue = CBK_OTYPE;
                            break;
                        }
                    case "CBK_PLVAR":
                        {
                            objParameter.ParamValue = CBK_PLVAR;
                            break;
                        }
                    case "CBK_TITLE":
                        {
                            objParameter.ParamValue = CBK_TITLE;
                            break;
                        }
                    case "DISPLAY":
                        {
                            objParameter.ParamValue = DISPLAY;
                            break;
                        }
                    case "DYNPNR":
                        {
                            objParameter.ParamValue = DYNPNR;
                            break;
                        }
                    case "DYNPPROG":
                        {
                            objParameter.ParamValue = DYNPPROG;
                            break;
                        }
                    case "DYNPROFIELD":
                        {
                            objParameter.ParamValue = DYNPROFIELD;
                            break;
                        }
                    case "FIELDNAME":
                        {
                            objParameter.ParamValue = FIELDNAME;
                            break;
                        }
                    case "MULTIPLE_CHOICE":
                        {
                            objParameter.ParamValue = MULTIPLE_CHOICE;
                            break;
                        }
                    case "RETURN_ALL_FIELDS":
                        {
                            objParameter.ParamValue = RETURN_ALL_FIELDS;
                            break;
                        }
                    case "SEARCHHELP":
                        {
                            objParameter.ParamValue = SEARCHHELP;
                            break;
                        }
                    case "SHLPPARAM":
                        {
                            objParameter.ParamValue = SHLPPARAM;
                            break;
                        }
                    // STEPL is the only int argument and is assigned as a boxed int; every other
                    // export here receives a string.
                    case "STEPL":
                        {
                            objParameter.ParamValue = STEPL;
                            break;
                        }
                    case "SUPPRESS_RECORDLIST":
                        {
                            objParameter.ParamValue = SUPPRESS_RECORDLIST;
                            break;
                        }
                    case "TABNAME":
                        {
                            objParameter.ParamValue = TABNAME;
                            break;
                        }
                    // The export named VALUE takes the VALUE1 argument.
                    case "VALUE":
                        {
                            objParameter.ParamValue = VALUE1;
                            break;
                        }
                }
            }

            // Tables are walked by index so a matched slot can be overwritten through the indexer.
            // INTERFACE1 and return_tabtable are attached only if the function lists a table of
            // that name; otherwise they play no part in the call.
            for (int intIterator = 0; intIterator < func.Tables.Count; intIterator++)
            {
                switch (func.Tables[intIterator].Name.ToUpperInvariant())
                {
                    case "INTERFACE":
                        {
                            INTERFACE1.Table.Name = "INTERFACE";
                            func.Tables[intIterator] = INTERFACE1.Table;
                            break;
                        }
                    case "RETURN_TAB":
                        {
                            return_tabtable.Table.Name = "RETURN_TAB";
                            func.Tables[intIterator] = return_tabtable.Table;
                            break;
                        }
                }
            }
            func.Execute();
		}

		// This RFC has no documentation.
		public void _WINSHTL_TXA_RFC_READ_ACCESS(out int RETURN1,string TXACL,string TXALV,string TXALVTEXT,string TXANM,string TXATC)
		{
			if(!(Connection.Ping())) { Connection.Open(); }
			// Sends five string exports and hands back the RETURN import through RETURN1.
			ERPConnect.RFCFunction func = Connection.CreateFunction("/WINSHTL/TXA_RFC_READ_ACCESS");
			func.Exports["TXACL"].ParamValue					= TXACL;
			func.Exports["TXALV"].ParamValue					= TXALV;
			func.Exports["TXALVTEXT"].ParamValue				= TXALVTEXT;
			func.Exports["TXANM"].ParamValue					= TXANM;
			func.Exports["TXATC"].ParamValue					= TXATC;
			func.Execute();
			// RETURN is unboxed straight to int, so this cast throws InvalidCastException if the
			// library returns any other type for that import.
			RETURN1											= (int)func.Imports["RETURN"].ParamValue;
		}

		// This RFC has no documentation.
		public void _WINSHTL_TXU_RFC_WRITE_AUDIT(out int RETURN1,string TXCED,string TXCET,string TXUCL,string TXULV,string TXULVTEXT,string TXUNM,string TXURC,string TXUTC)
		{
			if(!(Connection.Ping())) { Connection.Open(); }
			// Has the same shape as the read above: eight string exports go in, and the int RETURN
			// import comes back through RETURN1.
			ERPConnect.RFCFunction func = Connection.CreateFunction("/WINSHTL/TXU_RFC_WRITE_AUDIT");
			func.Exports["TXCED"].ParamValue					= TXCED;
			func.Exports["TXCET"].ParamValue					= TXCET;
			func.Exports["TXUCL"].ParamValue					= TXUCL;
			func.Exports["TXULV"].ParamValue					= TXULV;
			func.Exports["TXULVTEXT"].ParamValue				= TXULVTEXT;
			func.Exports["TXUNM"].ParamValue					= TXUNM;
			func.Exports["TXURC"].ParamValue					= TXURC;
			func.Exports["TXUTC"].ParamValue					= TXUTC;
			func.Execute();
			RETURN1											= (int)func.Imports["RETURN"].ParamValue;
		}

		// This RFC has no documentation.
		public int RFC_GET_STRUCTURE_DEFINITION(FIELDSTable1 pobjFieldsTable, out int TABLENGTH,string TABNAME,string UCLEN, FIELDSTable1 fieldstable,string strFieldName)
		{
			// Fills pobjFieldsTable with the field list of TABNAME and sends TABLENGTH out. It
			// then returns the INTLENGTH of the row whose FIELDNAME equals strFieldName, or -1.
			if(!(Connection.Ping())) { Connection.Open(); }
			// -1 is what the method returns when no row matches, including when the call brings
			// back no rows at all.
			int copiedIntLength = -1;
			// dt is the caller's pobjFieldsTable itself, so the rows the call fills stay visible
			// to the caller after the method returns.
			FIELDSTable1 dt = pobjFieldsTable;
			ERPConnect.RFCFunction func = Connection.CreateFunction("RFC_GET_STRUCTURE_DEFINITION");
			func.Exports["TABNAME"].ParamValue					= TABNAME;
			dt.Table.Name							= "FIELDS";
			func.Tables["FIELDS"]					= dt.Table;
			func.Execute();
			TABLENGTH											= (int)func.Imports["TABLENGTH"].ParamValue;
			for (int iterator = 0; iterator < dt.RowCount; iterator++)
			{
				// The comparison ignores case. With strFieldName "name" and rows "ID", "NAME", the
				// loop stops at the second row and returns its INTLENGTH; only the first match
				// counts. A null strFieldName throws NullReferenceException at ToUpperInvariant.
				if (strFieldName.ToUpperInvariant().Equals(dt.Rows[iterator].FIELDNAME, StringComparison.InvariantCultureIgnoreCase))
				{
					copiedIntLength = dt.Rows[iterator].INTLENGTH;
					break;
				}
			}
			return (copiedIntLength);
		}

		// This RFC has no documentation.
		public int RFC_CALL_TRANSACTION_USING(string MODE,string TCODE,BDCDATATable bt_datatable,L_ERRORSTable l_errorstable)
		{
			if(!(Connection.Ping())) { Connection.Open(); }
			// Returns the SUBRC import unboxed to int. Any rows the function writes to L_ERRORS
			// come back in the caller's table.
			ERPConnect.RFCFunction func = Connection.CreateFunction("RFC_CALL_TRANSACTION_USING");
			func.Exports["MODE"].ParamValue					= MODE;
			func.Exports["TCODE"].ParamValue					= TCODE;
			bt_datatable.Table.Name				= "BT_DATA";
			func.Tables["BT_DATA"]				= bt_datatable.Table;
			l_errorstable.Table.Name				= "L_ERRORS";
			func.Tables["L_ERRORS"]				= l_errorstable.Table;
			func.Execute();
			return (int)func.Imports["SUBRC"].ParamValue;

		}

		// This RFC has no documentation.
		public int Z_WS_TX_FM_0001(out string MSGID,out string MSGNO,out string MSGTX,out string MSGTY,out string MSGV1,out string MSGV2,out string MSGV3,out string MSGV4,CNTSVARSStructureTable CNTSVARS,string FBFUN,string FBLOG,string FBREC,string FBREF,string FKTE,string MODE,string NEUCOM,string TCODE,string UPDMODE,string WAIT,BDCDATATable bdcdatatable,MESSTABTable bdcmsgstable,BDCDATATable chkdatatable,CNTDPFLDTable cntdpfldtable,CNTDPFORTable cntdpfortable,CNTDPPROTable cntdpprotable,CNTDPTABTable cntdptabtable,CNTRLPARTable cntrlpartable,CNTRLVARTable cntrlvartable,CNTRLVERTable cntrlvertable,FBPARTable fbpartable,BDCDATATable outdatatable)
		{
			if(!(Connection.Ping())) { Connection.Open(); }
			ERPConnect.RFCFunction func = Connection.CreateFunction("Z_WS_TX_FM_0001");
			CNTSVARS.Table.Name						= "CNTSVARS";
			// CNTSVARS is sent as the value of a single export rather than through Tables. It is
			// still renamed first, like the bound tables.
			func.Exports["CNTSVARS"].ParamValue				= CNTSVARS.Table;
			func.Exports["FBFUN"].ParamValue					= FBFUN;
			func.Exports["FBLOG"].ParamValue					= FBLOG;
			func.Exports["FBREC"].ParamValue					= FBREC;
			func.Exports["FBREF"].ParamValue					= FBREF;
			func.Exports["FKTE"].ParamValue					= FKTE;
			func.Exports["MODE"].ParamValue					= MODE;
			func.Exports["NEUCOM"].ParamValue					= NEUCOM;
			func.Exports["TCODE"].ParamValue					= TCODE;
			func.Exports["UPDMODE"].ParamValue				= UPDMODE;
			func.Exports["WAIT"].ParamValue					= WAIT;
			bdcdatatable.Table.Name					= "BDCDATA";
			func.Tables["BDCDATA"]					= bdcdatatable.Table;
			bdcmsgstable.Table.Name					= "BDCMSGS";
			func.Tables["BDCMSGS"]					= bdcmsgstable.Table;
			chkdatatable.Table.Name					= "CHKDATA";
			func.Tables["CHKDATA"]					= chkdatatable.Table;
			cntdpfldtable.Table.Name					= "CNTDPFLD";
			func.Tables["CNTDPFLD"]					= cntdpfldtable.Table;
			cntdpfortable.Table.Name					= "CNTDPFOR";
			func.Tables["CNTDPFOR"]					= cntdpfortable.Table;
			cntdpprotable.Table.Name					= "CNTDPPRO";
			func.Tables["CNTDPPRO"]					= cntdpprotable.Table;
			cntdptabtable.Table.Name					= "CNTDPTAB";
			func.Tables["CNTDPTAB"]					= cntdptabtable.Table;
			cntrlpartable.Table.Name					= "CNTRLPAR";
			func.Tables["CNTRLPAR"]					= cntrlpartable.Table;
			cntrlvartable.Table.Name					= "CNTRLVAR";
			func.Tables["CNTRLVAR"]					= cntrlvartable.Table;
			cntrlvertable.Table.Name					= "CNTRLVER";
			func.Tables["CNTRLVER"]					= cntrlvertable.Table;
			fbpartable.Table.Name					= "FBPAR";
			func.Tables["FBPAR"]						= fbpartable.Table;
			outdatatable.Table.Name					= "OUTDATA";
			func.Tables["OUTDATA"]					= outdatatable.Table;
			func.Execute();
			// After the call, the eight message fields are cast straight to string into the out
			// parameters, and SUBRC becomes the return value.
			MSGID											= (string)func.Imports["MSGID"].ParamValue;
			MSGNO											= (string)func.Imports["MSGNO"].ParamValue;
			MSGTX											= (string)func.Imports["MSGTX"].ParamValue;
			MSGTY											= (string)func.Imports["MSGTY"].ParamValue;
			MSGV1											= (string)func.Imports["MSGV1"].ParamValue;
			MSGV2											= (string)func.Imports["MSGV2"].ParamValue;
			MSGV3											= (string)func.Imports["MSGV3"].ParamValue;
			MSGV4											= (string)func.Imports["MSGV4"].ParamValue;
			return (int)func.Imports["SUBRC"].ParamValue;
		}

		// This RFC has no documentation.
		public int SWFMOD_F4_DTEL_GET_VALUES_TXT(out int EV_MAX_VALUE,string IV_BLOCK_SIZE,string IV_DTEL_OR_FIELD,string IV_MATCH_BY_PART,string IV_SEARCH_NAME,string IV_START_INDEX_CODE,string IV_START_INDEX_TEXT,string IV_WHICH_MECHANISM,ET_FIELDSTable et_fieldstable,ET_MESSAGE_LINESTable et_message_linestable,ET_MESSAGE_STRUCTTable et_message_structtable,ET_VALUES_TEXTSTable et_values_textstable)
		{
			if(!(Connection.Ping())) { Connection.Open(); }
			ERPConnect.RFCFunction func = Connection.CreateFunction("SWFMOD_F4_DTEL_GET_VALUES_TXT");
			// All seven inputs are passed as the strings the caller gave, including the block size
			// and start indexes.
			func.Exports["IV_BLOCK_SIZE"].ParamValue			= IV_BLOCK_SIZE;
			func.Exports["IV_DTEL_OR_FIELD"].ParamValue		= IV_DTEL_OR_FIELD;
			func.Exports["IV_MATCH_BY_PART"].ParamValue		= IV_MATCH_BY_PART;
			func.Exports["IV_SEARCH_NAME"].ParamValue			= IV_SEARCH_NAME;
			func.Exports["IV_START_INDEX_CODE"].ParamValue	= IV_START_INDEX_CODE;
			func.Exports["IV_START_INDEX_TEXT"].ParamValue	= IV_START_INDEX_TEXT;
			func.Exports["IV_WHICH_MECHANISM"].ParamValue		= IV_WHICH_MECHANISM;
			et_fieldstable.Table.Name				= "ET_FIELDS";
			func.Tables["ET_FIELDS"]					= et_fieldstable.Table;
			et_message_linestable.Table.Name			= "ET_MESSAGE_LINES";
			func.Tables["ET_MESSAGE_LINES"]			= et_message_linestable.Table;
			et_message_structtable.Table.Name		= "ET_MESSAGE_STRUCT";
			func.Tables["ET_MESSAGE_STRUCT"]			= et_message_structtable.Table;
			et_values_textstable.Table.Name			= "ET_VALUES_TEXTS";
			func.Tables["ET_VALUES_TEXTS"]			= et_values_textstable.Table;
			func.Execute();
			// EV_MAX_VALUE goes out through the parameter and EV_RETCODE is the return value. The
			// remaining results arrive in the four bound tables.
			EV_MAX_VALUE									= (int)func.Imports["EV_MAX_VALUE"].ParamValue;
			return (int)func.Imports["EV_RETCODE"].ParamValue;
		}

		/// <summary>
		/// Builds a T by reflection, passing the encoding size as a single int constructor
		/// argument: pblnUnicode true gives 2 and false gives 1. For example,
		/// GetRfcObject&lt;MESSTABTable&gt;(true) invokes the first constructor found with (2).
		/// </summary>
		public static T GetRfcObject<T>(bool pblnUnicode)
		{
			T objObject;

			objObject				= default(T);
			int Unicode;
			if (pblnUnicode == true)
				Unicode = 2;
			else
				Unicode = 1;
			objLog.Debug("Encoding size: " + Unicode.ToString());
			// Both public and non-public instance constructors are searched, and reflection
			// returns them in no fixed order. T therefore needs a single such constructor taking
			// one int. An empty array makes oCI[0] throw IndexOutOfRangeException, and a
			// constructor with mismatched parameters makes Invoke throw.
			System.Reflection.ConstructorInfo[] oCI = typeof(T).GetConstructors(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
			if (oCI != null)
			{
				objObject = (T)oCI[0].Invoke(new object[] { Unicode });
			}
			return objObject;
		}

		/// <summary>
		/// Works like the overload above, but passes pblnFlag ahead of the size and searches only
		/// non-public instance constructors, so a public constructor of T is never used. For
		/// example, GetRfcObject&lt;BDCDATATable&gt;(false, true) invokes the first non-public
		/// constructor with (false, 2).
		/// </summary>
		public static T GetRfcObject<T>(bool pblnFlag, bool pblnUnicode)
		{
			T objObject;

			objObject				= default(T);
			int Unicode;
			if (pblnUnicode == true)
				Unicode = 2;
			else
				Unicode = 1;
			objLog.Debug("Encoding size: " + Unicode.ToString());
			System.Reflection.ConstructorInfo[] oCI = typeof(T).GetConstructors(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			if (oCI != null)
			{
				objObject = (T)oCI[0].Invoke(new object[] { pblnFlag, Unicode });
			}
			return objObject;
		}

		/// <summary>
		/// Asks for the text table belonging to CHECKTABLE and returns its name through TABNAME,
		/// cast straight to string.
		/// </summary>
		public void TABLE_GET_TEXTTABLE(out string TABNAME, string CHECKTABLE)
		{
			if(!(Connection.Ping())) { Connection.Open(); }
			ERPConnect.RFCFunction func = Connection.CreateFunction("TABLE_GET_TEXTTABLE");
			func.Exports["CHECKTABLE"].ParamValue = CHECKTABLE;
			func.Execute();
			TABNAME = (string)func.Imports["TABNAME"].ParamValue;
		}

		public int _WINSHTLQ_TRN_TX_F4_106(out int EV_MAX_VALUE, string IV_BLOCK_SIZE, string IV_DTEL_OR_FIELD, string IV_MATCH_BY_PART, string IV_SEARCH_NAME, ET_FIELDSTable et_fieldstable, ET_MESSAGE_LINESTable et_message_linestable, ET_MESSAGE_STRUCTTable et_message_structtable, ET_VALUES_TEXTSTable et_values_textstable)
		{
			if(!(Connection.Ping())) { Connection.Open(); }
			// Has the same shape as SWFMOD_F4_DTEL_GET_VALUES_TXT but sends only four inputs:
			// EV_MAX_VALUE goes out through the parameter and EV_RETCODE is returned.
			ERPConnect.RFCFunction func = Connection.CreateFunction("/WINSHTLQ/TRN_TX_F4_106");
			func.Exports["IV_BLOCK_SIZE"].ParamValue				= IV_BLOCK_SIZE;
			func.Exports["IV_DTEL_OR_FIELD"].ParamValue				= IV_DTEL_OR_FIELD;
			func.Exports["IV_MATCH_BY_PART"].ParamValue				= IV_MATCH_BY_PART;
			func.Exports["IV_SEARCH_NAME"].ParamValue				= IV_SEARCH_NAME;
			et_fieldstable.Table.Name								= "ET_FIELDS";
			func.Tables["ET_FIELDS"]								= et_fieldstable.Table;
			et_message_linestable.Table.Name						= "ET_MESSAGE_LINES";
			func.Tables["ET_MESSAGE_LINES"]							= et_message_linestable.Table;
			et_message_structtable.Table.Name						= "ET_MESSAGE_STRUCT";
			func.Tables["ET_MESSAGE_STRUCT"]						= et_message_structtable.Table;
			et_values_textstable.Table.Name							= "ET_VALUES_TEXTS";
			func.Tables["ET_VALUES_TEXTS"]							= et_values_textstable.Table;
			func.Execute();
			EV_MAX_VALUE											= (int)func.Imports["EV_MAX_VALUE"].ParamValue;
			return (int)func.Imports["EV_RETCODE"].ParamValue;
		}

		/// <summary>
		/// Sends one user name; whatever the function returns arrives only in the caller's
		/// USER_FORMAT table.
		/// </summary>
		public void WINSHTLQ_TRN_USER_FORMAT(string USER_NAME, USER_FORMATTable user_formattable)
		{
			if(!(Connection.Ping())) { Connection.Open(); }
			ERPConnect.RFCFunction func = Connection.CreateFunction("/WINSHTLQ/TRN_USER_FORMAT");
			func.Exports["USER_NAME"].ParamValue = USER_NAME;
			user_formattable.Table.Name = "USER_FORMAT";
			func.Tables["USER_FORMAT"] = user_formattable.Table;
			func.Execute();
		}


        /// <summary>
        /// Only stores the connection; nothing is opened here, because each wrapper pings and opens
        /// it on demand.
        /// </summary>
        public SAPContext(ERPConnect.R3Connection _Connection)
		{
			Connection = _Connection;
		}

        public void BDC_RECORD_TRANSACTION(string AUTHORITY_CHECK, string MODE, OPTIONSStructure OPTIONS, string TCODE, string UPDATE, BDCDATATable BdcdataTable, MESSTABTable messtabtable)
        {
            if (!(Connection.Ping())) { Connection.Open(); }
            ERPConnect.RFCFunction func = Connection.CreateFunction("BDC_RECORD_TRANSACTION");
            func.Exports["AUTHORITY_CHECK"].ParamValue = AUTHORITY_CHECK;
            func.Exports["MODE"].ParamValue            = MODE;
            // OPTIONS is sent as its wrapped structure in one export, while the screen data
            // travels in the caller's BDCDATA table and the results come back in MESSTAB.
            func.Exports["OPTIONS"].ParamValue         = OPTIONS.Structure;
            func.Exports["TCODE"].ParamValue           = TCODE;
            func.Exports["UPDATE"].ParamValue          = UPDATE;
            // The wrapper's type is BDCDATATable, but the function's table is DYNPROTAB, so the
            // rename must match the slot name rather than the type.
            BdcdataTable.Table.Name = "DYNPROTAB";
            func.Tables["DYNPROTAB"] = BdcdataTable.Table;
            messtabtable.Table.Name = "MESSTAB";
            func.Tables["MESSTAB"] = messtabtable.Table;
            func.Execute();
        }


        public void RFC_CALL_TRANSACTION(ref MESSGStructure MESSG,string TRANCODE,string UPDMODE,BDCDATATable BDCDATAtable)
        {
            if (!(Connection.Ping())) { Connection.Open(); }
            ERPConnect.RFCFunction func = Connection.CreateFunction("RFC_CALL_TRANSACTION");
            func.Exports["TRANCODE"].ParamValue = TRANCODE;
            func.Exports["UPDMODE"].ParamValue  = UPDMODE;
            // Here the BDCDATA rows are bound under the name BDCTABLE.
            BDCDATAtable.Table.Name             = "BDCTABLE";
            func.Tables["BDCTABLE"]             = BDCDATAtable.Table;
            func.Execute();
            // MESSG is replaced by a new wrapper around the imported structure, so the value
            // passed in by ref is never read.
            MESSG = new MESSGStructure((ERPConnect.RFCStructure)func.Imports["MESSG"].ParamValue);
        }

        /// <summary>
        /// Runs ABAP4_CALL_TRANSACTION asynchronously and waits until the call has been started.
        /// </summary>
        public void BeginABAP4_CALL_TRANSACTION(out int SUBRC, string MODE_VAL, string SKIP_SCREEN, string TCODE, string UPDATE_VAL, AsyncCallback pobjCallback, object pobjAsyncState)  
        {
            // The caller's SUBRC starts at 0. This method never reads the worker's SUBRC, because
            // it returns before the remote call ends.
            SUBRC = 0;
            // The tables come from the factories above, sized by the current connection's Unicode
            // setting, and are built fresh here rather than taken from the caller. BDCDATA types
            // use the two-argument factory with flag false, and the message and SPAGPA_TAB tables
            // use the one-argument factory.
            BDCDATAStructure objBdcDataStructure = GetRfcObject<BDCDATAStructure>(false, Connection.IsUnicode);
            BDCDATATable objBdcDataTable = GetRfcObject<BDCDATATable>(false, Connection.IsUnicode);
            MESSTABTable objMESSTABTable = GetRfcObject<MESSTABTable>(Connection.IsUnicode);
            SPAGPA_TABTable objSPAGPA_TABTable = GetRfcObject<SPAGPA_TABTable>(Connection.IsUnicode);

            // The delegate wraps the synchronous ABAP4_CALL_TRANSACTION below, so BeginInvoke runs
            // it on a thread-pool thread. The callback and state are passed straight through.
            dlgAbap4CallTransaction objdlgCallABAP4TCode = new dlgAbap4CallTransaction(ABAP4_CALL_TRANSACTION);
            // Cleared before the worker starts so that a true left over from an earlier call
            // cannot end the wait below immediately. This field is the state the two methods share
            // across threads.
            mblnAbap4Executed = false;

            IAsyncResult objAsyncResult = objdlgCallABAP4TCode.BeginInvoke(out SUBRC, MODE_VAL, SKIP_SCREEN, TCODE, UPDATE_VAL, objMESSTABTable, objSPAGPA_TABTable, objBdcDataTable, pobjCallback, pobjAsyncState);
            // This loop waits until ABAP4_CALL_TRANSACTION sets the flag on its worker thread, or
            // until the worker has ended without setting it.
            // That happens just before the remote Execute, so this method returns once the call
            // has started, not once it has finished.
            do
            {
                // Polls with one-millisecond sleeps. If the worker throws before setting the flag,
                // for example when Open fails, IsCompleted becomes true and the loop still ends,
                // leaving the exception for EndInvoke.
                System.Threading.Thread.Sleep(1);
            } while (mblnAbap4Executed == false && !objAsyncResult.IsCompleted);
        }

        /// <summary>
        /// A call to the synchronous method call could break an active call on a transactional RFC.
        /// Never use this method in production. It exists only for compatibility Reasons.
        /// Use BeginABAP4_CALL_TRANSACTION instead.
        /// </summary>
        public void  ABAP4_CALL_TRANSACTION(out int SUBRC,string MODE_VAL,string SKIP_SCREEN,string TCODE,string UPDATE_VAL, MESSTABTable mess_tabtable,SPAGPA_TABTable spagpa_tabtable,BDCDATATable BdcdataTable)
        {
            if (!(Connection.Ping())) { Connection.Open(); }
            ERPConnect.RFCFunction func = Connection.CreateFunction("ABAP4_CALL_TRANSACTION");
            func.Exports["MODE_VAL"].ParamValue = MODE_VAL;
            func.Exports["SKIP_SCREEN"].ParamValue = SKIP_SCREEN;
            func.Exports["TCODE"].ParamValue = TCODE;
            func.Exports["UPDATE_VAL"].ParamValue = UPDATE_VAL;
            mess_tabtable.Table.Name = "MESS_TAB";
            func.Tables["MESS_TAB"] = mess_tabtable.Table;
            spagpa_tabtable.Table.Name = "SPAGPA_TAB";
            func.Tables["SPAGPA_TAB"] = spagpa_tabtable.Table;
            BdcdataTable.Table.Name = "USING_TAB";
            func.Tables["USING_TAB"] = BdcdataTable.Table;
            // Set after the connection check and table binding and just before Execute, so a
            // waiting BeginABAP4_CALL_TRANSACTION returns only when the call is about to go out. A
            // direct synchronous call also sets it, leaving it true until the next Begin call
            // clears it.
            mblnAbap4Executed = true;
            func.Execute();
            // SUBRC is read only when Execute did not throw.
            SUBRC = (int)func.Imports["SUBRC"].ParamValue;
        }
	}
}
#pragma warning restore
