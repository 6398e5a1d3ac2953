/*
 * Gives typed access to the ERPConnect tables and structures that SAPContext passes to and from
 * SAP: the message lines, the message structures, value/text pairs, call options and MESSTAB. Each
 * table class holds an RFCTable and hands out its rows through a StructureCollection. That
 * collection walks the library's row collection by position and wraps each RFCStructure in a
 * Structure class, whose string properties read and write columns by name. A constructor taking
 * pintEncodingSize builds a new layout, with widths scaled by that factor; the other constructor
 * wraps an existing library object. Each collection instance is its own enumerator and keeps one
 * cursor. GetList copies rows into a List for data binding.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using ERPConnect;

namespace DalbeTia.Proxies
{
    /// <summary>
    /// Remote function calls the ABAP proxycontext class
    /// </summary>
    public partial class SAPContext
    {
        /// <summary>
        /// Description for table ET_MESSAGE_LINES
        /// </summary>
        public partial class ET_MESSAGE_LINESTable : System.Collections.Generic.IEnumerable<ET_MESSAGE_LINESStructure>, System.ComponentModel.IListSource
        {
            /// <returns>Returns a new row</returns>
            public ET_MESSAGE_LINESStructure AddRow()
            {
                // Wraps the RFCStructure that _table.AddRow returns, so values set through the
                // returned object go into that table row; each call builds a new wrapper.
                return new ET_MESSAGE_LINESStructure(_table.AddRow());
            }

            /// <summary>
            /// Copies the row from other rowobject and adds it to the actual row
            /// </summary>
            /// <param name="item">The object with the new values</param>
            public void Add(ET_MESSAGE_LINESStructure item)
            {
                // A null item is rejected before any row is appended, so this error leaves the
                // table unchanged.
                if (item == null)
                {
                    throw new System.ArgumentNullException("item");
                }

                // The target row is appended first and filled afterwards; if reading a column from
                // item throws, the table keeps a row that is only partly copied.
                ET_MESSAGE_LINESStructure row = this.AddRow();
                // Columns are taken from the new row and looked up by name in item, so values are
                // matched by column name, not position, and only the names in this table's layout
                // are copied.
                foreach(RFCTableColumn column in row.Structure.Columns)
                {
                    row.Structure[column.Name] = item.Structure[column.Name];
                }
            }

            #region IEnumerable Members

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return Rows.GetEnumerator();
            }

            #endregion

            #region IEnumerable<ET_MESSAGE_LINESStructure> Members

            System.Collections.Generic.IEnumerator<ET_MESSAGE_LINESStructure> System.Collections.Generic.IEnumerable<ET_MESSAGE_LINESStructure>.GetEnumerator()
            {
                return Rows.GetEnumerator();
            }

            #endregion

            #region IListSource Members

            public bool ContainsListCollection
            {
                get { return true; }
            }

            public System.Collections.IList GetList()
            {
                // The rows are copied into a separate List when GetList is called, so rows
                // appended later do not show up in a list already handed out.
                System.Collections.Generic.List<ET_MESSAGE_LINESStructure> list = new System.Collections.Generic.List<ET_MESSAGE_LINESStructure>();

                System.Collections.Generic.IEnumerator<ET_MESSAGE_LINESStructure> enumerator = this.Rows.GetEnumerator();
                if (enumerator != null)
                {
                    while (enumerator.MoveNext())
                    {
                        list.Add(enumerator.Current);
                    }
                }

                return list;
            }

            #endregion
        }

        /// <summary>
        /// Description for structure ET_MESSAGE_LINES
        /// </summary>
        public class ET_MESSAGE_LINESStructure
        {
            /// <summary>
            /// Every property reads and writes this structure by column name, and the wrapper
            /// stores no values of its own. Two wrappers on the same RFCStructure therefore see
            /// each other's writes.
            /// </summary>
            private RFCStructure _structure;

            /// <summary>
            /// Browsable(false) keeps the raw library structure out of property grids and
            /// designers, so bound views show only the column properties.
            /// </summary>
            [Browsable(false)]
            public RFCStructure Structure
            {
                get { return _structure; }
            }
    
            public String MSG_TYPE
            {
                // The (String) cast passes a null through but throws InvalidCastException if the
                // column hands back a value of another type.
                get { return (String) _structure["MSG_TYPE"]; }
                set { _structure["MSG_TYPE"] = value; }
            }
    
            public String LINE
            {
                get { return (String) _structure["LINE"]; }
                set { _structure["LINE"] = value; }
            }
    
            /// <summary>
            /// Builds a row with its own column layout, not attached to any table. Each width is
            /// the character count times pintEncodingSize; with 2, MSG_TYPE is 1 * 2 = 2 and LINE
            /// is 273 * 2 = 546.
            /// </summary>
            public ET_MESSAGE_LINESStructure(Int32 pintEncodingSize)
            {
                RFCTableColumnCollection columnCollection = new RFCTableColumnCollection();
                columnCollection.ABAPStructureName = "/WINSHTLQ/TRN_SWR_MESSAG";
                columnCollection.Add("MSG_TYPE", 1 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                columnCollection.Add("LINE", 273 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                _structure = new RFCStructure(columnCollection);
            }

            /// <summary>
            /// Stores the given structure as is, with no columns added or checked, so MSG_TYPE and
            /// LINE are looked up in whatever layout that structure already has.
            /// </summary>
            public ET_MESSAGE_LINESStructure(RFCStructure structure)
            {
                _structure = structure;
            }
        }

        /// <summary>
        /// Description for structurecollection ET_MESSAGE_LINES
        /// </summary>
        public class ET_MESSAGE_LINESStructureCollection : System.Collections.Generic.IEnumerator<ET_MESSAGE_LINESStructure>, System.Collections.Generic.IEnumerable<ET_MESSAGE_LINESStructure>, System.ComponentModel.IListSource
        {
            /// <summary>
            /// Shared by every row wrapper this collection hands out; the indexer and Add both go
            /// straight to it.
            /// </summary>
            private RFCStructureCollection _collection;
            /// <summary>
            /// The one cursor for every enumeration of this instance, where -1 means before the
            /// first row. GetEnumerator returns this, so two loops over the same instance, nested
            /// or interleaved, move the same cursor, and the inner loop's rewind restarts the outer
            /// one.
            /// </summary>
            private Int32 _position;

            ET_MESSAGE_LINESStructure System.Collections.Generic.IEnumerator<ET_MESSAGE_LINESStructure>.Current
            {
                // Builds a fresh wrapper on each read. At -1, or past the end, the position is
                // passed on to the library indexer without a check.
                get { return this[_position]; }
            }

            public ET_MESSAGE_LINESStructure this[Int32 index]
            {
                // No bounds check happens here; whatever the RFCStructureCollection indexer does
                // with a bad index is what the caller gets.
                get { return new ET_MESSAGE_LINESStructure(_collection[index]); }
            }

            public ET_MESSAGE_LINESStructureCollection(RFCStructureCollection collection)
            {
                _collection = collection;
                // Starting at -1 makes the first MoveNext land on row 0.
                _position = -1;
            }

            #region IEnumerable Members

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                // No new enumerator is made here. After one full pass the position stays past the
                // end, and a second pass through this non-generic path yields nothing unless Reset
                // is called.
                return this;
            }

            #endregion

            #region IEnumerable<ET_MESSAGE_LINESStructure> Members

            public System.Collections.Generic.IEnumerator<ET_MESSAGE_LINESStructure> GetEnumerator()
            {
                // Rewinding here makes each foreach over this instance start at row 0, whatever
                // earlier loops left behind.
                this.Reset();
                return this;
            }

            #endregion

            #region IEnumerator Members

            public Boolean MoveNext()
            {
                // Increments first, then compares against Count as read on this call. With 2 rows:
                // -1 to 0 is true, 0 to 1 is true, 1 to 2 is false, and each further call keeps
                // raising the position (3, 4, ...) and returning false. Rows added during a walk
                // are reached because Count is read on every call.
                return (++_position < _collection.Count);
            }

            public void Reset()
            {
                // Only moves the cursor back; the rows are neither re-read nor copied.
                _position = -1;
            }
            #endregion

            #region IDisposable Members

            /// <summary>
            /// Nothing is released here, and the position is not reset either. That leaves an
            /// exhausted instance exhausted until the next GetEnumerator call rewinds it.
            /// </summary>
            public void Dispose()
            {
            }

            #endregion

            #region IEnumerator Members

            public Object Current
            {
                // A new wrapper is made per read, so two reads of Current are never the same
                // object, even though both wrap the same row.
                get { return this[_position]; }
            }
            #endregion

            /// <returns>Returns a new row</returns>
            public ET_MESSAGE_LINESStructure Add()
            {
                // Appends through the library collection and wraps the new entry. Since MoveNext
                // re-reads Count, a loop already running over this instance will also reach this
                // row.
                return new ET_MESSAGE_LINESStructure(_collection.Add());
            }

            #region IListSource Members

            public bool ContainsListCollection
            {
                get { return true; }
            }

            public System.Collections.IList GetList()
            {
                // When the copy is done the cursor stays past the end, so a later walk through the
                // non-generic GetEnumerator of this instance yields nothing until Reset or the
                // generic GetEnumerator is called.
                System.Collections.Generic.List<ET_MESSAGE_LINESStructure> list = new System.Collections.Generic.List<ET_MESSAGE_LINESStructure>();

                // GetEnumerator rewinds this instance before returning it, so the list holds every
                // row even if it has already been enumerated.
                System.Collections.Generic.IEnumerator<ET_MESSAGE_LINESStructure> enumerator = this.GetEnumerator();
                if (enumerator != null)
                {
                    while (enumerator.MoveNext())
                    {
                        list.Add(enumerator.Current);
                    }
                }

                return list;
            }

            #endregion
        }

        /// <summary>
        /// Description for table ET_MESSAGE_STRUCT
        /// </summary>
        public class ET_MESSAGE_STRUCTTable : System.Collections.Generic.IEnumerable<ET_MESSAGE_STRUCTStructure>, System.ComponentModel.IListSource
        {
            /// <summary>
            /// The only state of the table wrapper; RowCount, Rows and the indexer all read it on
            /// each call, and none of them caches anything.
            /// </summary>
            private RFCTable _table;

            public RFCTable Table
            {
                get { return _table; }
            }

            public Int32 RowCount
            {
                get { return _table.RowCount; }
            }

            public ET_MESSAGE_STRUCTStructureCollection Rows
            {
                // A new collection object is made per read, each with its own cursor at -1. Walks
                // started from separate Rows reads therefore do not disturb each other, unlike two
                // walks over one collection instance.
                get { return new ET_MESSAGE_STRUCTStructureCollection(_table.Rows); }
            }

            public ET_MESSAGE_STRUCTStructure this[Int32 index]
            {
                // Casts the library row to RFCStructure and wraps it; a new wrapper is made on
                // every call.
                get { return new ET_MESSAGE_STRUCTStructure((RFCStructure)_table[index]); }
            }

            /// <summary>
            /// Builds the layout of a new, empty table. Widths are characters times
            /// pintEncodingSize; one row is 20 + 1 + 3 + 4 * 50 = 224 characters, or 448 with 2.
            /// MSGNO is declared numeric, and every other column is char.
            /// </summary>
            public ET_MESSAGE_STRUCTTable(Int32 pintEncodingSize)
            {
                _table = new RFCTable("ET_MESSAGE_STRUCT");
                _table.Columns.Add("MSGID", 20 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                _table.Columns.Add("MSGTY", 1 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                _table.Columns.Add("MSGNO", 3 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_NUM);
                _table.Columns.Add("MSGV1", 50 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                _table.Columns.Add("MSGV2", 50 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                _table.Columns.Add("MSGV3", 50 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                _table.Columns.Add("MSGV4", 50 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                _table.Columns.ABAPStructureName = "/WINSHTLQ/TRN_SWR_MSTRUC";
            }

            public ET_MESSAGE_STRUCTTable(RFCTable table)
            {
                // Wraps the given table without adding columns, so the column properties of its
                // rows rely on the names that table already has.
                _table = table;
            }

            /// <returns>Returns a new row</returns>
            public ET_MESSAGE_STRUCTStructure AddRow()
            {
                // The new row is already part of _table when it is returned; fill it through the
                // wrapper's properties.
                return new ET_MESSAGE_STRUCTStructure(_table.AddRow());
            }

            /// <summary>
            /// Copies the row from other rowobject and adds it to the actual row
            /// </summary>
            /// <param name="item">The object with the new values</param>
            public void Add(ET_MESSAGE_STRUCTStructure item)
            {
                if (item == null)
                {
                    throw new System.ArgumentNullException("item");
                }

                // As in the other table classes, the row is appended before the copy, so a copy
                // that fails part way leaves a partly filled row.
                ET_MESSAGE_STRUCTStructure row = this.AddRow();
                // Copying goes by column name, with the names taken from this table's layout.
                foreach(RFCTableColumn column in row.Structure.Columns)
                {
                    row.Structure[column.Name] = item.Structure[column.Name];
                }
            }

            #region IEnumerable Members

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                // Each call reads Rows and so gets a fresh collection at -1; enumerating the table
                // twice, even in nested loops, never shares a cursor.
                return Rows.GetEnumerator();
            }

            #endregion

            #region IEnumerable<ET_MESSAGE_STRUCTStructure> Members

            System.Collections.Generic.IEnumerator<ET_MESSAGE_STRUCTStructure> System.Collections.Generic.IEnumerable<ET_MESSAGE_STRUCTStructure>.GetEnumerator()
            {
                return Rows.GetEnumerator();
            }

            #endregion

            #region IListSource Members

            public bool ContainsListCollection
            {
                get { return true; }
            }

            public System.Collections.IList GetList()
            {
                // Copies the rows as they stand at this moment into a separate List.
                System.Collections.Generic.List<ET_MESSAGE_STRUCTStructure> list = new System.Collections.Generic.List<ET_MESSAGE_STRUCTStructure>();

                System.Collections.Generic.IEnumerator<ET_MESSAGE_STRUCTStructure> enumerator = this.Rows.GetEnumerator();
                if (enumerator != null)
                {
                    while (enumerator.MoveNext())
                    {
                        list.Add(enumerator.Current);
                    }
                }

                return list;
            }

            #endregion
        }

        /// <summary>
        /// Description for structure ET_MESSAGE_STRUCT
        /// </summary>
        public class ET_MESSAGE_STRUCTStructure
        {
            /// <summary>
            /// All seven properties go through this structure by column name.
            /// </summary>
            private RFCStructure _structure;

            [Browsable(false)]
            public RFCStructure Structure
            {
                get { return _structure; }
            }
    
            public String MSGID
            {
                get { return (String) _structure["MSGID"]; }
                set { _structure["MSGID"] = value; }
            }
    
            public String MSGTY
            {
                get { return (String) _structure["MSGTY"]; }
                set { _structure["MSGTY"] = value; }
            }
    
            /// <summary>
            /// MSGNO is a numeric column but is read through the same (String) cast, which throws
            /// if the library hands back something other than a string.
            /// </summary>
            public String MSGNO
            {
                get { return (String) _structure["MSGNO"]; }
                set { _structure["MSGNO"] = value; }
            }
    
            public String MSGV1
            {
                get { return (String) _structure["MSGV1"]; }
                set { _structure["MSGV1"] = value; }
            }
    
            public String MSGV2
            {
                get { return (String) _structure["MSGV2"]; }
                set { _structure["MSGV2"] = value; }
            }
    
            public String MSGV3
            {
                get { return (String) _structure["MSGV3"]; }
                set { _structure["MSGV3"] = value; }
            }
    
            public String MSGV4
            {
                get { return (String) _structure["MSGV4"]; }
                set { _structure["MSGV4"] = value; }
            }
    
            /// <summary>
            /// The same seven columns and widths as the table constructor, set up for a single row
            /// that stands alone; with pintEncodingSize 2, each of MSGV1 to MSGV4 is 50 * 2 = 100.
            /// </summary>
            public ET_MESSAGE_STRUCTStructure(Int32 pintEncodingSize)
            {
                RFCTableColumnCollection columnCollection = new RFCTableColumnCollection();
                columnCollection.ABAPStructureName = "/WINSHTLQ/TRN_SWR_MSTRUC";
                columnCollection.Add("MSGID", 20 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                columnCollection.Add("MSGTY", 1 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                columnCollection.Add("MSGNO", 3 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_NUM);
                columnCollection.Add("MSGV1", 50 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                columnCollection.Add("MSGV2", 50 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                columnCollection.Add("MSGV3", 50 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                columnCollection.Add("MSGV4", 50 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                _structure = new RFCStructure(columnCollection);
            }

            /// <summary>
            /// Stores the given structure without defining columns; the properties assume its
            /// layout has these seven names.
            /// </summary>
            public ET_MESSAGE_STRUCTStructure(RFCStructure structure)
            {
                _structure = structure;
            }
        }

        /// <summary>
        /// Description for structurecollection ET_MESSAGE_STRUCT
        /// </summary>
        public class ET_MESSAGE_STRUCTStructureCollection : System.Collections.Generic.IEnumerator<ET_MESSAGE_STRUCTStructure>, System.Collections.Generic.IEnumerable<ET_MESSAGE_STRUCTStructure>, System.ComponentModel.IListSource
        {
            private RFCStructureCollection _collection;
            /// <summary>
            /// One cursor shared by every enumeration of this instance; -1 means before the first
            /// row.
            /// </summary>
            private Int32 _position;

            ET_MESSAGE_STRUCTStructure System.Collections.Generic.IEnumerator<ET_MESSAGE_STRUCTStructure>.Current
            {
                get { return this[_position]; }
            }

            public ET_MESSAGE_STRUCTStructure this[Int32 index]
            {
                get { return new ET_MESSAGE_STRUCTStructure(_collection[index]); }
            }

            public ET_MESSAGE_STRUCTStructureCollection(RFCStructureCollection collection)
            {
                _collection = collection;
                _position = -1;
            }

            #region IEnumerable Members

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                // Returns this without rewinding, so after a full pass this path yields no rows
                // until Reset or the generic GetEnumerator is called.
                return this;
            }

            #endregion

            #region IEnumerable<ET_MESSAGE_STRUCTStructure> Members

            public System.Collections.Generic.IEnumerator<ET_MESSAGE_STRUCTStructure> GetEnumerator()
            {
                // Rewinds before returning this, so a second pass over the same instance starts at
                // the first row again.
                this.Reset();
                return this;
            }

            #endregion

            #region IEnumerator Members

            public Boolean MoveNext()
            {
                // Increments first, then checks against the Count read on this call; with 3 rows
                // the calls give true, true, true, then false.
                return (++_position < _collection.Count);
            }

            public void Reset()
            {
                _position = -1;
            }
            #endregion

            #region IDisposable Members

            public void Dispose()
            {
            }

            #endregion

            #region IEnumerator Members

            public Object Current
            {
                // A fresh wrapper is made per read, as in the generic Current.
                get { return this[_position]; }
            }
            #endregion

            /// <returns>Returns a new row</returns>
            public ET_MESSAGE_STRUCTStructure Add()
            {
                // The appended entry is counted by the next MoveNext, so a running walk over this
                // instance will reach it.
                return new ET_MESSAGE_STRUCTStructure(_collection.Add());
            }

            #region IListSource Members

            public bool ContainsListCollection
            {
                get { return true; }
            }

            public System.Collections.IList GetList()
            {
                System.Collections.Generic.List<ET_MESSAGE_STRUCTStructure> list = new System.Collections.Generic.List<ET_MESSAGE_STRUCTStructure>();

                // GetEnumerator rewinds this, so an already enumerated instance gives every row.
                System.Collections.Generic.IEnumerator<ET_MESSAGE_STRUCTStructure> enumerator = this.GetEnumerator();
                if (enumerator != null)
                {
                    while (enumerator.MoveNext())
                    {
                        list.Add(enumerator.Current);
                    }
                }

                return list;
            }

            #endregion
        }

        /// <summary>
        /// Description for table ET_VALUES_TEXTS
        /// </summary>
        public class ET_VALUES_TEXTSTable : System.Collections.Generic.IEnumerable<ET_VALUES_TEXTSStructure>, System.ComponentModel.IListSource
        {
            /// <summary>
            /// The only state of this wrapper; the members below read it each time they are used.
            /// </summary>
            private RFCTable _table;

            public RFCTable Table
            {
                get { return _table; }
            }

            public Int32 RowCount
            {
                get { return _table.RowCount; }
            }

            public ET_VALUES_TEXTSStructureCollection Rows
            {
                // A new collection per read, so each walk started from Rows has its own cursor.
                get { return new ET_VALUES_TEXTSStructureCollection(_table.Rows); }
            }

            public ET_VALUES_TEXTSStructure this[Int32 index]
            {
                get { return new ET_VALUES_TEXTSStructure((RFCStructure)_table[index]); }
            }

            /// <summary>
            /// Two char columns; one row is 45 + 60 = 105 characters, or 210 with pintEncodingSize
            /// 2.
            /// </summary>
            public ET_VALUES_TEXTSTable(Int32 pintEncodingSize)
            {
                _table = new RFCTable("ET_VALUES_TEXTS");
                _table.Columns.Add("VALUE", 45 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                _table.Columns.Add("TEXT", 60 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                _table.Columns.ABAPStructureName = "/WINSHTLQ/TRN_DTEL_VAL_TXT";
            }

            public ET_VALUES_TEXTSTable(RFCTable table)
            {
                _table = table;
            }

            /// <returns>Returns a new row</returns>
            public ET_VALUES_TEXTSStructure AddRow()
            {
                return new ET_VALUES_TEXTSStructure(_table.AddRow());
            }

            /// <summary>
            /// Copies the row from other rowobject and adds it to the actual row
            /// </summary>
            /// <param name="item">The object with the new values</param>
            public void Add(ET_VALUES_TEXTSStructure item)
            {
                if (item == null)
                {
                    throw new System.ArgumentNullException("item");
                }

                ET_VALUES_TEXTSStructure row = this.AddRow();
                // Copying goes by column name, so the names used are VALUE and TEXT, not the
                // property names VALUE1 and TEXT1.
                foreach(RFCTableColumn column in row.Structure.Columns)
                {
                    row.Structure[column.Name] = item.Structure[column.Name];
                }
            }

            #region IEnumerable Members

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                // Rows gives a new collection at -1 on each call, so a second enumeration of the
                // table starts at row 0.
                return Rows.GetEnumerator();
            }

            #endregion

            #region IEnumerable<ET_VALUES_TEXTSStructure> Members

            System.Collections.Generic.IEnumerator<ET_VALUES_TEXTSStructure> System.Collections.Generic.IEnumerable<ET_VALUES_TEXTSStructure>.GetEnumerator()
            {
                return Rows.GetEnumerator();
            }

            #endregion

            #region IListSource Members

            public bool ContainsListCollection
            {
                get { return true; }
            }

            public System.Collections.IList GetList()
            {
                // Copies the rows into a separate List at call time; rows added later are not in
                // it.
                System.Collections.Generic.List<ET_VALUES_TEXTSStructure> list = new System.Collections.Generic.List<ET_VALUES_TEXTSStructure>();

                System.Collections.Generic.IEnumerator<ET_VALUES_TEXTSStructure> enumerator = this.Rows.GetEnumerator();
                if (enumerator != null)
                {
                    while (enumerator.MoveNext())
                    {
                        list.Add(enumerator.Current);
                    }
                }

                return list;
            }

            #endregion
        }

        /// <summary>
        /// Description for structure ET_VALUES_TEXTS
        /// </summary>
        public class ET_VALUES_TEXTSStructure
        {
            private RFCStructure _structure;

            [Browsable(false)]
            public RFCStructure Structure
            {
                get { return _structure; }
            }
    
            /// <summary>
            /// The property is VALUE1, but it reads and writes the column named VALUE; anything
            /// that works by column name must use VALUE.
            /// </summary>
            public String VALUE1
            {
                get { return (String) _structure["VALUE"]; }
                set { _structure["VALUE"] = value; }
            }
    
            /// <summary>
            /// Likewise, TEXT1 maps to the column named TEXT.
            /// </summary>
            public String TEXT1
            {
                get { return (String) _structure["TEXT"]; }
                set { _structure["TEXT"] = value; }
            }
    
            /// <summary>
            /// Builds one row with the same two columns and widths as the table constructor, and
            /// the same ABAPStructureName.
            /// </summary>
            public ET_VALUES_TEXTSStructure(Int32 pintEncodingSize)
            {
                RFCTableColumnCollection columnCollection = new RFCTableColumnCollection();
                columnCollection.ABAPStructureName = "/WINSHTLQ/TRN_DTEL_VAL_TXT";
                columnCollection.Add("VALUE", 45 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                columnCollection.Add("TEXT", 60 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                _structure = new RFCStructure(columnCollection);
            }

            /// <summary>
            /// Stores the given structure; VALUE1 and TEXT1 expect columns named VALUE and TEXT in
            /// it.
            /// </summary>
            public ET_VALUES_TEXTSStructure(RFCStructure structure)
            {
                _structure = structure;
            }
        }

        /// <summary>
        /// Description for structurecollection ET_VALUES_TEXTS
        /// </summary>
        public class ET_VALUES_TEXTSStructureCollection : System.Collections.Generic.IEnumerator<ET_VALUES_TEXTSStructure>, System.Collections.Generic.IEnumerable<ET_VALUES_TEXTSStructure>, System.ComponentModel.IListSource
        {
            private RFCStructureCollection _collection;
            /// <summary>
            /// One cursor shared by all loops over this instance, so nested loops over one instance
            /// interfere.
            /// </summary>
            private Int32 _position;

            ET_VALUES_TEXTSStructure System.Collections.Generic.IEnumerator<ET_VALUES_TEXTSStructure>.Current
            {
                get { return this[_position]; }
            }

            public ET_VALUES_TEXTSStructure this[Int32 index]
            {
                get { return new ET_VALUES_TEXTSStructure(_collection[index]); }
            }

            public ET_VALUES_TEXTSStructureCollection(RFCStructureCollection collection)
            {
                _collection = collection;
                _position = -1;
            }

            #region IEnumerable Members

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                // Hands back this at its current position, with no rewind.
                return this;
            }

            #endregion

            #region IEnumerable<ET_VALUES_TEXTSStructure> Members

            public System.Collections.Generic.IEnumerator<ET_VALUES_TEXTSStructure> GetEnumerator()
            {
                this.Reset();
                return this;
            }

            #endregion

            #region IEnumerator Members

            public Boolean MoveNext()
            {
                // Increments first, then compares against Count read on this call; an empty
                // collection gives 0 < 0, which is false on the first call.
                return (++_position < _collection.Count);
            }

            public void Reset()
            {
                _position = -1;
            }
            #endregion

            #region IDisposable Members

            public void Dispose()
            {
            }

            #endregion

            #region IEnumerator Members

            public Object Current
            {
                get { return this[_position]; }
            }
            #endregion

            /// <returns>Returns a new row</returns>
            public ET_VALUES_TEXTSStructure Add()
            {
                // The new entry is also reached by a walk over this instance that is still
                // running, since Count is read on every MoveNext.
                return new ET_VALUES_TEXTSStructure(_collection.Add());
            }

            #region IListSource Members

            public bool ContainsListCollection
            {
                get { return true; }
            }

            public System.Collections.IList GetList()
            {
                System.Collections.Generic.List<ET_VALUES_TEXTSStructure> list = new System.Collections.Generic.List<ET_VALUES_TEXTSStructure>();

                // GetEnumerator rewinds first, so an exhausted instance yields every row here.
                System.Collections.Generic.IEnumerator<ET_VALUES_TEXTSStructure> enumerator = this.GetEnumerator();
                if (enumerator != null)
                {
                    while (enumerator.MoveNext())
                    {
                        list.Add(enumerator.Current);
                    }
                }

                return list;
            }

            #endregion
        }

        /// <summary>
        /// Description for structure OPTIONS
        /// </summary>
        public class OPTIONSStructure
        {
            /// <summary>
            /// The option values are held only in this structure and read and written by column
            /// name.
            /// </summary>
            private RFCStructure _structure;

            [Browsable(false)]
            public RFCStructure Structure
            {
                get { return _structure; }
            }
    
            /// <summary>
            /// Every option column is one character wide, and nothing here checks the length of a
            /// value that is set.
            /// </summary>
            public String DISMODE
            {
                get { return (String) _structure["DISMODE"]; }
                set { _structure["DISMODE"] = value; }
            }
    
            public String UPDMODE
            {
                get { return (String) _structure["UPDMODE"]; }
                set { _structure["UPDMODE"] = value; }
            }
    
            public String CATTMODE
            {
                get { return (String) _structure["CATTMODE"]; }
                set { _structure["CATTMODE"] = value; }
            }
    
            public String DEFSIZE
            {
                get { return (String) _structure["DEFSIZE"]; }
                set { _structure["DEFSIZE"] = value; }
            }
    
            public String RACOMMIT
            {
                get { return (String) _structure["RACOMMIT"]; }
                set { _structure["RACOMMIT"] = value; }
            }
    
            public String NOBINPT
            {
                get { return (String) _structure["NOBINPT"]; }
                set { _structure["NOBINPT"] = value; }
            }
    
            public String NOBIEND
            {
                get { return (String) _structure["NOBIEND"]; }
                set { _structure["NOBIEND"] = value; }
            }
    
            /// <summary>
            /// This constructor is private, so outside this class an OPTIONSStructure can only wrap
            /// an existing RFCStructure. The seven one-character columns make 7 characters, or 14
            /// with pintEncodingSize 2. Unlike the sized ET_ constructors, no ABAPStructureName is
            /// set.
            /// </summary>
            private OPTIONSStructure(Int32 pintEncodingSize)
            {
                RFCTableColumnCollection columnCollection = new RFCTableColumnCollection();
                columnCollection.Add("DISMODE", 1 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                columnCollection.Add("UPDMODE", 1 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                columnCollection.Add("CATTMODE", 1 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                columnCollection.Add("DEFSIZE", 1 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                columnCollection.Add("RACOMMIT", 1 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);

                columnCollection.Add("NOBINPT", 1 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                columnCollection.Add("NOBIEND", 1 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                _structure = new RFCStructure(columnCollection);
            }

            /// <summary>
            /// Stores the given structure; the seven option properties look up their columns by
            /// name in it.
            /// </summary>
            public OPTIONSStructure(RFCStructure structure)
            {
                _structure = structure;
            }
        }

        /// <summary>
        /// Description for table MESSTAB
        /// </summary>
        public class MESSTABTable : System.Collections.Generic.IEnumerable<MESSTABStructure>, System.ComponentModel.IListSource
        {
            /// <summary>
            /// The only state of this wrapper; RowCount, Rows and the indexer all read it live.
            /// </summary>
            private RFCTable _table;

            public RFCTable Table
            {
                get { return _table; }
            }

            public Int32 RowCount
            {
                get { return _table.RowCount; }
            }

            public MESSTABStructureCollection Rows
            {
                // A new collection per read, each with its own cursor at -1.
                get { return new MESSTABStructureCollection(_table.Rows); }
            }

            public MESSTABStructure this[Int32 index]
            {
                get { return new MESSTABStructure((RFCStructure)_table[index]); }
            }
    
            /// <summary>
            /// Private, and it creates an RFCTable with no name and no ABAPStructureName, unlike
            /// the sized constructors of the other tables. One row is 20 + 40 + 4 + 1 + 1 + 20 + 3
            /// + 4 * 100 + 4 + 132 = 625 characters, or 1250 with pintEncodingSize 2.
            /// </summary>
            private MESSTABTable(Int32 pintEncodingSize)
            {
                _table = new RFCTable();
                _table.Columns.Add("TCODE", 20 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                _table.Columns.Add("DYNAME", 40 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                _table.Columns.Add("DYNUMB", 4 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                _table.Columns.Add("MSGTYP", 1 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                _table.Columns.Add("MSGSPRA", 1 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                _table.Columns.Add("MSGID", 20 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                _table.Columns.Add("MSGNR", 3 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                _table.Columns.Add("MSGV1", 100 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                _table.Columns.Add("MSGV2", 100 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                _table.Columns.Add("MSGV3", 100 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                _table.Columns.Add("MSGV4", 100 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                _table.Columns.Add("ENV", 4 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                _table.Columns.Add("FLDNAME", 132 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
            }

            public MESSTABTable(RFCTable table)
            {
                // Wraps the given table as is; the MESSTABStructure properties expect its columns
                // to carry these thirteen names.
                _table = table;
            }

            /// <returns>Returns a new row</returns>
            public MESSTABStructure AddRow()
            {
                // This class has no Add(item) that copies another row, as the other table classes
                // do; callers fill the returned wrapper through its properties.
                return new MESSTABStructure(_table.AddRow());
            }

            #region IEnumerable Members

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                // Rows gives a fresh collection, so each enumeration of the table starts at row 0.
                return Rows.GetEnumerator();
            }

            #endregion

            #region IEnumerable<MESSTABStructure> Members

            System.Collections.Generic.IEnumerator<MESSTABStructure> System.Collections.Generic.IEnumerable<MESSTABStructure>.GetEnumerator()
            {
                return Rows.GetEnumerator();
            }

            #endregion

            #region IListSource Members

            public bool ContainsListCollection
            {
                get { return true; }
            }

            public System.Collections.IList GetList()
            {
                // Copies the rows present at call time into a separate List.
                System.Collections.Generic.List<MESSTABStructure> list = new System.Collections.Generic.List<MESSTABStructure>();

                System.Collections.Generic.IEnumerator<MESSTABStructure> enumerator = this.Rows.GetEnumerator();
                if (enumerator != null)
                {
                    while (enumerator.MoveNext())
                    {
                        list.Add(enumerator.Current);
                    }
                }

                return list;
            }

            #endregion
        }

        /// <summary>
        /// Description for structure MESSTAB
        /// </summary>
        public class MESSTABStructure
        {
            /// <summary>
            /// Every property reads and writes this structure by column name.
            /// </summary>
            private RFCStructure _structure;

            [Browsable(false)]
            public RFCStructure Structure
            {
                get { return _structure; }
            }
    
            public String TCODE
            {
                get { return (String) _structure["TCODE"]; }
                set { _structure["TCODE"] = value; }
            }
    
            public String DYNAME
            {
                get { return (String) _structure["DYNAME"]; }
                set { _structure["DYNAME"] = value; }
            }
    
            public String DYNUMB
            {
                get { return (String) _structure["DYNUMB"]; }
                set { _structure["DYNUMB"] = value; }
            }
    
            public String MSGTYP
            {
                get { return (String) _structure["MSGTYP"]; }
                set { _structure["MSGTYP"] = value; }
            }
    
            public String MSGSPRA
            {
                get { return (String) _structure["MSGSPRA"]; }
                set { _structure["MSGSPRA"] = value; }
            }
    
            public String MSGID
            {
                get { return (String) _structure["MSGID"]; }
                set { _structure["MSGID"] = value; }
            }
    
            /// <summary>
            /// MSGNR is declared as char here, while the numeric message number of
            /// ET_MESSAGE_STRUCT is declared numeric; both are read as strings.
            /// </summary>
            public String MSGNR
            {
                get { return (String) _structure["MSGNR"]; }
                set { _structure["MSGNR"] = value; }
            }
    
            /// <summary>
            /// The four MSGV columns here are 100 characters wide, twice the 50 used in
            /// ET_MESSAGE_STRUCT.
            /// </summary>
            public String MSGV1
            {
                get { return (String) _structure["MSGV1"]; }
                set { _structure["MSGV1"] = value; }
            }
    
            public String MSGV2
            {
                get { return (String) _structure["MSGV2"]; }
                set { _structure["MSGV2"] = value; }
            }
    
            public String MSGV3
            {
                get { return (String) _structure["MSGV3"]; }
                set { _structure["MSGV3"] = value; }
            }
    
            public String MSGV4
            {
                get { return (String) _structure["MSGV4"]; }
                set { _structure["MSGV4"] = value; }
            }
    
            public String ENV
            {
                get { return (String) _structure["ENV"]; }
                set { _structure["ENV"] = value; }
            }
    
			public String FLDNAME
            {
                get { return (String) _structure["FLDNAME"]; }
                set { _structure["FLDNAME"] = value; }
            }
    
            /// <summary>
            /// Private, and it lists the same names and widths as MESSTABTable's sized constructor.
            /// A layout change made in one is not picked up by the other.
            /// </summary>
            private MESSTABStructure(Int32 pintEncodingSize)
            {
                RFCTableColumnCollection columnCollection = new RFCTableColumnCollection();
                columnCollection.Add("TCODE", 20 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                columnCollection.Add("DYNAME", 40 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                columnCollection.Add("DYNUMB", 4 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                columnCollection.Add("MSGTYP", 1 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                columnCollection.Add("MSGSPRA", 1 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);

                columnCollection.Add("MSGID", 20 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                columnCollection.Add("MSGNR", 3 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                columnCollection.Add("MSGV1", 100 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                columnCollection.Add("MSGV2", 100 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                columnCollection.Add("MSGV3", 100 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                columnCollection.Add("MSGV4", 100 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);

                columnCollection.Add("ENV", 4 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                columnCollection.Add("FLDNAME", 132 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
                _structure = new RFCStructure(columnCollection);
            }

            /// <summary>
            /// Stores the given structure; the thirteen properties look up their columns by name in
            /// it.
            /// </summary>
            public MESSTABStructure(RFCStructure structure)
            {
                _structure = structure;
            }
        }

        /// <summary>
        /// Description for structurecollection MESSTAB
        /// </summary>
        public partial class MESSTABStructureCollection : System.Collections.Generic.IEnumerator<MESSTABStructure>, System.Collections.Generic.IEnumerable<MESSTABStructure>, System.ComponentModel.IListSource
        {
            private RFCStructureCollection _collection;
            /// <summary>
            /// One cursor for every loop over this instance; -1 means before the first row.
            /// </summary>
            private Int32 _position;

            MESSTABStructure System.Collections.Generic.IEnumerator<MESSTABStructure>.Current
            {
                get { return this[_position]; }
            }

            public MESSTABStructure this[Int32 index]
            {
                get { return new MESSTABStructure(_collection[index]); }
            }

            public MESSTABStructureCollection(RFCStructureCollection collection)
            {
                _collection = collection;
                _position = -1;
            }

            #region IEnumerable Members

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                // Returns this with its current position (only the generic GetEnumerator rewinds),
                // so a used instance must be Reset before it is walked again through this path.
                return this;
            }

            #endregion

            #region IEnumerable<MESSTABStructure> Members

            public System.Collections.Generic.IEnumerator<MESSTABStructure> GetEnumerator()
            {
                // The rewind also restarts any loop already running over this same instance,
                // because both use the one cursor.
                this.Reset();
                return this;
            }

            #endregion

            #region IEnumerator Members

            public Boolean MoveNext()
            {
                // Increments first, then checks against Count read on this call; once it returns
                // false, each further call keeps raising the cursor and keeps returning false.
                return (++_position < _collection.Count);
            }

            public void Reset()
            {
                _position = -1;
            }
            #endregion

            #region IDisposable Members

            public void Dispose()
            {
            }

            #endregion

            #region IEnumerator Members

            public Object Current
            {
                // A fresh wrapper per read; at -1 or past the end the index goes unchecked to the
                // library collection.
                get { return this[_position]; }
            }
            #endregion

            /// <returns>Returns a new row</returns>
            public MESSTABStructure Add()
            {
                // Appends through the library collection and wraps the new entry, which a walk
                // still running over this instance will also reach.
                return new MESSTABStructure(_collection.Add());
            }
        }
    }
}
