/*
 * Gives typed property access to the rows of ERPConnect RFC tables and structures, so callers read
 * and write fields by property instead of by column name and cast. Each table class holds an
 * RFCTable; its Rows property wraps the table's rows in a collection class, and that collection is
 * its own enumerator, with one _position cursor for the whole instance. Indexers and Current build
 * a new structure wrapper around the RFCStructure at a given index, and every property getter and
 * setter goes through that wrapped structure by a fixed column key. Constructors that take an int
 * lay out columns, multiplying character widths by that factor, and GetList copies all rows into a
 * List for data binding.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using ERPConnect;

namespace DalbeTia.Proxies {
  public partial class SAPContext {

    public partial class GETINTERFACEPARAMSStructure {

      /// <summary>
      /// Each property reads or writes one field of the wrapped _structure by its column key. The
      /// (string) cast returns null for a null field and throws InvalidCastException if the stored
      /// object is not a string.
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

      public string EXID {
        get {
          return (string)_structure["EXID"];
        }
        set {
          _structure["EXID"] = value;
        }
      }

      /// <summary>
      /// The (int) cast unboxes, so it throws if the field holds null or a boxed value of any type
      /// other than int.
      /// </summary>
      public int POSITION {
        get {
          return (int)_structure["POSITION"];
        }
        set {
          _structure["POSITION"] = value;
        }
      }

      public int OFFSET {
        get {
          return (int)_structure["OFFSET"];
        }
        set {
          _structure["OFFSET"] = value;
        }
      }

      public int INTLENGTH {
        get {
          return (int)_structure["INTLENGTH"];
        }
        set {
          _structure["INTLENGTH"] = value;
        }
      }

      public int DECIMALS {
        get {
          return (int)_structure["DECIMALS"];
        }
        set {
          _structure["DECIMALS"] = value;
        }
      }

      /// <summary>
      /// The property name and the key differ: the key "DEFAULT" must match the column added in the
      /// layout below, and renaming the property does not touch the field.
      /// </summary>
      public string DEFAULT1 {
        get {
          return (string)_structure["DEFAULT"];
        }
        set {
          _structure["DEFAULT"] = value;
        }
      }

      public string PARAMTEXT {
        get {
          return (string)_structure["PARAMTEXT"];
        }
        set {
          _structure["PARAMTEXT"] = value;
        }
      }

      /// <summary>
      /// Reads and writes the "OPTIONAL" column. As with DEFAULT1, only the string key ties it to
      /// the field.
      /// </summary>
      public string OPTIONAL1 {
        get {
          return (string)_structure["OPTIONAL"];
        }
        set {
          _structure["OPTIONAL"] = value;
        }
      }

      /// <summary>
      /// Lays out the columns for a new structure. Character widths scale with pintEncodingSize and
      /// the four RFCTYPE_INT columns stay at 4: with a factor of 2, TABNAME gets 60 and PARAMTEXT
      /// 158, and POSITION still gets 4.
      /// </summary>
      private GETINTERFACEPARAMSStructure(int pintEncodingSize) {

        RFCTableColumnCollection zerpcolumns = new RFCTableColumnCollection();

        zerpcolumns.Add("PARAMCLASS", pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
        zerpcolumns.Add("PARAMETER", 30 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
        zerpcolumns.Add("TABNAME", 30 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
        zerpcolumns.Add("FIELDNAME", 30 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
        zerpcolumns.Add("EXID", pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
        zerpcolumns.Add("POSITION", 4, 0, RFCTYPE.RFCTYPE_INT);
        zerpcolumns.Add("OFFSET", 4, 0, RFCTYPE.RFCTYPE_INT);
        zerpcolumns.Add("INTLENGTH", 4, 0, RFCTYPE.RFCTYPE_INT);
        zerpcolumns.Add("DECIMALS", 4, 0, RFCTYPE.RFCTYPE_INT);
        zerpcolumns.Add("DEFAULT", 21 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
        zerpcolumns.Add("PARAMTEXT", 79 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
        zerpcolumns.Add("OPTIONAL", pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);

        _structure = new RFCStructure(zerpcolumns);
      }

      /// <summary>
      /// Wraps an RFCStructure as given, with no check of its columns. A property whose key the
      /// structure lacks fails only when it is read or written.
      /// </summary>
      public GETINTERFACEPARAMSStructure(RFCStructure structure) {
        _structure = structure;
      }
    }

    /// <summary>
    /// Acts as both the sequence and its own enumerator, so every enumeration of one instance moves
    /// the same _position. Nested loops over one instance therefore disturb each other, while
    /// separate instances, as Rows on the table classes returns, each keep their own cursor.
    /// </summary>
    public class GETINTERFACEPARAMSStructureCollection : System.Collections.Generic.IEnumerator<GETINTERFACEPARAMSStructure>, System.IDisposable, System.Collections.IEnumerator, IEnumerable<GETINTERFACEPARAMSStructure>, IEnumerable, System.ComponentModel.IListSource {

      private RFCStructureCollection _collection;
      /// <summary>
      /// Holds -1 before the first MoveNext. Valid rows are 0 to Count - 1.
      /// </summary>
      private int _position;

      #region IEnumerator<GETINTERFACEPARAMSStructure> Members

      /// <summary>
      /// Reads the row at the cursor through the indexer. Before the first MoveNext the index is
      /// -1, and after MoveNext returns false it is Count or more.
      /// </summary>
      GETINTERFACEPARAMSStructure System.Collections.Generic.IEnumerator<GETINTERFACEPARAMSStructure>.Current {
        get {
          return this[_position];
        }
      }

      #endregion

      #region IEnumerator Members

      public object Current {
        get {
          return this[_position];
        }
      }

      /// <summary>
      /// Builds a new wrapper on every call, so two reads of the same index give distinct objects,
      /// and reference equality between them is false.
      /// </summary>
      public GETINTERFACEPARAMSStructure this[int index] {
        get {
          return new GETINTERFACEPARAMSStructure(_collection[index]);
        }
      }

      public GETINTERFACEPARAMSStructureCollection(RFCStructureCollection collection) {
        _collection = collection;
        // Starting at -1 makes the first MoveNext land on row 0.
        _position = -1;
      }

      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        return this;
      }

      /// <summary>
      /// Rewinds before returning itself, so each foreach over this instance starts again at row 0.
      /// </summary>
      public System.Collections.Generic.IEnumerator<GETINTERFACEPARAMSStructure> GetEnumerator() {
        this.Reset();
        return this;
      }

      /// <summary>
      /// Advances first and then tests, so with Count 3 the calls give 0, 1 and 2 (true) and then 3
      /// (false). With Count 0 the first call already returns false. Later calls keep incrementing
      /// past Count.
      /// </summary>
      public bool MoveNext() {
        _position++;
        return (_position < _collection.Count);
      }

      public void Reset() {
        _position = -1;
      }
      #endregion


      #region IDisposable Members

      /// <summary>
      /// Holds nothing to release. A foreach calls it at the end, and it leaves the cursor where it
      /// stopped.
      /// </summary>
      public void Dispose() {
      }
      #endregion

      /// <summary>
      /// Appends a row through the underlying collection and returns a wrapper whose setters write
      /// into that new row.
      /// </summary>
      public GETINTERFACEPARAMSStructure Add() {
        return new GETINTERFACEPARAMSStructure(_collection.Add());
      }

      public bool ContainsListCollection {
        get {
          return true;
        }
      }

      /// <summary>
      /// Snapshots the rows into a List for data binding. It drives this instance's own cursor,
      /// which GetEnumerator rewinds first, so it copies every row.
      /// </summary>
      public IList GetList() {
        List<GETINTERFACEPARAMSStructure> lobjList = new List<GETINTERFACEPARAMSStructure>();
        System.Collections.Generic.IEnumerator<GETINTERFACEPARAMSStructure> lobjEnumerator = this.GetEnumerator();

        if (lobjEnumerator != null) {
          while (lobjEnumerator.MoveNext()) {
            lobjList.Add(lobjEnumerator.Current);
          }
        }
        return lobjList;
      }
    }


    /// <summary>
    /// Wraps an RFCTable. Both GetEnumerator methods read Rows afresh, so each foreach over the
    /// table gets a new collection and its own cursor, and nested loops over one table do not
    /// interfere.
    /// </summary>
    public class FIELDSTable1 : IEnumerable<FIELDSStructure1>, IEnumerable, System.ComponentModel.IListSource {

      private RFCTable _table;
      /// <summary>
      /// Exposes the same RFCTable that the typed accessors read, so changes made through either
      /// one show in the other.
      /// </summary>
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
      /// Returns a new collection with its cursor at -1 on every access. Keep one Rows result in a
      /// variable when calling MoveNext and Current by hand, since each access starts over.
      /// </summary>
      public FIELDSStructureCollection1 Rows {
        get {
          return new FIELDSStructureCollection1(_table.Rows);
        }
      }

      /// <summary>
      /// Wraps the row at index in a new FIELDSStructure1 on each call.
      /// </summary>
      public FIELDSStructure1 this[int index] {
        get {
          return new FIELDSStructure1(_table[index]);
        }
      }

      /// <summary>
      /// Uses the same column names, widths and order as the FIELDSStructure1 layout, so the two
      /// must change together. With pintEncodingSize 1, TABNAME and FIELDNAME take 30 each and EXID
      /// takes 1.
      /// </summary>
      private FIELDSTable1(int pintEncodingSize) {

        _table = new RFCTable();

        _table.Columns.Add("TABNAME", 30 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
        _table.Columns.Add("FIELDNAME", 30 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
        _table.Columns.Add("POSITION", 4, 0, RFCTYPE.RFCTYPE_INT);
        _table.Columns.Add("OFFSET", 4, 0, RFCTYPE.RFCTYPE_INT);
        _table.Columns.Add("INTLENGTH", 4, 0, RFCTYPE.RFCTYPE_INT);
        _table.Columns.Add("DECIMALS", 4, 0, RFCTYPE.RFCTYPE_INT);
        _table.Columns.Add("EXID", pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
      }

      /// <summary>
      /// Wraps an existing table as is. Its columns must carry the keys that FIELDSStructure1
      /// reads.
      /// </summary>
      public FIELDSTable1(RFCTable table) {
        _table = table;
      }

      /// <summary>
      /// Appends a row to _table and returns a typed wrapper for filling it in.
      /// </summary>
      public FIELDSStructure1 AddRow() {
        return new FIELDSStructure1(_table.AddRow());
      }

      #region IEnumerable<FIELDSStructure1> Members

      IEnumerator IEnumerable.GetEnumerator() {
        return this.Rows.GetEnumerator();
      }

      IEnumerator<FIELDSStructure1> IEnumerable<FIELDSStructure1>.GetEnumerator() {
        return this.Rows.GetEnumerator();
      }

      #endregion

      #region IListSource Members

      public bool ContainsListCollection {
        get {
          return true;
        }
      }

      /// <summary>
      /// Rows gives a fresh collection, and its GetEnumerator rewinds it again, so the list holds
      /// one wrapper for every row in table order.
      /// </summary>
      public IList GetList() {
        List<FIELDSStructure1> lobjList = new List<FIELDSStructure1>();
        IEnumerator<FIELDSStructure1> lobjEnumerator = Rows.GetEnumerator();

        if (lobjEnumerator != null) {
          while (lobjEnumerator.MoveNext()) {
            lobjList.Add(lobjEnumerator.Current);
          }
        }
        return lobjList;
      }
      #endregion
    }

    /// <summary>
    /// Typed view of one row. Each property maps to a column key of the wrapped RFCStructure.
    /// </summary>
    public class FIELDSStructure1 {

      private RFCStructure _structure;

      /// <summary>
      /// Keeps the raw structure out of property grids and of bound grids that honour
      /// BrowsableAttribute, so only the typed fields show as columns.
      /// </summary>
      [Browsable(false)]
      public RFCStructure Structure {
        get {
          return _structure;
        }
      }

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

      /// <summary>
      /// The (int) cast throws unless the field holds a boxed int.
      /// </summary>
      public int POSITION {
        get {
          return (int)_structure["POSITION"];
        }
        set {
          _structure["POSITION"] = value;
        }
      }

      public int OFFSET {
        get {
          return (int)_structure["OFFSET"];
        }
        set {
          _structure["OFFSET"] = value;
        }
      }

      public int INTLENGTH {
        get {
          return (int)_structure["INTLENGTH"];
        }
        set {
          _structure["INTLENGTH"] = value;
        }
      }

      public int DECIMALS {
        get {
          return (int)_structure["DECIMALS"];
        }
        set {
          _structure["DECIMALS"] = value;
        }
      }

      public string EXID {
        get {
          return (string)_structure["EXID"];
        }
        set {
          _structure["EXID"] = value;
        }
      }
      /// <summary>
      /// Builds a detached structure with the same layout as the FIELDSTable1 row columns. Keep the
      /// names and widths in step with that table.
      /// </summary>
      private FIELDSStructure1(int pintEncodingSize) {

        RFCTableColumnCollection zerpcolumns = new RFCTableColumnCollection();

        zerpcolumns.Add("TABNAME", 30 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
        zerpcolumns.Add("FIELDNAME", 30 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
        zerpcolumns.Add("POSITION", 4, 0, RFCTYPE.RFCTYPE_INT);
        zerpcolumns.Add("OFFSET", 4, 0, RFCTYPE.RFCTYPE_INT);
        zerpcolumns.Add("INTLENGTH", 4, 0, RFCTYPE.RFCTYPE_INT);
        zerpcolumns.Add("DECIMALS", 4, 0, RFCTYPE.RFCTYPE_INT);
        zerpcolumns.Add("EXID", pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);

        _structure = new RFCStructure(zerpcolumns);
      }

      /// <summary>
      /// Wraps the given structure without copying its columns or checking them.
      /// </summary>
      public FIELDSStructure1(RFCStructure structure) {
        _structure = structure;
      }
    }

    /// <summary>
    /// Works like the other row collections: one _position cursor is shared by every enumeration of
    /// an instance.
    /// </summary>
    public class FIELDSStructureCollection1 : System.Collections.Generic.IEnumerator<FIELDSStructure1>, System.IDisposable, System.Collections.IEnumerator, IEnumerable<FIELDSStructure1>, IEnumerable, System.ComponentModel.IListSource {

      private RFCStructureCollection _collection;
      private int _position;

      #region IEnumerator<FIELDSStructure1> Members

      FIELDSStructure1 System.Collections.Generic.IEnumerator<FIELDSStructure1>.Current {
        get {
          return this[_position];
        }
      }

      #endregion

      #region IEnumerator Members

      public object Current {
        get {
          return this[_position];
        }
      }

      /// <summary>
      /// Wraps the RFCStructure at index in a new FIELDSStructure1.
      /// </summary>
      public FIELDSStructure1 this[int index] {
        get {
          return new FIELDSStructure1(_collection[index]);
        }
      }

      public FIELDSStructureCollection1(RFCStructureCollection collection) {
        _collection = collection;
        _position = -1;
      }

      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        return this;
      }

      /// <summary>
      /// Rewinds to -1 and returns the same instance, not a separate enumerator.
      /// </summary>
      public System.Collections.Generic.IEnumerator<FIELDSStructure1> GetEnumerator() {
        this.Reset();
        return this;
      }

      /// <summary>
      /// With Count 2, calls return true at 0 and 1 and false at 2.
      /// </summary>
      public bool MoveNext() {
        _position++;
        return (_position < _collection.Count);
      }

      public void Reset() {
        _position = -1;
      }
      #endregion


      #region IDisposable Members

      public void Dispose() {
      }
      #endregion

      /// <summary>
      /// Appends through the underlying collection and returns a wrapper for the new row.
      /// </summary>
      public FIELDSStructure1 Add() {
        return new FIELDSStructure1(_collection.Add());
      }

      public bool ContainsListCollection {
        get {
          return true;
        }
      }

      /// <summary>
      /// Copies every row. It reuses its own enumerator state, which GetEnumerator rewinds first.
      /// </summary>
      public IList GetList() {
        List<FIELDSStructure1> lobjList = new List<FIELDSStructure1>();
        System.Collections.Generic.IEnumerator<FIELDSStructure1> lobjEnumerator = this.GetEnumerator();

        if (lobjEnumerator != null) {
          while (lobjEnumerator.MoveNext()) {
            lobjList.Add(lobjEnumerator.Current);
          }
        }
        return lobjList;
      }
    }


    /// <summary>
    /// Table of message rows. Enumeration and GetList each go through a new Rows collection, as in
    /// the other table classes.
    /// </summary>
    public class L_ERRORSTable : IEnumerable<L_ERRORSStructure>, IEnumerable, System.ComponentModel.IListSource {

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
      /// Returns a new collection with its own cursor at -1 on each access.
      /// </summary>
      public L_ERRORSStructureCollection Rows {
        get {
          return new L_ERRORSStructureCollection(_table.Rows);
        }
      }

      public L_ERRORSStructure this[int index] {
        get {
          return new L_ERRORSStructure(_table[index]);
        }
      }

      /// <summary>
      /// Multiplies every width, including the explicit 1 *, so all columns scale together. With a
      /// factor of 2, MSGTYP gets 2, MSGV1 gets 200 and FLDNAME gets 264. The order and widths
      /// match the L_ERRORSStructure layout.
      /// </summary>
      private L_ERRORSTable(int pintEncodingSize) {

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

      /// <summary>
      /// Wraps an existing RFCTable, whose columns must carry the keys that L_ERRORSStructure
      /// reads.
      /// </summary>
      public L_ERRORSTable(RFCTable table) {
        _table = table;
      }

      /// <summary>
      /// Appends a row and returns its typed wrapper.
      /// </summary>
      public L_ERRORSStructure AddRow() {
        return new L_ERRORSStructure(_table.AddRow());
      }

      #region IEnumerable<L_ERRORSStructure> Members

      IEnumerator IEnumerable.GetEnumerator() {
        return this.Rows.GetEnumerator();
      }

      IEnumerator<L_ERRORSStructure> IEnumerable<L_ERRORSStructure>.GetEnumerator() {
        return this.Rows.GetEnumerator();
      }

      #endregion

      #region IListSource Members

      public bool ContainsListCollection {
        get {
          return true;
        }
      }

      /// <summary>
      /// Copies one wrapper for every row, taken in table order from a fresh Rows collection.
      /// </summary>
      public IList GetList() {
        List<L_ERRORSStructure> lobjList = new List<L_ERRORSStructure>();
        IEnumerator<L_ERRORSStructure> lobjEnumerator = Rows.GetEnumerator();

        if (lobjEnumerator != null) {
          while (lobjEnumerator.MoveNext()) {
            lobjList.Add(lobjEnumerator.Current);
          }
        }
        return lobjList;
      }
      #endregion
    }

    /// <summary>
    /// Typed view of one message row, with one string property for each column key.
    /// </summary>
    public class L_ERRORSStructure {

      private RFCStructure _structure;

      /// <summary>
      /// Hidden from property grids and bound grids so that only the message fields appear.
      /// </summary>
      [Browsable(false)]
      public RFCStructure Structure {
        get {
          return _structure;
        }
      }

      public string TCODE {
        get {
          return (string)_structure["TCODE"];
        }
        set {
          _structure["TCODE"] = value;
        }
      }

      public string DYNAME {
        get {
          return (string)_structure["DYNAME"];
        }
        set {
          _structure["DYNAME"] = value;
        }
      }

      public string DYNUMB {
        get {
          return (string)_structure["DYNUMB"];
        }
        set {
          _structure["DYNUMB"] = value;
        }
      }

      public string MSGTYP {
        get {
          return (string)_structure["MSGTYP"];
        }
        set {
          _structure["MSGTYP"] = value;
        }
      }

      public string MSGSPRA {
        get {
          return (string)_structure["MSGSPRA"];
        }
        set {
          _structure["MSGSPRA"] = value;
        }
      }

      public string MSGID {
        get {
          return (string)_structure["MSGID"];
        }
        set {
          _structure["MSGID"] = value;
        }
      }

      public string MSGNR {
        get {
          return (string)_structure["MSGNR"];
        }
        set {
          _structure["MSGNR"] = value;
        }
      }

      /// <summary>
      /// MSGV1 to MSGV4 are four separate columns, each 100 times the encoding factor wide in the
      /// layouts here.
      /// </summary>
      public string MSGV1 {
        get {
          return (string)_structure["MSGV1"];
        }
        set {
          _structure["MSGV1"] = value;
        }
      }

      public string MSGV2 {
        get {
          return (string)_structure["MSGV2"];
        }
        set {
          _structure["MSGV2"] = value;
        }
      }

      public string MSGV3 {
        get {
          return (string)_structure["MSGV3"];
        }
        set {
          _structure["MSGV3"] = value;
        }
      }

      public string MSGV4 {
        get {
          return (string)_structure["MSGV4"];
        }
        set {
          _structure["MSGV4"] = value;
        }
      }

      public string ENV {
        get {
          return (string)_structure["ENV"];
        }
        set {
          _structure["ENV"] = value;
        }
      }

      public string FLDNAME {
        get {
          return (string)_structure["FLDNAME"];
        }
        set {
          _structure["FLDNAME"] = value;
        }
      }
      /// <summary>
      /// Builds a detached structure with the same thirteen columns, widths and order as the
      /// L_ERRORSTable layout.
      /// </summary>
      private L_ERRORSStructure(int pintEncodingSize) {

        RFCTableColumnCollection zerpcolumns = new RFCTableColumnCollection();

        zerpcolumns.Add("TCODE", 20 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
        zerpcolumns.Add("DYNAME", 40 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
        zerpcolumns.Add("DYNUMB", 4 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
        zerpcolumns.Add("MSGTYP", 1 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
        zerpcolumns.Add("MSGSPRA", 1 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
        zerpcolumns.Add("MSGID", 20 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
        zerpcolumns.Add("MSGNR", 3 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
        zerpcolumns.Add("MSGV1", 100 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
        zerpcolumns.Add("MSGV2", 100 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
        zerpcolumns.Add("MSGV3", 100 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
        zerpcolumns.Add("MSGV4", 100 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
        zerpcolumns.Add("ENV", 4 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);
        zerpcolumns.Add("FLDNAME", 132 * pintEncodingSize, 0, RFCTYPE.RFCTYPE_CHAR);

        _structure = new RFCStructure(zerpcolumns);
      }

      /// <summary>
      /// Wraps the given structure without checking its columns.
      /// </summary>
      public L_ERRORSStructure(RFCStructure structure) {
        _structure = structure;
      }
    }

    /// <summary>
    /// Same cursor pattern as the other row collections: the instance is its own enumerator.
    /// </summary>
    public class L_ERRORSStructureCollection : System.Collections.Generic.IEnumerator<L_ERRORSStructure>, System.IDisposable, System.Collections.IEnumerator, IEnumerable<L_ERRORSStructure>, IEnumerable, System.ComponentModel.IListSource {

      private RFCStructureCollection _collection;
      private int _position;

      #region IEnumerator<L_ERRORSStructure> Members

      L_ERRORSStructure System.Collections.Generic.IEnumerator<L_ERRORSStructure>.Current {
        get {
          return this[_position];
        }
      }

      #endregion

      #region IEnumerator Members

      public object Current {
        get {
          return this[_position];
        }
      }

      /// <summary>
      /// Returns a new L_ERRORSStructure around the row at index on every call.
      /// </summary>
      public L_ERRORSStructure this[int index] {
        get {
          return new L_ERRORSStructure(_collection[index]);
        }
      }

      public L_ERRORSStructureCollection(RFCStructureCollection collection) {
        _collection = collection;
        _position = -1;
      }

      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        return this;
      }

      public System.Collections.Generic.IEnumerator<L_ERRORSStructure> GetEnumerator() {
        this.Reset();
        return this;
      }

      /// <summary>
      /// Increments before comparing. With an empty collection the first call gives 0 &lt; 0, which
      /// is false.
      /// </summary>
      public bool MoveNext() {
        _position++;
        return (_position < _collection.Count);
      }

      public void Reset() {
        _position = -1;
      }
      #endregion


      #region IDisposable Members

      public void Dispose() {
      }
      #endregion

      /// <summary>
      /// Appends a row through the underlying collection and wraps it.
      /// </summary>
      public L_ERRORSStructure Add() {
        return new L_ERRORSStructure(_collection.Add());
      }

      public bool ContainsListCollection {
        get {
          return true;
        }
      }

      /// <summary>
      /// Lists every row; GetEnumerator rewinds this instance first.
      /// </summary>
      public IList GetList() {
        List<L_ERRORSStructure> lobjList = new List<L_ERRORSStructure>();
        System.Collections.Generic.IEnumerator<L_ERRORSStructure> lobjEnumerator = this.GetEnumerator();

        if (lobjEnumerator != null) {
          while (lobjEnumerator.MoveNext()) {
            lobjList.Add(lobjEnumerator.Current);
          }
        }
        return lobjList;
      }
    }

    /// <summary>
    /// Table with a single column. Unlike the tables above, it can take rows built elsewhere
    /// through Add(item).
    /// </summary>
    public class USER_FORMATTable : IEnumerable<USER_FORMATStructure>, IEnumerable, System.ComponentModel.IListSource {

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

      public USER_FORMATStructureCollection Rows {
        get {
          return new USER_FORMATStructureCollection(_table.Rows);
        }
      }

      public USER_FORMATStructure this[int index] {
        get {
          return new USER_FORMATStructure(_table[index]);
        }
      }

      /// <summary>
      /// Names the table, then adds one character column whose width is 35 times pintIsUnicode: 35
      /// for 1 and 70 for 2. It then sets the ABAP structure name on the columns.
      /// </summary>
      public USER_FORMATTable(int pintIsUnicode) {
        _table = new RFCTable("USER_FORMAT");
        _table.Columns.Add("USER_FORMAT", 35 * pintIsUnicode, 0, RFCTYPE.RFCTYPE_CHAR);
        _table.Columns.ABAPStructureName = "/SYDERENQ/TRN_DATE_FORMAT";
      }

      /// <summary>
      /// Wraps an existing RFCTable without adding columns.
      /// </summary>
      public USER_FORMATTable(RFCTable table) {
        _table = table;
      }

      /// <summary>
      /// Appends a blank row and returns a wrapper that writes into it.
      /// </summary>
      public USER_FORMATStructure AddRow() {
        return new USER_FORMATStructure(_table.AddRow());
      }

      /// <summary>
      /// Checks for null before AddRow, so a null item adds no row. The copy loops over the new
      /// row's columns and reads each one from item by the same name. A failure while reading item
      /// therefore leaves the new row appended and only partly filled.
      /// </summary>
      public void Add(USER_FORMATStructure item) {
        if ((item == null)) {
          throw new System.ArgumentNullException("item");
        }

        USER_FORMATStructure row = AddRow();
        foreach (RFCTableColumn col in row.Structure.Columns) {
          row.Structure[col.Name] = item.Structure[col.Name];
        }
      }

      #region IEnumerable<USER_FORMATStructure> Members

      IEnumerator IEnumerable.GetEnumerator() {
        return this.Rows.GetEnumerator();
      }

      IEnumerator<USER_FORMATStructure> IEnumerable<USER_FORMATStructure>.GetEnumerator() {
        return this.Rows.GetEnumerator();
      }

      #endregion

      #region IListSource Members

      public bool ContainsListCollection {
        get {
          return true;
        }
      }

      /// <summary>
      /// Copies a wrapper for every row from a fresh Rows collection into a List for binding.
      /// </summary>
      public IList GetList() {
        List<USER_FORMATStructure> lobjList = new List<USER_FORMATStructure>();
        IEnumerator<USER_FORMATStructure> lobjEnumerator = Rows.GetEnumerator();

        if (lobjEnumerator != null) {
          while (lobjEnumerator.MoveNext()) {
            lobjList.Add(lobjEnumerator.Current);
          }
        }
        return lobjList;
      }

      #endregion
    }

    /// <summary>
    /// Typed view of one row, with a single string field.
    /// </summary>
    public class USER_FORMATStructure {

      private RFCStructure _structure;

      [Browsable(false)]
      public RFCStructure Structure {
        get {
          return _structure;
        }
      }

      public string USER_FORMAT {
        get {
          return (string)_structure["USER_FORMAT"];
        }
        set {
          _structure["USER_FORMAT"] = value;
        }
      }
      /// <summary>
      /// Builds a detached structure with the same one-column layout and ABAP structure name as the
      /// table. Since the column names match, such an object can be passed to USER_FORMATTable.Add,
      /// which copies it into a real row.
      /// </summary>
      public USER_FORMATStructure(int pintIsUnicode) {

        RFCTableColumnCollection zerpcolumns = new RFCTableColumnCollection();

        zerpcolumns.ABAPStructureName = "/SYDERENQ/TRN_DATE_FORMAT";
        zerpcolumns.Add("USER_FORMAT", 35 * pintIsUnicode, 0, RFCTYPE.RFCTYPE_CHAR);

        _structure = new RFCStructure(zerpcolumns);
      }

      /// <summary>
      /// Wraps the given structure as is.
      /// </summary>
      public USER_FORMATStructure(RFCStructure structure) {
        _structure = structure;
      }
    }


    /// <summary>
    /// The instance is its own enumerator, so one _position is shared by every loop over it.
    /// </summary>
    public class USER_FORMATStructureCollection : System.Collections.Generic.IEnumerator<USER_FORMATStructure>, System.IDisposable, System.Collections.IEnumerator, IEnumerable<USER_FORMATStructure>, IEnumerable, System.ComponentModel.IListSource {

      private RFCStructureCollection _collection;
      private int _position;

      #region IEnumerator<USER_FORMATStructure> Members

      USER_FORMATStructure System.Collections.Generic.IEnumerator<USER_FORMATStructure>.Current {
        get {
          return this[_position];
        }
      }

      #endregion

      #region IEnumerator Members

      public object Current {
        get {
          return this[_position];
        }
      }

      /// <summary>
      /// Wraps the row at index in a new USER_FORMATStructure on each call.
      /// </summary>
      public USER_FORMATStructure this[int index] {
        get {
          return new USER_FORMATStructure(_collection[index]);
        }
      }

      public USER_FORMATStructureCollection(RFCStructureCollection collection) {
        _collection = collection;
        _position = -1;
      }

      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        return this;
      }

      /// <summary>
      /// Rewinds, then returns itself, so each new foreach starts at row 0.
      /// </summary>
      public System.Collections.Generic.IEnumerator<USER_FORMATStructure> GetEnumerator() {
        this.Reset();
        return this;
      }

      /// <summary>
      /// Advances, then tests against Count. With Count 1 this gives true at 0 and false at 1.
      /// </summary>
      public bool MoveNext() {
        _position++;
        return (_position < _collection.Count);
      }

      public void Reset() {
        _position = -1;
      }
      #endregion


      #region IDisposable Members

      public void Dispose() {
      }
      #endregion

      /// <summary>
      /// Appends through the underlying collection and returns a wrapper for the new row.
      /// </summary>
      public USER_FORMATStructure Add() {
        return new USER_FORMATStructure(_collection.Add());
      }

      public bool ContainsListCollection {
        get {
          return true;
        }
      }

      /// <summary>
      /// Copies every row; GetEnumerator rewinds this instance's cursor first.
      /// </summary>
      public IList GetList() {
        List<USER_FORMATStructure> lobjList = new List<USER_FORMATStructure>();
        System.Collections.Generic.IEnumerator<USER_FORMATStructure> lobjEnumerator = this.GetEnumerator();

        if (lobjEnumerator != null) {
          while (lobjEnumerator.MoveNext()) {
            lobjList.Add(lobjEnumerator.Current);
          }
        }
        return lobjList;
      }
    }

    /// <summary>
    /// Table whose layout fixes each column's offset and the total line length, not only names and
    /// widths.
    /// </summary>
    public class HEXDATATable : IEnumerable<HEXDATAStructure>, IEnumerable, System.ComponentModel.IListSource {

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
      /// Returns a new collection on each access, so every enumeration of the table starts from its
      /// own cursor.
      /// </summary>
      public HEXDATAStructureCollection Rows {
        get {
          return new HEXDATAStructureCollection(_table.Rows);
        }
      }

      public HEXDATAStructure this[int index] {
        get {
          return new HEXDATAStructure(_table[index]);
        }
      }

      /// <summary>
      /// Builds each column as an RFCTableColumn so that its Offset can be set before it is added.
      /// The offsets follow from the lengths: CALLNO takes 20 at 0, TEXT starts at 0 + 20 = 20 and
      /// takes 8, and MODIFIED starts at 20 + 8 = 28 and takes 2.
      /// </summary>
      private HEXDATATable(int pintIsUnicode) {

        _table = new RFCTable("HEXDATA");

        RFCTableColumn lobjColumn = null;

        lobjColumn = new RFCTableColumn("CALLNO", 20, 0, RFCTYPE.RFCTYPE_NUM);
        lobjColumn.Offset = 0;
        lobjColumn.IsNonStructureLineType = false;
        _table.Columns.Add(lobjColumn);

        lobjColumn = new RFCTableColumn("TEXT", 8, 0, RFCTYPE.RFCTYPE_STRING);
        lobjColumn.Offset = 20;
        lobjColumn.IsNonStructureLineType = false;
        _table.Columns.Add(lobjColumn);

        lobjColumn = new RFCTableColumn("MODIFIED", 2, 0, RFCTYPE.RFCTYPE_CHAR);
        lobjColumn.Offset = 28;
        lobjColumn.IsNonStructureLineType = false;
        _table.Columns.Add(lobjColumn);

        // The line length is set as a literal 32, not worked out from the columns. Changing any
        // width or offset above means checking this value and the later offsets too.
        _table.Columns.FixedLength = 32;
        _table.Columns.ABAPStructureName = "ZSYDEREN_LTEXT";
      }

      /// <summary>
      /// Wraps an existing RFCTable without applying the layout above.
      /// </summary>
      public HEXDATATable(RFCTable table) {
        _table = table;
      }

      public HEXDATAStructure AddRow() {
        return new HEXDATAStructure(_table.AddRow());
      }

      /// <summary>
      /// Throws before AddRow on null, so no empty row is added. It then copies each column of the
      /// new row by name from item, and a failed read leaves that new row partly filled.
      /// </summary>
      public void Add(HEXDATAStructure item) {
        if ((item == null)) {
          throw new System.ArgumentNullException("item");
        }

        HEXDATAStructure row = AddRow();
        foreach (RFCTableColumn col in row.Structure.Columns) {
          row.Structure[col.Name] = item.Structure[col.Name];
        }
      }

      #region IEnumerable<HEXDATAStructure> Members

      IEnumerator IEnumerable.GetEnumerator() {
        return this.Rows.GetEnumerator();
      }

      IEnumerator<HEXDATAStructure> IEnumerable<HEXDATAStructure>.GetEnumerator() {
        return this.Rows.GetEnumerator();
      }

      #endregion

      #region IListSource Members

      public bool ContainsListCollection {
        get {
          return true;
        }
      }

      /// <summary>
      /// Lists one wrapper for every row, read in order from a fresh Rows collection.
      /// </summary>
      public IList GetList() {
        List<HEXDATAStructure> lobjList = new List<HEXDATAStructure>();
        IEnumerator<HEXDATAStructure> lobjEnumerator = Rows.GetEnumerator();

        if (lobjEnumerator != null) {
          while (lobjEnumerator.MoveNext()) {
            lobjList.Add(lobjEnumerator.Current);
          }
        }
        return lobjList;
      }

      #endregion
    }

    public partial class HEXDATAStructure {

      /// <summary>
      /// The RFCStructure that every property of this row reads and writes.
      /// </summary>
      private RFCStructure _structure;

      /// <summary>
      /// Hidden from designers and bound grids, which then show only CALLNO, TEXT1 and MODIFIED.
      /// </summary>
      [Browsable(false)]
      public RFCStructure Structure {
        get {
          return _structure;
        }
      }

      /// <summary>
      /// Reads the RFCTYPE_NUM column through a string cast, so the field must hold a string or
      /// null, or the cast throws.
      /// </summary>
      public string CALLNO {
        get {
          return (string)_structure["CALLNO"];
        }
        set {
          _structure["CALLNO"] = value;
        }
      }

      /// <summary>
      /// The property name and the key differ: the string "TEXT" is what ties this property to the
      /// column of that name.
      /// </summary>
      public string TEXT1 {
        get {
          return (string)_structure["TEXT"];
        }
        set {
          _structure["TEXT"] = value;
        }
      }

      public string MODIFIED {
        get {
          return (string)_structure["MODIFIED"];
        }
        set {
          _structure["MODIFIED"] = value;
        }
      }
    }
  }
}
