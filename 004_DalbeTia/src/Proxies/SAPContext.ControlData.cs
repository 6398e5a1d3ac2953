/*
 * Wraps ERPConnect RFC rows and tables in typed classes whose properties read and write named
 * columns of an underlying RFCStructure. Each table class holds an RFCTable and builds row
 * wrappers on demand. Its enumeration goes through a structure collection made new from Rows on
 * every request. Each structure collection wraps an RFCStructureCollection and is its own
 * enumerator, with one position that MoveNext advances and GetEnumerator rewinds. The private
 * layout constructors declare columns in a fixed order: character and NUM widths are multiplied by
 * an encoding size, while INT, INT2 and BYTE columns keep fixed byte widths.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using ERPConnect;

namespace DalbeTia.Proxies
{
public partial class SAPContext
{
		public partial class CNTDPFLDStructure
		{
			//Properties
			public string IDESC
			{
				// Reads the IDESC column by name and casts it to string; its layout width is 255
				// characters times the encoding size.
				get { return (string)_structure["IDESC"]; }
				set { _structure["IDESC"] = value; }
			}

			public int ISIZE
			{
				// Unboxes ISIZE as int, matching the 4-byte INT column of the layout; the cast
				// throws unless the row holds a boxed int.
				get { return (int)_structure["ISIZE"]; }
				set { _structure["ISIZE"] = value; }
			}

			public string IPLATTFORM
			{
				// IPLATTFORM is declared one character wide, so its byte width equals
				// pintEncodingSize.
				get { return (string)_structure["IPLATTFORM"]; }
				set { _structure["IPLATTFORM"] = value; }
			}

			//Structure Wrapping
			private CNTDPFLDStructure(int pintEncodingSize)
			{
				// Character columns total 436 characters, so the row is 436 + 4 = 440 bytes at
				// encoding size 1 and 872 + 4 = 876 bytes at size 2, because ISIZE stays 4 bytes.
				RFCTableColumnCollection mobjColumns = new RFCTableColumnCollection();
				mobjColumns.Add("ABLNR", 30 * pintEncodingSize, 0, RFCTYPE.CHAR);
				mobjColumns.Add("COMMID", 8 * pintEncodingSize, 0, RFCTYPE.CHAR);
				mobjColumns.Add("SUBID", 8 * pintEncodingSize, 0, RFCTYPE.CHAR);
				mobjColumns.Add("CALLNO", 10 * pintEncodingSize, 0, RFCTYPE.NUM);
				mobjColumns.Add("ITYPE", 40 * pintEncodingSize, 0, RFCTYPE.CHAR);
				mobjColumns.Add("ISUBTYPE", 40 * pintEncodingSize, 0, RFCTYPE.CHAR);
				mobjColumns.Add("IDATE", 40 * pintEncodingSize, 0, RFCTYPE.CHAR);
				mobjColumns.Add("ITIME", 4 * pintEncodingSize, 0, RFCTYPE.CHAR);
				mobjColumns.Add("IDESC", 255 * pintEncodingSize, 0, RFCTYPE.CHAR);
				mobjColumns.Add("ISIZE", 4, 0, RFCTYPE.INT);
				mobjColumns.Add("IPLATTFORM", pintEncodingSize, 0, RFCTYPE.CHAR);
				// The structure is created from the finished column list, so every column must be
				// added before this line.
				this._structure = new RFCStructure(mobjColumns);
			}

			public CNTDPFLDStructure(RFCStructure structure)
			{
				// Stores the given structure as it is; no columns are added or checked.
				this._structure = structure;
			}
		}


		public class CNTDPFLDStructureCollection : IEnumerator<CNTDPFLDStructure>, IEnumerable<CNTDPFLDStructure>, IListSource
		{
			//Variables
			private RFCStructureCollection _collection;
			/// <summary>
			/// Row index shared by every enumeration of this instance; -1 means before the first
			/// row.
			/// </summary>
			private int _position;

			//Properties
			CNTDPFLDStructure IEnumerator<CNTDPFLDStructure>.Current
			{
				// Builds a new wrapper around the row at the shared position on each access.
				get { return this[this._position]; }
			}

			public object Current
			{
				// The non-generic Current returns the same row wrapper, typed as object.
				get { return this[this._position]; }
			}

			public CNTDPFLDStructure this[int index]
			{
				// Each call creates a distinct wrapper object, so comparing two results by
				// reference says nothing about whether they cover the same row.
				get { return new CNTDPFLDStructure(this._collection[index]); }
			}

			//Construction / Destruction
			public CNTDPFLDStructureCollection(RFCStructureCollection collection)
			{
				this._collection = collection;
				// Starting at -1 makes the first MoveNext land on index 0.
				this._position = -1;
			}

			//Implementation of IEnumerable
			IEnumerator IEnumerable.GetEnumerator()
			{
				// Returns this instance rather than a fresh enumerator and, unlike the generic
				// GetEnumerator, does not rewind it, so a second pass through this path starts
				// where the first stopped unless Reset is called first.
				return this;
			}

			//Implementation of IEnumerable<>
			public IEnumerator<CNTDPFLDStructure> GetEnumerator()
			{
				// Rewinding first makes every foreach start at row 0. Because the enumerator is
				// this collection, nested loops over the same instance move one shared position.
				this.Reset();
				return this;
			}

			//Implementation of IEnumerator
			public bool MoveNext()
			{
				// Pre-increments, then compares: with 3 rows, calls give positions 0, 1 and 2 as
				// true and 3 as false, and later calls keep counting up and stay false.
				return (++this._position < this._collection.Count);
			}

			public void Reset()
			{
				// Returns to the before-first state that the constructor also sets.
				this._position = -1;
			}

			//Implementation of IDisposable
			public void Dispose()
			{
			}

			public CNTDPFLDStructure Add()
			{
				// Appends a new row to the wrapped collection and returns a wrapper over it, so
				// the caller fills the row through its properties.
				return new CNTDPFLDStructure(this._collection.Add());
			}

			//Implementation of IListSource
			public bool ContainsListCollection
			{
				get
				{
					// Returns true unconditionally; the rows for binding come from GetList.
					return true;
				}
			}

			public IList GetList()
			{
				// Walks this instance's shared enumerator, which GetEnumerator rewinds first, so it
				// lists every row.
				List<CNTDPFLDStructure> mobjList = new List<CNTDPFLDStructure>();
				IEnumerator<CNTDPFLDStructure> mobjEnumerator = this.GetEnumerator();
				if (mobjEnumerator != null)
				{
					while (mobjEnumerator.MoveNext())
					{
						mobjList.Add(mobjEnumerator.Current);
					}
				}
				// A new List is built on every call, so rows added later do not appear in a list
				// already returned.
				return mobjList;
			}
		}


		/// <summary>
		/// Typed view of an RFCTable of CNTDPFOR rows. Loops and GetList each take a new collection
		/// from Rows, so separate loops over the table never share a position.
		/// </summary>
		public class CNTDPFORTable : IEnumerable<CNTDPFORStructure>, IListSource
		{
			//Variables
			private ERPConnect.RFCTable _table;

			//Properties
			public ERPConnect.RFCTable Table
			{
				// Returns the wrapped RFCTable object itself rather than a new one.
				get { return _table; }
			}

			public int RowCount
			{
				// The count comes straight from the wrapped table on every read.
				get { return _table.RowCount; }
			}

			public CNTDPFORStructureCollection Rows
			{
				// Each get creates a new collection at position -1; keep the result in a variable
				// to continue one enumeration.
				get { return new CNTDPFORStructureCollection(_table.Rows); }
			}

			public CNTDPFORStructure this[int index]
			{
				// Goes through the Table property and casts the row to RFCStructure before
				// wrapping it.
				get { return new CNTDPFORStructure((RFCStructure)Table[index]); }
			}

			//Construction / Destruction
			private CNTDPFORTable(int pintEncodingSize)
			{
				// Creates an empty table and declares its columns. At encoding size 2, CALLNO and
				// LINNO take 20 bytes each, and the four INT columns stay 4 bytes.
				this._table = new ERPConnect.RFCTable();
				this._table.Columns.Add("ABLNR", 30 * pintEncodingSize, 0, RFCTYPE.CHAR);
				this._table.Columns.Add("COMMID", 8 * pintEncodingSize, 0, RFCTYPE.CHAR);
				this._table.Columns.Add("SUBID", 8 * pintEncodingSize, 0, RFCTYPE.CHAR);
				this._table.Columns.Add("CALLNO", 10 * pintEncodingSize, 0, RFCTYPE.NUM);
				this._table.Columns.Add("LINNO", 10 * pintEncodingSize, 0, RFCTYPE.NUM);
				this._table.Columns.Add("TABNAME", 30 * pintEncodingSize, 0, RFCTYPE.CHAR);
				this._table.Columns.Add("FIELDNAME", 30 * pintEncodingSize, 0, RFCTYPE.CHAR);
				this._table.Columns.Add("IPOSITION", 4, 0, RFCTYPE.INT);
				this._table.Columns.Add("IOFFSET", 4, 0, RFCTYPE.INT);
				this._table.Columns.Add("INTLENGTH", 4, 0, RFCTYPE.INT);
				this._table.Columns.Add("DECIMALS", 4, 0, RFCTYPE.INT);
				this._table.Columns.Add("EXID", pintEncodingSize, 0, RFCTYPE.CHAR);
			}

			public CNTDPFORTable(ERPConnect.RFCTable table)
			{
				// Wraps an existing table without touching its columns.
				this._table = table;
			}

			public CNTDPFORStructure AddRow()
			{
				// Adds an empty row to the table and returns a typed wrapper for filling it.
				return new CNTDPFORStructure(this._table.AddRow());
			}

			public void Add(CNTDPFORStructure objCNTDPFORStructure)
			{
				// Appends the row behind the given wrapper through its Structure property; a null
				// argument fails on that property access.
				this._table.Rows.Add(objCNTDPFORStructure.Structure);
			}

			public void Clear()
			{
				// Clearing goes to the wrapped table, so wrappers over its former rows are no
				// longer reached through this table.
				this._table.Clear();
			}

			//Implementation of IEnumerable
			IEnumerator IEnumerable.GetEnumerator()
			{
				// Both interface paths return a rewound enumerator over a new Rows collection.
				return this.Rows.GetEnumerator();
			}

			//Implementation of IEnumerable<CNTDPFORStructure>
			IEnumerator<CNTDPFORStructure> IEnumerable<CNTDPFORStructure>.GetEnumerator()
			{
				return this.Rows.GetEnumerator();
			}

			//Implementation of IListSource
			public bool ContainsListCollection
			{
				get
				{
					return true;
				}
			}

			public IList GetList()
			{
				// Uses a new Rows collection, so the list holds every row even while another loop
				// over this table is under way.
				List<CNTDPFORStructure> mobjList = new List<CNTDPFORStructure>();
				IEnumerator<CNTDPFORStructure> mobjEnumerator = this.Rows.GetEnumerator();
				if (mobjEnumerator != null)
				{
					while (mobjEnumerator.MoveNext())
					{
						mobjList.Add(mobjEnumerator.Current);
					}
				}
				return mobjList;
			}
		}


		/// <summary>
		/// Typed CNTDPFOR row; each property reads or writes one named column of the wrapped
		/// RFCStructure.
		/// </summary>
		public class CNTDPFORStructure
		{
			//Variables
			private ERPConnect.RFCStructure _structure;

			//Properties
			[Browsable(false)]
			public ERPConnect.RFCStructure Structure
			{
				// [Browsable(false)] hides this property from property grids and designers, so
				// they show only the column properties.
				get { return this._structure; }
			}

			public string ABLNR
			{
				get { return (string)_structure["ABLNR"]; }
				set { _structure["ABLNR"] = value; }
			}

			public string COMMID
			{
				get { return (string)_structure["COMMID"]; }
				set { _structure["COMMID"] = value; }
			}

			public string SUBID
			{
				get { return (string)_structure["SUBID"]; }
				set { _structure["SUBID"] = value; }
			}

			public string CALLNO
			{
				// CALLNO is a NUM column but is read and written as string; no numeric conversion
				// happens here.
				get { return (string)_structure["CALLNO"]; }
				set { _structure["CALLNO"] = value; }
			}

			public string LINNO
			{
				// LINNO, like CALLNO, is a NUM column handled as string.
				get { return (string)_structure["LINNO"]; }
				set { _structure["LINNO"] = value; }
			}

			public string TABNAME
			{
				get { return (string)_structure["TABNAME"]; }
				set { _structure["TABNAME"] = value; }
			}

			public string FIELDNAME
			{
				get { return (string)_structure["FIELDNAME"]; }
				set { _structure["FIELDNAME"] = value; }
			}

			public int IPOSITION
			{
				// The INT columns IPOSITION, IOFFSET, INTLENGTH and DECIMALS are unboxed as int,
				// and the cast throws on any other stored type.
				get { return (int)_structure["IPOSITION"]; }
				set { _structure["IPOSITION"] = value; }
			}

			public int IOFFSET
			{
				get { return (int)_structure["IOFFSET"]; }
				set { _structure["IOFFSET"] = value; }
			}

			public int INTLENGTH
			{
				get { return (int)_structure["INTLENGTH"]; }
				set { _structure["INTLENGTH"] = value; }
			}

			public int DECIMALS
			{
				get { return (int)_structure["DECIMALS"]; }
				set { _structure["DECIMALS"] = value; }
			}

			public string EXID
			{
				get { return (string)_structure["EXID"]; }
				set { _structure["EXID"] = value; }
			}

			//Structure Wrapping
			private CNTDPFORStructure(int pintEncodingSize)
			{
				// Repeats CNTDPFORTable's columns in the same order and widths; change both lists
				// together so a structure and a table row keep the same layout.
				RFCTableColumnCollection mobjColumns = new RFCTableColumnCollection();
				mobjColumns.Add("ABLNR", 30 * pintEncodingSize, 0, RFCTYPE.CHAR);
				mobjColumns.Add("COMMID", 8 * pintEncodingSize, 0, RFCTYPE.CHAR);
				mobjColumns.Add("SUBID", 8 * pintEncodingSize, 0, RFCTYPE.CHAR);
				mobjColumns.Add("CALLNO", 10 * pintEncodingSize, 0, RFCTYPE.NUM);
				mobjColumns.Add("LINNO", 10 * pintEncodingSize, 0, RFCTYPE.NUM);
				mobjColumns.Add("TABNAME", 30 * pintEncodingSize, 0, RFCTYPE.CHAR);
				mobjColumns.Add("FIELDNAME", 30 * pintEncodingSize, 0, RFCTYPE.CHAR);
				mobjColumns.Add("IPOSITION", 4, 0, RFCTYPE.INT);
				mobjColumns.Add("IOFFSET", 4, 0, RFCTYPE.INT);
				mobjColumns.Add("INTLENGTH", 4, 0, RFCTYPE.INT);
				mobjColumns.Add("DECIMALS", 4, 0, RFCTYPE.INT);
				mobjColumns.Add("EXID", pintEncodingSize, 0, RFCTYPE.CHAR);
				this._structure = new RFCStructure(mobjColumns);
			}

			public CNTDPFORStructure(RFCStructure structure)
			{
				// Wraps a row obtained elsewhere, such as one from a table or collection.
				this._structure = structure;
			}
		}


		/// <summary>
		/// Row collection for CNTDPFORStructure items. It is its own enumerator and shares one
		/// position across passes; GetEnumerator rewinds it, so each pass starts at the first row.
		/// </summary>
		public class CNTDPFORStructureCollection : IEnumerator<CNTDPFORStructure>, IEnumerable<CNTDPFORStructure>, IListSource
		{
			//Variables
			private RFCStructureCollection _collection;
			/// <summary>
			/// Shared row index, -1 before the first MoveNext.
			/// </summary>
			private int _position;

			//Properties
			CNTDPFORStructure IEnumerator<CNTDPFORStructure>.Current
			{
				get { return this[this._position]; }
			}

			public object Current
			{
				get { return this[this._position]; }
			}

			public CNTDPFORStructure this[int index]
			{
				// Makes a new CNTDPFORStructure over the collection's row on every call.
				get { return new CNTDPFORStructure(this._collection[index]); }
			}

			//Construction / Destruction
			public CNTDPFORStructureCollection(RFCStructureCollection collection)
			{
				this._collection = collection;
				// Before-first position, so the first MoveNext yields index 0.
				this._position = -1;
			}

			//Implementation of IEnumerable
			IEnumerator IEnumerable.GetEnumerator()
			{
				return this;
			}

			//Implementation of IEnumerable<>
			public IEnumerator<CNTDPFORStructure> GetEnumerator()
			{
				// Rewinds the one shared position before returning this instance.
				this.Reset();
				return this;
			}

			//Implementation of IEnumerator
			public bool MoveNext()
			{
				// True while the incremented position is below Count; with no rows, the first call
				// already returns false.
				return (++this._position < this._collection.Count);
			}

			public void Reset()
			{
				this._position = -1;
			}

			//Implementation of IDisposable
			public void Dispose()
			{
			}

			public CNTDPFORStructure Add()
			{
				// Appends a row to the wrapped collection and wraps it for filling.
				return new CNTDPFORStructure(this._collection.Add());
			}

			//Implementation of IListSource
			public bool ContainsListCollection
			{
				get
				{
					return true;
				}
			}

			public IList GetList()
			{
				// Lists every row, because GetEnumerator rewinds the shared position first.
				List<CNTDPFORStructure> mobjList = new List<CNTDPFORStructure>();
				IEnumerator<CNTDPFORStructure> mobjEnumerator = this.GetEnumerator();
				if (mobjEnumerator != null)
				{
					while (mobjEnumerator.MoveNext())
					{
						mobjList.Add(mobjEnumerator.Current);
					}
				}
				return mobjList;
			}
		}


		/// <summary>
		/// Typed view of an RFCTable of CNTDPPRO rows, each holding one PROPNAME and PROPVAL pair
		/// under the shared key columns.
		/// </summary>
		public class CNTDPPROTable : IEnumerable<CNTDPPROStructure>, IListSource
		{
			//Variables
			private ERPConnect.RFCTable _table;

			//Properties
			public ERPConnect.RFCTable Table
			{
				get { return _table; }
			}

			public int RowCount
			{
				get { return _table.RowCount; }
			}

			public CNTDPPROStructureCollection Rows
			{
				// Each get creates a new collection starting before the first row.
				get { return new CNTDPPROStructureCollection(_table.Rows); }
			}

			public CNTDPPROStructure this[int index]
			{
				// Casts the table's row to RFCStructure before wrapping it.
				get { return new CNTDPPROStructure((RFCStructure)Table[index]); }
			}

			//Construction / Destruction
			private CNTDPPROTable(int pintEncodingSize)
			{
				// PROPNAME is 20 and PROPVAL 60 characters, so 40 and 120 bytes at encoding size
				// 2.
				this._table = new ERPConnect.RFCTable();
				this._table.Columns.Add("ABLNR", 30 * pintEncodingSize, 0, RFCTYPE.CHAR);
				this._table.Columns.Add("COMMID", 8 * pintEncodingSize, 0, RFCTYPE.CHAR);
				this._table.Columns.Add("SUBID", 8 * pintEncodingSize, 0, RFCTYPE.CHAR);
				this._table.Columns.Add("CALLNO", 10 * pintEncodingSize, 0, RFCTYPE.NUM);
				this._table.Columns.Add("LINNO", 10 * pintEncodingSize, 0, RFCTYPE.NUM);
				this._table.Columns.Add("PROPNAME", 20 * pintEncodingSize, 0, RFCTYPE.CHAR);
				this._table.Columns.Add("PROPVAL", 60 * pintEncodingSize, 0, RFCTYPE.CHAR);
			}

			public CNTDPPROTable(ERPConnect.RFCTable table)
			{
				this._table = table;
			}

			public CNTDPPROStructure AddRow()
			{
				// Adds an empty row and returns its wrapper.
				return new CNTDPPROStructure(this._table.AddRow());
			}

			public void Add(CNTDPPROStructure objCNTDPPROStructure)
			{
				// Appends the wrapper's RFCStructure; a null wrapper fails on the Structure
				// access.
				this._table.Rows.Add(objCNTDPPROStructure.Structure);
			}

			public void Clear()
			{
				// Clearing goes to the wrapped table.
				this._table.Clear();
			}

			//Implementation of IEnumerable
			IEnumerator IEnumerable.GetEnumerator()
			{
				// Hands out a rewound enumerator over a new Rows collection.
				return this.Rows.GetEnumerator();
			}

			//Implementation of IEnumerable<CNTDPPROStructure>
			IEnumerator<CNTDPPROStructure> IEnumerable<CNTDPPROStructure>.GetEnumerator()
			{
				return this.Rows.GetEnumerator();
			}

			//Implementation of IListSource
			public bool ContainsListCollection
			{
				get
				{
					return true;
				}
			}

			public IList GetList()
			{
				List<CNTDPPROStructure> mobjList = new List<CNTDPPROStructure>();
				// Walks a new Rows collection, so every row is listed.
				IEnumerator<CNTDPPROStructure> mobjEnumerator = this.Rows.GetEnumerator();
				if (mobjEnumerator != null)
				{
					while (mobjEnumerator.MoveNext())
					{
						mobjList.Add(mobjEnumerator.Current);
					}
				}
				return mobjList;
			}
		}


		/// <summary>
		/// Typed CNTDPPRO row, with every column exposed as string.
		/// </summary>
		public class CNTDPPROStructure
		{
			//Variables
			private ERPConnect.RFCStructure _structure;

			//Properties
			[Browsable(false)]
			public ERPConnect.RFCStructure Structure
			{
				// Hidden from designers by [Browsable(false)]; it gives the raw row for Add on the
				// table.
				get { return this._structure; }
			}

			public string ABLNR
			{
				get { return (string)_structure["ABLNR"]; }
				set { _structure["ABLNR"] = value; }
			}

			public string COMMID
			{
				get { return (string)_structure["COMMID"]; }
				set { _structure["COMMID"] = value; }
			}

			public string SUBID
			{
				get { return (string)_structure["SUBID"]; }
				set { _structure["SUBID"] = value; }
			}

			public string CALLNO
			{
				get { return (string)_structure["CALLNO"]; }
				set { _structure["CALLNO"] = value; }
			}

			public string LINNO
			{
				get { return (string)_structure["LINNO"]; }
				set { _structure["LINNO"] = value; }
			}

			public string PROPNAME
			{
				get { return (string)_structure["PROPNAME"]; }
				set { _structure["PROPNAME"] = value; }
			}

			public string PROPVAL
			{
				// PROPVAL holds at most 60 characters in this layout.
				get { return (string)_structure["PROPVAL"]; }
				set { _structure["PROPVAL"] = value; }
			}

			//Structure Wrapping
			private CNTDPPROStructure(int pintEncodingSize)
			{
				// Same columns, order and widths as CNTDPPROTable; keep the two in step.
				RFCTableColumnCollection mobjColumns = new RFCTableColumnCollection();
				mobjColumns.Add("ABLNR", 30 * pintEncodingSize, 0, RFCTYPE.CHAR);
				mobjColumns.Add("COMMID", 8 * pintEncodingSize, 0, RFCTYPE.CHAR);
				mobjColumns.Add("SUBID", 8 * pintEncodingSize, 0, RFCTYPE.CHAR);
				mobjColumns.Add("CALLNO", 10 * pintEncodingSize, 0, RFCTYPE.NUM);
				mobjColumns.Add("LINNO", 10 * pintEncodingSize, 0, RFCTYPE.NUM);
				mobjColumns.Add("PROPNAME", 20 * pintEncodingSize, 0, RFCTYPE.CHAR);
				mobjColumns.Add("PROPVAL", 60 * pintEncodingSize, 0, RFCTYPE.CHAR);
				this._structure = new RFCStructure(mobjColumns);
			}

			public CNTDPPROStructure(RFCStructure structure)
			{
				// Stores the given row as it is.
				this._structure = structure;
			}
		}


		/// <summary>
		/// Self-enumerating row collection with one shared position, rewound by GetEnumerator.
		/// </summary>
		public class CNTDPPROStructureCollection : IEnumerator<CNTDPPROStructure>, IEnumerable<CNTDPPROStructure>, IListSource
		{
			//Variables
			private RFCStructureCollection _collection;
			/// <summary>
			/// Shared index of the current row.
			/// </summary>
			private int _position;

			//Properties
			CNTDPPROStructure IEnumerator<CNTDPPROStructure>.Current
			{
				get { return this[this._position]; }
			}

			public object Current
			{
				get { return this[this._position]; }
			}

			public CNTDPPROStructure this[int index]
			{
				// Each call wraps the row in a new CNTDPPROStructure.
				get { return new CNTDPPROStructure(this._collection[index]); }
			}

			//Construction / Destruction
			public CNTDPPROStructureCollection(RFCStructureCollection collection)
			{
				this._collection = collection;
				// Starts before the first row.
				this._position = -1;
			}

			//Implementation of IEnumerable
			IEnumerator IEnumerable.GetEnumerator()
			{
				return this;
			}

			//Implementation of IEnumerable<>
			public IEnumerator<CNTDPPROStructure> GetEnumerator()
			{
				// Rewinds, then returns this instance, so every foreach begins at row 0.
				this.Reset();
				return this;
			}

			//Implementation of IEnumerator
			public bool MoveNext()
			{
				// Advances the shared position and reports whether it is still below Count.
				return (++this._position < this._collection.Count);
			}

			public void Reset()
			{
				this._position = -1;
			}

			//Implementation of IDisposable
			public void Dispose()
			{
			}

			public CNTDPPROStructure Add()
			{
				// Adds a row to the wrapped collection and returns its wrapper.
				return new CNTDPPROStructure(this._collection.Add());
			}

			//Implementation of IListSource
			public bool ContainsListCollection
			{
				get
				{
					return true;
				}
			}

			public IList GetList()
			{
				// GetEnumerator rewinds first, so the list always covers every row.
				List<CNTDPPROStructure> mobjList = new List<CNTDPPROStructure>();
				IEnumerator<CNTDPPROStructure> mobjEnumerator = this.GetEnumerator();
				if (mobjEnumerator != null)
				{
					while (mobjEnumerator.MoveNext())
					{
						mobjList.Add(mobjEnumerator.Current);
					}
				}
				return mobjList;
			}
		}


		/// <summary>
		/// Typed view of an RFCTable of CNTDPTAB rows, which carry a fixed-size byte block next to
		/// the key columns.
		/// </summary>
		public class CNTDPTABTable : IEnumerable<CNTDPTABStructure>, IListSource
		{
			//Variables
			private ERPConnect.RFCTable _table;

			//Properties
			public ERPConnect.RFCTable Table
			{
				get { return _table; }
			}

			public int RowCount
			{
				get { return _table.RowCount; }
			}

			public CNTDPTABStructureCollection Rows
			{
				// A new collection is made on each get.
				get { return new CNTDPTABStructureCollection(_table.Rows); }
			}

			public CNTDPTABStructure this[int index]
			{
				// Casts the table's row to RFCStructure, then wraps it.
				get { return new CNTDPTABStructure((RFCStructure)Table[index]); }
			}

			//Construction / Destruction
			private CNTDPTABTable(int pintEncodingSize)
			{
				// Only the character and NUM columns scale with pintEncodingSize; AUSRICHTER stays
				// a 2-byte INT2 and DATA a 1024-byte BYTE column at any encoding size.
				this._table = new ERPConnect.RFCTable();
				this._table.Columns.Add("ABLNR", 30 * pintEncodingSize, 0, RFCTYPE.CHAR);
				this._table.Columns.Add("COMMID", 8 * pintEncodingSize, 0, RFCTYPE.CHAR);
				this._table.Columns.Add("SUBID", 8 * pintEncodingSize, 0, RFCTYPE.CHAR);
				this._table.Columns.Add("CALLNO", 10 * pintEncodingSize, 0, RFCTYPE.NUM);
				this._table.Columns.Add("LINNO", 10 * pintEncodingSize, 0, RFCTYPE.NUM);
				this._table.Columns.Add("AUSRICHTER", 2, 0, RFCTYPE.INT2);
				this._table.Columns.Add("DATA", 1024, 0, RFCTYPE.BYTE);
			}

			public CNTDPTABTable(ERPConnect.RFCTable table)
			{
				this._table = table;
			}

			public CNTDPTABStructure AddRow()
			{
				// Adds an empty row and returns its wrapper.
				return new CNTDPTABStructure(this._table.AddRow());
			}

			public void Add(CNTDPTABStructure objCNTDPTABStructure)
			{
				// Appends the wrapper's RFCStructure to the table's rows.
				this._table.Rows.Add(objCNTDPTABStructure.Structure);
			}

			public void Clear()
			{
				// Clearing goes to the wrapped table.
				this._table.Clear();
			}

			//Implementation of IEnumerable
			IEnumerator IEnumerable.GetEnumerator()
			{
				// Both interface paths hand out a rewound enumerator over a new Rows collection.
				return this.Rows.GetEnumerator();
			}

			//Implementation of IEnumerable<CNTDPTABStructure>
			IEnumerator<CNTDPTABStructure> IEnumerable<CNTDPTABStructure>.GetEnumerator()
			{
				return this.Rows.GetEnumerator();
			}

			//Implementation of IListSource
			public bool ContainsListCollection
			{
				get
				{
					return true;
				}
			}

			public IList GetList()
			{
				List<CNTDPTABStructure> mobjList = new List<CNTDPTABStructure>();
				// Walks a new Rows collection, so every row is listed.
				IEnumerator<CNTDPTABStructure> mobjEnumerator = this.Rows.GetEnumerator();
				if (mobjEnumerator != null)
				{
					while (mobjEnumerator.MoveNext())
					{
						mobjList.Add(mobjEnumerator.Current);
					}
				}
				return mobjList;
			}
		}


		/// <summary>
		/// Typed CNTDPTAB row over the wrapped RFCStructure.
		/// </summary>
		public class CNTDPTABStructure
		{
			//Variables
			private ERPConnect.RFCStructure _structure;

			//Properties
			[Browsable(false)]
			public ERPConnect.RFCStructure Structure
			{
				// Hidden from designers; it supplies the raw row for Add.
				get { return this._structure; }
			}

			public string ABLNR
			{
				get { return (string)_structure["ABLNR"]; }
				set { _structure["ABLNR"] = value; }
			}

			public string COMMID
			{
				get { return (string)_structure["COMMID"]; }
				set { _structure["COMMID"] = value; }
			}

			public string SUBID
			{
				get { return (string)_structure["SUBID"]; }
				set { _structure["SUBID"] = value; }
			}

			public string CALLNO
			{
				get { return (string)_structure["CALLNO"]; }
				set { _structure["CALLNO"] = value; }
			}

			public string LINNO
			{
				get { return (string)_structure["LINNO"]; }
				set { _structure["LINNO"] = value; }
			}

			public int AUSRICHTER
			{
				// Unboxed as int; the getter throws unless the row holds a boxed int for this INT2
				// column.
				get { return (int)_structure["AUSRICHTER"]; }
				set { _structure["AUSRICHTER"] = value; }
			}

			public byte[] DATA
			{
				// Cast to byte[]; the column is declared 1024 bytes wide.
				get { return (byte[])_structure["DATA"]; }
				set { _structure["DATA"] = value; }
			}

			//Structure Wrapping
			private CNTDPTABStructure(int pintEncodingSize)
			{
				// Mirrors CNTDPTABTable's columns in the same order and widths.
				RFCTableColumnCollection mobjColumns = new RFCTableColumnCollection();
				mobjColumns.Add("ABLNR", 30 * pintEncodingSize, 0, RFCTYPE.CHAR);
				mobjColumns.Add("COMMID", 8 * pintEncodingSize, 0, RFCTYPE.CHAR);
				mobjColumns.Add("SUBID", 8 * pintEncodingSize, 0, RFCTYPE.CHAR);
				mobjColumns.Add("CALLNO", 10 * pintEncodingSize, 0, RFCTYPE.NUM);
				mobjColumns.Add("LINNO", 10 * pintEncodingSize, 0, RFCTYPE.NUM);
				mobjColumns.Add("AUSRICHTER", 2, 0, RFCTYPE.INT2);
				mobjColumns.Add("DATA", 1024, 0, RFCTYPE.BYTE);
				this._structure = new RFCStructure(mobjColumns);
			}

			public CNTDPTABStructure(RFCStructure structure)
			{
				// Stores the given row as it is.
				this._structure = structure;
			}
		}


		/// <summary>
		/// Self-enumerating row collection with one shared position, rewound by GetEnumerator.
		/// </summary>
		public class CNTDPTABStructureCollection : IEnumerator<CNTDPTABStructure>, IEnumerable<CNTDPTABStructure>, IListSource
		{
			//Variables
			private RFCStructureCollection _collection;
			/// <summary>
			/// Shared index of the current row; -1 before the first MoveNext.
			/// </summary>
			private int _position;

			//Properties
			CNTDPTABStructure IEnumerator<CNTDPTABStructure>.Current
			{
				get { return this[this._position]; }
			}

			public object Current
			{
				get { return this[this._position]; }
			}

			public CNTDPTABStructure this[int index]
			{
				// Each call wraps the row in a new CNTDPTABStructure.
				get { return new CNTDPTABStructure(this._collection[index]); }
			}

			//Construction / Destruction
			public CNTDPTABStructureCollection(RFCStructureCollection collection)
			{
				this._collection = collection;
				// Starts before the first row.
				this._position = -1;
			}

			//Implementation of IEnumerable
			IEnumerator IEnumerable.GetEnumerator()
			{
				return this;
			}

			//Implementation of IEnumerable<>
			public IEnumerator<CNTDPTABStructure> GetEnumerator()
			{
				// Rewinds, then returns this instance.
				this.Reset();
				return this;
			}

			//Implementation of IEnumerator
			public bool MoveNext()
			{
				// With 2 rows, positions 0 and 1 give true and 2 gives false.
				return (++this._position < this._collection.Count);
			}

			public void Reset()
			{
				this._position = -1;
			}

			//Implementation of IDisposable
			public void Dispose()
			{
			}

			public CNTDPTABStructure Add()
			{
				// Appends a row to the wrapped collection and returns its wrapper.
				return new CNTDPTABStructure(this._collection.Add());
			}

			//Implementation of IListSource
			public bool ContainsListCollection
			{
				get
				{
					return true;
				}
			}

			public IList GetList()
			{
				List<CNTDPTABStructure> mobjList = new List<CNTDPTABStructure>();
				// GetEnumerator rewinds first, so the list covers every row.
				IEnumerator<CNTDPTABStructure> mobjEnumerator = this.GetEnumerator();
				if (mobjEnumerator != null)
				{
					while (mobjEnumerator.MoveNext())
					{
						mobjList.Add(mobjEnumerator.Current);
					}
				}
				return mobjList;
			}
		}


		/// <summary>
		/// Typed view of an RFCTable of CNTRLPAR rows.
		/// </summary>
		public class CNTRLPARTable : IEnumerable<CNTRLPARStructure>, IListSource
		{
			//Variables
			private ERPConnect.RFCTable _table;

			//Properties
			public ERPConnect.RFCTable Table
			{
				get { return _table; }
			}

			public int RowCount
			{
				get { return _table.RowCount; }
			}

			public CNTRLPARStructureCollection Rows
			{
				// Each get builds a new collection whose position starts at -1.
				get { return new CNTRLPARStructureCollection(_table.Rows); }
			}

			public CNTRLPARStructure this[int index]
			{
				// Casts the table's row to RFCStructure, then wraps it.
				get { return new CNTRLPARStructure((RFCStructure)Table[index]); }
			}

			//Construction / Destruction
			private CNTRLPARTable(int pintEncodingSize)
			{
				// Every column here scales with pintEncodingSize: the widths add up to 110
				// characters, so 110 bytes at size 1 and 220 at size 2.
				this._table = new ERPConnect.RFCTable();
				this._table.Columns.Add("ABLNR", 30 * pintEncodingSize, 0, RFCTYPE.CHAR);
				this._table.Columns.Add("COMMID", 8 * pintEncodingSize, 0, RFCTYPE.CHAR);
				this._table.Columns.Add("SUBID", 8 * pintEncodingSize, 0, RFCTYPE.CHAR);
				this._table.Columns.Add("CALLNO", 10 * pintEncodingSize, 0, RFCTYPE.NUM);
				this._table.Columns.Add("PARAMNO", 10 * pintEncodingSize, 0, RFCTYPE.NUM);
				this._table.Columns.Add("VERBID", 4 * pintEncodingSize, 0, RFCTYPE.CHAR);
				this._table.Columns.Add("OLETYP", 4 * pintEncodingSize, 0, RFCTYPE.CHAR);
				this._table.Columns.Add("PARNAM", 32 * pintEncodingSize, 0, RFCTYPE.CHAR);
				this._table.Columns.Add("VARINDEX", 4 * pintEncodingSize, 0, RFCTYPE.CHAR);
			}

			public CNTRLPARTable(ERPConnect.RFCTable table)
			{
				// Wraps an existing table without changing its columns.
				this._table = table;
			}

			public CNTRLPARStructure AddRow()
			{
				// Adds an empty row and returns its wrapper.
				return new CNTRLPARStructure(this._table.AddRow());
			}

			public void Add(CNTRLPARStructure objCNTRLPARStructure)
			{
				// Appends the wrapper's RFCStructure; a null wrapper fails on the Structure
				// access.
				this._table.Rows.Add(objCNTRLPARStructure.Structure);
			}

			public void Clear()
			{
				// Clearing goes to the wrapped table.
				this._table.Clear();
			}

			//Implementation of IEnumerable
			IEnumerator IEnumerable.GetEnumerator()
			{
				// Hands out a rewound enumerator over a new Rows collection.
				return this.Rows.GetEnumerator();
			}

			//Implementation of IEnumerable<CNTRLPARStructure>
			IEnumerator<CNTRLPARStructure> IEnumerable<CNTRLPARStructure>.GetEnumerator()
			{
				return this.Rows.GetEnumerator();
			}

			//Implementation of IListSource
			public bool ContainsListCollection
			{
				get
				{
					return true;
				}
			}

			public IList GetList()
			{
				List<CNTRLPARStructure> mobjList = new List<CNTRLPARStructure>();
				// Walks a new Rows collection, so every row is listed whatever other loops are
				// doing.
				IEnumerator<CNTRLPARStructure> mobjEnumerator = this.Rows.GetEnumerator();
				if (mobjEnumerator != null)
				{
					while (mobjEnumerator.MoveNext())
					{
						mobjList.Add(mobjEnumerator.Current);
					}
				}
				return mobjList;
			}
		}


		public partial class CNTRLPARStructure
		{
			//Variables
			private ERPConnect.RFCStructure _structure;
		}
}
}
