/*
 * Holds a serializable tree of descriptive records: Information carries header values and a list
 * of Category objects, each Category holds lists of Table and Structure objects, and each of those
 * holds a list of Fields. The collection properties on these upper levels create an empty list on
 * first read, so walking down the tree never meets a null list there, while the condition lists on
 * Fields stay null until something assigns them. XmlElement on each collection writes its items as
 * repeated sibling elements with no wrapping element, and DefaultValue marks let the serializer
 * omit values that still equal their initial state. Fields also carries grid display state:
 * WriteMapperRow steps its indent counters and pushes one of them into a row cell, and it keeps a
 * back reference to its Category that is left out of the XML.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;

namespace ShuttleEngine.CommandManager
{
    /// <summary>
    /// Top of the tree. Serializable covers runtime binary serialization, while the Xml attributes
    /// shape how XmlSerializer reads and writes it. AnonymousType keeps the class from appearing as
    /// a named type in a generated schema, and DebuggerStepThrough makes the debugger step over
    /// these plain accessors.
    /// </summary>
    [Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class Information
    {
        /// <summary>
        /// All header strings start null, and XmlSerializer writes no element for a null string, so
        /// a value that was never set is simply absent from the XML and comes back as null.
        /// </summary>
        private string mstrBAPINameField;
        private string mstrDescriptionField;
        private string mstrFunctionModuleNameField;
        private string mstrTypeField;
        private string mBAPIDocumentationField;
        private string mstrMethodNameField;

        private string mstrSAPVersion;

        /// <summary>
        /// Get or set the SAP Version type
        /// </summary>
        public string SAPVersion
        {
            get { return this.mstrSAPVersion; }
            set { this.mstrSAPVersion = value; }
        }
        /// <summary>
        /// Get or Set the BAPI name
        /// </summary>
        public string BAPIName
        {
            get { return this.mstrBAPINameField; }
            set { this.mstrBAPINameField = value; }
        }
        /// <summary>
        /// Get or Set the BAPI Description
        /// </summary>
        public string Description
        {
            get { return this.mstrDescriptionField; }
            set { this.mstrDescriptionField = value; }
        }
        /// <summary>
        /// Get or Set BApi function module name
        /// </summary>
        public string FunctionModuleName
        {
            get { return this.mstrFunctionModuleNameField; }
            set { this.mstrFunctionModuleNameField = value; }
        }

        /// <summary>
        /// Get or Set BApi type
        /// </summary>
        public string ObjectType
        {
            get { return this.mstrTypeField; }
            set { this.mstrTypeField = value; }
        }

        public string BAPIDocumentation
        {
            get { return this.mBAPIDocumentationField; }
            set { this.mBAPIDocumentationField = value; }
        }

        private string mstrDataSourceFile;

        public string DataSourceFile
        {
            get { return mstrDataSourceFile; }
            set { mstrDataSourceFile = value; }
        }

        /// <summary>
        /// Get or Set method name
        /// </summary>
        public string MethodName
        {
            get { return this.mstrMethodNameField; }
            set { this.mstrMethodNameField = value; }
        }



        /// <summary>
        /// These two flags start false and carry no DefaultValue mark, so they are written to the
        /// XML whatever their value. The creation date holds DateTime.MinValue until it is set, and
        /// it is serialized as well.
        /// </summary>
        private string mstrSapUser;
        private string mstrSapSystem;
        private DateTime mstrDateofCreation;
        private bool mblnCommitRequired = false;
        private bool mblnEnqueueRequired = false;

        /// <summary>
        /// Items are written as repeated Category elements directly under this object's element,
        /// with no list element around them.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Category")]
        public List<Category> Category
        {
            get
            {
                // Because a read never returns null, callers can Add to Category without checking
                // it first. The new list is kept in the field, so later reads return the same
                // instance that was added to.
                if (categoryField != null)
                {
                    return this.categoryField;
                }
                else
                {
                    this.categoryField = new List<Category>();
                    return this.categoryField;
                }
            }
            // Whatever is assigned is stored as given, including null; a stored null is turned
            // back into an empty list on the next read.
            set
            {
                if (categoryField != null)
                {
                    this.categoryField = value;

                }
                else
                {
                    this.categoryField = new List<Category>();
                    this.categoryField = value;
                }
            }
        }
        /// <summary>
        /// Backing list for Category; it stays null until the first read or assignment.
        /// </summary>
        private List<Category> categoryField;

        public bool CommitRequired
        {
            get { return this.mblnCommitRequired; }
            set { this.mblnCommitRequired = value; }
        }
        /// <summary>
        /// Get or Set the SAP System Number for the current file
        /// </summary>
        public string SAPsystem
        {
            get { return this.mstrSapSystem; }
            set { this.mstrSapSystem = value; }
        }
        /// <summary>
        /// Get or Set the SAP username used for creating the this file
        /// </summary>
        public string SAPUser
        {
            get { return this.mstrSapUser; }
            set { this.mstrSapUser = value; }
        }

        /// <summary>
        /// Get or Set the Date of creation of the current file
        /// </summary>
        public DateTime DateOfCreation
        {
            get { return this.mstrDateofCreation; }
            set { this.mstrDateofCreation = value; }
        }

        /// <summary>
        /// Get Or Set the Flag that States whether the meta file is Enqueue or Dequeue Meta file
        /// </summary>
        /// <value>True if enqueue meta file</value>
        /// <remarks>true if enqueue meta file; false if dequeue </remarks>
        public bool EnqueueRequired
        {
            get { return this.mblnEnqueueRequired; }
            set { this.mblnEnqueueRequired = value; }
        }

    }

    /// <summary>
    /// Middle level of the tree, grouping Table and Structure lists under a name. The named
    /// constructors are for code that builds categories directly.
    /// </summary>
    [Serializable()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [System.Diagnostics.DebuggerStepThrough()]
    public class Category
    {
        #region "Private Variables"
        private string mstrCategoryName;
        private string mstrCategoryType;
        private string mstrLoopingRows;
        private string mstrXmlLoopInfo;
        private string mstrMultiLoopInfo;
        private int mintCatNumber;
        /// <summary>
        /// Starts false and is serialized under the element name IsDummy, not under the property
        /// name DummyCategory.
        /// </summary>
        private bool mblnDummyCat = false;
        private List<Table> mTableField;
        private List<Structure> mStructure;
        private string mstrCategoryNote;
        private string mstrDoWhileStartNote;
        private string mstrDoWhileEndNote;
        /// <summary>
        /// Starts as an empty string rather than null, so LoopHeaderData is written as an empty
        /// element even if it was never set, and it reads back as an empty string.
        /// </summary>
        private string mstrLoopHeaderData = string.Empty;

        #endregion
        /// <summary>
        /// Leaves DummyCategory false and every list null until that list is first read.
        /// </summary>
        public Category(string categoryName)
        {
            this.mstrCategoryName = categoryName;
        }

        public Category(string categoryName, bool dummyCategory)
        {
            this.mstrCategoryName = categoryName;
            this.mblnDummyCat = dummyCategory;
        }
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to create instances while
        /// reading. Removing it would stop the type from being serialized.
        /// </summary>
        public Category()
        {
        }
        /// <summary>
        /// Get or Set Category Name
        /// </summary>
        public string CategoryName
        {
            get { return this.mstrCategoryName; }
            set { this.mstrCategoryName = value; }
        }

        public string LoopHeaderData
        {
            get { return mstrLoopHeaderData; }
            set { mstrLoopHeaderData = value; }
        }

        /// <summary>
        /// Get Or Set the Status of Dummy Category
        /// </summary>
        [XmlElement("IsDummy")]
        public bool DummyCategory
        {
            get { return this.mblnDummyCat; }
            set { this.mblnDummyCat = value; }
        }

        /// <summary>
        /// Get or Set the Category Type
        /// </summary>
        public string CategoryType
        {
            get { return mstrCategoryType; }
            set { this.mstrCategoryType = value; }
        }

        /// <summary>
        /// Get or Set the Looping Rows in the Category
        /// </summary>
        public string LoopingRows
        {
            get { return this.mstrLoopingRows; }
            // Rewrites a "start-end" range whose start is a positive number into the form
            // "+Dowhile start:end". For example, "3-10" is stored as "+Dowhile 3:10". The values
            // "0-10", "x-5", "3-5-7", null and "" are stored unchanged.
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    string[] strLoopRows = value.Split('-');
                    // Only text with exactly one hyphen can qualify. For example, "-5" splits into
                    // "" and "5"; the empty start fails to parse, so the text is kept as it is.
                    if (strLoopRows.Length == 2)
                    {
                        long lngStart = 0;
                        // TryParse leaves lngStart at 0 when it fails, so a non-numeric start
                        // takes the unchanged branch, just as a zero start does.
                        long.TryParse(strLoopRows[0], out lngStart);

                        // The rewritten form has no hyphen left in it. Reading it back through
                        // this setter, as happens during deserialization, therefore gives a single
                        // part and stores it unchanged, so repeated round trips never add a second
                        // prefix.
                        if (lngStart > 0)
                            this.mstrLoopingRows = "+Dowhile " + value.Replace("-", ":");
                        else
                            this.mstrLoopingRows = value;
                    }
                    else
                    {
                        this.mstrLoopingRows = value;
                    }
                }
                else
                {
                    this.mstrLoopingRows = value;
                }
            }
        }

        public int CategoryNumber
        {
            get { return this.mintCatNumber; }
            set { this.mintCatNumber = value; }
        }

        /// <summary>
        /// Uses the same lazy list pattern as Information.Category: a read never returns null, an
        /// assigned null is kept until the next read, and items are written as repeated Table
        /// elements without a wrapper.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Table")]
        public List<Table> Table
        {
            get
            {
                if (mTableField != null)
                {
                    return this.mTableField;
                }
                else
                {
                    this.mTableField = new List<Table>();
                    return this.mTableField;
                }
            }
            set
            {
                if (mTableField != null)
                {
                    this.mTableField = value;

                }
                else
                {
                    this.mTableField = new List<Table>();
                    this.mTableField = value;
                }
            }
        }

        /// <summary>
        /// Uses the same lazy pattern for Structure items, which are written as repeated Structure
        /// elements beside the Table elements of the same category.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Structure")]
        public List<Structure> Structure
        {
            get
            {
                if (mStructure != null)
                {
                    return this.mStructure;
                }
                else
                {
                    this.mStructure = new List<Structure>();
                    return this.mStructure;
                }
            }
            set
            {
                if (mStructure != null)
                {
                    this.mStructure = value;

                }
                else
                {
                    this.mStructure = new List<Structure>();
                    this.mStructure = value;
                }
            }
        }



        /// <summary>
        /// This property stroes the Information about the Loop Structure
        /// </summary>
        public string XmlLoopInformation
        {
            get { return mstrXmlLoopInfo; }
            set { mstrXmlLoopInfo = value; }
        }

        public string CategoryNote
        {
            get { return this.mstrCategoryNote; }
            set { this.mstrCategoryNote = value; }
        }

        public string DoWhileStartNote
        {
            get { return this.mstrDoWhileStartNote; }
            set { 
                this.mstrDoWhileStartNote = value;
            
            }
        }

        public string DoWhileEndNote
        {
            get { return this.mstrDoWhileEndNote; }
            set { this.mstrDoWhileEndNote = value; }
        }

        /// <summary>
        /// Get or Set the Multiple Loop Information if the looping array
        /// </summary>
        public string MultiLoopInfo
        {
            get { return this.mstrMultiLoopInfo; }
            set { mstrMultiLoopInfo = value; }
        }
    }

    /// <summary>
    /// A named group of Fields under a Category. Its own values are written under the element names
    /// given on the properties rather than under the property names.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [Serializable()]
    public class Table
    {
        #region "Private Declarations"

        /// <summary>
        /// The XmlElement names on the properties below, such as TableName and TableMandatory,
        /// decide the element names in the XML. Renaming the properties is therefore harmless, but
        /// files written earlier only stay readable if those element names are kept.
        /// </summary>
        private string mstrTableNameField;
        private string mstrTableDescriptionField;
        private string mstrMableDocumentationField;
        private List<Fields> mfieldsField;
        /// <summary>
        /// This initializer must match DefaultValue(true) on Mandatory. The serializer omits the
        /// element when the value equals the declared default and leaves the initializer's value
        /// when the element is missing, so a mismatch would turn an omitted true into false on
        /// reading.
        /// </summary>
        private bool mblnTableMandatoryField = true;
        #endregion


        /// <summary>
        /// Sets Mandatory to true again, which repeats the field initializer.
        /// </summary>
        public Table(string tableName)
        {
            this.mblnTableMandatoryField = true;
            this.mstrTableNameField = tableName;
        }

        public Table()
        {
            this.mblnTableMandatoryField = true;
        }
        /// <summary>
        /// BAPI Table Name
        /// </summary>
        [XmlElement("TableName")]
        public string Name
        {
            get { return this.mstrTableNameField; }
            set { this.mstrTableNameField = value; }
        }
        /// <summary>
        /// Description of the BAPI Table
        /// </summary>
        [XmlElement("TableDescription")]
        public string Description
        {
            get { return this.mstrTableDescriptionField; }
            set { this.mstrTableDescriptionField = value; }
        }

        [XmlElement("TableDocumentation")]
        public string Documentation
        {
            get { return this.mstrMableDocumentationField; }
            set { this.mstrMableDocumentationField = value; }
        }

        [XmlElement("TableMandatory")]
        [DefaultValue(true)]
        public bool Mandatory
        {
            get { return this.mblnTableMandatoryField; }
            set { this.mblnTableMandatoryField = value; }
        }
        /// <summary>
        /// Written as repeated Fields elements inside the table element. A read never returns null,
        /// so rows can be added directly.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Fields")]
        public List<Fields> Fields
        {
            get
            {
                if (mfieldsField != null)
                {
                    return this.mfieldsField;
                }
                else
                {
                    this.mfieldsField = new List<Fields>();
                    return this.mfieldsField;
                }
            }
            set
            {
                if (mfieldsField != null)
                {
                    this.mfieldsField = value;

                }
                else
                {
                    this.mfieldsField = new List<Fields>();
                    this.mfieldsField = value;
                }
            }
        }
    }

    /// <summary>
    /// Second kind of group under a Category. It follows the same Mandatory default rule and lazy
    /// Fields list as Table, and adds an untyped value.
    /// </summary>
    [Serializable()]
    [XmlTypeAttribute(AnonymousType = true)]
    [DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class Structure
    {
        private string mstrStructureName;
        private string mstrStructureDocumentation;
        private object mobjInputOutPut;
        private List<Fields> mFields;
        /// <summary>
        /// Starts true to match DefaultValue(true) on Mandatory, for the same round-trip reason
        /// given for Table.
        /// </summary>
        private bool mblnStructureMandatory = true;

        public Structure(string structureName)
        {
            this.mstrStructureName = structureName;
            this.mblnStructureMandatory = true;

        }

        public Structure()
        {
            this.mblnStructureMandatory = true;
        }

        /// <summary>
        /// Name of the structure in the BAPI
        /// </summary>
        [XmlElement("StructureName")]
        public string Name
        {
            get { return this.mstrStructureName; }
            set { this.mstrStructureName = value; }
        }

        [XmlElement("StructureDocumentation")]
        public string Documentation
        {
            get { return this.mstrStructureDocumentation; }
            set { this.mstrStructureDocumentation = value; }
        }

        /// <summary>
        /// Because the member is typed as object, XmlSerializer writes the runtime type in an
        /// xsi:type attribute. It can only handle values of types it knows, such as strings and
        /// primitives or types declared to it.
        /// </summary>
        public object Input_OutPut
        {
            get { return this.mobjInputOutPut; }
            set { this.mobjInputOutPut = value; }
        }


        [System.ComponentModel.DefaultValueAttribute(true)]
        [XmlElement("StructureMandatory")]
        public bool Mandatory
        {
            get { return this.mblnStructureMandatory; }
            set { this.mblnStructureMandatory = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute("Fields")]
        public List<Fields> Fields
        {
            get
            {
                if (mFields != null)
                {
                    return this.mFields;
                }
                else
                {
                    this.mFields = new List<Fields>();
                    return this.mFields;
                }
            }
            set
            {
                if (mFields != null)
                {
                    this.mFields = value;

                }
                else
                {
                    this.mFields = new List<Fields>();
                    this.mFields = value;
                }
            }
        }
    }

    /// <summary>
    /// The leaf record of the tree. Most public members are serialized, but CategoryName,
    /// ParentCategory and MultiByteCodePage are marked XmlIgnore, so after a round trip they come
    /// back with their initial values.
    /// </summary>
    [Serializable()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class Fields
    {

        #region "Private Variables"
        #region "Fields"
        private int mintDecimalField;

        private bool mblDecimalFieldSpecified;

        private string mstrTagField;

        private int mintOffsetField;

        private bool mblnOffsetFieldSpecified;

        private int mintLengthField;

        private bool mblnLengthFieldSpecified;

        private string mstrFieldName;

        private string mstrFieldDescription;

        private string mstrFieldType;

        private string mstrFieldDocumentation;


        /// <summary>
        /// Enable, ReadData, Selected and EnableDisable all start true to match their
        /// DefaultValue(true) marks. The serializer leaves out a true value and relies on these
        /// initializers to restore it when reading.
        /// </summary>
        private bool mblnEnable = true;

        private bool mblReadData = true;
        #endregion
        private bool mblnSelected = true;

        private string mstrBaseName;

        private string mstrBaseType;

        private string mstrFieldValue;

        private string mstrMappingType;

        /// <summary>
        /// Unlike the lists higher in the tree, the four condition lists are not created on demand.
        /// Their getters return null until a list is assigned, so callers must check before adding
        /// to them.
        /// </summary>
        private List<string> mstrIfConditionEnd;

        private List<string> mstrIfConditionstart;

        private List<string> mstrIfConditionElse;
        private List<string> ifCondition;

        /// <summary>
        /// Both indent counters are public and not ignored, so the indent state that WriteMapperRow
        /// builds up is saved and restored along with the record.
        /// </summary>
        private int intIfIndent;

        private int intDoWhileIndent;

        /// <summary>
        /// Keeping this back reference out of the XML stops the serializer from following Category
        /// to Table or Structure to Fields and back to Category in a cycle. After reading, it stays
        /// null until code sets it again.
        /// </summary>
        private Category mobjParentCategory;

        private bool blnSkipTransactionifEmpty;

        /// <summary>
        /// Starts at -1, and because MultiByteCodePage is ignored by the serializer, it returns to
        /// -1 on every deserialized instance.
        /// </summary>
        private int intMultiByteCodePage = -1;

        private bool mblEnableDisable = true;

        private string mstrFieldNote;

        private string mstrCategoryName;

        private string mstrPaddingType;

        private bool mblPadding;

        /// <summary>
        /// The value "None" matches DefaultValue("None") on MR80, so an unchanged value is left out
        /// of the XML and restored by this initializer when the record is read.
        /// </summary>
        private string mstrMR80Field = "None";
        #endregion

        public Fields()
        {
        }

        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool Enable
        {
            get
            {
                return this.mblnEnable;
            }
            set
            {
                this.mblnEnable = value;
            }
        }
        [DefaultValue(true)]
        public bool Selected
        {
            get { return this.mblnSelected; }
            set { this.mblnSelected = value; }
        }

        [DefaultValue("None")]
        public string MR80
        {
            get { return this.mstrMR80Field; }
            set { this.mstrMR80Field = value; }
        }

        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool ReadData
        {
            get
            {
                return this.mblReadData;
            }
            set
            {
                this.mblReadData = value;
            }
        }

        [XmlIgnore()]
        public string CategoryName
        {
            get { return this.mstrCategoryName; }
            set { this.mstrCategoryName = value; }
        }

        public string BaseName
        {
            get { return this.mstrBaseName; }
            set { this.mstrBaseName = value; }
        }

        public string BaseType
        {
            get { return this.mstrBaseType; }
            set { this.mstrBaseType = value; }
        }
        /// <summary>
        /// Get Or Set the IF Condition start
        /// </summary>
        public List<string> IfConditionStart
        {
            get { return this.mstrIfConditionstart; }
            set { this.mstrIfConditionstart = value; }
        }

        /// <summary>
        /// Get or Set the IF Condition End
        /// </summary>
        public List<string> IfConditionEnd
        {
            get { return this.mstrIfConditionEnd; }
            set { this.mstrIfConditionEnd = value; }
        }

        /// <summary>
        /// Get or Set the IF Condition Else
        /// </summary>
        public List<string> IfConditionElse
        {
            get { return this.mstrIfConditionElse; }
            set { this.mstrIfConditionElse = value; }
        }

        /// <summary>
        /// Get or Set the BAPI Field Name
        /// </summary>
        public string Name
        {
            get { return this.mstrFieldName; }
            set { this.mstrFieldName = value; }
        }

        /// <summary>
        /// Get or Set the BAPI Field Description
        /// </summary>
        public string FieldDescription
        {
            get { return this.mstrFieldDescription; }
            set { this.mstrFieldDescription = value; }
        }

        public string FieldType
        {
            get { return this.mstrFieldType; }
            set { this.mstrFieldType = value; }
        }

        public int FieldLength
        {
            get
            {
                return this.mintLengthField;
            }
            set
            {
                this.mintLengthField = value;
            }
        }

        [XmlElement("Offset")]
        public int FieldOffset
        {
            get
            {
                return this.mintOffsetField;
            }
            set
            {
                this.mintOffsetField = value;
            }
        }

        /// <summary>
        /// Get or Set the value for the fields
        /// </summary>
        public string FieldValue
        {
            get { return this.mstrFieldValue; }
            set { this.mstrFieldValue = value; }
        }

        [XmlElement("Decimal")]
        public int FieldDecimal
        {
            get
            {
                return this.mintDecimalField;
            }
            set
            {
                this.mintDecimalField = value;
            }
        }

        public bool DecimalSpecified
        {
            get
            {
                return this.mblDecimalFieldSpecified;
            }
            set
            {
                this.mblDecimalFieldSpecified = value;
            }
        }




        /// <summary>
        /// Get or Set the Tag information
        /// </summary>
        public string Tag
        {
            get { return mstrTagField; }
            set { mstrTagField = value; }
        }

        public bool OffsetSpecified
        {
            get
            {
                return this.mblnOffsetFieldSpecified;
            }
            set
            {
                this.mblnOffsetFieldSpecified = value;
            }
        }

        public bool LengthSpecified
        {
            get
            {
                return this.mblnLengthFieldSpecified;
            }
            set
            {
                this.mblnLengthFieldSpecified = value;
            }
        }




        /// <summary>
        /// Fields Documentation
        /// </summary>
        public string Documentation
        {
            get { return this.mstrFieldDocumentation; }
            set { this.mstrFieldDocumentation = value; }
        }


        /// <summary>
        /// Get or Set the Mapping Type if the selected Field is
        /// Control Or Condition Or Table Field
        /// </summary>
        public string MappingType
        {
            get { return this.mstrMappingType; }
            set { this.mstrMappingType = value; }
        }

        public List<string> IfCondition
        {
            get { return ifCondition; }
            set { ifCondition = value; }
        }

        /// <summary>
        /// Get or Set the Indent Level value that is used while
        /// inserting the row in a spreadsheet
        /// </summary>
        public int IntifIndent
        {
            get { return this.intIfIndent; }
            set { this.intIfIndent = value; }
        }

        public int IntDoWhileIndent
        {
            get { return this.intDoWhileIndent; }
            set { this.intDoWhileIndent = value; }
        }

        /// <summary>
        /// Get or Set the Category Object
        /// </summary>
        [XmlIgnore()]
        public Category ParentCategory
        {
            get { return this.mobjParentCategory; }
            set { this.mobjParentCategory = value; }
        }

        public bool SkipTransactionifEmpty
        {
            get { return this.blnSkipTransactionifEmpty; }
            set { this.blnSkipTransactionifEmpty = value; }
        }

        [XmlIgnore()]
        public int MultiByteCodePage
        {
            get { return this.intMultiByteCodePage; }
            set { this.intMultiByteCodePage = value; }
        }

        /// <summary>
        /// Get or Set the Status of Cut Row
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool EnableDisable
        {
            get { return this.mblEnableDisable; }
            set { this.mblEnableDisable = value; }
        }

        /// <summary>
        /// Get or Set note for a field
        /// </summary>
        public string FieldNote
        {
            get { return this.mstrFieldNote; }
            set { this.mstrFieldNote = value; }
        }

        /// <summary>
        /// Get or Set Justification Type
        /// </summary>
        public string PaddingType
        {
            get { return this.mstrPaddingType; }
            set { this.mstrPaddingType = value; }
        }

        /// <summary>
        /// Get Or Set the Padding/ Zero Justification True/False
        /// </summary>
        public bool IsPadding
        {
            get { return this.mblPadding; }
            set { this.mblPadding = value; }
        }

        /// <summary>
        /// Steps this field's indent counters and then shows the condition indent on the row. The
        /// counters change before the cell is touched, so if the row has fewer than four cells, or
        /// cell 3 is not a TextAndImageCell, the exception comes after the counters have already
        /// moved.
        /// </summary>
        public void WriteMapperRow(DataGridViewRow pobjRow, bool blnIncIndentLevel,bool pblnChangeDoWhileIndentLevel)
        {
            
            // Each call moves the condition indent by exactly one step, with no lower bound, so
            // more decreases than increases make it negative. For example, IntifIndent 2 with a
            // decrease becomes 1, and cell 3 then gets IndentLevel 1.
            if (blnIncIndentLevel)
            {
                this.IntifIndent += 1;
            }
            else
            {
                this.IntifIndent -= 1;
            }

            // The do-while counter moves in the same direction only when the caller asks for it.
            // It is only stored here and never written to the grid cell.
            if (pblnChangeDoWhileIndentLevel)
            {
                if (blnIncIndentLevel)
                {
                    this.intDoWhileIndent++;
                }
                else
                {
                    this.intDoWhileIndent--;
                }
            }

            ((ShuttleEngine.ExtendedControls.TextAndImageCell)pobjRow.Cells[3]).IndentLevel = this.IntifIndent;
        }

        /// <summary>
        /// Behaves like the three-argument overload called with false for the do-while flag: only
        /// the condition indent moves, and it is written to cell 3.
        /// </summary>
        public void WriteMapperRow(DataGridViewRow pobjRow, bool blnIncIndentLevel)
        {

            if (blnIncIndentLevel)
            {
                this.IntifIndent += 1;
            }
            else
            {
                this.IntifIndent -= 1;
            }

            ((ShuttleEngine.ExtendedControls.TextAndImageCell)pobjRow.Cells[3]).IndentLevel = this.IntifIndent;
        }
    }
}
