/*
 * Typed wrappers over ERPConnect RFC tables and structures. The Table classes hold an RFCTable,
 * the Structure classes read and write row fields by column name through an RFCStructure, and the
 * StructureCollection classes wrap an RFCStructureCollection and act as their own enumerator.
 * Wrappers are built fresh on each access and copy nothing, so a value set through any wrapper
 * lands in the shared RFC row. The code uses three layouts: CALLNO, TEXT and MODIFIED at offsets
 * 0, 20 and 28 of a 32-byte row; a single 144-character TEXT column; and a single 8020-character
 * WA column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using ERPConnect;

namespace DalbeTia.Proxies
{
    public partial class SAPContext
    {
        #region HEXDATA

        /// <summary>
        /// RFC Structure HEXDATA
        /// </summary>
        public partial class HEXDATAStructure
        {
            /// <summary>
            /// Builds a row that belongs to no table, in the same layout the HEXDATA and TXTDATA
            /// tables use. CALLNO takes bytes 0 to 19, TEXT bytes 20 to 27 and MODIFIED bytes 28 to
            /// 29, so the columns end at byte 30 of the 32 set as FixedLength.
            /// </summary>
            public HEXDATAStructure()
            {
                RFCTableColumnCollection cols = new RFCTableColumnCollection();
                cols.FixedLength = 32;
                cols.ABAPStructureName = "ZWINSHTL_LTEXT";


                // The one variable is reassigned for each column. Every assignment creates a new
                // RFCTableColumn, so columns already added to the collection are not affected.
                RFCTableColumn col = null;
				col = new RFCTableColumn("CALLNO", 20, 0, RFCTYPE.RFCTYPE_NUM);
                col.Offset = 0;
                col.IsNonStructureLineType = false;
                cols.Add(col);
				col = new RFCTableColumn("TEXT", 8, 0, RFCTYPE.RFCTYPE_STRING);
                col.Offset = 20;
                col.IsNonStructureLineType = false;
                cols.Add(col);
				col = new RFCTableColumn("MODIFIED", 2, 0, RFCTYPE.RFCTYPE_CHAR);
                col.Offset = 28;
                col.IsNonStructureLineType = false;
                cols.Add(col);
                _structure = new RFCStructure(cols);
            }

            /// <summary>
            /// Wraps a row that already exists, without copying it. The collection indexer and Add
            /// use this constructor to put a typed view over the rows they hand out.
            /// </summary>
            public HEXDATAStructure(RFCStructure structure)
            {
                _structure = structure;
            }
        }

        /// <summary>
        /// Collection for structure HEXDATA
        /// </summary>
        public class HEXDATAStructureCollection : System.Collections.Generic.IEnumerator<HEXDATAStructure>,
            IEnumerator,
            System.Collections.Generic.IEnumerable<HEXDATAStructure>,
            IEnumerable,
            System.ComponentModel.IListSource
        {
            /// <summary>
            /// The shared RFC rows that this collection enumerates and appends to. No copy is held,
            /// so rows added here appear in the owning table.
            /// </summary>
            private RFCStructureCollection _collection;
            /// <summary>
            /// Cursor for the enumerator role. A value of -1 means before the first row, and
            /// MoveNext increments it before comparing it with Count.
            /// </summary>
            private int _position;

            /// <summary>
            /// Builds a new wrapper on every read, so two reads of Current return different objects
            /// over the same row. Only the index decides which row they show.
            /// </summary>
            HEXDATAStructure System.Collections.Generic.IEnumerator<HEXDATAStructure>.Current
            {
                get
                {
                    return (this[this._position]);
                }
            }

            /// <summary>
            /// Non-generic form of the same lookup; it returns the wrapper typed as object.
            /// </summary>
            public object Current
            {
                get
                {
                    return (this[this._position]);
                }
            }

            /// <summary>
            /// Has no bounds check of its own, so an index out of range is handled by
            /// RFCStructureCollection. The result is a fresh view, not a stored object.
            /// </summary>
            public HEXDATAStructure this[int index]
            {
                get
                {
                    return new HEXDATAStructure(_collection[index]);
                }
            }

            /// <summary>
            /// Starts the cursor before the first row, so the first MoveNext lands on index 0.
            /// </summary>
            public HEXDATAStructureCollection(RFCStructureCollection collection)
            {
                _collection = collection;
                _position = -1;
            }

            /// <summary>
            /// The collection is its own enumerator, so every GetEnumerator call returns this same
            /// object with one shared cursor. Two loops over one instance at once would move each
            /// other's position, and a finished loop leaves the cursor at Count until Reset is
            /// called. The generic GetEnumerator calls Reset; this non-generic one does not.
            /// </summary>
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return this;
            }

            /// <summary>
            /// The Reset makes every foreach start from row 0, even when an earlier loop over this
            /// instance stopped part way or ran to the end.
            /// </summary>
            public System.Collections.Generic.IEnumerator<HEXDATAStructure> GetEnumerator()
            {
                this.Reset();
                return this;
            }

            /// <summary>
            /// With Count 2, three calls move the position to 0, 1 and 2 and return true, true and
            /// false. Position 2 then stays until Reset is called.
            /// </summary>
            public bool MoveNext()
            {
                this._position++;
                return this._position < _collection.Count;
            }

            public void Reset()
            {
                _position = -1;
            }

            /// <summary>
            /// Frees nothing and leaves the cursor where it is. A foreach that breaks early leaves
            /// the position mid-way until GetEnumerator is called again.
            /// </summary>
            public void Dispose() { }

            /// <summary>
            /// Appends an empty row to the underlying collection and returns a view over it. Fields
            /// set through that view fill the new row.
            /// </summary>
            public HEXDATAStructure Add()
            {
                return new HEXDATAStructure(_collection.Add());
            }

            /// <summary>
            /// A constant answer for IListSource consumers; nothing in this class reads it.
            /// </summary>
            public bool ContainsListCollection
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// Copies the rows into a new list for data binding. It resets the shared cursor before
            /// walking it, so every call on the same instance returns all rows.
            /// </summary>
            public IList GetList()
            {
                List<HEXDATAStructure> list = new List<HEXDATAStructure>();
                IEnumerator<HEXDATAStructure> enumerator = this.GetEnumerator();
                // The enumerator is this instance, so the test cannot fail. The loop then runs
                // Count times.
                if (enumerator != null)
                {
                    enumerator.Reset();
                    while (enumerator.MoveNext())
                        list.Add(enumerator.Current);
                }
                return list;
            }
        }

        /// <summary>
        /// Typed view of an RFCTable named TXTDATA whose rows use the 32-byte CALLNO, TEXT and
        /// MODIFIED layout. Enumeration goes through Rows, which is rebuilt on every access.
        /// </summary>
        public class TXTDATATable :
            System.Collections.Generic.IEnumerable<TXTDATAStructure>,
            IEnumerable,
            System.ComponentModel.IListSource
        {
            /// <summary>
            /// The only state in this class. Every row wrapper the class returns reads and writes
            /// this table.
            /// </summary>
            private RFCTable _table;

            public ERPConnect.RFCTable Table
            {
                get
                {
                    return _table;
                }
            }

            public int RowCount
            {
                get
                {
                    return _table.RowCount;
                }
            }

            public TXTDATAStructureCollection Rows
            {
                get
                {
                    // A new collection on every access, so each loop obtained through Rows gets
                    // its own cursor. Looping twice over one stored Rows object shares a single
                    // cursor.
                    return new TXTDATAStructureCollection(_table.Rows);
                }
            }

            public TXTDATAStructure this[int index]
            {
                get
                {
                    // Indexes the table directly rather than going through Rows, and returns a
                    // fresh view of that row.
                    return new TXTDATAStructure(_table[index]);
                }
            }

            /// <summary>
            /// Private, so only code inside the class can call it. It builds an empty TXTDATA table
            /// with the same three columns as the standalone structure, then sets the 32-byte row
            /// length and the ABAP structure name.
            /// </summary>
            private TXTDATATable(System.Int32 pintIsUnicode)
            {
                _table = new RFCTable("TXTDATA");
                RFCTableColumn col = null;

				col = new RFCTableColumn("CALLNO", 20, 0, RFCTYPE.RFCTYPE_NUM);
                col.Offset = 0;
                col.IsNonStructureLineType = false;
                _table.Columns.Add(col);
				col = new RFCTableColumn("TEXT", 8, 0, RFCTYPE.RFCTYPE_STRING);
                col.Offset = 20;
                col.IsNonStructureLineType = false;
                _table.Columns.Add(col);
				col = new RFCTableColumn("MODIFIED", 2, 0, RFCTYPE.RFCTYPE_CHAR);
                col.Offset = 28;
                col.IsNonStructureLineType = false;
                _table.Columns.Add(col);
				_table.Columns.FixedLength = 32;
                _table.Columns.ABAPStructureName = "ZWINSHTL_LTEXT";
            }

            /// <summary>
            /// Wraps a table built elsewhere. Rows added through this object go into that same
            /// table.
            /// </summary>
            public TXTDATATable(RFCTable table)
            {
                _table = table;
            }

            /// <summary>
            /// Appends an empty row to the table and returns a view over it. This is the way to
            /// fill a new row in place.
            /// </summary>
            public TXTDATAStructure AddRow()
            {
                return new TXTDATAStructure(_table.AddRow());
            }

            /// <summary>
            /// Copies the item field by field into a new row, using the column names of that row.
            /// The item's own structure is not stored, so later changes to the item do not reach
            /// the table. A null item throws before any row is added.
            /// </summary>
            public void Add(TXTDATAStructure item)
            {
                if (item == null)
                    throw new ArgumentNullException("item");

                TXTDATAStructure row = AddRow();
                foreach (RFCTableColumn col in row.Structure.Columns)
                {
                    row.Structure[col.Name] = item.Structure[col.Name];
                }
            }

            /// <summary>
            /// Both interface forms enumerate through a fresh Rows collection. The generic
            /// GetEnumerator of that collection resets it, so every loop starts at row 0.
            /// </summary>
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return Rows.GetEnumerator();
            }

            System.Collections.Generic.IEnumerator<SAPContext.TXTDATAStructure> System.Collections.Generic.IEnumerable<SAPContext.TXTDATAStructure>.GetEnumerator()
            { return Rows.GetEnumerator(); }

            public bool ContainsListCollection
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// Walks a fresh Rows collection, whose GetEnumerator has already reset the cursor.
            /// Every call therefore returns all RowCount rows as new wrappers.
            /// </summary>
            public IList GetList()
            {
                List<TXTDATAStructure> list = new List<TXTDATAStructure>();
                IEnumerator<TXTDATAStructure> enumerator = Rows.GetEnumerator();
                if (enumerator != null)
                {
                    while (enumerator.MoveNext())
                        list.Add(enumerator.Current);
                }
                return list;
            }
        }
        #endregion
        #region TXTDATA

        /// <summary>
        /// RFC Structure TXTDATA
        /// </summary>
        public class TXTDATAStructure
        {
            private RFCStructure _structure;

            [Browsable(false)]
            public RFCStructure Structure
            {
                get { return _structure; }
            }

            public string CALLNO
            {
                get
                {
                    return ((string)(_structure["CALLNO"]));
                }
                set
                {
                    _structure["CALLNO"] = value;
                }
            }

            /// <summary>
            /// Exposed as TEXT1 but stored in the column named TEXT, so the name string in the
            /// getter and setter must stay "TEXT".
            /// </summary>
            public string TEXT1
            {
                get
                {
                    return ((string)(_structure["TEXT"]));
                }
                set
                {
                    _structure["TEXT"] = value;
                }
            }

            public string MODIFIED
            {
                get
                {
                    return ((string)(_structure["MODIFIED"]));
                }
                set
                {
                    _structure["MODIFIED"] = value;
                }
            }


            /// <summary>
            /// Builds a row that belongs to no table, with the same 32-byte layout the TXTDATA
            /// table constructor uses.
            /// </summary>
            public TXTDATAStructure()
            {
                RFCTableColumnCollection cols = new RFCTableColumnCollection();
                cols.FixedLength = 32;
                cols.ABAPStructureName = "ZWINSHTL_LTEXT";


                RFCTableColumn col = null;
				col = new RFCTableColumn("CALLNO", 20, 0, RFCTYPE.RFCTYPE_NUM);
                col.Offset = 0;
                col.IsNonStructureLineType = false;
                cols.Add(col);
				col = new RFCTableColumn("TEXT", 8, 0, RFCTYPE.RFCTYPE_STRING);
                col.Offset = 20;
                col.IsNonStructureLineType = false;
                cols.Add(col);
				col = new RFCTableColumn("MODIFIED", 2, 0, RFCTYPE.RFCTYPE_CHAR);
                col.Offset = 28;
                col.IsNonStructureLineType = false;
                cols.Add(col);
                _structure = new RFCStructure(cols);
            }

            /// <summary>
            /// Wraps a row that already exists. The table indexer, AddRow and the collection all
            /// build views this way.
            /// </summary>
            public TXTDATAStructure(RFCStructure structure)
            {
                _structure = structure;
            }
        }

        /// <summary>
        /// Collection for structure TXTDATA
        /// </summary>
        public class TXTDATAStructureCollection : System.Collections.Generic.IEnumerator<TXTDATAStructure>,
            IEnumerator,
            System.Collections.Generic.IEnumerable<TXTDATAStructure>,
            IEnumerable,
            System.ComponentModel.IListSource
        {
            /// <summary>
            /// The shared rows that this collection enumerates and appends to.
            /// </summary>
            private RFCStructureCollection _collection;
            /// <summary>
            /// Cursor starting at -1. It is shared by every enumerator this instance returns,
            /// because that enumerator is the instance itself.
            /// </summary>
            private int _position;

            TXTDATAStructure System.Collections.Generic.IEnumerator<TXTDATAStructure>.Current
            {
                get
                {
                    return (this[this._position]);
                }
            }

            public object Current
            {
                get
                {
                    return (this[this._position]);
                }
            }

            public TXTDATAStructure this[int index]
            {
                get
                {
                    return new TXTDATAStructure(_collection[index]);
                }
            }

            public TXTDATAStructureCollection(RFCStructureCollection collection)
            {
                _collection = collection;
                _position = -1;
            }

            /// <summary>
            /// Unlike the generic overload, this one does not reset. After a finished loop the
            /// cursor sits at Count, so the next MoveNext makes it Count+1, returns false, and the
            /// loop ends at once.
            /// </summary>
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return this;
            }

            /// <summary>
            /// The Reset here means a generic foreach sees every row, whatever state an earlier
            /// loop left behind.
            /// </summary>
            public System.Collections.Generic.IEnumerator<TXTDATAStructure> GetEnumerator()
            {
                this.Reset();
                return this;
            }

            /// <summary>
            /// Increments first and then tests, so an empty collection returns false on the first
            /// call.
            /// </summary>
            public bool MoveNext()
            {
                this._position++;
                return this._position < _collection.Count;
            }

            public void Reset()
            {
                _position = -1;
            }

            public void Dispose() { }

            /// <summary>
            /// Appends an empty row to the wrapped collection and returns a view over it.
            /// </summary>
            public TXTDATAStructure Add()
            {
                return new TXTDATAStructure(_collection.Add());
            }

            public bool ContainsListCollection
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// GetEnumerator resets the shared cursor, so this returns every row even after an
            /// earlier loop over the same instance. It leaves the cursor at Count.
            /// </summary>
            public IList GetList()
            {
                List<TXTDATAStructure> list = new List<TXTDATAStructure>();
                IEnumerator<TXTDATAStructure> enumerator = this.GetEnumerator();
                if (enumerator != null)
                {
                    while (enumerator.MoveNext())
                        list.Add(enumerator.Current);
                }
                return list;
            }
        }

        /// <summary>
        /// Typed view of an RFCTable named WINOPTIONS. Each row is a single 144-character TEXT
        /// column.
        /// </summary>
        public class WINOPTIONSTable :
            System.Collections.Generic.IEnumerable<WINOPTIONSStructure>,
            IEnumerable,
            System.ComponentModel.IListSource
        {
            private RFCTable _table;

            public ERPConnect.RFCTable Table
            {
                get
                {
                    return _table;
                }
            }

            public int RowCount
            {
                get
                {
                    return _table.RowCount;
                }
            }

            public WINOPTIONSStructureCollection Rows
            {
                get
                {
                    // A new collection on every access, so loops obtained through Rows do not
                    // share a cursor.
                    return new WINOPTIONSStructureCollection(_table.Rows);
                }
            }

            public WINOPTIONSStructure this[int index]
            {
                get
                {
                    return new WINOPTIONSStructure(_table[index]);
                }
            }

            /// <summary>
            /// Private and only reachable from inside the class. It builds an empty WINOPTIONS
            /// table whose single column fills the whole 144-byte row, with RFC_DB_OPT as the ABAP
            /// structure name.
            /// </summary>
            private WINOPTIONSTable(System.Int32 intEncodingSize)
            {
                _table = new RFCTable("WINOPTIONS");
                RFCTableColumn col = null;

				col = new RFCTableColumn("TEXT", 144, 0, RFCTYPE.RFCTYPE_CHAR);
                col.Offset = 0;
                col.IsNonStructureLineType = false;
                _table.Columns.Add(col);
				_table.Columns.FixedLength = 144;
                _table.Columns.ABAPStructureName = "RFC_DB_OPT";
            }

            /// <summary>
            /// Wraps a table built elsewhere, without copying it.
            /// </summary>
            public WINOPTIONSTable(RFCTable table)
            {
                _table = table;
            }

            public WINOPTIONSStructure AddRow()
            {
                return new WINOPTIONSStructure(_table.AddRow());
            }

            /// <summary>
            /// Copies the item into a new row one column at a time; with this layout that is only
            /// TEXT. A null item throws before any row is added.
            /// </summary>
            public void Add(WINOPTIONSStructure item)
            {
                if (item == null)
                    throw new ArgumentNullException("item");

                WINOPTIONSStructure row = AddRow();
                foreach (RFCTableColumn col in row.Structure.Columns)
                {
                    row.Structure[col.Name] = item.Structure[col.Name];
                }
            }

            /// <summary>
            /// Enumerates through a fresh Rows collection, which resets itself, so each loop starts
            /// at the first row.
            /// </summary>
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return Rows.GetEnumerator();
            }

            System.Collections.Generic.IEnumerator<SAPContext.WINOPTIONSStructure> System.Collections.Generic.IEnumerable<SAPContext.WINOPTIONSStructure>.GetEnumerator()
            { return Rows.GetEnumerator(); }

            public bool ContainsListCollection
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// Collects every row into a new list for binding, using a new collection and so a new
            /// cursor.
            /// </summary>
            public IList GetList()
            {
                List<WINOPTIONSStructure> list = new List<WINOPTIONSStructure>();
                IEnumerator<WINOPTIONSStructure> enumerator = Rows.GetEnumerator();
                if (enumerator != null)
                {
                    while (enumerator.MoveNext())
                        list.Add(enumerator.Current);
                }
                return list;
            }
        }
        #endregion
        #region WINOPTIONS

        /// <summary>
        /// RFC Structure WINOPTIONS
        /// </summary>
        public class WINOPTIONSStructure
        {
            private RFCStructure _structure;

            [Browsable(false)]
            public RFCStructure Structure
            {
                get { return _structure; }
            }

            /// <summary>
            /// Exposed as TEXT1 but stored under the column name TEXT.
            /// </summary>
            public string TEXT1
            {
                get
                {
                    return ((string)(_structure["TEXT"]));
                }
                set
                {
                    _structure["TEXT"] = value;
                }
            }


            /// <summary>
            /// Builds a row that belongs to no table. Its one column spans all 144 bytes, matching
            /// FixedLength.
            /// </summary>
            public WINOPTIONSStructure()
            {
                RFCTableColumnCollection cols = new RFCTableColumnCollection();
                cols.FixedLength = 144;
                cols.ABAPStructureName = "RFC_DB_OPT";


                RFCTableColumn col = null;
				col = new RFCTableColumn("TEXT", 144, 0, RFCTYPE.RFCTYPE_CHAR);
                col.Offset = 0;
                col.IsNonStructureLineType = false;
                cols.Add(col);
                _structure = new RFCStructure(cols);
            }

            /// <summary>
            /// Wraps a row that already exists, without copying it.
            /// </summary>
            public WINOPTIONSStructure(RFCStructure structure)
            {
                _structure = structure;
            }
        }

        /// <summary>
        /// Collection for structure WINOPTIONS
        /// </summary>
        public class WINOPTIONSStructureCollection : System.Collections.Generic.IEnumerator<WINOPTIONSStructure>,
            IEnumerator,
            System.Collections.Generic.IEnumerable<WINOPTIONSStructure>,
            IEnumerable,
            System.ComponentModel.IListSource
        {
            private RFCStructureCollection _collection;
            /// <summary>
            /// Cursor shared by every enumerator this instance returns. It starts at -1 so the
            /// first MoveNext reaches row 0.
            /// </summary>
            private int _position;

            WINOPTIONSStructure System.Collections.Generic.IEnumerator<WINOPTIONSStructure>.Current
            {
                get
                {
                    return (this[this._position]);
                }
            }

            public object Current
            {
                get
                {
                    return (this[this._position]);
                }
            }

            public WINOPTIONSStructure this[int index]
            {
                get
                {
                    return new WINOPTIONSStructure(_collection[index]);
                }
            }

            public WINOPTIONSStructureCollection(RFCStructureCollection collection)
            {
                _collection = collection;
                _position = -1;
            }

            /// <summary>
            /// Returns this instance without a reset. A second non-generic loop after a finished
            /// one sees no rows until Reset or the generic GetEnumerator is called.
            /// </summary>
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return this;
            }

            public System.Collections.Generic.IEnumerator<WINOPTIONSStructure> GetEnumerator()
            {
                this.Reset();
                return this;
            }

            /// <summary>
            /// With Count 0 the first call moves the position to 0 and returns false, so an empty
            /// option table produces no iterations.
            /// </summary>
            public bool MoveNext()
            {
                this._position++;
                return this._position < _collection.Count;
            }

            public void Reset()
            {
                _position = -1;
            }

            public void Dispose() { }

            /// <summary>
            /// Appends an empty row to the wrapped collection; its TEXT is set through the returned
            /// view.
            /// </summary>
            public WINOPTIONSStructure Add()
            {
                return new WINOPTIONSStructure(_collection.Add());
            }

            public bool ContainsListCollection
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// The reset inside GetEnumerator lets repeated calls return every row. The cursor is
            /// left at Count afterwards.
            /// </summary>
            public IList GetList()
            {
                List<WINOPTIONSStructure> list = new List<WINOPTIONSStructure>();
                IEnumerator<WINOPTIONSStructure> enumerator = this.GetEnumerator();
                if (enumerator != null)
                {
                    while (enumerator.MoveNext())
                        list.Add(enumerator.Current);
                }
                return list;
            }
        }

        /// <summary>
        /// Typed view of an RFCTable named HEXDATA whose rows use the same 32-byte CALLNO, TEXT and
        /// MODIFIED layout as TXTDATA, presented as HEXDATAStructure.
        /// </summary>
        public class HEXDATAStructureTable :
            System.Collections.Generic.IEnumerable<HEXDATAStructure>,
            IEnumerable,
            System.ComponentModel.IListSource
        {
            private RFCTable _table;

            public ERPConnect.RFCTable Table
            {
                get
                {
                    return _table;
                }
            }

            public int RowCount
            {
                get
                {
                    return _table.RowCount;
                }
            }

            /// <summary>
            /// A new collection on every access, so loops through Rows do not share a cursor.
            /// </summary>
            public HEXDATAStructureCollection Rows
            {
                get
                {
                    return new HEXDATAStructureCollection(_table.Rows);
                }
            }

            public HEXDATAStructure this[int index]
            {
                get
                {
                    return new HEXDATAStructure(_table[index]);
                }
            }

            /// <summary>
            /// Private and parameterless. It builds an empty HEXDATA table with three columns
            /// ending at byte 30 of the 32-byte FixedLength row.
            /// </summary>
            private HEXDATAStructureTable()
            {
                _table = new RFCTable("HEXDATA");
                RFCTableColumn col = null;

				col = new RFCTableColumn("CALLNO", 20, 0, RFCTYPE.RFCTYPE_NUM);
                col.Offset = 0;
                col.IsNonStructureLineType = false;
                _table.Columns.Add(col);
				col = new RFCTableColumn("TEXT", 8, 0, RFCTYPE.RFCTYPE_STRING);
                col.Offset = 20;
                col.IsNonStructureLineType = false;
                _table.Columns.Add(col);
				col = new RFCTableColumn("MODIFIED", 2, 0, RFCTYPE.RFCTYPE_CHAR);
                col.Offset = 28;
                col.IsNonStructureLineType = false;
                _table.Columns.Add(col);
				_table.Columns.FixedLength = 32;
                _table.Columns.ABAPStructureName = "ZWINSHTL_LTEXT";
            }

            /// <summary>
            /// Wraps a table built elsewhere. Views handed out by this class write into it.
            /// </summary>
            public HEXDATAStructureTable(RFCTable table)
            {
                _table = table;
            }

            public HEXDATAStructure AddRow()
            {
                return new HEXDATAStructure(_table.AddRow());
            }

            /// <summary>
            /// Copies the item into a new row by column name. The new row's columns drive the loop,
            /// so all three fields are copied. A null item throws before a row is added.
            /// </summary>
            public void Add(HEXDATAStructure item)
            {
                if (item == null)
                    throw new ArgumentNullException("item");

                HEXDATAStructure row = AddRow();
                foreach (RFCTableColumn col in row.Structure.Columns)
                {
                    row.Structure[col.Name] = item.Structure[col.Name];
                }
            }

            /// <summary>
            /// Enumerates through a fresh, self-resetting Rows collection, so every loop starts at
            /// the first row.
            /// </summary>
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return Rows.GetEnumerator();
            }

            System.Collections.Generic.IEnumerator<SAPContext.HEXDATAStructure> System.Collections.Generic.IEnumerable<SAPContext.HEXDATAStructure>.GetEnumerator()
            { return Rows.GetEnumerator(); }

            public bool ContainsListCollection
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// Returns all rows as new wrappers in a new list; a fresh collection is used, so no
            /// other loop's cursor is affected.
            /// </summary>
            public IList GetList()
            {
                List<HEXDATAStructure> list = new List<HEXDATAStructure>();
                IEnumerator<HEXDATAStructure> enumerator = Rows.GetEnumerator();
                if (enumerator != null)
                {
                    while (enumerator.MoveNext())
                        list.Add(enumerator.Current);
                }
                return list;
            }
        }
        #endregion
        #region DATA4010

        /// <summary>
        /// Typed view of an RFCTable whose rows are a single 8020-character WA column. The whole
        /// row is handled as one string.
        /// </summary>
        public class DATA4010Table :
            System.Collections.Generic.IEnumerable<DATA4010Structure>,
            IEnumerable,
            System.ComponentModel.IListSource
        {
            private RFCTable _table;

            public ERPConnect.RFCTable Table
            {
                get
                {
                    return _table;
                }
            }

            public int RowCount
            {
                get
                {
                    return _table.RowCount;
                }
            }

            public DATA4010StructureCollection Rows
            {
                get
                {
                    return new DATA4010StructureCollection(_table.Rows);
                }
            }

            public DATA4010Structure this[int index]
            {
                get
                {
                    return new DATA4010Structure(_table[index]);
                }
            }

            /// <summary>
            /// Creates an RFCTable with no name and a single WA column, then sets the row length to
            /// 8020 to match that column.
            /// </summary>
            public DATA4010Table()
            {
                _table = new RFCTable();
                _table.Columns.Add("WA", 8020, 0, RFCTYPE.RFCTYPE_CHAR, 0);
                _table.Columns.FixedLength = 8020;
            }
            /// <summary>
            /// Wraps a table built elsewhere, without copying it.
            /// </summary>
            public DATA4010Table(RFCTable table)
            {
                _table = table;
            }

            /// <summary>
            /// Appends an empty row and returns a view over it; setting WA fills the whole row.
            /// </summary>
            public DATA4010Structure AddRow()
            {
                return new DATA4010Structure(_table.AddRow());
            }

            /// <summary>
            /// Enumerates through a fresh Rows collection, which resets itself, so every loop
            /// starts at row 0.
            /// </summary>
            System.Collections.IEnumerator IEnumerable.GetEnumerator()
            {
                return Rows.GetEnumerator();
            }

            System.Collections.Generic.IEnumerator<SAPContext.DATA4010Structure> System.Collections.Generic.IEnumerable<SAPContext.DATA4010Structure>.GetEnumerator()
            { return Rows.GetEnumerator(); }

            public bool ContainsListCollection
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// Gathers every row into a new list using a new collection, so the cursor of any other
            /// loop is left alone.
            /// </summary>
            public IList GetList()
            {
                List<DATA4010Structure> list = new List<DATA4010Structure>();
                IEnumerator<DATA4010Structure> enumerator = Rows.GetEnumerator();
                if (enumerator != null)
                {
                    while (enumerator.MoveNext())
                        list.Add(enumerator.Current);
                }
                return list;
            }
        }

        /// <summary>
        /// View of a one-column row. WA carries the whole row as a single string.
        /// </summary>
        public class DATA4010Structure
        {
            private RFCStructure _structure;

            [Browsable(false)]
            public RFCStructure Structure
            {
                get { return _structure; }
            }

            public string WA
            {
                get
                {
                    return ((string)(_structure["WA"]));
                }
                set
                {
                    _structure["WA"] = value;
                }
            }

            /// <summary>
            /// Builds a row that belongs to no table, with the same WA column the table constructor
            /// adds.
            /// </summary>
            public DATA4010Structure()
            {
                RFCTableColumnCollection cols = new RFCTableColumnCollection();
                cols.Add("WA", 8020, 0, RFCTYPE.RFCTYPE_CHAR, 0);
                _structure = new RFCStructure(cols);
            }

            /// <summary>
            /// Wraps a row that already exists. The table indexer, AddRow and the collection build
            /// views this way.
            /// </summary>
            public DATA4010Structure(RFCStructure structure)
            {
                _structure = structure;
            }
        }

        /// <summary>
        /// Collection for structure DATA4010
        /// </summary>
        public class DATA4010StructureCollection : System.Collections.Generic.IEnumerator<DATA4010Structure>,
            IEnumerator,
            System.Collections.Generic.IEnumerable<DATA4010Structure>,
            IEnumerable,
            System.ComponentModel.IListSource
        {
            /// <summary>
            /// The shared rows that this collection enumerates and appends to.
            /// </summary>
            private RFCStructureCollection _collection;
            /// <summary>
            /// Cursor starting at -1. It is shared by every enumerator this instance returns.
            /// </summary>
            private int _position;

            DATA4010Structure System.Collections.Generic.IEnumerator<DATA4010Structure>.Current
            {
                get
                {
                    return (this[this._position]);
                }
            }

            public object Current
            {
                get
                {
                    return (this[this._position]);
                }
            }

            public DATA4010Structure this[int index]
            {
                get
                {
                    return new DATA4010Structure(_collection[index]);
                }
            }

            public DATA4010StructureCollection(RFCStructureCollection collection)
            {
                _collection = collection;
                _position = -1;
            }

            /// <summary>
            /// Returns this instance without the Reset the generic overload performs, so a finished
            /// cursor stays at Count.
            /// </summary>
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return this;
            }

            public System.Collections.Generic.IEnumerator<DATA4010Structure> GetEnumerator()
            {
                this.Reset();
                return this;
            }

            /// <summary>
            /// Advance-then-test, as in the other collections: an empty set returns false at once,
            /// and iteration restarts only through Reset, which GetEnumerator calls.
            /// </summary>
            public bool MoveNext()
            {
                this._position++;
                return this._position < _collection.Count;
            }

            public void Reset()
            {
                _position = -1;
            }

            public void Dispose() { }

            /// <summary>
            /// Appends an empty row to the wrapped collection and returns a view over it.
            /// </summary>
            public DATA4010Structure Add()
            {
                return new DATA4010Structure(_collection.Add());
            }

            public bool ContainsListCollection
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// The reset in GetEnumerator makes every call return all rows, leaving the cursor at
            /// Count.
            /// </summary>
            public IList GetList()
            {
                List<DATA4010Structure> list = new List<DATA4010Structure>();
                IEnumerator<DATA4010Structure> enumerator = this.GetEnumerator();
                if (enumerator != null)
                {
                    while (enumerator.MoveNext())
                        list.Add(enumerator.Current);
                }
                return list;
            }
        }
        #endregion
        /// <summary>
        /// Signature of a transaction call that returns its code through the out SUBRC parameter
        /// and takes mode, skip-screen, transaction-code and update strings plus the message,
        /// parameter and BDC data tables. Any method bound to it must assign SUBRC before
        /// returning.
        /// </summary>
        private delegate void dlgAbap4CallTransaction(
            out System.Int32 SUBRC,
            System.String MODE_VAL,
            System.String SKIP_SCREEN,
            System.String TCODE,
            System.String UPDATE_VAL,
            MESSTABTable mess_tabtable,
            SPAGPA_TABTable spagpa_tabtable,
            BDCDATATable using_tabtable);
    }
}
