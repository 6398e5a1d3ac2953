#pragma warning disable 1591

namespace DalbeTia.Proxies {
    
    
    #region Generated RFC Context Class
public partial class SAPContext {
public partial class CNTRLPARStructure {
    
    #region Constructors and Destructors
    /// <summary>
    /// Builds a standalone layout instead of wrapping an existing one. The nine columns are added
    /// in the order shown, and each width is a character count multiplied by pintEncodingSize, with
    /// 0 decimals throughout. With a size of 1 the widths sum to 110, which matches VARINDEX's
    /// documented offset 106 plus 4. With a size of 2 every width doubles and the total is 220.
    /// </summary>
    private CNTRLPARStructure(int pintEncodingSize)
    {
        ERPConnect.RFCTableColumnCollection objSAPColumnCollection = new ERPConnect.RFCTableColumnCollection();
        // Column order fixes the offsets listed in the property summaries, so inserting a column
        // here shifts every later documented offset.
        objSAPColumnCollection.Add("ABLNR", 30 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        objSAPColumnCollection.Add("COMMID", 8 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        objSAPColumnCollection.Add("SUBID", 8 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        // CALLNO and PARAMNO are declared NUM rather than CHAR, yet their properties below still
        // read and write them as strings.
        objSAPColumnCollection.Add("CALLNO", 10 * pintEncodingSize, 0, ERPConnect.RFCTYPE.NUM);
        objSAPColumnCollection.Add("PARAMNO", 10 * pintEncodingSize, 0, ERPConnect.RFCTYPE.NUM);
        objSAPColumnCollection.Add("VERBID", 4 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        objSAPColumnCollection.Add("OLETYP", 4 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        objSAPColumnCollection.Add("PARNAM", 32 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        objSAPColumnCollection.Add("VARINDEX", 4 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        // The finished layout becomes the backing structure that every property accessor below
        // indexes by column name.
        _structure = new ERPConnect.RFCStructure(objSAPColumnCollection);
    }
    
    /// <summary>
    /// Stores only the reference, so property setters write into the passed structure itself. There
    /// is no null check, so a null argument fails with NullReferenceException on the first property
    /// access.
    /// </summary>
    public CNTRLPARStructure(ERPConnect.RFCStructure structure)
    {
        this._structure = structure;
    }
    #endregion Constructors and Destructors
    
    #region Public Properties
    /// <summary>
    /// Marked non-browsable so component-model tools that honor BrowsableAttribute list the named
    /// fields rather than the raw structure.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public ERPConnect.RFCStructure Structure
	{
        get
		{
            return this._structure;
        }
	}
    
    /// <summary>
    ///LOGICAL UNIT OF WORK
    ///Size:30 Offset:0 UType:CHAR
    ///</summary>
    public string ABLNR {
        get {
            // The key must match the column name given in the layout exactly, because that name is
            // the only link between this property and its column.
            return ((string)(_structure[@"ABLNR"]));
        }
        set {
            _structure[@"ABLNR"] = ((string)(value));
        }
    }
    
    /// <summary>
    ///Processing mode
    ///Size:8 Offset:30 UType:CHAR
    ///</summary>
    public string COMMID {
        get {
            return ((string)(_structure[@"COMMID"]));
        }
        set {
            _structure[@"COMMID"] = ((string)(value));
        }
    }
    
    /// <summary>
    ///Processing mode
    ///Size:8 Offset:38 UType:CHAR
    ///</summary>
    public string SUBID {
        get {
            return ((string)(_structure[@"SUBID"]));
        }
        set {
            _structure[@"SUBID"] = ((string)(value));
        }
    }
    
    /// <summary>
    ///Processing mode
    ///Size:10 Offset:46 UType:INT4
    ///</summary>
    public string CALLNO {
        // Although the summary says INT4, the value comes back as a string, so numeric use needs
        // parsing by the caller.
        get {
            return ((string)(_structure[@"CALLNO"]));
        }
        set {
            _structure[@"CALLNO"] = ((string)(value));
        }
    }
    
    /// <summary>
    ///PARAMETER TABLE COUNT
    ///Size:10 Offset:56 UType:INT4
    ///</summary>
    public string PARAMNO {
        get {
            return ((string)(_structure[@"PARAMNO"]));
        }
        set {
            _structure[@"PARAMNO"] = ((string)(value));
        }
    }
    
    /// <summary>
    ///Interface called
    ///Size:4 Offset:66 UType:CHAR
    ///</summary>
    public string VERBID {
        get {
            return ((string)(_structure[@"VERBID"]));
        }
        set {
            _structure[@"VERBID"] = ((string)(value));
        }
    }
    
    /// <summary>
    ///Type of server or client block
    ///Size:4 Offset:70 UType:CHAR
    ///</summary>
    public string OLETYP {
        get {
            return ((string)(_structure[@"OLETYP"]));
        }
        set {
            _structure[@"OLETYP"] = ((string)(value));
        }
    }
    
    /// <summary>
    ///Size:32 Offset:74 UType:CHAR
    ///</summary>
    public string PARNAM {
        get {
            return ((string)(_structure[@"PARNAM"]));
        }
        set {
            _structure[@"PARNAM"] = ((string)(value));
        }
    }
    
    /// <summary>
    ///Index of the variable table
    ///Size:4 Offset:106 UType:CHAR
    ///</summary>
    public string VARINDEX {
        get {
            return ((string)(_structure[@"VARINDEX"]));
        }
        set {
            _structure[@"VARINDEX"] = ((string)(value));
        }
    }
    
    #endregion Public Properties
} //End of Structure: CNTRLPARStructure
/// <summary>
/// One object acts as both the sequence and its cursor, so every enumeration of the same instance
/// shares _position.
/// </summary>
public class CNTRLPARStructureCollection : System.Collections.Generic.IEnumerator<CNTRLPARStructure>, System.Collections.Generic.IEnumerable<CNTRLPARStructure>, System.ComponentModel.IListSource {
    
    #region Private Members	
	/// <summary>
	/// The rows being wrapped. Wrappers are created on demand and are never stored.
	/// </summary>
	private ERPConnect.RFCStructureCollection _collection;
	/// <summary>
	/// A value of -1 means the cursor sits before the first row, so MoveNext must be called before
	/// Current is read.
	/// </summary>
	private int _position = -1;
	#endregion Private Members
	
	#region public Implementation
	public CNTRLPARStructureCollection(ERPConnect.RFCStructureCollection collection)
	{
		this._collection = collection;
	}
	
	/// <summary>
	/// Unlike the generic overload, this one does not call Reset, so it continues from wherever
	/// _position currently stands.
	/// </summary>
	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
	    return this;
	}

	public System.Collections.Generic.IEnumerator<CNTRLPARStructure> GetEnumerator()
	{
	    // The reset lets each foreach start from the first row. Because the cursor lives on this
	    // instance, starting a second enumeration of the same object moves any loop already
	    // running over it.
	    this.Reset();
	    return this;
	}
	
	public bool MoveNext()
    {
        // Increments the position first, then compares it with Count. With 2 rows the calls yield
        // true (0), true (1), then false (2). An empty collection returns false on the first call.
        // Further calls keep raising the position past Count.
        return ++this._position < this._collection.Count;
    }
	
	public void Reset()
    {
        this._position = -1;
    }

	/// <summary>
	/// Does nothing, so leaving a using block or foreach leaves _position where the loop stopped
	/// until the next Reset.
	/// </summary>
	public void Dispose()
	{
		// do nothing
	}

	public object Current {
	    // Reading Current before MoveNext or after the end passes -1 or Count to the indexer, and
	    // the outcome is left to ERPConnect's collection.
	    get { return this[this._position]; }
	}

	CNTRLPARStructure System.Collections.Generic.IEnumerator<CNTRLPARStructure>.Current {
	    get { return this[this._position]; }
	}

	public CNTRLPARStructure this[int index] {
	    // Creates a new wrapper on every read, so two reads of the same index are different
	    // objects, though both wrap whatever _collection[index] returns.
	    get { return new CNTRLPARStructure(this._collection[index]); }
	}
	
	public CNTRLPARStructure Add()
	{
		// Appends a row through the ERPConnect collection and returns a wrapper over the structure
		// that Add returns, so the caller can fill its fields.
		return new SAPContext.CNTRLPARStructure(this._collection.Add());
	}

    public bool ContainsListCollection {
		get {
			// Reports true to data-binding consumers that query IListSource.
			return true;
		}
	}
	
	/// <summary>
	/// Builds a snapshot list with one new wrapper per row. It goes through GetEnumerator, which
	/// resets the cursor, and leaves _position at Count afterward.
	/// </summary>
	public System.Collections.IList GetList()
	{
	    System.Collections.Generic.List<CNTRLPARStructure> list = new System.Collections.Generic.List<CNTRLPARStructure>();
		using (System.Collections.Generic.IEnumerator<CNTRLPARStructure> enm = this.GetEnumerator())
		{
			if ((enm != null))
			{
				while (enm.MoveNext())
				{
					list.Add(enm.Current);
				}
			}
		}

		return list;
	}
	#endregion Implementation
} //End of Structure Collection (CNTRLPARStructureCollection)
/// <summary>
/// Wraps an RFCTable. Rows builds a new collection on each access, so enumerations started through
/// the table never share a cursor.
/// </summary>
public class CNTRLVARTable : System.Collections.Generic.IEnumerable<CNTRLVARStructure>, System.ComponentModel.IListSource {
    
    #region Private Declarations
    private ERPConnect.RFCTable _table;
    #endregion Private Declarations
    
    #region Constructors and Destructors
    /// <summary>
    /// Declares eleven columns. With a size of 1 they total 403, matching CB_INDEX's documented
    /// offset 363 plus 40. VALUE, at 255 characters, is the widest.
    /// </summary>
    private CNTRLVARTable(int pintEncodingSize)
    {
        this._table = new ERPConnect.RFCTable();
        this._table.Columns.Add("ABLNR", 30 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        this._table.Columns.Add("COMMID", 8 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        this._table.Columns.Add("SUBID", 8 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        this._table.Columns.Add("CALLNO", 10 * pintEncodingSize, 0, ERPConnect.RFCTYPE.NUM);
        this._table.Columns.Add("VARNO", 10 * pintEncodingSize, 0, ERPConnect.RFCTYPE.NUM);
        this._table.Columns.Add("ELEMENT", 32 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        this._table.Columns.Add("TAB_INDEX", 6 * pintEncodingSize, 0, ERPConnect.RFCTYPE.NUM);
        this._table.Columns.Add("ELEMLENGTH", 3 * pintEncodingSize, 0, ERPConnect.RFCTYPE.NUM);
        this._table.Columns.Add("TYPE", 1 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        this._table.Columns.Add("VALUE", 255 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        this._table.Columns.Add("CB_INDEX", 40 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
    }
    
    /// <summary>
    /// Only the reference is kept, so rows added or cleared here change the caller's RFCTable.
    /// </summary>
    public CNTRLVARTable(ERPConnect.RFCTable table)
    {
        this._table = table;
    }
	#endregion Constructors and Destructors
    
    #region Public Properties
    public ERPConnect.RFCTable Table
    {
        get
        {
            return this._table;
        }
    }
    #endregion Public Properties    
    
    #region Public methods
    public int RowCount
    {
        get
        {
            return this._table.RowCount;
        }
    }
    
    public CNTRLVARStructureCollection Rows
    {
        get
        {
            // Each access creates a separate collection with its cursor at -1, so calling
            // table.Rows.MoveNext() and then table.Rows.Current touches two different objects.
            return new CNTRLVARStructureCollection(this._table.Rows);
        }
    }
    
    public CNTRLVARStructure this[int index]
    {
        get
        {
            // Wraps the row at index in a new structure wrapper on each call.
            return new CNTRLVARStructure(this._table[index]);
        }
    }
	
	public CNTRLVARStructure AddRow()
	{
		// The new row is appended by the RFCTable itself. The returned wrapper writes straight
		// into that row.
		return new SAPContext.CNTRLVARStructure(this._table.AddRow());
	}
	
	public void Add(CNTRLVARStructure objCNTRLVARStructure)
	{
		// Only the underlying RFCStructure is handed to the rows, and the wrapper object passed in
		// is not kept.
		this._table.Rows.Add(objCNTRLVARStructure.Structure);
	}
    
    public void Clear()
    {
        // Delegates to RFCTable.Clear, and afterwards RowCount reports what the table reports.
        this._table.Clear();
    }
    #endregion Public methods
	
	#region IEnumerable, IListSource Implementation
	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator () 
	{
		// Both GetEnumerator overloads go through Rows, so each call gets a fresh collection
		// positioned before the first row.
		return this.Rows.GetEnumerator ();
	}

	System.Collections.Generic.IEnumerator<CNTRLVARStructure> System.Collections.Generic.IEnumerable<CNTRLVARStructure>.GetEnumerator () 
	{
		return this.Rows.GetEnumerator ();
	}
	
	public bool ContainsListCollection {
		get {
			return true;
		}
	}
	
	/// <summary>
	/// Builds the same kind of snapshot as the collection's GetList, but over a fresh Rows
	/// instance, so no existing cursor moves.
	/// </summary>
	public System.Collections.IList GetList()
	{
		System.Collections.Generic.List<CNTRLVARStructure> list = new System.Collections.Generic.List<CNTRLVARStructure>();
		using (System.Collections.Generic.IEnumerator<CNTRLVARStructure> enm = this.Rows.GetEnumerator())
		{
			if ((enm != null))
			{
				while (enm.MoveNext())
				{
					list.Add(enm.Current);
				}
			}
		}

		return list;
	}
	#endregion IEnumerable, IListSource Implementation    
} //End of Table: CNTRLVARTable
/// <summary>
/// Typed view over one row of the variable layout, with a property for each of the eleven columns.
/// </summary>
public class CNTRLVARStructure {
    
    #region Private Declarations
    private ERPConnect.RFCStructure  _structure;
    #endregion Private Declarations
    
    #region Constructors and Destructors
    /// <summary>
    /// Repeats CNTRLVARTable's private constructor column for column. The two are separate copies,
    /// so any layout change must be made in both.
    /// </summary>
    private CNTRLVARStructure(int pintEncodingSize)
    {
        ERPConnect.RFCTableColumnCollection objSAPColumnCollection = new ERPConnect.RFCTableColumnCollection();
        objSAPColumnCollection.Add("ABLNR", 30 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        objSAPColumnCollection.Add("COMMID", 8 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        objSAPColumnCollection.Add("SUBID", 8 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        objSAPColumnCollection.Add("CALLNO", 10 * pintEncodingSize, 0, ERPConnect.RFCTYPE.NUM);
        objSAPColumnCollection.Add("VARNO", 10 * pintEncodingSize, 0, ERPConnect.RFCTYPE.NUM);
        objSAPColumnCollection.Add("ELEMENT", 32 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        objSAPColumnCollection.Add("TAB_INDEX", 6 * pintEncodingSize, 0, ERPConnect.RFCTYPE.NUM);
        objSAPColumnCollection.Add("ELEMLENGTH", 3 * pintEncodingSize, 0, ERPConnect.RFCTYPE.NUM);
        objSAPColumnCollection.Add("TYPE", 1 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        objSAPColumnCollection.Add("VALUE", 255 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        objSAPColumnCollection.Add("CB_INDEX", 40 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        _structure = new ERPConnect.RFCStructure(objSAPColumnCollection);
    }
    
    /// <summary>
    /// Stores the given structure by reference, and property setters write into it.
    /// </summary>
    public CNTRLVARStructure(ERPConnect.RFCStructure structure)
    {
        this._structure = structure;
    }
    #endregion Constructors and Destructors
    
    #region Public Properties
    /// <summary>
    /// Hidden from tools that honor BrowsableAttribute, so that the named fields show instead of
    /// the raw structure.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public ERPConnect.RFCStructure Structure
	{
        get
		{
            return this._structure;
        }
	}
    
    /// <summary>
    ///LOGICAL UNIT OF WORK
    ///Size:30 Offset:0 UType:CHAR
    ///</summary>
    public string ABLNR {
        get {
            return ((string)(_structure[@"ABLNR"]));
        }
        set {
            _structure[@"ABLNR"] = ((string)(value));
        }
    }
    
    /// <summary>
    ///Processing mode
    ///Size:8 Offset:30 UType:CHAR
    ///</summary>
    public string COMMID {
        get {
            return ((string)(_structure[@"COMMID"]));
        }
        set {
            _structure[@"COMMID"] = ((string)(value));
        }
    }
    
    /// <summary>
    ///Processing mode
    ///Size:8 Offset:38 UType:CHAR
    ///</summary>
    public string SUBID {
        get {
            return ((string)(_structure[@"SUBID"]));
        }
        set {
            _structure[@"SUBID"] = ((string)(value));
        }
    }
    
    /// <summary>
    ///Processing mode
    ///Size:10 Offset:46 UType:INT4
    ///</summary>
    public string CALLNO {
        get {
            return ((string)(_structure[@"CALLNO"]));
        }
        set {
            _structure[@"CALLNO"] = ((string)(value));
        }
    }
    
    /// <summary>
    ///VARIABLE TABLE COUNTER
    ///Size:10 Offset:56 UType:INT4
    ///</summary>
    public string VARNO {
        get {
            // VARNO is a NUM column of width 10, exposed here as a string.
            return ((string)(_structure[@"VARNO"]));
        }
        set {
            _structure[@"VARNO"] = ((string)(value));
        }
    }
    
    /// <summary>
    ///NAME OF SAP VARIABLE OR TABLE
    ///Size:32 Offset:66 UType:CHAR
    ///</summary>
    public string ELEMENT {
        get {
            return ((string)(_structure[@"ELEMENT"]));
        }
        set {
            _structure[@"ELEMENT"] = ((string)(value));
        }
    }
    
    /// <summary>
    ///INDEX TABLE LINE IN VARIABLE
    ///Size:6 Offset:98 UType:INT4
    ///</summary>
    public string TAB_INDEX {
        get {
            // TAB_INDEX is a NUM column only six characters wide.
            return ((string)(_structure[@"TAB_INDEX"]));
        }
        set {
            _structure[@"TAB_INDEX"] = ((string)(value));
        }
    }
    
    /// <summary>
    ///POSITION FOR TABLE SUB-FIELD IN VALUE
    ///Size:3 Offset:104 UType:INT4
    ///</summary>
    public string ELEMLENGTH {
        get {
            return ((string)(_structure[@"ELEMLENGTH"]));
        }
        set {
            _structure[@"ELEMLENGTH"] = ((string)(value));
        }
    }
    
    /// <summary>
    ///ELEMENT TYPE (I/E/T)
    ///Size:1 Offset:107 UType:CHAR
    ///</summary>
    public string TYPE {
        get {
            // TYPE is declared one character wide at an encoding size of 1.
            return ((string)(_structure[@"TYPE"]));
        }
        set {
            _structure[@"TYPE"] = ((string)(value));
        }
    }
    
    /// <summary>
    ///Size:255 Offset:108 UType:CHAR
    ///</summary>
    public string VALUE1 {
        // The property name and the column key differ: VALUE1 reads and writes column "VALUE", so
        // code that goes through Structure must use "VALUE".
        get {
            return ((string)(_structure[@"VALUE"]));
        }
        set {
            _structure[@"VALUE"] = ((string)(value));
        }
    }
    
    /// <summary>
    ///COMBO BOX INDEX (LABEL ID IN ARDEF)
    ///Size:40 Offset:363 UType:CHAR
    ///</summary>
    public string CB_INDEX {
        get {
            // CB_INDEX is the last column, so its documented offset 363 plus its width of 40 gives
            // the full 403-character row at a size of 1.
            return ((string)(_structure[@"CB_INDEX"]));
        }
        set {
            _structure[@"CB_INDEX"] = ((string)(value));
        }
    }
    
    #endregion Public Properties
} //End of Structure: CNTRLVARStructure
/// <summary>
/// Uses the same shared-cursor design as the other collection wrappers: this object is both the
/// sequence and its enumerator.
/// </summary>
public class CNTRLVARStructureCollection : System.Collections.Generic.IEnumerator<CNTRLVARStructure>, System.Collections.Generic.IEnumerable<CNTRLVARStructure>, System.ComponentModel.IListSource {
    
    #region Private Members	
	private ERPConnect.RFCStructureCollection _collection;
	/// <summary>
	/// Starts at -1, before the first row.
	/// </summary>
	private int _position = -1;
	#endregion Private Members
	
	#region public Implementation
	public CNTRLVARStructureCollection(ERPConnect.RFCStructureCollection collection)
	{
		this._collection = collection;
	}
	
	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
	    // Does not reset, so it continues from the current position.
	    return this;
	}

	public System.Collections.Generic.IEnumerator<CNTRLVARStructure> GetEnumerator()
	{
	    // Resets the position so the caller starts from the first row. Any loop already running
	    // over this instance is moved too.
	    this.Reset();
	    return this;
	}
	
	public bool MoveNext()
    {
        // Pre-increments and compares with Count. With 1 row the calls return true, then false.
        return ++this._position < this._collection.Count;
    }
	
	public void Reset()
    {
        this._position = -1;
    }

	public void Dispose()
	{
		// do nothing
	}

	public object Current {
	    // Builds a wrapper for the row at _position, which is valid only after MoveNext has
	    // returned true.
	    get { return this[this._position]; }
	}

	CNTRLVARStructure System.Collections.Generic.IEnumerator<CNTRLVARStructure>.Current {
	    get { return this[this._position]; }
	}

	public CNTRLVARStructure this[int index] {
	    // Creates a new CNTRLVARStructure on every read, so repeated reads are not
	    // reference-equal.
	    get { return new CNTRLVARStructure(this._collection[index]); }
	}
	
	public CNTRLVARStructure Add()
	{
		// Appends a row through the ERPConnect collection and wraps the structure it returns.
		return new SAPContext.CNTRLVARStructure(this._collection.Add());
	}

    public bool ContainsListCollection {
		get {
			return true;
		}
	}
	
	/// <summary>
	/// Collects one wrapper per row and leaves the cursor at Count when done.
	/// </summary>
	public System.Collections.IList GetList()
	{
	    System.Collections.Generic.List<CNTRLVARStructure> list = new System.Collections.Generic.List<CNTRLVARStructure>();
		using (System.Collections.Generic.IEnumerator<CNTRLVARStructure> enm = this.GetEnumerator())
		{
			if ((enm != null))
			{
				while (enm.MoveNext())
				{
					list.Add(enm.Current);
				}
			}
		}

		return list;
	}
	#endregion Implementation
} //End of Structure Collection (CNTRLVARStructureCollection)
/// <summary>
/// Wraps an RFCTable of CNTRLVER rows, and Rows creates a fresh collection on each access.
/// </summary>
public class CNTRLVERTable : System.Collections.Generic.IEnumerable<CNTRLVERStructure>, System.ComponentModel.IListSource {
    
    #region Private Declarations
    private ERPConnect.RFCTable _table;
    #endregion Private Declarations
    
    #region Constructors and Destructors
    /// <summary>
    /// Declares nine columns. With a size of 1 they total 119, matching TYP's documented offset 118
    /// plus 1. OBJHD and ID are CHAR of width 10, while CALLNO and VERBNO of the same width are
    /// NUM.
    /// </summary>
    private CNTRLVERTable(int pintEncodingSize)
    {
        this._table = new ERPConnect.RFCTable();
        this._table.Columns.Add("ABLNR", 30 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        this._table.Columns.Add("COMMID", 8 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        this._table.Columns.Add("SUBID", 8 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        this._table.Columns.Add("CALLNO", 10 * pintEncodingSize, 0, ERPConnect.RFCTYPE.NUM);
        this._table.Columns.Add("VERBNO", 10 * pintEncodingSize, 0, ERPConnect.RFCTYPE.NUM);
        this._table.Columns.Add("OBJHD", 10 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        this._table.Columns.Add("NAME", 32 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        this._table.Columns.Add("ID", 10 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        this._table.Columns.Add("TYP", 1 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
    }
    
    public CNTRLVERTable(ERPConnect.RFCTable table)
    {
        this._table = table;
    }
	#endregion Constructors and Destructors
    
    #region Public Properties
    public ERPConnect.RFCTable Table
    {
        get
        {
            return this._table;
        }
    }
    #endregion Public Properties    
    
    #region Public methods
    public int RowCount
    {
        get
        {
            return this._table.RowCount;
        }
    }
    
    public CNTRLVERStructureCollection Rows
    {
        get
        {
            // A new collection on each access means each enumeration through the table starts at
            // -1 independently.
            return new CNTRLVERStructureCollection(this._table.Rows);
        }
    }
    
    public CNTRLVERStructure this[int index]
    {
        get
        {
            // Wraps the indexed row in a new structure wrapper on each call.
            return new CNTRLVERStructure(this._table[index]);
        }
    }
	
	public CNTRLVERStructure AddRow()
	{
		// Appends through the RFCTable and returns a wrapper over the new row.
		return new SAPContext.CNTRLVERStructure(this._table.AddRow());
	}
	
	public void Add(CNTRLVERStructure objCNTRLVERStructure)
	{
		// Adds the structure's underlying RFCStructure to the rows, and the wrapper itself is not
		// retained.
		this._table.Rows.Add(objCNTRLVERStructure.Structure);
	}
    
    public void Clear()
    {
        // Delegates to the RFCTable, which removes the rows of the caller's table as well, since
        // only a reference is held.
        this._table.Clear();
    }
    #endregion Public methods
	
	#region IEnumerable, IListSource Implementation
	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator () 
	{
		return this.Rows.GetEnumerator ();
	}

	System.Collections.Generic.IEnumerator<CNTRLVERStructure> System.Collections.Generic.IEnumerable<CNTRLVERStructure>.GetEnumerator () 
	{
		// Goes through Rows, so the returned cursor is fresh and positioned before the first row.
		return this.Rows.GetEnumerator ();
	}
	
	public bool ContainsListCollection {
		get {
			return true;
		}
	}
	
	/// <summary>
	/// Builds the snapshot through a fresh Rows instance, so no existing cursor moves.
	/// </summary>
	public System.Collections.IList GetList()
	{
		System.Collections.Generic.List<CNTRLVERStructure> list = new System.Collections.Generic.List<CNTRLVERStructure>();
		using (System.Collections.Generic.IEnumerator<CNTRLVERStructure> enm = this.Rows.GetEnumerator())
		{
			if ((enm != null))
			{
				while (enm.MoveNext())
				{
					list.Add(enm.Current);
				}
			}
		}

		return list;
	}
	#endregion IEnumerable, IListSource Implementation    
} //End of Table: CNTRLVERTable
/// <summary>
/// Typed view over one row of the CNTRLVER layout.
/// </summary>
public class CNTRLVERStructure {
    
    #region Private Declarations
    private ERPConnect.RFCStructure  _structure;
    #endregion Private Declarations
    
    #region Constructors and Destructors
    /// <summary>
    /// Repeats CNTRLVERTable's private column list in the same order. Both copies must change
    /// together.
    /// </summary>
    private CNTRLVERStructure(int pintEncodingSize)
    {
        ERPConnect.RFCTableColumnCollection objSAPColumnCollection = new ERPConnect.RFCTableColumnCollection();
        objSAPColumnCollection.Add("ABLNR", 30 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        objSAPColumnCollection.Add("COMMID", 8 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        objSAPColumnCollection.Add("SUBID", 8 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        objSAPColumnCollection.Add("CALLNO", 10 * pintEncodingSize, 0, ERPConnect.RFCTYPE.NUM);
        objSAPColumnCollection.Add("VERBNO", 10 * pintEncodingSize, 0, ERPConnect.RFCTYPE.NUM);
        objSAPColumnCollection.Add("OBJHD", 10 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        objSAPColumnCollection.Add("NAME", 32 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        objSAPColumnCollection.Add("ID", 10 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        objSAPColumnCollection.Add("TYP", 1 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        _structure = new ERPConnect.RFCStructure(objSAPColumnCollection);
    }
    
    /// <summary>
    /// Stores the given structure by reference, with no null check.
    /// </summary>
    public CNTRLVERStructure(ERPConnect.RFCStructure structure)
    {
        this._structure = structure;
    }
    #endregion Constructors and Destructors
    
    #region Public Properties
    [System.ComponentModel.Browsable(false)]
    public ERPConnect.RFCStructure Structure
	{
        get
		{
            return this._structure;
        }
	}
    
    /// <summary>
    ///LOGICAL UNIT OF WORK
    ///Size:30 Offset:0 UType:CHAR
    ///</summary>
    public string ABLNR {
        get {
            return ((string)(_structure[@"ABLNR"]));
        }
        set {
            _structure[@"ABLNR"] = ((string)(value));
        }
    }
    
    /// <summary>
    ///Processing mode
    ///Size:8 Offset:30 UType:CHAR
    ///</summary>
    public string COMMID {
        get {
            return ((string)(_structure[@"COMMID"]));
        }
        set {
            _structure[@"COMMID"] = ((string)(value));
        }
    }
    
    /// <summary>
    ///Processing mode
    ///Size:8 Offset:38 UType:CHAR
    ///</summary>
    public string SUBID {
        get {
            return ((string)(_structure[@"SUBID"]));
        }
        set {
            _structure[@"SUBID"] = ((string)(value));
        }
    }
    
    /// <summary>
    ///Processing mode
    ///Size:10 Offset:46 UType:INT4
    ///</summary>
    public string CALLNO {
        get {
            return ((string)(_structure[@"CALLNO"]));
        }
        set {
            _structure[@"CALLNO"] = ((string)(value));
        }
    }
    
    /// <summary>
    ///Reference number assigned by the user.
    ///Size:10 Offset:56 UType:INT4
    ///</summary>
    public string VERBNO {
        get {
            // VERBNO is a NUM column of width 10, read and written as a string.
            return ((string)(_structure[@"VERBNO"]));
        }
        set {
            _structure[@"VERBNO"] = ((string)(value));
        }
    }
    
    /// <summary>
    ///OBJECT ID OF STRING
    ///Size:10 Offset:66 UType:CHAR
    ///</summary>
    public string OBJHD {
        get {
            return ((string)(_structure[@"OBJHD"]));
        }
        set {
            _structure[@"OBJHD"] = ((string)(value));
        }
    }
    
    /// <summary>
    ///OLE VARIABLE NAME
    ///Size:32 Offset:76 UType:CHAR
    ///</summary>
    public string NAME {
        get {
            return ((string)(_structure[@"NAME"]));
        }
        set {
            _structure[@"NAME"] = ((string)(value));
        }
    }
    
    /// <summary>
    ///OLE ID
    ///Size:10 Offset:108 UType:CHAR
    ///</summary>
    public string ID {
        get {
            return ((string)(_structure[@"ID"]));
        }
        set {
            _structure[@"ID"] = ((string)(value));
        }
    }
    
    /// <summary>
    ///Type: 1 = INT4  2 = Float8  3= Char  9=Multiline-String; (B=?,C=?)
    ///Size:1 Offset:118 UType:CHAR
    ///</summary>
    public string TYP {
        get {
            // TYP is declared one character wide at an encoding size of 1.
            return ((string)(_structure[@"TYP"]));
        }
        set {
            _structure[@"TYP"] = ((string)(value));
        }
    }
    
    #endregion Public Properties
} //End of Structure: CNTRLVERStructure
/// <summary>
/// Follows the same enumerator-on-itself design, so all enumerations of one instance share
/// _position.
/// </summary>
public class CNTRLVERStructureCollection : System.Collections.Generic.IEnumerator<CNTRLVERStructure>, System.Collections.Generic.IEnumerable<CNTRLVERStructure>, System.ComponentModel.IListSource {
    
    #region Private Members	
	private ERPConnect.RFCStructureCollection _collection;
	/// <summary>
	/// Starts at -1, before the first row.
	/// </summary>
	private int _position = -1;
	#endregion Private Members
	
	#region public Implementation
	public CNTRLVERStructureCollection(ERPConnect.RFCStructureCollection collection)
	{
		this._collection = collection;
	}
	
	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
	    // Does not reset, so it continues from the current position.
	    return this;
	}

	public System.Collections.Generic.IEnumerator<CNTRLVERStructure> GetEnumerator()
	{
	    // Resets the shared position so enumeration restarts at the first row.
	    this.Reset();
	    return this;
	}
	
	public bool MoveNext()
    {
        // Pre-increments and compares with Count. An empty collection returns false on the first
        // call.
        return ++this._position < this._collection.Count;
    }
	
	public void Reset()
    {
        this._position = -1;
    }

	public void Dispose()
	{
		// do nothing
	}

	public object Current {
	    get { return this[this._position]; }
	}

	CNTRLVERStructure System.Collections.Generic.IEnumerator<CNTRLVERStructure>.Current {
	    get { return this[this._position]; }
	}

	public CNTRLVERStructure this[int index] {
	    // Creates a new wrapper on every read of the indexer or of Current.
	    get { return new CNTRLVERStructure(this._collection[index]); }
	}
	
	public CNTRLVERStructure Add()
	{
		// Appends a row through the ERPConnect collection and wraps the structure it returns.
		return new SAPContext.CNTRLVERStructure(this._collection.Add());
	}

    public bool ContainsListCollection {
		get {
			return true;
		}
	}
	
	/// <summary>
	/// Returns one wrapper per row and leaves the cursor at Count.
	/// </summary>
	public System.Collections.IList GetList()
	{
	    System.Collections.Generic.List<CNTRLVERStructure> list = new System.Collections.Generic.List<CNTRLVERStructure>();
		using (System.Collections.Generic.IEnumerator<CNTRLVERStructure> enm = this.GetEnumerator())
		{
			if ((enm != null))
			{
				while (enm.MoveNext())
				{
					list.Add(enm.Current);
				}
			}
		}

		return list;
	}
	#endregion Implementation
} //End of Structure Collection (CNTRLVERStructureCollection)
/// <summary>
/// Wraps an RFCTable of three-column FBPAR rows. Rows builds a new collection on each access.
/// </summary>
public class FBPARTable : System.Collections.Generic.IEnumerable<FBPARStructure>, System.ComponentModel.IListSource {
    
    #region Private Declarations
    private ERPConnect.RFCTable _table;
    #endregion Private Declarations
    
    #region Constructors and Destructors
    /// <summary>
    /// With a size of 1 the widths are 1, 1 and 132, for a total of 134, matching PAVAL's
    /// documented offset 2 plus 132.
    /// </summary>
    private FBPARTable(int pintEncodingSize)
    {
        this._table = new ERPConnect.RFCTable();
        this._table.Columns.Add("PATYP", 1 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        this._table.Columns.Add("ERROR", 1 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        this._table.Columns.Add("PAVAL", 132 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
    }
    
    public FBPARTable(ERPConnect.RFCTable table)
    {
        this._table = table;
    }
	#endregion Constructors and Destructors
    
    #region Public Properties
    public ERPConnect.RFCTable Table
    {
        get
        {
            return this._table;
        }
    }
    #endregion Public Properties    
    
    #region Public methods
    public int RowCount
    {
        get
        {
            return this._table.RowCount;
        }
    }
    
    public FBPARStructureCollection Rows
    {
        get
        {
            // Each access returns a separate collection whose cursor starts at -1.
            return new FBPARStructureCollection(this._table.Rows);
        }
    }
    
    public FBPARStructure this[int index]
    {
        get
        {
            return new FBPARStructure(this._table[index]);
        }
    }
	
	public FBPARStructure AddRow()
	{
		// Appends through the RFCTable and returns a wrapper whose setters fill the new row.
		return new SAPContext.FBPARStructure(this._table.AddRow());
	}
    #endregion Public methods
	
	#region IEnumerable, IListSource Implementation
	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator () 
	{
		// Goes through Rows, so every enumeration starts fresh.
		return this.Rows.GetEnumerator ();
	}

	System.Collections.Generic.IEnumerator<FBPARStructure> System.Collections.Generic.IEnumerable<FBPARStructure>.GetEnumerator () 
	{
		return this.Rows.GetEnumerator ();
	}
	
	public bool ContainsListCollection {
		get {
			return true;
		}
	}
	
	/// <summary>
	/// Builds the snapshot over a fresh Rows instance, one wrapper per row.
	/// </summary>
	public System.Collections.IList GetList()
	{
		System.Collections.Generic.List<FBPARStructure> list = new System.Collections.Generic.List<FBPARStructure>();
		using (System.Collections.Generic.IEnumerator<FBPARStructure> enm = this.Rows.GetEnumerator())
		{
			if ((enm != null))
			{
				while (enm.MoveNext())
				{
					list.Add(enm.Current);
				}
			}
		}

		return list;
	}
	#endregion IEnumerable, IListSource Implementation    
} //End of Table: FBPARTable
/// <summary>
/// Typed view over one FBPAR row.
/// </summary>
public class FBPARStructure {
    
    #region Private Declarations
    private ERPConnect.RFCStructure  _structure;
    #endregion Private Declarations
    
    #region Constructors and Destructors
    /// <summary>
    /// Repeats FBPARTable's private column list, so the two must stay in step.
    /// </summary>
    private FBPARStructure(int pintEncodingSize)
    {
        ERPConnect.RFCTableColumnCollection objSAPColumnCollection = new ERPConnect.RFCTableColumnCollection();
        objSAPColumnCollection.Add("PATYP", 1 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        objSAPColumnCollection.Add("ERROR", 1 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        objSAPColumnCollection.Add("PAVAL", 132 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        _structure = new ERPConnect.RFCStructure(objSAPColumnCollection);
    }
    
    /// <summary>
    /// Keeps the reference, so writes land in the passed structure.
    /// </summary>
    public FBPARStructure(ERPConnect.RFCStructure structure)
    {
        this._structure = structure;
    }
    #endregion Constructors and Destructors
    
    #region Public Properties
    [System.ComponentModel.Browsable(false)]
    public ERPConnect.RFCStructure Structure
	{
        get
		{
            return this._structure;
        }
	}
    
    /// <summary>
    ///Parameter class Import/Export
    ///Size:1 Offset:0 UType:CHAR
    ///</summary>
    public string PATYP {
        get {
            return ((string)(_structure[@"PATYP"]));
        }
        set {
            _structure[@"PATYP"] = ((string)(value));
        }
    }
    
    /// <summary>
    ///Processing marker ... 
    ///Size:1 Offset:1 UType:CHAR
    ///</summary>
    public string ERROR1 {
        get {
            // ERROR1 maps to column "ERROR". Code that uses Structure directly needs the column
            // key, not the property name.
            return ((string)(_structure[@"ERROR"]));
        }
        set {
            _structure[@"ERROR"] = ((string)(value));
        }
    }
    
    /// <summary>
    ///Size:132 Offset:2 UType:CHAR
    ///</summary>
    public string PAVAL {
        get {
            // PAVAL is 132 characters wide, the only wide column in this layout.
            return ((string)(_structure[@"PAVAL"]));
        }
        set {
            _structure[@"PAVAL"] = ((string)(value));
        }
    }
    
    #endregion Public Properties
} //End of Structure: FBPARStructure
/// <summary>
/// Is both sequence and cursor, so concurrent enumerations of one instance interfere with each
/// other.
/// </summary>
public class FBPARStructureCollection : System.Collections.Generic.IEnumerator<FBPARStructure>, System.Collections.Generic.IEnumerable<FBPARStructure>, System.ComponentModel.IListSource {
    
    #region Private Members	
	private ERPConnect.RFCStructureCollection _collection;
	private int _position = -1;
	#endregion Private Members
	
	#region public Implementation
	public FBPARStructureCollection(ERPConnect.RFCStructureCollection collection)
	{
		this._collection = collection;
	}
	
	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
	    return this;
	}

	public System.Collections.Generic.IEnumerator<FBPARStructure> GetEnumerator()
	{
	    // Resets the shared position before handing back this same object.
	    this.Reset();
	    return this;
	}
	
	public bool MoveNext()
    {
        // Pre-increments and compares with Count. With 2 rows the calls return true, true, then
        // false.
        return ++this._position < this._collection.Count;
    }
	
	public void Reset()
    {
        this._position = -1;
    }

	public void Dispose()
	{
		// do nothing
	}

	public object Current {
	    get { return this[this._position]; }
	}

	FBPARStructure System.Collections.Generic.IEnumerator<FBPARStructure>.Current {
	    get { return this[this._position]; }
	}

	public FBPARStructure this[int index] {
	    // Creates a new FBPARStructure for each read.
	    get { return new FBPARStructure(this._collection[index]); }
	}
	
	public FBPARStructure Add()
	{
		return new SAPContext.FBPARStructure(this._collection.Add());
	}

    public bool ContainsListCollection {
		get {
			return true;
		}
	}
	
	/// <summary>
	/// Collects one wrapper per row and leaves _position at Count.
	/// </summary>
	public System.Collections.IList GetList()
	{
	    System.Collections.Generic.List<FBPARStructure> list = new System.Collections.Generic.List<FBPARStructure>();
		using (System.Collections.Generic.IEnumerator<FBPARStructure> enm = this.GetEnumerator())
		{
			if ((enm != null))
			{
				while (enm.MoveNext())
				{
					list.Add(enm.Current);
				}
			}
		}

		return list;
	}
	#endregion Implementation
} //End of Structure Collection (FBPARStructureCollection)
/// <summary>
/// Wraps an RFCTable of INTERFACE rows, and Rows wraps the table's rows anew on each access.
/// </summary>
public class INTERFACETable1 : System.Collections.Generic.IEnumerable<INTERFACEStructure1>, System.ComponentModel.IListSource {
    
    #region Private Declarations
    private ERPConnect.RFCTable _table;
    #endregion Private Declarations
    
    #region Constructors and Destructors
    /// <summary>
    /// Declares nine columns. VALFIELD and VALUE are 132 wide, INTERNAL, DISPFIELD and F4FIELD are
    /// single-character CHAR, and the widths total 387 at a size of 1.
    /// </summary>
    private INTERFACETable1(int pintEncodingSize)
    {
        this._table = new ERPConnect.RFCTable();
        this._table.Columns.Add("SHLPFIELD", 30 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        this._table.Columns.Add("VALTABNAME", 30 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        this._table.Columns.Add("VALFIELD", 132 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        this._table.Columns.Add("VALUE", 132 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        this._table.Columns.Add("INTERNAL", 1 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        this._table.Columns.Add("DISPFIELD", 1 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        this._table.Columns.Add("F4FIELD", 1 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        this._table.Columns.Add("TOPSHLPNAM", 30 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
        this._table.Columns.Add("TOPSHLPFLD", 30 * pintEncodingSize, 0, ERPConnect.RFCTYPE.CHAR);
    }
    
    public INTERFACETable1(ERPConnect.RFCTable table)
    {
        this._table = table;
    }
	#endregion Constructors and Destructors
    
    #region Public Properties
    public ERPConnect.RFCTable Table
    {
        get
        {
            return this._table;
        }
    }
    #endregion Public Properties    
    
    #region Public methods
    public int RowCount
    {
        get
        {
            return this._table.RowCount;
        }
    }
    
    public INTERFACEStructure1Collection Rows
    {
        get
        {
            // Wraps the table's rows in a new INTERFACEStructure1Collection on each access.
            return new INTERFACEStructure1Collection(this._table.Rows);
        }
    }
    
    public INTERFACEStructure1 this[int index]
    {
        get
        {
            // Wraps the indexed row in a new INTERFACEStructure1 on each call.
            return new INTERFACEStructure1(this._table[index]);
        }
    }
	
	public INTERFACEStructure1 AddRow()
	{
		// Appends a row through the RFCTable and wraps it.
		return new SAPContext.INTERFACEStructure1(this._table.AddRow());
	}
    #endregion Public methods
	
	#region IEnumerable, IListSource Implementation
	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator () 
	{
		return this.Rows.GetEnumerator ();
	}

	System.Collections.Generic.IEnumerator<INTERFACEStructure1> System.Collections.Generic.IEnumerable<INTERFACEStructure1>.GetEnumerator () 
	{
		return this.Rows.GetEnumerator ();
	}
	
	public bool ContainsListCollection {
		get {
			return true;
		}
	}
	
	/// <summary>
	/// Collects one wrapper per row from a fresh Rows instance.
	/// </summary>
	public System.Collections.IList GetList()
	{
		System.Collections.Generic.List<INTERFACEStructure1> list = new System.Collections.Generic.List<INTERFACEStructure1>();
		using (System.Collections.Generic.IEnumerator<INTERFACEStructure1> enm = this.Rows.GetEnumerator())
		{
			if ((enm != null))
			{
				while (enm.MoveNext())
				{
					list.Add(enm.Current);
				}
			}
		}

		return list;
	}
	#endregion IEnumerable, IListSource Implementation    
} //End of Table: INTERFACETable1
public partial class INTERFACEStructure1 {
    
    #region Private Declarations
    /// <summary>
    /// The backing row that the three properties below index by column key.
    /// </summary>
    private ERPConnect.RFCStructure  _structure;
    #endregion Private Declarations
    
    #region Public Properties
    /// <summary>
    /// Non-browsable, so tools that honor the attribute show the named fields instead.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public ERPConnect.RFCStructure Structure
	{
        get
		{
            return this._structure;
        }
	}
    
    /// <summary>
    ///Field in search help
    ///Size:30 Offset:0 UType:CHAR
    ///</summary>
    public string SHLPFIELD {
        get {
            // Reads column "SHLPFIELD", the first 30 characters of the row at a size of 1.
            return ((string)(_structure[@"SHLPFIELD"]));
        }
        set {
            _structure[@"SHLPFIELD"] = ((string)(value));
        }
    }
    
    /// <summary>
    ///Name of the table containing the pair 
    ///Size:30 Offset:30 UType:CHAR
    ///</summary>
    public string VALTABNAME {
        get {
            return ((string)(_structure[@"VALTABNAME"]));
        }
        set {
            _structure[@"VALTABNAME"] = ((string)(value));
        }
    }
    
    /// <summary>
    ///Name of table field containing the contents
    ///Size:132 Offset:60 UType:CHAR
    ///</summary>
    public string VALFIELD {
        get {
            // Only SHLPFIELD, VALTABNAME and VALFIELD have properties here. The table's other six
            // columns are reachable through Structure by key.
            return ((string)(_structure[@"VALFIELD"]));
        }
        set {
            _structure[@"VALFIELD"] = ((string)(value));
        }
    }
    #endregion Public Properties
} //End of Structure: INTERFACEStructure1
}
		#endregion Generated RFC Context Class
    
    
} //Namespace: Proxies

#pragma warning restore 1591
