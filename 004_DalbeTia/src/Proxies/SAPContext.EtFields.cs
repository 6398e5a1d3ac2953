/*
 * Wraps SAP remote function calls made through ERPConnect, together with typed row wrappers for
 * the ET_FIELDS and ET_MESSAGE_LINES tables. The wrapper classes hold no row data of their own: a
 * table wraps an RFCTable, and each row or collection object wraps what that table returns, so
 * property reads and writes go straight to the underlying RFC objects. Each call method follows
 * the same sequence on the shared Connection. It creates an RFCFunction by name, sets scalar
 * exports, renames and attaches each caller table, runs Execute, and then reads imports or
 * changing parameters back into out and ref arguments. Most methods Ping and reopen the connection
 * first. CAT_TCD_CAL instead retries once around Execute, and TALBEREN_TX_RUN does neither. The
 * record, run and trace calls take their function module names from public static fields, so
 * changing those fields affects every later call in the process.
 */
#pragma warning disable 1591

namespace DalbeTia.Proxies {
    using System;
    using System.ComponentModel;
    using System.Collections;
    using System.Collections.Generic;
    using ERPConnect;

	using log4net;

    public partial class SAPContext {

		/// <summary>
		/// Logger for the declaring type. In this file it is written to only by the catch block in
		/// CAT_TCD_CAL, before that method decides whether to reconnect.
		/// </summary>
		private static readonly ILog objLog = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public static bool mblnAbap4Executed = false;

        /// <summary>
        /// Function module name that TALBEREN_TX_RECORD passes to CreateFunction. The field is
        /// static and writable, so reassigning it redirects every later record call in the process,
        /// not just calls on one SAPContext.
        /// </summary>
        public static string strRecordWFM = "/SYDERENQ/TRC_TX_RECORD";

        /// <summary>
        /// Function module name used by TALBEREN_TX_RUN when it creates its function. Like the
        /// other name fields it is static and mutable, shared by all instances.
        /// </summary>
        public static string strRunWFM = "/SYDERENQ/TRN_TX_RUN";

        /// <summary>
        /// Function module name used by _SYDEREN_TRN_TX_TRACE_EXTRACT when it creates its function.
        /// </summary>
        public static string strTraceWFM = "/SYDERENQ/TRN_TX_TRACE_EXTRACT";

		#region DotNet structures

        /// <summary>
        ///  ET_FIELDS structure
        /// </summary>
        public class ET_FIELDSTable : IEnumerable<ET_FIELDSStructure>, IListSource {
            /// <summary>
            /// The single RFCTable behind this wrapper. Rows, the indexer and AddRow all build
            /// their wrappers around what this table hands back.
            /// </summary>
            private RFCTable _table;
			
            public RFCTable Table {
				get { 
					return _table; 
				}
			}

            public int RowCount {
                get {
                    return _table.RowCount;
                }
            }

            /// <summary>
            /// Builds a new collection object on every access. Because that collection is its own
            /// enumerator, each access starts with its own cursor at -1, so two loops that each
            /// read Rows do not disturb each other.
            /// </summary>
            public ET_FIELDSStructureCollection Rows {
                get {
                    return new ET_FIELDSStructureCollection(_table.Rows);
                }
            }

            /// <summary>
            /// Returns a new ET_FIELDSStructure on every call. Two reads of the same index give two
            /// distinct wrapper objects over the same row, so reference equality between them is
            /// false.
            /// </summary>
            public ET_FIELDSStructure this[int index] {
                get {
                    return new ET_FIELDSStructure(_table[index]);
                }
            }
		
			/// <summary>
			/// Creates an empty table named ET_FIELDS with twelve columns. Each column length is
			/// its character width times pintEncodingSize. The widths add up to 148 characters, so
			/// a size of 1 gives 148 bytes per row and a size of 2 gives 296 bytes, with TABNAME
			/// alone taking 60. ET_FIELDSStructure(int) repeats these names and widths. Add copies
			/// values by column name, so a change made to one list must also be made to the other.
			/// </summary>
			public ET_FIELDSTable(int pintEncodingSize) {
				_table = new RFCTable("ET_FIELDS");
							 
				 
						
				_table.Columns.Add("TABNAME", (30 * pintEncodingSize), 0, RFCTYPE.RFCTYPE_CHAR);
					 
						
						
				_table.Columns.Add("FIELDNAME", (30 * pintEncodingSize), 0, RFCTYPE.RFCTYPE_CHAR);
					 
						
						
				_table.Columns.Add("DDLANGUAGE", (1 * pintEncodingSize), 0, RFCTYPE.RFCTYPE_CHAR);
					 
						
						
				// POSITION is declared numeric with 4 digits, but the wrapper property still
				// exposes it as a string.
				_table.Columns.Add("POSITION", (4 * pintEncodingSize), 0, RFCTYPE.RFCTYPE_NUM);
					 
						
						
				_table.Columns.Add("KEYFLAG", (1 * pintEncodingSize), 0, RFCTYPE.RFCTYPE_CHAR);
					 
						
						
				_table.Columns.Add("MANDATORY", (1 * pintEncodingSize), 0, RFCTYPE.RFCTYPE_CHAR);
					 
						
						
				_table.Columns.Add("ROLLNAME", (30 * pintEncodingSize), 0, RFCTYPE.RFCTYPE_CHAR);
					 
						
						
				_table.Columns.Add("DOMNAME", (30 * pintEncodingSize), 0, RFCTYPE.RFCTYPE_CHAR);
					 
						
						
				_table.Columns.Add("DATATYPE", (4 * pintEncodingSize), 0, RFCTYPE.RFCTYPE_CHAR);
					 
						
						
				// LENG and OUTPUTLEN are numeric columns 6 digits wide; like POSITION, they are
				// read and written as strings through the wrapper.
				_table.Columns.Add("LENG", (6 * pintEncodingSize), 0, RFCTYPE.RFCTYPE_NUM);
					 
						
						
				_table.Columns.Add("OUTPUTLEN", (6 * pintEncodingSize), 0, RFCTYPE.RFCTYPE_NUM);
					 
						
						
				_table.Columns.Add("CONVEXIT", (5 * pintEncodingSize), 0, RFCTYPE.RFCTYPE_CHAR);

				// Sets the ABAP structure name on the column collection once all twelve columns
				// exist.
				_table.Columns.ABAPStructureName = "/SYDERENQ/TRN_ET_FIELDS";		
			}

			/// <summary>
			/// Adopts an existing table, for example one returned by a function call, without
			/// adding columns. The schema is whatever the given table already has.
			/// </summary>
			public ET_FIELDSTable(RFCTable table) {
				_table = table;
			}
			
			/// <summary>
			/// Appends a row to the underlying table and returns a wrapper over it. Setting
			/// properties on the returned object writes into that new row.
			/// </summary>
			public ET_FIELDSStructure AddRow() {
				return new ET_FIELDSStructure(_table.AddRow());
			}

			/// <summary>
			/// Appends a new row and copies every column of it from item, matching columns by name.
			/// The loop walks the new row's columns, so item must carry each of those names. An
			/// item built with ET_FIELDSStructure(int) has the same names. A null item throws
			/// before any row is added, so the table is left unchanged.
			/// </summary>
			public void Add(ET_FIELDSStructure item) {
				if (item == null) {
					throw new ArgumentNullException("item");
				}
				
				ET_FIELDSStructure row = AddRow();
				foreach (RFCTableColumn column in row.Structure.Columns) {
					row.Structure[column.Name] = item.Structure[column.Name];
				}
			}
		
			/// <summary>
			/// Both enumerators go through Rows, which creates a new collection each time, so every
			/// foreach over this table starts from the first row.
			/// </summary>
			System.Collections.IEnumerator IEnumerable.GetEnumerator() {
                return Rows.GetEnumerator();
            }
		
			IEnumerator<ET_FIELDSStructure> IEnumerable<ET_FIELDSStructure>.GetEnumerator() {
                return Rows.GetEnumerator();
            }        


			public bool ContainsListCollection {
				get {
					return true;
				}
			}

			/// <summary>
			/// Takes a snapshot for data binding. It enumerates a fresh Rows into a List, so rows
			/// added afterwards do not appear in the returned list.
			/// </summary>
			public System.Collections.IList GetList() {
				List<ET_FIELDSStructure> list = new List<ET_FIELDSStructure>();
				IEnumerator<ET_FIELDSStructure> enumerator = this.Rows.GetEnumerator();
				if ((enumerator != null)) {
					while (enumerator.MoveNext()) {
						list.Add(enumerator.Current);
					}
				}

				return list;
			}
        }

        /// <summary>
        ///  ET_FIELDS structure
        /// </summary>
        public class ET_FIELDSStructure {

            /// <summary>
            /// The RFCStructure that every property reads and writes. It is either a row handed in
            /// by a table or collection, or a detached structure built by the int constructor.
            /// </summary>
            private RFCStructure _structure;
			
            /// <summary>
            /// Hides the raw structure from property grids and from data-bound views that honor
            /// Browsable, so only the typed fields show up.
            /// </summary>
            [Browsable(false)]
            public RFCStructure Structure {
				get { 
					return _structure; 
				}
			}

            /// <summary>
            /// Each getter casts the stored value with (string). A null value comes back as null,
            /// and a stored value that is not a string makes the cast throw InvalidCastException.
            /// </summary>
            public string TABNAME {
                get {
                    return (string)_structure["TABNAME"];
                }
                set {
                    _structure["TABNAME"] = value;
                }
            }

            public string FIELDNAME {
                get {
                    return (string)_structure["FIELDNAME"];
                }
                set {
                    _structure["FIELDNAME"] = value;
                }
            }

            public string DDLANGUAGE {
                get {
                    return (string)_structure["DDLANGUAGE"];
                }
                set {
                    _structure["DDLANGUAGE"] = value;
                }
            }

            /// <summary>
            /// POSITION holds a numeric column but is typed as string here. Callers convert it
            /// themselves, and they set it by assigning text.
            /// </summary>
            public string POSITION {
                get {
                    return (string)_structure["POSITION"];
                }
                set {
                    _structure["POSITION"] = value;
                }
            }

            public string KEYFLAG {
                get {
                    return (string)_structure["KEYFLAG"];
                }
                set {
                    _structure["KEYFLAG"] = value;
                }
            }

            public string MANDATORY {
                get {
                    return (string)_structure["MANDATORY"];
                }
                set {
                    _structure["MANDATORY"] = value;
                }
            }

            public string ROLLNAME {
                get {
                    return (string)_structure["ROLLNAME"];
                }
                set {
                    _structure["ROLLNAME"] = value;
                }
            }

            public string DOMNAME {
                get {
                    return (string)_structure["DOMNAME"];
                }
                set {
                    _structure["DOMNAME"] = value;
                }
            }

            public string DATATYPE {
                get {
                    return (string)_structure["DATATYPE"];
                }
                set {
                    _structure["DATATYPE"] = value;
                }
            }

            public string LENG {
                get {
                    return (string)_structure["LENG"];
                }
                set {
                    _structure["LENG"] = value;
                }
            }

            public string OUTPUTLEN {
                get {
                    return (string)_structure["OUTPUTLEN"];
                }
                set {
                    _structure["OUTPUTLEN"] = value;
                }
            }

            public string CONVEXIT {
                get {
                    return (string)_structure["CONVEXIT"];
                }
                set {
                    _structure["CONVEXIT"] = value;
                }
            }
			
			/// <summary>
			/// Builds a detached structure that is not part of any table. It has the same twelve
			/// columns, widths and ABAP structure name as ET_FIELDSTable(int). With
			/// pintEncodingSize 2, DDLANGUAGE gets 2 bytes and LENG gets 12. Such an object is what
			/// ET_FIELDSTable.Add expects to copy from.
			/// </summary>
			public ET_FIELDSStructure(int pintEncodingSize) {
				RFCTableColumnCollection columns = new RFCTableColumnCollection();
				columns.ABAPStructureName = "/SYDERENQ/TRN_ET_FIELDS";

				columns.Add("TABNAME", (30 * pintEncodingSize), 0, RFCTYPE.RFCTYPE_CHAR);
					
					
					
				columns.Add("FIELDNAME", (30 * pintEncodingSize), 0, RFCTYPE.RFCTYPE_CHAR);
					
					
					
				columns.Add("DDLANGUAGE", (1 * pintEncodingSize), 0, RFCTYPE.RFCTYPE_CHAR);
					
					
					
				columns.Add("POSITION", (4 * pintEncodingSize), 0, RFCTYPE.RFCTYPE_NUM);
					
					
					
				columns.Add("KEYFLAG", (1 * pintEncodingSize), 0, RFCTYPE.RFCTYPE_CHAR);
					
					
					
				columns.Add("MANDATORY", (1 * pintEncodingSize), 0, RFCTYPE.RFCTYPE_CHAR);
					
					
					
				columns.Add("ROLLNAME", (30 * pintEncodingSize), 0, RFCTYPE.RFCTYPE_CHAR);
					
					
					
				columns.Add("DOMNAME", (30 * pintEncodingSize), 0, RFCTYPE.RFCTYPE_CHAR);
					
					
					
				columns.Add("DATATYPE", (4 * pintEncodingSize), 0, RFCTYPE.RFCTYPE_CHAR);
					
					
					
				columns.Add("LENG", (6 * pintEncodingSize), 0, RFCTYPE.RFCTYPE_NUM);
					
					
					
				columns.Add("OUTPUTLEN", (6 * pintEncodingSize), 0, RFCTYPE.RFCTYPE_NUM);
					
					
					
				columns.Add("CONVEXIT", (5 * pintEncodingSize), 0, RFCTYPE.RFCTYPE_CHAR);

				// The RFCStructure is created only after the column collection is complete, using
				// that collection as its layout.
				_structure = new RFCStructure(columns);
			}

			public ET_FIELDSStructure(RFCStructure structure) {
				_structure = structure;
			}
			
        }

        /// <summary>
        ///  ET_FIELDS collection
        /// </summary>
        public class ET_FIELDSStructureCollection : IEnumerator<ET_FIELDSStructure>, IEnumerable<ET_FIELDSStructure>, IListSource {
            /// <summary>
            /// Underlying rows; every indexer call wraps one of them in a new ET_FIELDSStructure.
            /// </summary>
            private RFCStructureCollection _collection;

            /// <summary>
            /// Cursor for the enumeration this object performs on itself. The value -1 means before
            /// the first row. Every enumeration of the same instance shares this one field.
            /// </summary>
            private int _position;
            
			/// <summary>
			/// Reads the row at the current cursor. It is meaningful only after MoveNext has
			/// returned true; before that the cursor is -1.
			/// </summary>
			ET_FIELDSStructure IEnumerator<ET_FIELDSStructure>.Current {
                get {
                   return this[this._position];
                }
            }
			
			public object Current {
                get {
                   return this[this._position];
                }
            }

            public ET_FIELDSStructure this[int index] {
                get {
                    return new ET_FIELDSStructure(_collection[index]);
                }
            }

            /// <summary>
            /// The cursor starts at -1, so the first MoveNext moves it to row 0.
            /// </summary>
            public ET_FIELDSStructureCollection(RFCStructureCollection collection) {
                _collection = collection;
				_position = -1;
            }

            /// <summary>
            /// Returns this object without calling Reset, so enumeration continues from whatever
            /// _position already holds. A collection just returned by Rows starts at -1.
            /// </summary>
            System.Collections.IEnumerator IEnumerable.GetEnumerator() {
                return this;
            }
			
			/// <summary>
			/// Resets the shared cursor and returns the object itself. A second foreach over the
			/// same instance therefore restarts it, and two nested loops over that instance move
			/// one common cursor.
			/// </summary>
			public IEnumerator<ET_FIELDSStructure> GetEnumerator() {
                this.Reset();
                return this;
            }        

            /// <summary>
            /// Pre-increments the cursor and then compares it with the row count. With 3 rows the
            /// calls move to positions 0, 1 and 2 and return true, then reach 3 and return false.
            /// Each further call keeps raising the cursor.
            /// </summary>
            public bool MoveNext() {
                 return ++this._position < _collection.Count;
            }
        
            public void Reset() {
                this._position = -1;
            }

            /// <summary>
            /// foreach calls Dispose at the end of a loop. There is nothing to release, and the
            /// cursor is left where the loop stopped.
            /// </summary>
            public void Dispose() {
            }

            /// <summary>
            /// Appends a row to the underlying collection and returns a wrapper over that new row.
            /// </summary>
            public ET_FIELDSStructure Add() {
                return new ET_FIELDSStructure(_collection.Add());
            }
			
			public bool ContainsListCollection {
				get {
					return true;
				}
			}

			/// <summary>
			/// Drains the object's own cursor without resetting it first. On a fresh collection
			/// from Rows (cursor -1) this yields every row. Afterwards the cursor stays past the
			/// end until Reset or the generic GetEnumerator is called.
			/// </summary>
			public System.Collections.IList GetList() {
				List<ET_FIELDSStructure> list = new List<ET_FIELDSStructure>();
				IEnumerator<ET_FIELDSStructure> enumerator = ((IEnumerator<ET_FIELDSStructure>)(this));
				if ((enumerator != null)) {
					while (enumerator.MoveNext()) {
						list.Add(enumerator.Current);
					}
				}

				return list;
			}
        }
   



        /// <summary>
        ///  ET_MESSAGE_LINES structure
        /// </summary>
        public partial class ET_MESSAGE_LINESTable : IEnumerable<ET_MESSAGE_LINESStructure>, IListSource {
            private RFCTable _table;
			
            public RFCTable Table {
				get { 
					return _table; 
				}
			}

            public int RowCount {
                get {
                    return _table.RowCount;
                }
            }

            public ET_MESSAGE_LINESStructureCollection Rows {
                get {
                    return new ET_MESSAGE_LINESStructureCollection(_table.Rows);
                }
            }

            public ET_MESSAGE_LINESStructure this[int index] {
                get {
                    return new ET_MESSAGE_LINESStructure(_table[index]);
                }
            }
		
			/// <summary>
			/// Creates an empty table named ET_MESSAGE_LINES with two character columns, MSG_TYPE
			/// of 1 and LINE of 273. That is 274 characters per row, so pintEncodingSize 2 gives
			/// 548 bytes.
			/// </summary>
			public ET_MESSAGE_LINESTable(int pintEncodingSize) {
				_table = new RFCTable("ET_MESSAGE_LINES");
							 
				 
						
				_table.Columns.Add("MSG_TYPE", (1 * pintEncodingSize), 0, RFCTYPE.RFCTYPE_CHAR);
					 
						
						
				_table.Columns.Add("LINE", (273 * pintEncodingSize), 0, RFCTYPE.RFCTYPE_CHAR);

				_table.Columns.ABAPStructureName = "/SYDERENQ/TRN_SWR_MESSAG";		
			}

			/// <summary>
			/// Wraps an existing table as it is, with no columns added.
			/// </summary>
			public ET_MESSAGE_LINESTable(RFCTable table) {
				_table = table;
			}
		}
		#endregion
		
        /// <summary>
        ///  Call function CAT_TCD_CAL
        /// </summary>
        public void CAT_TCD_CAL(
			out System.String MSGID, out 
			System.String MSGNO, out 
			System.String MSGTX, out 
			System.String MSGTY, out 
			System.String MSGV1, out 
			System.String MSGV2, out 
			System.String MSGV3, out 
			System.String MSGV4, out 
			System.Int32 SUBRC, 
			CNTSVARSStructureTable CNTSVARS, 
			System.String FBFUN, 
			System.String FBLOG, 
			System.String FBREC, 
			System.String FBREF, 
			System.String FKTE, 
			System.String MODE, 
			System.String NEUCOM, 
			System.String TCODE, 
			System.String UPDMODE, 
			System.String WAIT, 
			BDCDATATable bdcdatatable, 
			MESSTABTable bdcmsgstable, 
			BDCDATATable chkdatatable, 
			CNTDPFLDTable cntdpfldtable, 
			CNTDPFORTable cntdpfortable, 
			CNTDPPROTable cntdpprotable, 
			CNTDPTABTable cntdptabtable, 
			CNTRLPARTable cntrlpartable, 
			CNTRLVARTable cntrlvartable, 
			CNTRLVERTable cntrlvertable, 
			FBPARTable fbpartable, 
			BDCDATATable outdatatable) {
				
				// Creates the function without first calling Ping and Open. Reconnection for this
				// method is handled only around Execute further down.
				RFCFunction function = Connection.CreateFunction("CAT_TCD_CAL");	
					
                // Sends CNTSVARS only if the function actually declares an export with that name,
                // compared without regard to case. If it does not, the table is never touched, and
                // a null CNTSVARS passes without error.
                foreach (RFCParameter param in function.Exports) {
                    if (param.Name.Equals("CNTSVARS", System.StringComparison.InvariantCultureIgnoreCase)) {
						   
						// Renames the caller's table to the parameter name before attaching it.
						// The rename changes the caller's object, so the name stays after the
						// call.
						CNTSVARS.Table.Name = "CNTSVARS";
						function.Exports["CNTSVARS"].ParamValue = CNTSVARS.Table;
						
                    }
                }
				// The remaining exports are indexed directly by name with no existence check,
				// unlike the optional CNTSVARS above.
				function.Exports["FBFUN"].ParamValue = FBFUN;
					
				function.Exports["FBLOG"].ParamValue = FBLOG;
					
				function.Exports["FBREC"].ParamValue = FBREC;
					
				function.Exports["FBREF"].ParamValue = FBREF;
					
				function.Exports["FKTE"].ParamValue = FKTE;
					
				function.Exports["MODE"].ParamValue = MODE;
					
				function.Exports["NEUCOM"].ParamValue = NEUCOM;
					
				function.Exports["TCODE"].ParamValue = TCODE;
					
				function.Exports["UPDMODE"].ParamValue = UPDMODE;
					
				function.Exports["WAIT"].ParamValue = WAIT;
						
				// Each table is renamed to its RFC parameter name and then attached. The same
				// BDCDATATable type serves BDCDATA, CHKDATA and OUTDATA, so the name given here is
				// what tells them apart for this call.
				bdcdatatable.Table.Name = "BDCDATA";
				function.Tables["BDCDATA"] = bdcdatatable.Table;
					
						
				bdcmsgstable.Table.Name = "BDCMSGS";
				function.Tables["BDCMSGS"] = bdcmsgstable.Table;
					
						
				chkdatatable.Table.Name = "CHKDATA";
				function.Tables["CHKDATA"] = chkdatatable.Table;
					
						
				cntdpfldtable.Table.Name = "CNTDPFLD";
				function.Tables["CNTDPFLD"] = cntdpfldtable.Table;
					
						
				cntdpfortable.Table.Name = "CNTDPFOR";
				function.Tables["CNTDPFOR"] = cntdpfortable.Table;
					
						
				cntdpprotable.Table.Name = "CNTDPPRO";
				function.Tables["CNTDPPRO"] = cntdpprotable.Table;
					
						
				cntdptabtable.Table.Name = "CNTDPTAB";
				function.Tables["CNTDPTAB"] = cntdptabtable.Table;
					
						
				cntrlpartable.Table.Name = "CNTRLPAR";
				function.Tables["CNTRLPAR"] = cntrlpartable.Table;
					
						
				cntrlvartable.Table.Name = "CNTRLVAR";
				function.Tables["CNTRLVAR"] = cntrlvartable.Table;
					
						
				cntrlvertable.Table.Name = "CNTRLVER";
				function.Tables["CNTRLVER"] = cntrlvertable.Table;
					
						
				fbpartable.Table.Name = "FBPAR";
				function.Tables["FBPAR"] = fbpartable.Table;
					
						
				outdatatable.Table.Name = "OUTDATA";
				function.Tables["OUTDATA"] = outdatatable.Table;
					
				// Runs the function. On an ERPException it logs the error first, then decides
				// whether a single reconnect and retry is allowed.
				try {
					function.Execute();
				} catch (ERPConnect.ERPException connectionIsNotValid) {
					Proxies.SAPContext.objLog.Error(connectionIsNotValid.Message, connectionIsNotValid);
					// Retries only when the message is exactly ConnectionIsNotValid and Ping also
					// fails. In that case it reopens the connection and runs Execute once more,
					// and a failure on that second run leaves this method uncaught. Any other
					// message, or a Ping that succeeds, rethrows the caught exception.
					if (connectionIsNotValid.Message.Equals("ConnectionIsNotValid") && !Connection.Ping()) {
						Connection.Open();
						
						function.Execute();
				        } else {
						throw connectionIsNotValid;
				        }
				}
				// The imports are read only after a successful Execute. Each one is cast to
				// string, so a null value yields null.
				MSGID = (System.String)function.Imports["MSGID"].ParamValue;
					
				MSGNO = (System.String)function.Imports["MSGNO"].ParamValue;
					
				MSGTX = (System.String)function.Imports["MSGTX"].ParamValue;
					
				MSGTY = (System.String)function.Imports["MSGTY"].ParamValue;
					
				MSGV1 = (System.String)function.Imports["MSGV1"].ParamValue;
					
				MSGV2 = (System.String)function.Imports["MSGV2"].ParamValue;
					
				MSGV3 = (System.String)function.Imports["MSGV3"].ParamValue;
					
				MSGV4 = (System.String)function.Imports["MSGV4"].ParamValue;
					
				// Unboxes SUBRC with (Int32). If the boxed value is some other numeric type, this
				// throws InvalidCastException rather than converting it.
				SUBRC = (System.Int32)function.Imports["SUBRC"].ParamValue;
					
		}
  
 
 
 
 
 
  

        /// <summary>
        ///  Call function CAT_SET_CATTAKTIV
        /// </summary>
        public void CAT_SET_CATTAKTIV(System.String NEUCOM) {
				
                // to ensure transaction is available
                if (!Connection.Ping()) {
                    // Reopens the connection when Ping fails, so the function is created on a live
                    // connection.
                    Connection.Open();
                }
				
				// Sends the single export and executes. No result is read back.
				RFCFunction function = Connection.CreateFunction("CAT_SET_CATTAKTIV");	
					function.Exports["NEUCOM"].ParamValue = NEUCOM;
					
				
				function.Execute();
					
		}
			
 
 
 
 
 
 

        /// <summary>
        ///  Call function CAT_CONTROLS_INIT
        /// </summary>
        public void CAT_CONTROLS_INIT(System.String ABLNR, System.String COMMID, System.String MODE, System.String SUBID, CNTSVARSStructureTable SVARS, BDCDATATable bdctabtable, CNTRLPARTable PARAMS1, CNTRLVARTable varstable, CNTRLVERTable verbstable) {
				
                // to ensure transaction is available
                if (!Connection.Ping()) {
                    Connection.Open();
                }
				
				RFCFunction function = Connection.CreateFunction("CAT_CONTROLS_INIT");	
					
                // SVARS is optional in the same way CNTSVARS is in CAT_TCD_CAL: it is sent only
                // when the function declares an export of that name.
                foreach (RFCParameter param in function.Exports) {
                    if (param.Name.Equals("SVARS", System.StringComparison.InvariantCultureIgnoreCase)) {
						   
						SVARS.Table.Name = "SVARS";
						function.Exports["SVARS"].ParamValue = SVARS.Table;
						
                    }
                }
				function.Exports["ABLNR"].ParamValue = ABLNR;
					
				function.Exports["COMMID"].ParamValue = COMMID;
					
				function.Exports["MODE"].ParamValue = MODE;
					
				function.Exports["SUBID"].ParamValue = SUBID;
						
				bdctabtable.Table.Name = "BDCTAB";
				function.Tables["BDCTAB"] = bdctabtable.Table;
					
						
				// The PARAMS1 argument is attached under the RFC name PARAMS.
				PARAMS1.Table.Name = "PARAMS";
				function.Tables["PARAMS"] = PARAMS1.Table;
					
						
				varstable.Table.Name = "VARS";
				function.Tables["VARS"] = varstable.Table;
					
						
				verbstable.Table.Name = "VERBS";
				function.Tables["VERBS"] = verbstable.Table;
					
				
				function.Execute();
					
		}
  
 
 
 
 
 

        /// <summary>
        ///  Call function CAT_CONTROLS_GET_DATA
        /// </summary>
        public void CAT_CONTROLS_GET_DATA(
			ref System.String SVARS, 
			BDCDATATable bdctabtable, 
			CNTRLPARTable PARAMS1, 
			CNTRLVARTable varstable, 
			CNTRLVERTable verbstable) {
				
                // to ensure transaction is available
                if (!Connection.Ping()) {
                    Connection.Open();
                }
				
				// Records whether the function has a changing parameter named SVARS. Only then is
				// the value sent and copied back into the ref argument; otherwise the caller's
				// SVARS is left exactly as passed.
				bool returnedUpdatedSVARS = false;
				
				RFCFunction function = Connection.CreateFunction("CAT_CONTROLS_GET_DATA");	
					// The Count check only skips the loop, which would do nothing on an empty
					// Changings collection anyway.
					if (function.Changings.Count > 0) {
						foreach (RFCParameter param in function.Changings) {
							if (param.Name.Equals("SVARS", System.StringComparison.InvariantCultureIgnoreCase)) {
								function.Changings["SVARS"].ParamValue = SVARS;
								returnedUpdatedSVARS = true;
							}
				        }
				    }
										
						
				varstable.Table.Name = "VARS";
				function.Tables["VARS"] = varstable.Table;
					
						
				bdctabtable.Table.Name = "BDCTAB";
				function.Tables["BDCTAB"] = bdctabtable.Table;
					
						
				PARAMS1.Table.Name = "PARAMS";
				function.Tables["PARAMS"] = PARAMS1.Table;
					
						
				verbstable.Table.Name = "VERBS";
				function.Tables["VERBS"] = verbstable.Table;
					
				
				function.Execute();
				
				if (returnedUpdatedSVARS) {				
						// Overwrites the caller's SVARS with the value the function returned in
						// its changing parameter.
						SVARS = (System.String)function.Changings["SVARS"].ParamValue;						
				}
					
		}
	
 
 
 
 
 
 

        /// <summary>
        ///  Call function CAT_DATAPROV_INIT
        /// </summary>
        public void CAT_DATAPROV_INIT(System.String ABLNR, System.String COMMID, System.String MODE, System.String SUBID, CNTDPFLDTable dp_fldtable, CNTDPFORTable dp_fortable, CNTDPPROTable dp_protable, CNTDPTABTable dp_tabtable) {
				
                // to ensure transaction is available
                if (!Connection.Ping()) {
                    Connection.Open();
                }
				
				// Sends the four scalar exports and attaches the four DP tables under the names
				// DP_FLD, DP_FOR, DP_PRO and DP_TAB, then executes. No import is read.
				RFCFunction function = Connection.CreateFunction("CAT_DATAPROV_INIT");	
				function.Exports["ABLNR"].ParamValue = ABLNR;
					
				function.Exports["COMMID"].ParamValue = COMMID;
					
				function.Exports["MODE"].ParamValue = MODE;
					
				function.Exports["SUBID"].ParamValue = SUBID;
						
				dp_fldtable.Table.Name = "DP_FLD";
				function.Tables["DP_FLD"] = dp_fldtable.Table;
					
						
				dp_fortable.Table.Name = "DP_FOR";
				function.Tables["DP_FOR"] = dp_fortable.Table;
					
						
				dp_protable.Table.Name = "DP_PRO";
				function.Tables["DP_PRO"] = dp_protable.Table;
					
						
				dp_tabtable.Table.Name = "DP_TAB";
				function.Tables["DP_TAB"] = dp_tabtable.Table;
					
				
				function.Execute();
					
		}
  
 
 
 
 

        /// <summary>
        ///  Call function CAT_DATAPROV_GET_DATA
        /// </summary>
        public void CAT_DATAPROV_GET_DATA(CNTDPFLDTable dp_fldtable, CNTDPFORTable dp_fortable, CNTDPPROTable dp_protable, CNTDPTABTable dp_tabtable) {
				
                // to ensure transaction is available
                if (!Connection.Ping()) {
                    Connection.Open();
                }
				
				// Exchanges only the four DP tables, attached under the same names
				// CAT_DATAPROV_INIT uses. No export or import is set or read.
				RFCFunction function = Connection.CreateFunction("CAT_DATAPROV_GET_DATA");	
					dp_fldtable.Table.Name = "DP_FLD";
					function.Tables["DP_FLD"] = dp_fldtable.Table;
					
						
					dp_fortable.Table.Name = "DP_FOR";
					function.Tables["DP_FOR"] = dp_fortable.Table;
					
						
					dp_protable.Table.Name = "DP_PRO";
					function.Tables["DP_PRO"] = dp_protable.Table;
					
						
					dp_tabtable.Table.Name = "DP_TAB";
					function.Tables["DP_TAB"] = dp_tabtable.Table;
					
				
				function.Execute();
					
		}
		
		/// <summary>
        ///  Call function /SYDERENQ/QRE_RFC_GETVER
        /// </summary>
        public void _SYDERENQ_QRE_RFC_GETVER(out System.Int32 EXPAPPVER, System.Int32 APPVERSION) {
				
                // to ensure transaction is available
                if (!Connection.Ping()) {
                    Connection.Open();
                }
				
				// Sends APPVERSION and, after Execute, unboxes EXPAPPVER as Int32. Any other boxed
				// numeric type would throw InvalidCastException.
				RFCFunction function = Connection.CreateFunction("/SYDERENQ/QRE_RFC_GETVER");	
					function.Exports["APPVERSION"].ParamValue = APPVERSION;
					
				
				function.Execute();
					EXPAPPVER = (System.Int32)function.Imports["EXPAPPVER"].ParamValue;
					
		}
  
 
 
        /// <summary>
        ///  Call function /SYDERENQ/TRN_TX_RUN
        /// </summary>
        public void TALBEREN_TX_RUN(
			out System.String MSGID, out 
			System.String MSGNO, out 
			System.String MSGTX, out 
			System.String MSGTY, out 
			System.String MSGV1, out 
			System.String MSGV2, out 
			System.String MSGV3, out 
			System.String MSGV4, out 
			System.Int32 SUBRC, 
			System.String TCODE, 
			System.String TXRID, 
			ref CNTSVARSStructureTable CNTSVARS, 
			ref HEXDATATable HEXDATA, 
			ref TXTDATATable TXTDATA, 
			BDCDATATable BDC_TAB, 
			BDCDATATable chkdatatable, 
			CNTDPFLDTable CNTDPFLD, 
			CNTDPFORTable CNTDPFOR, 
			CNTDPPROTable CNTDPPRO, 
			CNTDPTABTable CNTDPTAB, 
			CNTRLPARTable CNTRLPAR, 
			CNTRLVARTable CNTRLVAR, 
			CNTRLVERTable CNTRLVER, 
			FBPARTable fbpartable, 
			MESSTABTable MESSTAB, 
			BDCDATATable outdatatable, 
			WINOPTIONSTable WINOPTIONS) {
				
				// Uses strRunWFM as the function name. This method has no Ping and Open beforehand
				// and no retry around Execute, so a dropped connection surfaces as an exception to
				// the caller.
				RFCFunction function = Connection.CreateFunction(Proxies.SAPContext.strRunWFM);	
					function.Exports["TCODE"].ParamValue = TCODE;
					
				function.Exports["TXRID"].ParamValue = TXRID;
					

				// CNTSVARS, HEXDATA and TXTDATA go in as changing parameters, and CNTSVARS is
				// renamed TRCTLSVT. The tables that follow also use different RFC names from their
				// arguments: for example, CNTDPFLD is attached as TRCTDFLL and fbpartable as
				// TRNTDFML.
				CNTSVARS.Table.Name = "TRCTLSVT";
				function.Changings["TRCTLSVT"].ParamValue = CNTSVARS.Table;
					

				HEXDATA.Table.Name = "HEXDATA";
				function.Changings["HEXDATA"].ParamValue = HEXDATA.Table;
					

				TXTDATA.Table.Name = "TXTDATA";
				function.Changings["TXTDATA"].ParamValue = TXTDATA.Table;
					
						
				BDC_TAB.Table.Name = "BDC_TAB";
				function.Tables["BDC_TAB"] = BDC_TAB.Table;
					
						
				chkdatatable.Table.Name = "CHKDATA";
				function.Tables["CHKDATA"] = chkdatatable.Table;
					
						
				CNTDPFLD.Table.Name = "TRCTDFLL";
				function.Tables["TRCTDFLL"] = CNTDPFLD.Table;
					
						
				CNTDPFOR.Table.Name = "TRCTDFOL";
				function.Tables["TRCTDFOL"] = CNTDPFOR.Table;
					
						
				CNTDPPRO.Table.Name = "TRCTDPRL";
				function.Tables["TRCTDPRL"] = CNTDPPRO.Table;
					
						
				CNTDPTAB.Table.Name = "TRCTDTAL";
				function.Tables["TRCTDTAL"] = CNTDPTAB.Table;
					
						
				CNTRLPAR.Table.Name = "TRCTLPVL";
				function.Tables["TRCTLPVL"] = CNTRLPAR.Table;
					
						
				CNTRLVAR.Table.Name = "TRCTLVAL";
				function.Tables["TRCTLVAL"] = CNTRLVAR.Table;
					
						
				CNTRLVER.Table.Name = "TRCTLVVL";
				function.Tables["TRCTLVVL"] = CNTRLVER.Table;
					
						
				fbpartable.Table.Name = "TRNTDFML";
				function.Tables["TRNTDFML"] = fbpartable.Table;
					
						
				MESSTAB.Table.Name = "MESSTAB";
				function.Tables["MESSTAB"] = MESSTAB.Table;
					
						
				outdatatable.Table.Name = "OUTDATA";
				function.Tables["OUTDATA"] = outdatatable.Table;
					
						
				WINOPTIONS.Table.Name = "WINOPTIONS";
				function.Tables["WINOPTIONS"] = WINOPTIONS.Table;
					
				
				function.Execute();
					
				// The message fields and SUBRC are read from the imports before the changing
				// tables are collected.
				MSGID = (System.String)function.Imports["MSGID"].ParamValue;
					
				MSGNO = (System.String)function.Imports["MSGNO"].ParamValue;
					
				MSGTX = (System.String)function.Imports["MSGTX"].ParamValue;
					
				MSGTY = (System.String)function.Imports["MSGTY"].ParamValue;
					
				MSGV1 = (System.String)function.Imports["MSGV1"].ParamValue;
					
				MSGV2 = (System.String)function.Imports["MSGV2"].ParamValue;
					
				MSGV3 = (System.String)function.Imports["MSGV3"].ParamValue;
					
				MSGV4 = (System.String)function.Imports["MSGV4"].ParamValue;
					
				SUBRC = (System.Int32)function.Imports["SUBRC"].ParamValue;
					
 
 
				// Replaces the caller's ref variables with new wrappers over the tables that
				// ToTable returns. Afterwards the caller's variables point to these new objects,
				// not to the ones passed in.
				CNTSVARS = new CNTSVARSStructureTable(function.Changings["TRCTLSVT"].ToTable());
 
					
 
				HEXDATA = new HEXDATATable(function.Changings["HEXDATA"].ToTable());
 
					
 
				TXTDATA = new TXTDATATable(function.Changings["TXTDATA"].ToTable());
 
					
		}
 
 
        /// <summary>
        ///  Call function /SYDERENQ/TRC_TX_RECORD
        /// </summary>
        public void TALBEREN_TX_RECORD(
			System.String TCODE, 
			System.String TXRID, 
			ref CNTSVARSStructureTable CNTSVARS, 
			ref HEXDATATable HEXDATA, 
			ref TXTDATATable TXTDATA, 
			BDCDATATable bdcdataTable, 
			CNTDPFLDTable cntdpfldtable, 
			CNTDPFORTable cntdpfortable, 
			CNTDPPROTable cntdpprotable, 
			CNTDPTABTable cntdptabtable, 
			CNTRLPARTable cntrlpartable, 
			CNTRLVARTable cntrlvartable, 
			CNTRLVERTable cntrlvertable, 
			MESSTABTable messtabtable, 
			WINOPTIONSTable winoptionstable, 
			BDCDATATable bdc_tabtable) {
				
                // to ensure transaction is available
                if (!Connection.Ping()) {
                    Connection.Open();
                }
				
				// Uses strRecordWFM as the function name, after the Ping and Open check above.
				RFCFunction function = Connection.CreateFunction(Proxies.SAPContext.strRecordWFM);	
					function.Exports["TCODE"].ParamValue = TCODE;
					
				function.Exports["TXRID"].ParamValue = TXRID;
					

				CNTSVARS.Table.Name = "TRCTLSVT";
				function.Changings["TRCTLSVT"].ParamValue = CNTSVARS.Table;
					

				HEXDATA.Table.Name = "HEXDATA";
				function.Changings["HEXDATA"].ParamValue = HEXDATA.Table;
					

				TXTDATA.Table.Name = "TXTDATA";
				function.Changings["TXTDATA"].ParamValue = TXTDATA.Table;
					
						
				// The argument bdc_tabtable is attached as BDCDATA and bdcdataTable as BDC_TAB, so
				// callers must pass each one in that sense. The changing and remaining tables use
				// the same TRCT names as TALBEREN_TX_RUN.
				bdc_tabtable.Table.Name = "BDCDATA";
				function.Tables["BDCDATA"] = bdc_tabtable.Table;
									
						
				bdcdataTable.Table.Name = "BDC_TAB";
				function.Tables["BDC_TAB"] = bdcdataTable.Table;
					
						
				cntdpfldtable.Table.Name = "TRCTDFLL";
				function.Tables["TRCTDFLL"] = cntdpfldtable.Table;
					
						
				cntdpfortable.Table.Name = "TRCTDFOL";
				function.Tables["TRCTDFOL"] = cntdpfortable.Table;
					
						
				cntdpprotable.Table.Name = "TRCTDPRL";
				function.Tables["TRCTDPRL"] = cntdpprotable.Table;
					
						
				cntdptabtable.Table.Name = "TRCTDTAL";
				function.Tables["TRCTDTAL"] = cntdptabtable.Table;
					
						
				cntrlpartable.Table.Name = "TRCTLPVL";
				function.Tables["TRCTLPVL"] = cntrlpartable.Table;
					
						
				cntrlvartable.Table.Name = "TRCTLVAL";
				function.Tables["TRCTLVAL"] = cntrlvartable.Table;
					
						
				cntrlvertable.Table.Name = "TRCTLVVL";
				function.Tables["TRCTLVVL"] = cntrlvertable.Table;
					
						
				messtabtable.Table.Name = "MESSTAB";
				function.Tables["MESSTAB"] = messtabtable.Table;
					
						
				winoptionstable.Table.Name = "WINOPTIONS";
				function.Tables["WINOPTIONS"] = winoptionstable.Table;
					
				
				function.Execute();
					
 
 
				// As in TALBEREN_TX_RUN, the three ref arguments are replaced with new wrappers
				// over the changing tables returned by the call.
				CNTSVARS = new CNTSVARSStructureTable(function.Changings["TRCTLSVT"].ToTable());
 
					
 
				HEXDATA = new HEXDATATable(function.Changings["HEXDATA"].ToTable());
 
					
 
				TXTDATA = new TXTDATATable(function.Changings["TXTDATA"].ToTable());
 
					
		}
		
        /// <summary>
        ///  Call function /SYDERENQ/TRN_TX_TRACE_EXTRACT
        /// </summary>
        public System.String _SYDEREN_TRN_TX_TRACE_EXTRACT(
			System.String PURPOSE, 
			System.String TRACE_TYPE, 
			System.String TXRID, 
			DATA4010Table data4010table) {
				
                // to ensure transaction is available
                if (!Connection.Ping()) {
                    Connection.Open();
                }
				
				// Uses strTraceWFM as the function name and sends PURPOSE, TRACE_TYPE and TXRID
				// along with the DATA4010 table.
				RFCFunction function = Connection.CreateFunction(Proxies.SAPContext.strTraceWFM);	
					function.Exports["PURPOSE"].ParamValue = PURPOSE;
					
				function.Exports["TRACE_TYPE"].ParamValue = TRACE_TYPE;
					
				function.Exports["TXRID"].ParamValue = TXRID;
					
						
				data4010table.Table.Name = "DATA4010";
				function.Tables["DATA4010"] = data4010table.Table;
					
				
				function.Execute();
					// RTNROWCOUNT is returned as a string cast, not converted to a number, so the
					// caller parses it if needed.
					return (System.String)function.Imports["RTNROWCOUNT"].ParamValue;
		}
	}
}
#pragma warning restore 1591
