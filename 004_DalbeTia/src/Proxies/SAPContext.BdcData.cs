/*
 * Gives typed access to ERPConnect RFC tables and rows. Each table class holds an RFCTable, each
 * structure class holds one RFCStructure and maps string properties to column names, and the
 * collection classes wrap a row collection and also implement IEnumerator themselves. A table's
 * Rows property builds a new collection on each access, and its indexer and AddRow build new
 * wrappers around the library's row objects, so property reads and writes go straight to the
 * wrapped structure by column name. Private constructors lay out the columns, multiplying most
 * widths by an encoding size. The tables and collections also implement IListSource, whose GetList
 * walks the rows into a new List.
 */
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using ERPConnect;

namespace DalbeTia.Proxies
{
	public partial class SAPContext
	{
		public partial class MESSTABStructureCollection : IEnumerator<MESSTABStructure>, IEnumerable<MESSTABStructure>, IListSource
		{
			public bool ContainsListCollection => true;

			/// <summary>
			/// Enumerates this instance through GetEnumerator, which rewinds it first, so no rows
			/// are left out.
			/// </summary>
			public IList GetList()
			{
				List<MESSTABStructure> items = new List<MESSTABStructure>();
				IEnumerator<MESSTABStructure> enumerator = this.GetEnumerator();
				if (enumerator != null)
				{
					while (enumerator.MoveNext())
					{
						items.Add(enumerator.Current);
					}
				}
				// The list is built fresh on each call, so adding to or removing from it leaves
				// this collection unchanged.
				return items;
			}
		}

		/// <summary>
		/// Typed view of one message row with five character fields. Every property indexes the
		/// wrapped structure by a column name, so each name must match a column that structure has.
		/// </summary>
		public class MESSGStructure
		{
			/// <summary>
			/// Shared by every property; the wrapper holds no values of its own.
			/// </summary>
			private RFCStructure _structure;
			[Browsable(false)]
			public RFCStructure Structure { get { return _structure; } }

			public string MSGTY
			{
				get { return (string) _structure["MSGTY"]; }
				set { _structure["MSGTY"] = value; }
			}

			public string MSGID
			{
				get { return (string) _structure["MSGID"]; }
				set { _structure["MSGID"] = value; }
			}

			public string MSGNO
			{
				get { return (string) _structure["MSGNO"]; }
				set { _structure["MSGNO"] = value; }
			}

			public string MSSPC
			{
				get { return (string) _structure["MSSPC"]; }
				set { _structure["MSSPC"] = value; }
			}

			public string MSGTX
			{
				get { return (string) _structure["MSGTX"]; }
				set { _structure["MSGTX"] = value; }
			}

			/// <summary>
			/// Builds a standalone structure whose widths scale with the encoding size: with 1,
			/// MSGID is 20 and MSGTX is 255; with 2, they become 40 and 510.
			/// </summary>
			private MESSGStructure(int pintEncodingSize)
			{
				RFCTableColumnCollection columns = new RFCTableColumnCollection();
				columns.Add("MSGTY", pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
				columns.Add("MSGID", 20* pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
				columns.Add("MSGNO", 3* pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
				columns.Add("MSSPC", pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
				columns.Add("MSGTX", 255* pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
				this._structure = new RFCStructure(columns);
			}

			/// <summary>
			/// Keeps the given structure reference, so writes through this wrapper land in that
			/// structure.
			/// </summary>
			public MESSGStructure(RFCStructure structure)
			{
				this._structure = structure;
			}
		}

		/// <summary>
		/// Table of screen and field rows. Row access always goes through new wrappers, over either
		/// the library's row collection or a single row structure.
		/// </summary>
		public class BDCDATATable : IEnumerable<BDCDATAStructure>, IListSource
		{
            private RFCTable _table;
            /// <summary>
            /// Replacing the table redirects RowCount, Rows, the indexer, AddRow and Clear, while
            /// wrappers and collections built earlier keep the objects they already hold.
            /// </summary>
            public RFCTable Table { get{return _table;} set{_table = value;} }
			/// <summary>
			/// Reads the count from the library table on each call, so it follows rows added
			/// through AddRow or removed by Clear.
			/// </summary>
			public int RowCount { get { return _table.RowCount; } }

			/// <summary>
			/// Each access wraps the current row collection in a new collection whose position
			/// starts at -1, so a loop over Rows never inherits another loop's place.
			/// </summary>
			public BDCDATAStructureCollection Rows { get { return new BDCDATAStructureCollection(_table.Rows); } }

			/// <summary>
			/// Casts the library's row to RFCStructure and wraps it; two reads of one index return
			/// two different wrapper objects.
			/// </summary>
			public BDCDATAStructure this [int index] { get{return new BDCDATAStructure((RFCStructure)_table[index]); } }

			/// <summary>
			/// The first five widths scale with the encoding size: with 2, PROGRAM is 80, DYNPRO 8,
			/// DYNBEGIN 2, FNAM and FVAL 264 each.
			/// </summary>
			private BDCDATATable(bool blnAddCustomFields, int pintEncodingSize)
			{
				_table = new RFCTable();
				_table.Columns.Add("PROGRAM", 40* pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
				_table.Columns.Add("DYNPRO", 4* pintEncodingSize, 0, RFCTYPE.RFCTYPE_NUM);
				_table.Columns.Add("DYNBEGIN", pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
				_table.Columns.Add("FNAM", 132* pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
				_table.Columns.Add("FVAL", 132* pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
				// These extra columns keep fixed widths whatever the encoding size, and only
				// tables built with the flag set have them.
				if (blnAddCustomFields)
				{
					_table.Columns.Add("VbsCommand", 80, 0, RFCTYPE.RFCTYPE_CHAR);
					_table.Columns.Add("IndexLoop", 1, 0, RFCTYPE.RFCTYPE_CHAR);
					_table.Columns.Add("IndexLoopFieldname", 100, 0, RFCTYPE.RFCTYPE_CHAR);
					_table.Columns.Add("LoopingRowIndex", 10, 0, RFCTYPE.RFCTYPE_CHAR);
					_table.Columns.Add("Description", 200, 0, RFCTYPE.RFCTYPE_CHAR);
					_table.Columns.Add("IfOnIndexField", 150, 0, RFCTYPE.RFCTYPE_CHAR);
					_table.Columns.Add("IfFindAll", 2, 0, RFCTYPE.RFCTYPE_CHAR);
					_table.Columns.Add("LhsOperand", 50, 0, RFCTYPE.RFCTYPE_CHAR);
					_table.Columns.Add("IfOperator", 50, 0, RFCTYPE.RFCTYPE_CHAR);
					_table.Columns.Add("IfRhsOperand1", 100, 0, RFCTYPE.RFCTYPE_CHAR);
					_table.Columns.Add("IfRhsOperand2", 100, 0, RFCTYPE.RFCTYPE_CHAR);
					_table.Columns.Add("VerifyText", 2, 0, RFCTYPE.RFCTYPE_CHAR);
					_table.Columns.Add("skipScreenField", 20, 0, RFCTYPE.RFCTYPE_CHAR);
				}
			}

			public BDCDATATable(RFCTable table)
			{
				this._table = table;
			}
			
			/// <summary>
			/// Appends a row to the library table and hands back a wrapper over it, so setting the
			/// wrapper's properties fills that row.
			/// </summary>
			public BDCDATAStructure AddRow()
			{
				return new BDCDATAStructure(_table.AddRow());
			}

			/// <summary>
			/// Empties the underlying table; collections taken from Rows before this still hold the
			/// library's row collection object.
			/// </summary>
			public void Clear()
			{
				_table.Clear();
			}

			/// <summary>
			/// Goes through a fresh Rows collection, whose generic GetEnumerator rewinds before
			/// returning it.
			/// </summary>
			System.Collections.IEnumerator IEnumerable.GetEnumerator()
			{
				return this.Rows.GetEnumerator();
			}

			/// <summary>
			/// The cast always holds, because the collection's GetEnumerator already returns the
			/// generic enumerator type.
			/// </summary>
			System.Collections.Generic.IEnumerator<BDCDATAStructure> IEnumerable<BDCDATAStructure>.GetEnumerator()
			{
				return (IEnumerator<BDCDATAStructure>)this.Rows.GetEnumerator();
			}

			public bool ContainsListCollection => true;

			/// <summary>
			/// Walks a fresh Rows collection to the end; with no rows the first MoveNext is false
			/// and the list comes back empty.
			/// </summary>
			public IList GetList()
			{
				List<BDCDATAStructure> items = new List<BDCDATAStructure>();
				IEnumerator<BDCDATAStructure> enumerator = this.Rows.GetEnumerator();
				if (enumerator != null)
				{
					while (enumerator.MoveNext())
					{
						items.Add(enumerator.Current);
					}
				}
				return items;
			}
		}

		/// <summary>
		/// Typed view of one row, covering both the five base columns and the optional extra
		/// columns.
		/// </summary>
		public class BDCDATAStructure
		{
			private RFCStructure _structure;
			[Browsable(false)]
			public RFCStructure Structure { get { return _structure; } set{_structure = value;} }

			public string PROGRAM
			{
				get { return (string) _structure["PROGRAM"]; }
				set { _structure["PROGRAM"] = value; }
			}

			public string DYNPRO
			{
				get { return (string) _structure["DYNPRO"]; }
				set { _structure["DYNPRO"] = value; }
			}

			public string DYNBEGIN
			{
				get { return (string) _structure["DYNBEGIN"]; }
				set { _structure["DYNBEGIN"] = value; }
			}

			public string FNAM
			{
				get { return (string) _structure["FNAM"]; }
				set { _structure["FNAM"] = value; }
			}

			public string FVAL
			{
				get { return (string) _structure["FVAL"]; }
				set { _structure["FVAL"] = value; }
			}

			/// <summary>
			/// From here on the properties name the extra columns, which the private constructors
			/// add only when the custom-fields flag is set.
			/// </summary>
			public string VbsCommand
			{
				get { return (string) _structure["VbsCommand"]; }
				set { _structure["VbsCommand"] = value; }
			}

			public string IndexLoop
			{
				get { return (string) _structure["IndexLoop"]; }
				set { _structure["IndexLoop"] = value; }
			}

			public string IndexLoopFieldname
			{
				get { return (string) _structure["IndexLoopFieldname"]; }
				set { _structure["IndexLoopFieldname"] = value; }
			}

			public string LoopingRowIndex
			{
				get { return (string) _structure["LoopingRowIndex"]; }
				set { _structure["LoopingRowIndex"] = value; }
			}

			public string Description
			{
				get { return (string) _structure["Description"]; }
				set { _structure["Description"] = value; }
			}

			public string IfOnIndexField
			{
				get { return (string) _structure["IfOnIndexField"]; }
				set { _structure["IfOnIndexField"] = value; }
			}

			public string IfFindAll
			{
				get { return (string) _structure["IfFindAll"]; }
				set { _structure["IfFindAll"] = value; }
			}

			public string VerifyText
			{
				get { return (string) _structure["VerifyText"]; }
				set { _structure["VerifyText"] = value; }
			}

			public string LhsOperand
			{
				get { return (string) _structure["LhsOperand"]; }
				set { _structure["LhsOperand"] = value; }
			}

			public string IfOperator
			{
				get { return (string) _structure["IfOperator"]; }
				set { _structure["IfOperator"] = value; }
			}

			public string IfRhsOperand1
			{
				get { return (string) _structure["IfRhsOperand1"]; }
				set { _structure["IfRhsOperand1"] = value; }
			}

			public string IfRhsOperand2
			{
				get { return (string) _structure["IfRhsOperand2"]; }
				set { _structure["IfRhsOperand2"] = value; }
			}

			public string skipScreenField
			{
				get { return (string) _structure["skipScreenField"]; }
				set { _structure["skipScreenField"] = value; }
			}

			/// <summary>
			/// Lays out the same columns as the table constructor: base widths times the encoding
			/// size, extra columns at fixed widths and only when the flag is true.
			/// </summary>
			private BDCDATAStructure(bool pblnAddCustomFields, int pintEncodingSize)
			{
				RFCTableColumnCollection columns = new RFCTableColumnCollection();
				columns.Add("PROGRAM", 40* pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
				columns.Add("DYNPRO", 4* pintEncodingSize, 0, RFCTYPE.RFCTYPE_NUM);
				columns.Add("DYNBEGIN", pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
				columns.Add("FNAM", 132* pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
				columns.Add("FVAL", 132* pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
				if (pblnAddCustomFields)
				{
					columns.Add("VbsCommand", 80, 0, RFCTYPE.RFCTYPE_CHAR);
					columns.Add("IndexLoop", 1, 0, RFCTYPE.RFCTYPE_CHAR);
					columns.Add("IndexLoopFieldname", 100, 0, RFCTYPE.RFCTYPE_CHAR);
					columns.Add("LoopingRowIndex", 10, 0, RFCTYPE.RFCTYPE_CHAR);
					columns.Add("Description", 200, 0, RFCTYPE.RFCTYPE_CHAR);
					columns.Add("IfOnIndexField", 150, 0, RFCTYPE.RFCTYPE_CHAR);
					columns.Add("IfFindAll", 2, 0, RFCTYPE.RFCTYPE_CHAR);
					columns.Add("LhsOperand", 100, 0, RFCTYPE.RFCTYPE_CHAR);
					columns.Add("IfOperator", 50, 0, RFCTYPE.RFCTYPE_CHAR);
					columns.Add("IfRhsOperand1", 100, 0, RFCTYPE.RFCTYPE_CHAR);
					columns.Add("IfRhsOperand2", 100, 0, RFCTYPE.RFCTYPE_CHAR);
					columns.Add("VerifyText", 2, 0, RFCTYPE.RFCTYPE_CHAR);
					columns.Add("skipScreenField", 20, 0, RFCTYPE.RFCTYPE_CHAR);
				}
				this._structure = new RFCStructure(columns);
			}

			/// <summary>
			/// Stores the given row reference without building any columns, so the row must already
			/// carry the columns the properties name.
			/// </summary>
			public BDCDATAStructure(RFCStructure structure)
			{
				this._structure = structure;
			}
		}

		/// <summary>
		/// Wraps an RFC structure collection and is also its own enumerator. GetEnumerator rewinds
		/// and returns this instance, so every loop over it shares one position and each new loop
		/// starts at the first row. BDCDATATable.Rows builds a new collection on each access, so
		/// looping over the table always starts fresh.
		/// </summary>
		public class BDCDATAStructureCollection : IEnumerator<BDCDATAStructure>, IEnumerable<BDCDATAStructure>, IListSource
		{
			/// <summary>
			/// Source rows, read by index on each Current access and counted on each MoveNext.
			/// </summary>
			private RFCStructureCollection _collection;
			/// <summary>
			/// Shared loop position: -1 before the first MoveNext, then the index of the current
			/// row.
			/// </summary>
			private int _position;

			/// <summary>
			/// Builds a new wrapper on every read, so two reads of Current on one row give
			/// equal-content but distinct objects.
			/// </summary>
			BDCDATAStructure IEnumerator<BDCDATAStructure>.Current { get { return this[_position]; } }
			public object Current { get { return this[_position]; } }

			/// <summary>
			/// Wraps whatever the library returns for this index; range checks are left to the
			/// library collection.
			/// </summary>
			public BDCDATAStructure this[int index] { get { return new BDCDATAStructure(_collection[index]); } }

			public BDCDATAStructureCollection(RFCStructureCollection collection)
			{
				this._collection = collection;
				this._position = -1;
			}

			/// <summary>
			/// Hands back this instance without calling Reset, so the position is wherever the last
			/// loop left it; a collection fresh from Rows starts at -1.
			/// </summary>
			System.Collections.IEnumerator IEnumerable.GetEnumerator()
			{
				return this;
			}

			/// <summary>
			/// Rewinding here is what lets GetList and repeated foreach loops over the same
			/// instance each start from the first row.
			/// </summary>
			public System.Collections.Generic.IEnumerator<BDCDATAStructure> GetEnumerator()
			{
				this.Reset();
				return this;
			}

			/// <summary>
			/// Advances first, then compares: from -1 with 3 rows, calls give 0, 1, 2 as true and 3
			/// as false; with 0 rows the first call is already false.
			/// </summary>
			public bool MoveNext()
			{
				return (this._position = this._position + 1) < _collection.Count;
			}

			public void Reset()
			{
				this._position = -1;
			}

			/// <summary>
			/// Left empty because the enumerator is the collection itself; foreach calls this at
			/// the end and the instance stays usable.
			/// </summary>
			public void Dispose()
			{
			}

			/// <summary>
			/// Appends through the library collection and wraps the row it returns, so setting
			/// properties on the result fills the new row.
			/// </summary>
			public BDCDATAStructure Add()
			{
				return new BDCDATAStructure(_collection.Add());
			}

			public bool ContainsListCollection => true;

			/// <summary>
			/// Uses this instance as the enumerator, which GetEnumerator rewinds first, so the list
			/// holds every row.
			/// </summary>
			public IList GetList()
			{
				List<BDCDATAStructure> items = new List<BDCDATAStructure>();
				IEnumerator<BDCDATAStructure> enumerator = this.GetEnumerator();
				if (enumerator != null)
				{
					while (enumerator.MoveNext())
					{
						items.Add(enumerator.Current);
					}
				}
				return items;
			}
		}

		/// <summary>
		/// Table of parameter rows with two columns, built the same way as the other tables here:
		/// fresh wrappers and collections on each access.
		/// </summary>
		public class SPAGPA_TABTable : IEnumerable<SPAGPA_TABStructure>, IListSource
		{
            private RFCTable _table;
            public RFCTable Table { get{return _table;} }
			public int RowCount { get { return _table.RowCount; } }

			public SPAGPA_TABStructureCollection Rows { get { return new SPAGPA_TABStructureCollection(_table.Rows); } }

			public SPAGPA_TABStructure this [int index] { get{return new SPAGPA_TABStructure((RFCStructure)_table[index]); } }

			/// <summary>
			/// Widths scale with the encoding size: with 1, PARID is 20 and PARVAL 250; with 2,
			/// they become 40 and 500.
			/// </summary>
			private SPAGPA_TABTable(int pintEncodingSize)
			{
				_table = new RFCTable();
				_table.Columns.Add("PARID", 20* pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
				_table.Columns.Add("PARVAL", 250* pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
			}

			/// <summary>
			/// Wraps an existing table, which must carry PARID and PARVAL columns for the row
			/// properties to read.
			/// </summary>
			public SPAGPA_TABTable(RFCTable table)
			{
				this._table = table;
			}
			
			/// <summary>
			/// Adds a row to the underlying table and returns a wrapper that writes into it.
			/// </summary>
			public SPAGPA_TABStructure AddRow()
			{
				return new SPAGPA_TABStructure(_table.AddRow());
			}

			/// <summary>
			/// A new Rows collection per call keeps each loop's position separate.
			/// </summary>
			System.Collections.IEnumerator IEnumerable.GetEnumerator()
			{
				return this.Rows.GetEnumerator();
			}

			System.Collections.Generic.IEnumerator<SPAGPA_TABStructure> IEnumerable<SPAGPA_TABStructure>.GetEnumerator()
			{
				return (IEnumerator<SPAGPA_TABStructure>)this.Rows.GetEnumerator();
			}

			public bool ContainsListCollection => true;

			/// <summary>
			/// Copies every row into a new list; an empty table gives an empty list.
			/// </summary>
			public IList GetList()
			{
				List<SPAGPA_TABStructure> items = new List<SPAGPA_TABStructure>();
				IEnumerator<SPAGPA_TABStructure> enumerator = this.Rows.GetEnumerator();
				if (enumerator != null)
				{
					while (enumerator.MoveNext())
					{
						items.Add(enumerator.Current);
					}
				}
				return items;
			}
		}

		/// <summary>
		/// Typed view of one parameter row; both properties read and write the wrapped structure by
		/// column name.
		/// </summary>
		public class SPAGPA_TABStructure
		{
			private RFCStructure _structure;
			[Browsable(false)]
			public RFCStructure Structure { get { return _structure; } }

			public string PARID
			{
				get { return (string) _structure["PARID"]; }
				set { _structure["PARID"] = value; }
			}

			public string PARVAL
			{
				get { return (string) _structure["PARVAL"]; }
				set { _structure["PARVAL"] = value; }
			}

			/// <summary>
			/// Builds a standalone two-column structure with the same widths as the table
			/// constructor.
			/// </summary>
			private SPAGPA_TABStructure(int pintEncodingSize)
			{
				RFCTableColumnCollection columns = new RFCTableColumnCollection();
				columns.Add("PARID", 20* pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
				columns.Add("PARVAL", 250* pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
				this._structure = new RFCStructure(columns);
			}

			/// <summary>
			/// Stores the given row reference, so changes made here appear in the table that owns
			/// it.
			/// </summary>
			public SPAGPA_TABStructure(RFCStructure structure)
			{
				this._structure = structure;
			}
		}

		/// <summary>
		/// Same shared-position enumerator as BDCDATAStructureCollection.
		/// </summary>
		public class SPAGPA_TABStructureCollection : IEnumerator<SPAGPA_TABStructure>, IEnumerable<SPAGPA_TABStructure>, IListSource
		{
			private RFCStructureCollection _collection;
			private int _position;

			SPAGPA_TABStructure IEnumerator<SPAGPA_TABStructure>.Current { get { return this[_position]; } }
			public object Current { get { return this[_position]; } }

			public SPAGPA_TABStructure this[int index] { get { return new SPAGPA_TABStructure(_collection[index]); } }

			public SPAGPA_TABStructureCollection(RFCStructureCollection collection)
			{
				this._collection = collection;
				this._position = -1;
			}

			System.Collections.IEnumerator IEnumerable.GetEnumerator()
			{
				return this;
			}

			public System.Collections.Generic.IEnumerator<SPAGPA_TABStructure> GetEnumerator()
			{
				this.Reset();
				return this;
			}

			public bool MoveNext()
			{
				// Starting at -1, the first call moves to row 0; once the position reaches Count
				// every further call returns false.
				return (this._position = this._position + 1) < _collection.Count;
			}

			public void Reset()
			{
				this._position = -1;
			}

			public void Dispose()
			{
			}

			/// <summary>
			/// Appends through the library collection and wraps the row it returns.
			/// </summary>
			public SPAGPA_TABStructure Add()
			{
				return new SPAGPA_TABStructure(_collection.Add());
			}

			public bool ContainsListCollection => true;

			/// <summary>
			/// Rewinds through GetEnumerator and runs to the end, so the list holds every row.
			/// </summary>
			public IList GetList()
			{
				List<SPAGPA_TABStructure> items = new List<SPAGPA_TABStructure>();
				IEnumerator<SPAGPA_TABStructure> enumerator = this.GetEnumerator();
				if (enumerator != null)
				{
					while (enumerator.MoveNext())
					{
						items.Add(enumerator.Current);
					}
				}
				return items;
			}
		}

		// CNTSVARS TYPE table Helpers
		public class CNTSVARSStructureTable : IEnumerable<CNTSVARSStructure>, IListSource
		{
            /// <summary>
            /// Table of counter-variable rows; six columns, the last of them a string column.
            /// </summary>
            private RFCTable _table;
            public RFCTable Table { get{return _table;} }
			public int RowCount { get { return _table.RowCount; } }

			public CNTSVARSStructureCollection Rows { get { return new CNTSVARSStructureCollection(_table.Rows); } }

			public CNTSVARSStructure this [int index] { get{return new CNTSVARSStructure((RFCStructure)_table[index]); } }

			/// <summary>
			/// Five widths scale with the encoding size; VALUE is typed as a string column with
			/// width 8 times the encoding size, 16 when that size is 2.
			/// </summary>
			private CNTSVARSStructureTable(int pintEncodingSize)
			{
				_table = new RFCTable();
				_table.Columns.Add("ABLNR", 30* pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
				_table.Columns.Add("COMMID", 8* pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
				_table.Columns.Add("SUBID", 8* pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
				_table.Columns.Add("CALLNO", 10* pintEncodingSize, 0, RFCTYPE.RFCTYPE_NUM);
				_table.Columns.Add("VARNO", 10* pintEncodingSize, 0, RFCTYPE.RFCTYPE_NUM);
				_table.Columns.Add("VALUE", 8* pintEncodingSize, 0, RFCTYPE.RFCTYPE_STRING);
			}

			/// <summary>
			/// Wraps an existing table as-is; no columns are added or checked.
			/// </summary>
			public CNTSVARSStructureTable(RFCTable table)
			{
				this._table = table;
			}
			
			/// <summary>
			/// Adds a row and returns a wrapper over it for filling in values.
			/// </summary>
			public CNTSVARSStructure AddRow()
			{
				return new CNTSVARSStructure(_table.AddRow());
			}

			/// <summary>
			/// Each call builds a new Rows collection, so loops do not share a position.
			/// </summary>
			System.Collections.IEnumerator IEnumerable.GetEnumerator()
			{
				return this.Rows.GetEnumerator();
			}

			System.Collections.Generic.IEnumerator<CNTSVARSStructure> IEnumerable<CNTSVARSStructure>.GetEnumerator()
			{
				return (IEnumerator<CNTSVARSStructure>)this.Rows.GetEnumerator();
			}

			public bool ContainsListCollection => true;

			/// <summary>
			/// Builds the list from a fresh Rows collection, so every row is included whatever any
			/// earlier loop did.
			/// </summary>
			public IList GetList()
			{
				List<CNTSVARSStructure> items = new List<CNTSVARSStructure>();
				IEnumerator<CNTSVARSStructure> enumerator = this.Rows.GetEnumerator();
				if (enumerator != null)
				{
					while (enumerator.MoveNext())
					{
						items.Add(enumerator.Current);
					}
				}
				return items;
			}
		}

		/// <summary>
		/// Typed view of one counter-variable row.
		/// </summary>
		public class CNTSVARSStructure
		{
			private RFCStructure _structure;
			[Browsable(false)]
			public RFCStructure Structure { get { return _structure; } }

			public string ABLNR
			{
				get { return (string) _structure["ABLNR"]; }
				set { _structure["ABLNR"] = value; }
			}

			public string COMMID
			{
				get { return (string) _structure["COMMID"]; }
				set { _structure["COMMID"] = value; }
			}

			public string SUBID
			{
				get { return (string) _structure["SUBID"]; }
				set { _structure["SUBID"] = value; }
			}

			public string CALLNO
			{
				get { return (string) _structure["CALLNO"]; }
				set { _structure["CALLNO"] = value; }
			}

			public string VARNO
			{
				get { return (string) _structure["VARNO"]; }
				set { _structure["VARNO"] = value; }
			}

			/// <summary>
			/// The property name differs from its column: it reads and writes the column named
			/// VALUE.
			/// </summary>
			public string VALUE1
			{
				get { return (string) _structure["VALUE"]; }
				set { _structure["VALUE"] = value; }
			}

			/// <summary>
			/// Uses the same six columns and widths as the table constructor.
			/// </summary>
			private CNTSVARSStructure(int pintEncodingSize)
			{
				RFCTableColumnCollection columns = new RFCTableColumnCollection();
				columns.Add("ABLNR", 30* pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
				columns.Add("COMMID", 8* pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
				columns.Add("SUBID", 8* pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
				columns.Add("CALLNO", 10* pintEncodingSize, 0, RFCTYPE.RFCTYPE_NUM);
				columns.Add("VARNO", 10* pintEncodingSize, 0, RFCTYPE.RFCTYPE_NUM);
				columns.Add("VALUE", 8* pintEncodingSize, 0, RFCTYPE.RFCTYPE_STRING);
				this._structure = new RFCStructure(columns);
			}

			public CNTSVARSStructure(RFCStructure structure)
			{
				this._structure = structure;
			}
		}

		/// <summary>
		/// Same shared-position enumerator as BDCDATAStructureCollection.
		/// </summary>
		public class CNTSVARSStructureCollection : IEnumerator<CNTSVARSStructure>, IEnumerable<CNTSVARSStructure>, IListSource
		{
			/// <summary>
			/// Same source-plus-position state as the other collections; Rows on the table hands
			/// out a new one each time.
			/// </summary>
			private RFCStructureCollection _collection;
			private int _position;

			CNTSVARSStructure IEnumerator<CNTSVARSStructure>.Current { get { return this[_position]; } }
			public object Current { get { return this[_position]; } }

			public CNTSVARSStructure this[int index] { get { return new CNTSVARSStructure(_collection[index]); } }

			public CNTSVARSStructureCollection(RFCStructureCollection collection)
			{
				this._collection = collection;
				this._position = -1;
			}

			System.Collections.IEnumerator IEnumerable.GetEnumerator()
			{
				return this;
			}

			public System.Collections.Generic.IEnumerator<CNTSVARSStructure> GetEnumerator()
			{
				this.Reset();
				return this;
			}

			public bool MoveNext()
			{
				// Increment and bound check happen in one step, so the position already points at
				// the row Current will read.
				return (this._position = this._position + 1) < _collection.Count;
			}

			public void Reset()
			{
				this._position = -1;
			}

			public void Dispose()
			{
			}

			/// <summary>
			/// Appends a row through the library collection and wraps it.
			/// </summary>
			public CNTSVARSStructure Add()
			{
				return new CNTSVARSStructure(_collection.Add());
			}

			public bool ContainsListCollection => true;

			/// <summary>
			/// Gets every row, since GetEnumerator rewinds this instance first.
			/// </summary>
			public IList GetList()
			{
				List<CNTSVARSStructure> items = new List<CNTSVARSStructure>();
				IEnumerator<CNTSVARSStructure> enumerator = this.GetEnumerator();
				if (enumerator != null)
				{
					while (enumerator.MoveNext())
					{
						items.Add(enumerator.Current);
					}
				}
				return items;
			}
		}

		// CNTDPFLD Helpers
		public class CNTDPFLDTable : IEnumerable<CNTDPFLDStructure>, IListSource
		{
            /// <summary>
            /// Table of field rows with eleven columns; besides AddRow it can take a row structure
            /// that already exists.
            /// </summary>
            private RFCTable _table;
            public RFCTable Table { get{return _table;} }
			public int RowCount { get { return _table.RowCount; } }

			public CNTDPFLDStructureCollection Rows { get { return new CNTDPFLDStructureCollection(_table.Rows); } }

			public CNTDPFLDStructure this [int index] { get{return new CNTDPFLDStructure((RFCStructure)_table[index]); } }

			/// <summary>
			/// Most widths scale with the encoding size, but ISIZE is a fixed 4-byte integer
			/// column: with size 2, IPLATTFORM is 2 and ITIME 8 while ISIZE stays 4.
			/// </summary>
			private CNTDPFLDTable(int pintEncodingSize)
			{
				_table = new RFCTable();
				_table.Columns.Add("ABLNR", 30* pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
				_table.Columns.Add("COMMID", 8* pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
				_table.Columns.Add("SUBID", 8* pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
				_table.Columns.Add("CALLNO", 10* pintEncodingSize, 0, RFCTYPE.RFCTYPE_NUM);
				_table.Columns.Add("ITYPE", 40* pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
				_table.Columns.Add("ISUBTYPE", 40* pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
				_table.Columns.Add("IDATE", 40* pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
				_table.Columns.Add("ITIME", 4* pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
				_table.Columns.Add("IDESC", 255* pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
				_table.Columns.Add("ISIZE", 4, 0, RFCTYPE.RFCTYPE_INT);
				_table.Columns.Add("IPLATTFORM", pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
			}

			public CNTDPFLDTable(RFCTable table)
			{
				this._table = table;
			}
			
			public CNTDPFLDStructure AddRow()
			{
				return new CNTDPFLDStructure(_table.AddRow());
			}

			/// <summary>
			/// Adds the wrapper's underlying structure to the row collection, not the wrapper;
			/// passing null throws when its Structure is read.
			/// </summary>
			public void Add(CNTDPFLDStructure objCNTDPFLDStructure)
			{
				this._table.Rows.Add(objCNTDPFLDStructure.Structure);
			}

			/// <summary>
			/// Removes all rows from the underlying table; wrappers taken earlier keep the
			/// structures they hold.
			/// </summary>
			public void Clear()
			{
				_table.Clear();
			}

			System.Collections.IEnumerator IEnumerable.GetEnumerator()
			{
				return this.Rows.GetEnumerator();
			}

			System.Collections.Generic.IEnumerator<CNTDPFLDStructure> IEnumerable<CNTDPFLDStructure>.GetEnumerator()
			{
				return (IEnumerator<CNTDPFLDStructure>)this.Rows.GetEnumerator();
			}

			public bool ContainsListCollection => true;

			/// <summary>
			/// Walks a fresh Rows collection, so the list starts at the first row and runs to the
			/// last.
			/// </summary>
			public IList GetList()
			{
				List<CNTDPFLDStructure> items = new List<CNTDPFLDStructure>();
				IEnumerator<CNTDPFLDStructure> enumerator = this.Rows.GetEnumerator();
				if (enumerator != null)
				{
					while (enumerator.MoveNext())
					{
						items.Add(enumerator.Current);
					}
				}
				return items;
			}
		}

		public partial class CNTDPFLDStructure
		{
			/// <summary>
			/// Every property reads and writes the wrapped structure by column name, so each name
			/// must match a column of the table that supplied the row.
			/// </summary>
			private RFCStructure _structure;
			[Browsable(false)]
			public RFCStructure Structure { get { return _structure; } }

			public string ABLNR
			{
				get { return (string) _structure["ABLNR"]; }
				set { _structure["ABLNR"] = value; }
			}

			public string COMMID
			{
				get { return (string) _structure["COMMID"]; }
				set { _structure["COMMID"] = value; }
			}

			public string SUBID
			{
				get { return (string) _structure["SUBID"]; }
				set { _structure["SUBID"] = value; }
			}

			public string CALLNO
			{
				get { return (string) _structure["CALLNO"]; }
				set { _structure["CALLNO"] = value; }
			}

			public string ITYPE
			{
				get { return (string) _structure["ITYPE"]; }
				set { _structure["ITYPE"] = value; }
			}

			public string ISUBTYPE
			{
				get { return (string) _structure["ISUBTYPE"]; }
				set { _structure["ISUBTYPE"] = value; }
			}

			public string IDATE
			{
				get { return (string) _structure["IDATE"]; }
				set { _structure["IDATE"] = value; }
			}

			/// <summary>
			/// Reads and writes the ITIME column, which the table constructor sizes at 4 times the
			/// encoding size.
			/// </summary>
			public string ITIME
			{
				get { return (string) _structure["ITIME"]; }
				set { _structure["ITIME"] = value; }
			}
		}
	}
}
