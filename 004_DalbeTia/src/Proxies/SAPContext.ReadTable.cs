/*
 * Typed wrappers over ERPConnect RFC tables and structures, with one family for each table or
 * structure layout. A Table class holds an RFCTable and a Structure class holds one RFCStructure,
 * whose fields it exposes as string properties that read and write by field name; a
 * StructureCollection steps through an RFCStructureCollection. A Table's Rows property hands out a
 * new collection with its cursor before the first row, and MoveNext and Current then wrap the row
 * at the cursor in a new Structure object on every access. Each collection is its own enumerator,
 * so one instance has a single cursor that every enumeration of it shares. The private
 * constructors lay out columns as character count times an encoding size, except fixed four-byte
 * integer columns.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using ERPConnect;
using ERPConnect.Utils;

namespace DalbeTia.Proxies
{
	public partial class SAPContext
	{
		public partial class INTERFACEStructure1
		{
			/// <summary>
			/// Exposes the VALUE field under the property name VALUE1. The getter uses a direct
			/// (string) cast, so a null field comes back as null, and any value that is not a
			/// string throws InvalidCastException instead of being converted.
			/// </summary>
			public string VALUE1
			{
				get { return (string)_structure["VALUE"];  }
				set { _structure["VALUE"] = value; }
			}

			/// <summary>
			/// Exposes the INTERNAL field under the property name INTERNAL1. The layout below makes
			/// this field one character wide, times the encoding size.
			/// </summary>
			public string INTERNAL1
			{
				get { return (string)_structure["INTERNAL"];  }
				set { _structure["INTERNAL"] = value; }
			}

			/// <summary>
			/// DISPFIELD is a one-character column in the layout below. A longer string written
			/// here is passed to the structure unchanged, and what happens to it there is up to
			/// ERPConnect.
			/// </summary>
			public string DISPFIELD
			{
				get { return (string)_structure["DISPFIELD"];  }
				set { _structure["DISPFIELD"] = value; }
			}

			/// <summary>
			/// F4FIELD is another one-character column, accessed by the same name on the wrapped
			/// structure.
			/// </summary>
			public string F4FIELD
			{
				get { return (string)_structure["F4FIELD"];  }
				set { _structure["F4FIELD"] = value; }
			}

			/// <summary>
			/// TOPSHLPNAM and the next property are 30-character columns in the layout below.
			/// </summary>
			public string TOPSHLPNAM
			{
				get { return (string)_structure["TOPSHLPNAM"];  }
				set { _structure["TOPSHLPNAM"] = value; }
			}

			public string TOPSHLPFLD
			{
				get { return (string)_structure["TOPSHLPFLD"];  }
				set { _structure["TOPSHLPFLD"] = value; }
			}


			/// <summary>
			/// Builds a standalone nine-column character layout in which each width is a character
			/// count times pintEncodingSize. For example, with a size of 2, SHLPFIELD is 30 * 2 =
			/// 60 wide and VALUE is 132 * 2 = 264. Column order here fixes field order in the
			/// structure, so new columns must be inserted to match the RFC definition.
			/// </summary>
			private INTERFACEStructure1(int pintEncodingSize)
			{
				ERPConnect.RFCTableColumnCollection columns = new ERPConnect.RFCTableColumnCollection();
				columns.Add("SHLPFIELD", 30 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_CHAR);
				columns.Add("VALTABNAME", 30 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_CHAR);
				columns.Add("VALFIELD", 132 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_CHAR);
				columns.Add("VALUE", 132 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_CHAR);
				columns.Add("INTERNAL", 1 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_CHAR);
				columns.Add("DISPFIELD", 1 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_CHAR);
				columns.Add("F4FIELD", 1 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_CHAR);
				columns.Add("TOPSHLPNAM", 30 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_CHAR);
				columns.Add("TOPSHLPFLD", 30 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_CHAR);
				// The structure is created from the column collection alone, so it is not a row of
				// any RFCTable.
				this._structure = new ERPConnect.RFCStructure(columns);
			}
			/// <summary>
			/// Wraps an existing RFCStructure without building a layout. The collection indexer and
			/// Add use this constructor, and property setters write into the structure given here.
			/// </summary>
			public INTERFACEStructure1(ERPConnect.RFCStructure structure)
			{
				this._structure = structure;
			}
		}

		#region " CollectionClass "

		/// <summary>
		/// Enumerable view over a collection of rows that also acts as its own enumerator. Its one
		/// _position field is the cursor for every loop over the instance, so two loops running
		/// over it at the same time interfere.
		/// </summary>
		public class INTERFACEStructure1Collection: System.Collections.Generic.IEnumerator<SAPContext.INTERFACEStructure1>, System.IDisposable, System.Collections.IEnumerator, System.Collections.Generic.IEnumerable<SAPContext.INTERFACEStructure1>, System.Collections.IEnumerable, System.ComponentModel.IListSource
        {
            /// <summary>
            /// The rows being wrapped. Each access goes through this field, so rows added to it
            /// later are counted by MoveNext.
            /// </summary>
            private ERPConnect.RFCStructureCollection _collection;
            /// <summary>
            /// The cursor index. -1 means before the first row, and a value equal to or above Count
            /// means the end has been passed.
            /// </summary>
            private int _position;
            /// <summary>
            /// The explicit generic Current and the public object Current both wrap the row at the
            /// cursor, so each read returns a new wrapper object.
            /// </summary>
            SAPContext.INTERFACEStructure1 System.Collections.Generic.IEnumerator<SAPContext.INTERFACEStructure1>.Current
            {
                //name of the interface must be "IEnumerator<SAPContext.INTERFACEStructure1>.Current" otherwise compiler error
                get { return this[this._position]; }
            }
            public object Current
            {
                get { return this[this._position]; }
            }
            /// <summary>
            /// Every call creates a new INTERFACEStructure1. Two reads of the same index give two
            /// distinct objects, so compare them by field content, not by reference.
            /// </summary>
            public SAPContext.INTERFACEStructure1 this[int index]
            {
                get { return new SAPContext.INTERFACEStructure1(this._collection[index]); }
            }
			/// <summary>
			/// Starts the cursor at -1 so that the first MoveNext lands on index 0.
			/// </summary>
			public INTERFACEStructure1Collection(ERPConnect.RFCStructureCollection collection)
            {
                this._collection = collection;
                this._position = -1;
            }
            /// <summary>
            /// The non-generic path returns the instance without calling Reset. An enumeration
            /// through this path continues from the current cursor, whereas the generic
            /// GetEnumerator rewinds first.
            /// </summary>
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return this;
            }
            /// <summary>
            /// Rewinds and then returns this instance. Any loop already running on the same
            /// instance is moved back to the start as well.
            /// </summary>
            public System.Collections.Generic.IEnumerator<SAPContext.INTERFACEStructure1> GetEnumerator()
            {
                this.Reset();
                return this;
            }
            public bool MoveNext()
            {
                // Advances first and compares afterwards. With Count 2, successive calls move
                // _position from -1 to 0 (true), to 1 (true) and to 2 (false). Further calls keep
                // increasing the cursor and keep returning false.
                return (this._position = (this._position + 1)) < this._collection.Count;
            }
            /// <summary>
            /// Sets the cursor back before the first row. GetEnumerator calls this, so each new
            /// pass over the same instance starts at the first row.
            /// </summary>
            public void Reset()
            {
                this._position = -1;
            }
            /// <summary>
            /// Nothing to release. foreach calls Dispose at the end of a loop, and the cursor is
            /// left wherever the loop stopped.
            /// </summary>
            public void Dispose()
            {
            }
            /// <summary>
            /// Appends a row through the underlying collection and returns a wrapper for it.
            /// Because MoveNext reads Count live, an enumeration still in progress will reach this
            /// new row.
            /// </summary>
            public SAPContext.INTERFACEStructure1 Add()
            {
                return new SAPContext.INTERFACEStructure1(_collection.Add());
            }
            /// <summary>
            /// Returning true tells IListSource-based data binding that GetList yields the list
            /// itself.
            /// </summary>
            public bool ContainsListCollection
            {
                get { return true; }
            }
            /// <summary>
            /// Builds a fresh List by rewinding the shared cursor and running it forward to the
            /// end. Later changes to the rows show through the wrappers, but rows added later do
            /// not appear in this list.
            /// </summary>
            public System.Collections.IList GetList()
            {   
                System.Collections.Generic.List<SAPContext.INTERFACEStructure1> list = new System.Collections.Generic.List<SAPContext.INTERFACEStructure1>();
                System.Collections.Generic.IEnumerator<SAPContext.INTERFACEStructure1> rwEnum = this.GetEnumerator();
                if (rwEnum != null)
                {
                    // This loop drives the instance's own cursor to the end. Calling GetList
                    // inside a foreach over the same collection therefore ends that foreach early.
                    while (rwEnum.MoveNext())
                    {
                        list.Add( rwEnum.Current);
                    }
                }
                return list;
            }
        }

		#endregion // End of CollectionClass class

		/// <summary>
		/// Wrapper around a whole RFC table whose rows are RETURN_TABStructure. Enumeration and
		/// GetList go through Rows, which builds a new collection each time.
		/// </summary>
		public class RETURN_TABTable : System.Collections.Generic.IEnumerable<SAPContext.RETURN_TABStructure>, System.Collections.IEnumerable, System.ComponentModel.IListSource
		{
			/// <summary>
			/// The wrapped table. Every member reads it live, so row counts and contents reflect
			/// changes made directly on Table.
			/// </summary>
			private ERPConnect.RFCTable _table;

			public ERPConnect.RFCTable Table
			{
				get { return  _table; }
			}

			/// <summary>
			/// Passes through to the RFC table, so the value is current at each read.
			/// </summary>
			public int RowCount{
				get { return _table.RowCount; }
			}
            /// <summary>
            /// A new RETURN_TABStructureCollection with its cursor at -1 on each access. Each loop
            /// started from the table therefore gets its own cursor, unlike a loop started on one
            /// collection instance.
            /// </summary>
            public new SAPContext.RETURN_TABStructureCollection Rows
            {
                get { return new RETURN_TABStructureCollection(_table.Rows); }
            }

			/// <summary>
			/// Casts the table's row to RFCStructure and wraps it. An index out of range fails
			/// inside the RFC table, not here.
			/// </summary>
			public SAPContext.RETURN_TABStructure this[int index]{
				get { return new SAPContext.RETURN_TABStructure((RFCStructure)_table[index]); }
			}	

			/// <summary>
			/// Declares the five columns on a new table. Widths scale with pintEncodingSize; with a
			/// size of 1, FIELDVAL and RETFIELD are 132 wide.
			/// </summary>
			private RETURN_TABTable(int pintEncodingSize)
			{
				this._table = new ERPConnect.RFCTable();
				this._table.Columns.Add("SHLPNAME", 30 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_CHAR);
				this._table.Columns.Add("FIELDNAME", 30 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_CHAR);
				// RECORDPOS is a four-digit numeric-text column, so it scales with the encoding
				// size like the character columns do.
				this._table.Columns.Add("RECORDPOS", 4 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_NUM);
				this._table.Columns.Add("FIELDVAL", 132 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_CHAR);
				this._table.Columns.Add("RETFIELD", 132 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_CHAR);
			}
		
			/// <summary>
			/// Adopts an existing RFC table, for example one filled by a function call, without
			/// changing its columns.
			/// </summary>
			public RETURN_TABTable(ERPConnect.RFCTable table)
			{
				this._table = table;
			}

			/// <summary>
			/// Appends a row to the RFC table and returns a wrapper for it, so setting the
			/// wrapper's properties fills that row.
			/// </summary>
			public SAPContext.RETURN_TABStructure AddRow()
			{
				return new SAPContext.RETURN_TABStructure(this._table.AddRow());
			}

			/// <summary>
			/// Both interface implementations delegate to a fresh Rows collection, so a foreach
			/// over the table always starts at the first row.
			/// </summary>
			System.Collections.IEnumerator IEnumerable.GetEnumerator()
			{
				return this.Rows.GetEnumerator();
			}

			IEnumerator<SAPContext.RETURN_TABStructure> IEnumerable<SAPContext.RETURN_TABStructure>.GetEnumerator()
			{
				return this.Rows.GetEnumerator();
			}

			public bool ContainsListCollection{
				get { return true; }
			}
			/// <summary>
			/// Copies the current rows into a new List of wrappers through a fresh collection.
			/// Later changes to row values show through the wrappers, but rows added later do not
			/// appear in the list.
			/// </summary>
			public System.Collections.IList GetList()
			{   
				System.Collections.Generic.List<SAPContext.RETURN_TABStructure> list = new System.Collections.Generic.List<SAPContext.RETURN_TABStructure>();
				System.Collections.Generic.IEnumerator<SAPContext.RETURN_TABStructure> rwEnum = this.Rows.GetEnumerator();
				if (rwEnum != null)
				{
					while (rwEnum.MoveNext())
					{
						list.Add( rwEnum.Current);
					}
				}
				return list;
			}

		}

		#region " RowClass "

		/// <summary>
		/// One row of the RETURN_TAB layout, seen as five string properties over an RFCStructure.
		/// </summary>
		public class RETURN_TABStructure
		{
			private ERPConnect.RFCStructure _structure;
			
			[System.ComponentModel.Browsable(false)]
			public ERPConnect.RFCStructure Structure
			{
				get { return this._structure;  }
			}

			public string SHLPNAME
			{
				get { return (string)_structure["SHLPNAME"];  }
				set { _structure["SHLPNAME"] = value; }
			}

			public string FIELDNAME
			{
				get { return (string)_structure["FIELDNAME"];  }
				set { _structure["FIELDNAME"] = value; }
			}

			/// <summary>
			/// Although RECORDPOS is a numeric (NUM) column, it is read and written as a string.
			/// The getter casts directly, so it throws if the structure returns anything but a
			/// string.
			/// </summary>
			public string RECORDPOS
			{
				get { return (string)_structure["RECORDPOS"];  }
				set { _structure["RECORDPOS"] = value; }
			}

			public string FIELDVAL
			{
				get { return (string)_structure["FIELDVAL"];  }
				set { _structure["FIELDVAL"] = value; }
			}

			public string RETFIELD
			{
				get { return (string)_structure["RETFIELD"];  }
				set { _structure["RETFIELD"] = value; }
			}


			/// <summary>
			/// Builds the same five-column layout as the table constructor, as a standalone
			/// structure. The two lists must stay in step if either one changes.
			/// </summary>
			private RETURN_TABStructure(int pintEncodingSize)
			{
				ERPConnect.RFCTableColumnCollection columns = new ERPConnect.RFCTableColumnCollection();
				columns.Add("SHLPNAME", 30 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_CHAR);
				columns.Add("FIELDNAME", 30 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_CHAR);
				columns.Add("RECORDPOS", 4 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_NUM);
				columns.Add("FIELDVAL", 132 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_CHAR);
				columns.Add("RETFIELD", 132 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_CHAR);
				this._structure = new ERPConnect.RFCStructure(columns);
			}
			/// <summary>
			/// Wraps a row handed out by a table or collection. Setters write into that structure.
			/// </summary>
			public RETURN_TABStructure(ERPConnect.RFCStructure structure)
			{
				this._structure = structure;
			}
		}

		#endregion // End of Structure class

		#region " CollectionClass "

		/// <summary>
		/// Cursor-style collection of RETURN_TAB rows. It follows the same rules as the collection
		/// above: one shared cursor, Reset only on the generic GetEnumerator, and a new wrapper on
		/// every Current read.
		/// </summary>
		public class RETURN_TABStructureCollection: System.Collections.Generic.IEnumerator<SAPContext.RETURN_TABStructure>, System.IDisposable, System.Collections.IEnumerator, System.Collections.Generic.IEnumerable<SAPContext.RETURN_TABStructure>, System.Collections.IEnumerable, System.ComponentModel.IListSource
        {
            private ERPConnect.RFCStructureCollection _collection;
            private int _position;
            SAPContext.RETURN_TABStructure System.Collections.Generic.IEnumerator<SAPContext.RETURN_TABStructure>.Current
            {
                //name of the interface must be "IEnumerator<SAPContext.RETURN_TABStructure>.Current" otherwise compiler error
                get { return this[this._position]; }
            }
            public object Current
            {
                get { return this[this._position]; }
            }
            public SAPContext.RETURN_TABStructure this[int index]
            {
                get { return new SAPContext.RETURN_TABStructure(this._collection[index]); }
            }
			public RETURN_TABStructureCollection(ERPConnect.RFCStructureCollection collection)
            {
                this._collection = collection;
                this._position = -1;
            }
            /// <summary>
            /// This path does not reset the cursor, unlike the generic GetEnumerator below.
            /// </summary>
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return this;
            }
            public System.Collections.Generic.IEnumerator<SAPContext.RETURN_TABStructure> GetEnumerator()
            {
                this.Reset();
                return this;
            }
            public bool MoveNext()
            {
                // Pre-increments and then tests against the live Count. An empty collection
                // returns false on the first call, with _position going from -1 to 0.
                return (this._position = (this._position + 1)) < this._collection.Count;
            }
            /// <summary>
            /// Puts the cursor back to -1. The generic GetEnumerator and the constructor are the
            /// only shown places that do this.
            /// </summary>
            public void Reset()
            {
                this._position = -1;
            }
            public void Dispose()
            {
            }
            public SAPContext.RETURN_TABStructure Add()
            {
                return new SAPContext.RETURN_TABStructure(_collection.Add());
            }
            public bool ContainsListCollection
            {
                get { return true; }
            }
            /// <summary>
            /// Rewinds this instance's own cursor and consumes it. After GetList returns, MoveNext
            /// on the same instance returns false until something resets it.
            /// </summary>
            public System.Collections.IList GetList()
            {   
                System.Collections.Generic.List<SAPContext.RETURN_TABStructure> list = new System.Collections.Generic.List<SAPContext.RETURN_TABStructure>();
                System.Collections.Generic.IEnumerator<SAPContext.RETURN_TABStructure> rwEnum = this.GetEnumerator();
                if (rwEnum != null)
                {
                    while (rwEnum.MoveNext())
                    {
                        list.Add( rwEnum.Current);
                    }
                }
                return list;
            }
        }

		#endregion // End of CollectionClass class

		/// <summary>
		/// Wrapper around a table whose rows hold a single character field, WA. The row width
		/// depends on which layout the constructor picks.
		/// </summary>
		public class DATATable : System.Collections.Generic.IEnumerable<SAPContext.DATAStructure>, System.Collections.IEnumerable, System.ComponentModel.IListSource
		{
			private ERPConnect.RFCTable _table;

			public ERPConnect.RFCTable Table
			{
				get { return  _table; }
			}

			public int RowCount{
				get { return _table.RowCount; }
			}
            public new SAPContext.DATAStructureCollection Rows
            {
                get { return new DATAStructureCollection(_table.Rows); }
            }

			public SAPContext.DATAStructure this[int index]{
				get { return new SAPContext.DATAStructure((RFCStructure)_table[index]); }
			}	

			/// <summary>
			/// pblnUsing_Talberen_FM chooses between two widths for WA, and either one is
			/// multiplied by pintEncodingSize.
			/// </summary>
			private DATATable(bool pblnUsing_Talberen_FM, int pintEncodingSize)
			{
				this._table = new ERPConnect.RFCTable();
                // When true, WA is 4010 characters wide; with an encoding size of 2 that is 8020.
                // When false, it is 512, or 1024 at size 2.
                if (pblnUsing_Talberen_FM)
                {
                    this._table.Columns.Add("WA", 4010 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_CHAR);
                }
                else
                {
                    this._table.Columns.Add("WA", 512 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_CHAR);
                }
			}
		
			/// <summary>
			/// Uses the given RFC table as it is. Its WA width is whatever that table already
			/// declares, not either value above.
			/// </summary>
			public DATATable(ERPConnect.RFCTable table)
			{
				this._table = table;
			}

			/// <summary>
			/// Appends a row to the RFC table and returns its wrapper, so setting WA fills the new
			/// row.
			/// </summary>
			public SAPContext.DATAStructure AddRow()
			{
				return new SAPContext.DATAStructure(this._table.AddRow());
			}

			System.Collections.IEnumerator IEnumerable.GetEnumerator()
			{
				return this.Rows.GetEnumerator();
			}

			IEnumerator<SAPContext.DATAStructure> IEnumerable<SAPContext.DATAStructure>.GetEnumerator()
			{
				return this.Rows.GetEnumerator();
			}

			public bool ContainsListCollection{
				get { return true; }
			}
			/// <summary>
			/// Lists the rows through a fresh Rows collection. Each entry wraps one row, and the
			/// count is fixed when the list is built.
			/// </summary>
			public System.Collections.IList GetList()
			{   
				System.Collections.Generic.List<SAPContext.DATAStructure> list = new System.Collections.Generic.List<SAPContext.DATAStructure>();
				System.Collections.Generic.IEnumerator<SAPContext.DATAStructure> rwEnum = this.Rows.GetEnumerator();
				if (rwEnum != null)
				{
					while (rwEnum.MoveNext())
					{
						list.Add( rwEnum.Current);
					}
				}
				return list;
			}

		}

		#region " RowClass "

		/// <summary>
		/// One row with a single WA field. This is the only row class here whose layout-building
		/// constructor is public.
		/// </summary>
		public class DATAStructure
		{
			private ERPConnect.RFCStructure _structure;
			
			[System.ComponentModel.Browsable(false)]
			public ERPConnect.RFCStructure Structure
			{
				get { return this._structure;  }
			}

			/// <summary>
			/// Exposes the whole row as one string. Any splitting of that string into fields is
			/// left to the caller.
			/// </summary>
			public string WA
			{
				get { return (string)_structure["WA"];  }
				set { _structure["WA"] = value; }
			}


			/// <summary>
			/// Builds a standalone one-column structure. The flag and size rules match the
			/// DATATable constructor: 4010 or 512 characters, times pintEncodingSize.
			/// </summary>
			public DATAStructure(bool pblnUsing_Talberen_FM, int pintEncodingSize)
			{
				ERPConnect.RFCTableColumnCollection columns = new ERPConnect.RFCTableColumnCollection();
				if (pblnUsing_Talberen_FM){
					columns.Add("WA", 4010 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_CHAR);
				}else{
					columns.Add("WA", 512 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_CHAR);
				}
				this._structure = new ERPConnect.RFCStructure(columns);
			}
			/// <summary>
			/// Wraps a row that already exists. The width it carries comes from its source, not
			/// from the flag.
			/// </summary>
			public DATAStructure(ERPConnect.RFCStructure structure)
			{
				this._structure = structure;
			}
		}

		#endregion // End of Structure class

		#region " CollectionClass "

		/// <summary>
		/// Cursor-style collection of DATA rows. Each Current read wraps the row at _position in a
		/// new DATAStructure.
		/// </summary>
		public class DATAStructureCollection: System.Collections.Generic.IEnumerator<SAPContext.DATAStructure>, System.IDisposable, System.Collections.IEnumerator, System.Collections.Generic.IEnumerable<SAPContext.DATAStructure>, System.Collections.IEnumerable, System.ComponentModel.IListSource
        {
            private ERPConnect.RFCStructureCollection _collection;
            private int _position;
            SAPContext.DATAStructure System.Collections.Generic.IEnumerator<SAPContext.DATAStructure>.Current
            {
                //name of the interface must be "IEnumerator<SAPContext.DATAStructure>.Current" otherwise compiler error
                get { return this[this._position]; }
            }
            public object Current
            {
                get { return this[this._position]; }
            }
            public SAPContext.DATAStructure this[int index]
            {
                get { return new SAPContext.DATAStructure(this._collection[index]); }
            }
			public DATAStructureCollection(ERPConnect.RFCStructureCollection collection)
            {
                this._collection = collection;
                this._position = -1;
            }
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return this;
            }
            public System.Collections.Generic.IEnumerator<SAPContext.DATAStructure> GetEnumerator()
            {
                this.Reset();
                return this;
            }
            public bool MoveNext()
            {
                // With three rows, calls return true at positions 0, 1 and 2, and false at 3.
                return (this._position = (this._position + 1)) < this._collection.Count;
            }
            public void Reset()
            {
                this._position = -1;
            }
            public void Dispose()
            {
            }
            public SAPContext.DATAStructure Add()
            {
                return new SAPContext.DATAStructure(_collection.Add());
            }
            public bool ContainsListCollection
            {
                get { return true; }
            }
            public System.Collections.IList GetList()
            {   
                // Uses the instance's own cursor, so a foreach running over this same instance
                // ends after GetList returns.
                System.Collections.Generic.List<SAPContext.DATAStructure> list = new System.Collections.Generic.List<SAPContext.DATAStructure>();
                System.Collections.Generic.IEnumerator<SAPContext.DATAStructure> rwEnum = this.GetEnumerator();
                if (rwEnum != null)
                {
                    while (rwEnum.MoveNext())
                    {
                        list.Add( rwEnum.Current);
                    }
                }
                return list;
            }
        }

		#endregion // End of CollectionClass class

		/// <summary>
		/// Wrapper around a table of five-column FIELDS rows, built with the same Table pattern as
		/// the classes above.
		/// </summary>
		public class FIELDSTable : System.Collections.Generic.IEnumerable<SAPContext.FIELDSStructure>, System.Collections.IEnumerable, System.ComponentModel.IListSource
		{
			private ERPConnect.RFCTable _table;

			public ERPConnect.RFCTable Table
			{
				get { return  _table; }
			}

			public int RowCount{
				get { return _table.RowCount; }
			}
            public new SAPContext.FIELDSStructureCollection Rows
            {
                get { return new FIELDSStructureCollection(_table.Rows); }
            }

			public SAPContext.FIELDSStructure this[int index]{
				get { return new SAPContext.FIELDSStructure((RFCStructure)_table[index]); }
			}	

			/// <summary>
			/// Declares FIELDNAME (30), OFFSET and LENGTH (6 each, numeric text), TYPE (1) and
			/// FIELDTEXT (60), each times pintEncodingSize. With a size of 2, FIELDTEXT is 120.
			/// </summary>
			private FIELDSTable(int pintEncodingSize)
			{
				this._table = new ERPConnect.RFCTable();
				this._table.Columns.Add("FIELDNAME", 30 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_CHAR);
				this._table.Columns.Add("OFFSET", 6 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_NUM);
				this._table.Columns.Add("LENGTH", 6 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_NUM);
				this._table.Columns.Add("TYPE", 1 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_CHAR);
				this._table.Columns.Add("FIELDTEXT", 60 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_CHAR);
			}
		
			/// <summary>
			/// Adopts an existing table and keeps its own column set.
			/// </summary>
			public FIELDSTable(ERPConnect.RFCTable table)
			{
				this._table = table;
			}

			/// <summary>
			/// Appends a row to the underlying table and returns a wrapper for it.
			/// </summary>
			public SAPContext.FIELDSStructure AddRow()
			{
				return new SAPContext.FIELDSStructure(this._table.AddRow());
			}

			System.Collections.IEnumerator IEnumerable.GetEnumerator()
			{
				return this.Rows.GetEnumerator();
			}

			IEnumerator<SAPContext.FIELDSStructure> IEnumerable<SAPContext.FIELDSStructure>.GetEnumerator()
			{
				return this.Rows.GetEnumerator();
			}

			public bool ContainsListCollection{
				get { return true; }
			}
			/// <summary>
			/// Builds the list from a fresh Rows collection, so it does not disturb any cursor the
			/// caller holds.
			/// </summary>
			public System.Collections.IList GetList()
			{   
				System.Collections.Generic.List<SAPContext.FIELDSStructure> list = new System.Collections.Generic.List<SAPContext.FIELDSStructure>();
				System.Collections.Generic.IEnumerator<SAPContext.FIELDSStructure> rwEnum = this.Rows.GetEnumerator();
				if (rwEnum != null)
				{
					while (rwEnum.MoveNext())
					{
						list.Add( rwEnum.Current);
					}
				}
				return list;
			}

		}

		#region " RowClass "

		/// <summary>
		/// One FIELDS row. OFFSET and LENGTH are numeric columns but are exposed as strings, so
		/// callers must parse them to do arithmetic.
		/// </summary>
		public class FIELDSStructure
		{
			private ERPConnect.RFCStructure _structure;
			
			[System.ComponentModel.Browsable(false)]
			public ERPConnect.RFCStructure Structure
			{
				get { return this._structure;  }
			}

			public string FIELDNAME
			{
				get { return (string)_structure["FIELDNAME"];  }
				set { _structure["FIELDNAME"] = value; }
			}

			/// <summary>
			/// The cast is a direct (string) cast, so it throws if the structure returns a
			/// non-string value.
			/// </summary>
			public string OFFSET
			{
				get { return (string)_structure["OFFSET"];  }
				set { _structure["OFFSET"] = value; }
			}

			public string LENGTH
			{
				get { return (string)_structure["LENGTH"];  }
				set { _structure["LENGTH"] = value; }
			}

			public string TYPE
			{
				get { return (string)_structure["TYPE"];  }
				set { _structure["TYPE"] = value; }
			}

			public string FIELDTEXT
			{
				get { return (string)_structure["FIELDTEXT"];  }
				set { _structure["FIELDTEXT"] = value; }
			}


			/// <summary>
			/// Must declare the columns in the same order and with the same widths as the
			/// FIELDSTable constructor.
			/// </summary>
			private FIELDSStructure(int pintEncodingSize)
			{
				ERPConnect.RFCTableColumnCollection columns = new ERPConnect.RFCTableColumnCollection();
				columns.Add("FIELDNAME", 30 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_CHAR);
				columns.Add("OFFSET", 6 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_NUM);
				columns.Add("LENGTH", 6 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_NUM);
				columns.Add("TYPE", 1 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_CHAR);
				columns.Add("FIELDTEXT", 60 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_CHAR);
				this._structure = new ERPConnect.RFCStructure(columns);
			}
			/// <summary>
			/// Wraps a row handed out by a table or collection, and writes go into it.
			/// </summary>
			public FIELDSStructure(ERPConnect.RFCStructure structure)
			{
				this._structure = structure;
			}
		}

		#endregion // End of Structure class

		#region " CollectionClass "

		/// <summary>
		/// Cursor-style collection of FIELDS rows, with the same shared-cursor rules as the other
		/// collections.
		/// </summary>
		public class FIELDSStructureCollection: System.Collections.Generic.IEnumerator<SAPContext.FIELDSStructure>, System.IDisposable, System.Collections.IEnumerator, System.Collections.Generic.IEnumerable<SAPContext.FIELDSStructure>, System.Collections.IEnumerable, System.ComponentModel.IListSource
        {
            private ERPConnect.RFCStructureCollection _collection;
            private int _position;
            SAPContext.FIELDSStructure System.Collections.Generic.IEnumerator<SAPContext.FIELDSStructure>.Current
            {
                //name of the interface must be "IEnumerator<SAPContext.FIELDSStructure>.Current" otherwise compiler error
                get { return this[this._position]; }
            }
            public object Current
            {
                get { return this[this._position]; }
            }
            public SAPContext.FIELDSStructure this[int index]
            {
                get { return new SAPContext.FIELDSStructure(this._collection[index]); }
            }
			public FIELDSStructureCollection(ERPConnect.RFCStructureCollection collection)
            {
                this._collection = collection;
                this._position = -1;
            }
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return this;
            }
            public System.Collections.Generic.IEnumerator<SAPContext.FIELDSStructure> GetEnumerator()
            {
                this.Reset();
                return this;
            }
            public bool MoveNext()
            {
                return (this._position = (this._position + 1)) < this._collection.Count;
            }
            public void Reset()
            {
                this._position = -1;
            }
            public void Dispose()
            {
            }
            public SAPContext.FIELDSStructure Add()
            {
                return new SAPContext.FIELDSStructure(_collection.Add());
            }
            public bool ContainsListCollection
            {
                get { return true; }
            }
            public System.Collections.IList GetList()
            {   
                System.Collections.Generic.List<SAPContext.FIELDSStructure> list = new System.Collections.Generic.List<SAPContext.FIELDSStructure>();
                // GetEnumerator returns this instance, never null, so the loop always runs and
                // moves the shared cursor to the end.
                System.Collections.Generic.IEnumerator<SAPContext.FIELDSStructure> rwEnum = this.GetEnumerator();
                if (rwEnum != null)
                {
                    while (rwEnum.MoveNext())
                    {
                        list.Add( rwEnum.Current);
                    }
                }
                return list;
            }
        }

		#endregion // End of CollectionClass class

		/// <summary>
		/// Wrapper around a table whose rows each hold one 72-character TEXT line.
		/// </summary>
		public class WHERECLAUSETable : System.Collections.Generic.IEnumerable<SAPContext.WHERECLAUSEStructure>, System.Collections.IEnumerable, System.ComponentModel.IListSource
		{
			private ERPConnect.RFCTable _table;

			public ERPConnect.RFCTable Table
			{
				get { return  _table; }
			}

			public int RowCount{
				get { return _table.RowCount; }
			}
            public new SAPContext.WHERECLAUSEStructureCollection Rows
            {
                get { return new WHERECLAUSEStructureCollection(_table.Rows); }
            }

			public SAPContext.WHERECLAUSEStructure this[int index]{
				get { return new SAPContext.WHERECLAUSEStructure((RFCStructure)_table[index]); }
			}	

			/// <summary>
			/// A single TEXT column 72 characters wide; with an encoding size of 2 it is 144.
			/// </summary>
			private WHERECLAUSETable(int pintEncodingSize)
			{
				this._table = new ERPConnect.RFCTable();
				// A line longer than this width has to be split across several rows by the caller,
				// because each row holds one line.
				this._table.Columns.Add("TEXT", 72 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_CHAR);
			}
		
			public WHERECLAUSETable(ERPConnect.RFCTable table)
			{
				this._table = table;
			}

			/// <summary>
			/// Appends an empty row and returns its wrapper. Lines go out in the order they were
			/// added.
			/// </summary>
			public SAPContext.WHERECLAUSEStructure AddRow()
			{
				return new SAPContext.WHERECLAUSEStructure(this._table.AddRow());
			}

			System.Collections.IEnumerator IEnumerable.GetEnumerator()
			{
				return this.Rows.GetEnumerator();
			}

			IEnumerator<SAPContext.WHERECLAUSEStructure> IEnumerable<SAPContext.WHERECLAUSEStructure>.GetEnumerator()
			{
				return this.Rows.GetEnumerator();
			}

			public bool ContainsListCollection{
				get { return true; }
			}
			public System.Collections.IList GetList()
			{   
				System.Collections.Generic.List<SAPContext.WHERECLAUSEStructure> list = new System.Collections.Generic.List<SAPContext.WHERECLAUSEStructure>();
				System.Collections.Generic.IEnumerator<SAPContext.WHERECLAUSEStructure> rwEnum = this.Rows.GetEnumerator();
				if (rwEnum != null)
				{
					while (rwEnum.MoveNext())
					{
						list.Add( rwEnum.Current);
					}
				}
				return list;
			}

		}

		#region " RowClass "

		/// <summary>
		/// One row of the WHERECLAUSE table, with TEXT as its only field.
		/// </summary>
		public class WHERECLAUSEStructure
		{
			private ERPConnect.RFCStructure _structure;
			
			[System.ComponentModel.Browsable(false)]
			public ERPConnect.RFCStructure Structure
			{
				get { return this._structure;  }
			}

			/// <summary>
			/// Reads and writes the row's whole text through the wrapped structure.
			/// </summary>
			public string TEXT
			{
				get { return (string)_structure["TEXT"];  }
				set { _structure["TEXT"] = value; }
			}


			/// <summary>
			/// Builds a standalone 72-character structure that matches the table layout.
			/// </summary>
			private WHERECLAUSEStructure(int pintEncodingSize)
			{
				ERPConnect.RFCTableColumnCollection columns = new ERPConnect.RFCTableColumnCollection();
				columns.Add("TEXT", 72 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_CHAR);
				this._structure = new ERPConnect.RFCStructure(columns);
			}
			public WHERECLAUSEStructure(ERPConnect.RFCStructure structure)
			{
				this._structure = structure;
			}
		}

		#endregion // End of Structure class

		#region " CollectionClass "

		/// <summary>
		/// Cursor-style collection of WHERECLAUSE rows, following the same rules as the other
		/// collections here.
		/// </summary>
		public class WHERECLAUSEStructureCollection: System.Collections.Generic.IEnumerator<SAPContext.WHERECLAUSEStructure>, System.IDisposable, System.Collections.IEnumerator, System.Collections.Generic.IEnumerable<SAPContext.WHERECLAUSEStructure>, System.Collections.IEnumerable, System.ComponentModel.IListSource
        {
            private ERPConnect.RFCStructureCollection _collection;
            private int _position;
            SAPContext.WHERECLAUSEStructure System.Collections.Generic.IEnumerator<SAPContext.WHERECLAUSEStructure>.Current
            {
                //name of the interface must be "IEnumerator<SAPContext.WHERECLAUSEStructure>.Current" otherwise compiler error
                get { return this[this._position]; }
            }
            public object Current
            {
                get { return this[this._position]; }
            }
            public SAPContext.WHERECLAUSEStructure this[int index]
            {
                get { return new SAPContext.WHERECLAUSEStructure(this._collection[index]); }
            }
			public WHERECLAUSEStructureCollection(ERPConnect.RFCStructureCollection collection)
            {
                this._collection = collection;
                this._position = -1;
            }
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return this;
            }
            public System.Collections.Generic.IEnumerator<SAPContext.WHERECLAUSEStructure> GetEnumerator()
            {
                this.Reset();
                return this;
            }
            public bool MoveNext()
            {
                // The count is read on each call, so rows added during the loop are also visited.
                return (this._position = (this._position + 1)) < this._collection.Count;
            }
            public void Reset()
            {
                this._position = -1;
            }
            public void Dispose()
            {
            }
            public SAPContext.WHERECLAUSEStructure Add()
            {
                return new SAPContext.WHERECLAUSEStructure(_collection.Add());
            }
            public bool ContainsListCollection
            {
                get { return true; }
            }
            public System.Collections.IList GetList()
            {   
                System.Collections.Generic.List<SAPContext.WHERECLAUSEStructure> list = new System.Collections.Generic.List<SAPContext.WHERECLAUSEStructure>();
                System.Collections.Generic.IEnumerator<SAPContext.WHERECLAUSEStructure> rwEnum = this.GetEnumerator();
                if (rwEnum != null)
                {
                    while (rwEnum.MoveNext())
                    {
                        list.Add( rwEnum.Current);
                    }
                }
                return list;
            }
        }

		#endregion // End of CollectionClass class

		/// <summary>
		/// Wrapper around a table of interface-parameter rows. It mixes character columns with
		/// four-byte integer columns.
		/// </summary>
		public class GETINTERFACEPARAMSTable : System.Collections.Generic.IEnumerable<SAPContext.GETINTERFACEPARAMSStructure>, System.Collections.IEnumerable, System.ComponentModel.IListSource
		{
			private ERPConnect.RFCTable _table;

			public ERPConnect.RFCTable Table
			{
				get { return  _table; }
			}

			public int RowCount{
				get { return _table.RowCount; }
			}
            public new SAPContext.GETINTERFACEPARAMSStructureCollection Rows
            {
                get { return new GETINTERFACEPARAMSStructureCollection(_table.Rows); }
            }

			public SAPContext.GETINTERFACEPARAMSStructure this[int index]{
				get { return new SAPContext.GETINTERFACEPARAMSStructure((RFCStructure)_table[index]); }
			}	

			/// <summary>
			/// Character columns scale with pintEncodingSize, but the four RFCTYPE_INT columns stay
			/// at 4 regardless. With a size of 2, PARAMETER is 60 while POSITION is still 4.
			/// </summary>
			private GETINTERFACEPARAMSTable(int pintEncodingSize)
			{
				this._table = new ERPConnect.RFCTable();
				this._table.Columns.Add("PARAMCLASS", 1 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_CHAR);
				this._table.Columns.Add("PARAMETER", 30 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_CHAR);
				this._table.Columns.Add("TABNAME", 30 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_CHAR);
				this._table.Columns.Add("FIELDNAME", 30 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_CHAR);
				this._table.Columns.Add("EXID", 1 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_CHAR);
				// POSITION, OFFSET, INTLENGTH and DECIMALS are binary integers, which is why their
				// width is not multiplied.
				this._table.Columns.Add("POSITION", 4, 0, ERPConnect.RFCTYPE.RFCTYPE_INT);
				this._table.Columns.Add("OFFSET", 4, 0, ERPConnect.RFCTYPE.RFCTYPE_INT);
				this._table.Columns.Add("INTLENGTH", 4, 0, ERPConnect.RFCTYPE.RFCTYPE_INT);
				this._table.Columns.Add("DECIMALS", 4, 0, ERPConnect.RFCTYPE.RFCTYPE_INT);
				// DEFAULT is 21 characters and PARAMTEXT is 79, both times the encoding size.
				this._table.Columns.Add("DEFAULT", 21 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_CHAR);
				this._table.Columns.Add("PARAMTEXT", 79 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_CHAR);
				this._table.Columns.Add("OPTIONAL", 1 * pintEncodingSize, 0, ERPConnect.RFCTYPE.RFCTYPE_CHAR);
			}
		
			/// <summary>
			/// Adopts an existing table without adding columns.
			/// </summary>
			public GETINTERFACEPARAMSTable(ERPConnect.RFCTable table)
			{
				this._table = table;
			}

			/// <summary>
			/// Appends a row to the RFC table and returns its wrapper.
			/// </summary>
			public SAPContext.GETINTERFACEPARAMSStructure AddRow()
			{
				return new SAPContext.GETINTERFACEPARAMSStructure(this._table.AddRow());
			}

			System.Collections.IEnumerator IEnumerable.GetEnumerator()
			{
				return this.Rows.GetEnumerator();
			}

			IEnumerator<SAPContext.GETINTERFACEPARAMSStructure> IEnumerable<SAPContext.GETINTERFACEPARAMSStructure>.GetEnumerator()
			{
				return this.Rows.GetEnumerator();
			}

			public bool ContainsListCollection{
				get { return true; }
			}
			/// <summary>
			/// Copies the current rows into a new List of wrappers. Rows appended afterwards are
			/// not included.
			/// </summary>
			public System.Collections.IList GetList()
			{   
				System.Collections.Generic.List<SAPContext.GETINTERFACEPARAMSStructure> list = new System.Collections.Generic.List<SAPContext.GETINTERFACEPARAMSStructure>();
				System.Collections.Generic.IEnumerator<SAPContext.GETINTERFACEPARAMSStructure> rwEnum = this.Rows.GetEnumerator();
				if (rwEnum != null)
				{
					while (rwEnum.MoveNext())
					{
						list.Add( rwEnum.Current);
					}
				}
				return list;
			}

		}

		#region " RowClass "

		public partial class GETINTERFACEPARAMSStructure
		{
			/// <summary>
			/// The row being wrapped, shared with whoever supplied it. It is exposed read-only
			/// through Structure.
			/// </summary>
			private ERPConnect.RFCStructure _structure;
			
			/// <summary>
			/// Hidden from designers and bound-column generation by Browsable(false).
			/// </summary>
			[System.ComponentModel.Browsable(false)]
			public ERPConnect.RFCStructure Structure
			{
				get { return this._structure;  }
			}

			/// <summary>
			/// PARAMCLASS is a one-character column, read with a direct string cast.
			/// </summary>
			public string PARAMCLASS
			{
				get { return (string)_structure["PARAMCLASS"];  }
				set { _structure["PARAMCLASS"] = value; }
			}

			/// <summary>
			/// PARAMETER is a 30-character column, accessed by its field name on the wrapped
			/// structure.
			/// </summary>
			public string PARAMETER
			{
				get { return (string)_structure["PARAMETER"];  }
				set { _structure["PARAMETER"] = value; }
			}
		}

		#endregion // End of Structure class

	}
}
