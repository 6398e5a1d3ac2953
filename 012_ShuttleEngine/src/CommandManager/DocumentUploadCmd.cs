/*
 * Holds one DocumentUploadObject and moves it between three forms. ToString writes it as the
 * &<DOCUPLOAD> text line and Parse reads that line back. GetMapperRows turns it into mapper grid
 * rows, and WriteMapperRow applies edits from those rows back onto the object's fields. Fields are
 * matched by name ignoring case, except that GetMapperRows picks the header field by an exact
 * match on DOC_HEADER. DocumentUploadManager builds the object with the header field first and the
 * attachment location field last. Because Equals compares only types, any new DocumentUploadCmd
 * finds the one in a command list; ToString, GetMapperRows and WriteMapperRow need DocUploadObject
 * set first, through the constructor or Parse.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using ShuttleEngine.ShuttleFile;
using System.Xml.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using log4net;
using System.Reflection;
using ShuttleEngine.AppOptions;
using ShuttleEngine.UtilityFiles;

namespace ShuttleEngine.CommandManager
{
    [Serializable]
    public class DocumentUploadCmd : ShuttleCommand
    {
        #region private members

        private string _attachmentLocation = string.Empty;
        /// <summary>
        /// The object this command edits. It is set by the constructor, the DocUploadObject
        /// property or Parse, and changed in place by WriteMapperRow.
        /// </summary>
        ShuttleEngine.ShuttleFile.DocumentUploadObject _docUploadObject;
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion

        #region public members
        /// <summary>
        /// Name and description of the attachment location field, which DocumentUploadManager
        /// appends as the last field and GetObjectKeyFromValues leaves out of the key.
        /// </summary>
        public const string AttachmentLocDesc = "Attachment Location";
        public const string AttachmentLocName = "DOC-ATCH_FILE";

        /// <summary>
        /// Name of the header field that DocumentUploadManager inserts first. GetMapperRows gives
        /// the field with exactly this name a header row, and GetObjectKeyFromValues skips it.
        /// </summary>
        public const string DocHeaderName = "DOC_HEADER";
        public const string DocHeaderDesc = "File Attachment fields";

        #endregion

        #region ShuttleCommand overridden functions
        /// <summary>
        /// Leaves DocUploadObject null; DocumentUploadManager uses instances made this way only to
        /// search a list by type.
        /// </summary>
        public DocumentUploadCmd()
        {
        }

        /// <summary>
        /// Keeps a reference to the given object rather than a copy, and sets the row type to
        /// document upload.
        /// </summary>
        public DocumentUploadCmd(DocumentUploadObject docObject)
            : this()
        {
            _docUploadObject = docObject;
            RowType = EnuRowType.DOCUMENT_UPLOAD;
        }

        public DocumentUploadObject DocUploadObject
        {
            get
            {
                return _docUploadObject;
            }
            set
            {
                _docUploadObject = value;
            }
        }

        /// <summary>
        /// Constant because Equals compares only types, and objects that compare equal must share a
        /// hash code.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }

        /// <summary>
        /// Override native ToString function to convert command into
        /// string for writing in a file.
        /// </summary>
        /// <returns>
        /// string of serialized command
        /// </returns>
        public override string ToString()
        {
            // Output shape: &<DOCUPLOAD><OBJECTNAME Name="..."><FIELD
            // .../>...</OBJECTNAME></DOCUPLOAD>. Parse strips the leading '&' and reads the same
            // attribute names, so both sides must change together. Field values are XML-escaped,
            // so a quote or '<' in a field value survives the round trip.
            StringBuilder strbldr = new StringBuilder();

            try
            {
                // serialization
                strbldr.Append("&<DOCUPLOAD>");
                // ToString writes exactly one OBJECTNAME element, and Parse reads back only the
                // first.
                strbldr.Append("<OBJECTNAME Name=\"" + _docUploadObject.ObjectName + "\">");

                // write fields
                foreach (DocField docfld in _docUploadObject.ObjectFields)
                {
                    strbldr.Append("<FIELD Name=\"" + System.Security.SecurityElement.Escape(docfld.Name) + "\"");
                    strbldr.Append(" Description =\"" + System.Security.SecurityElement.Escape(docfld.Description ?? string.Empty) + "\"");
                    strbldr.Append(" FreeText =\"" + System.Security.SecurityElement.Escape(docfld.FreeText ?? string.Empty) + "\"");
                    strbldr.Append(" Column =\"" + System.Security.SecurityElement.Escape(docfld.MappedColName ?? string.Empty) + "\"");
                    // The mapping type is written as its integer value, which Parse reads with
                    // Convert.ToInt16 and casts back to EnuMappingType.
                    strbldr.Append(" Mapping =\"" + ((int)docfld.MappingType).ToString("d") + "\"");
                    // Boolean.ToString gives "True" or "False", both of which Convert.ToBoolean in
                    // Parse accepts.
                    strbldr.Append(" Padding =\"" + docfld.PaddingEnabled.ToString() + "\"");
                    strbldr.Append(" Length =\"" + docfld.FieldLength.ToString() + "\"></FIELD>");
                }

                strbldr.Append("</OBJECTNAME></DOCUPLOAD>");
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return strbldr.ToString();
        }

        /// <summary>
        /// Parse a document upload command from the textfile and create a DocumentUploadObject.
        /// </summary>
        /// <param name="commandToParse">
        /// Command from seting file
        /// </param>
        /// <param name="plngLineNo">
        /// Line No of the seting file.
        /// </param>
        /// <param name="pintIndentLevel">
        /// Indentation level of the command ( for looping for instance )
        /// </param>
        public override void Parse(string commandToParse, int plngLineNo, int pintIndentLevel)
        {
            // Line number and indent come from the caller. The first error text slot is cleared
            // before parsing starts.
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
            ErrorneousText[0] = string.Empty;

            RowType = EnuRowType.DOCUMENT_UPLOAD;

            try
            {
                // Substring(1) drops the leading '&' that ToString writes, leaving DOCUPLOAD as
                // the root element. A FIELD missing any of its seven attributes makes .Value throw
                // NullReferenceException. A non-numeric Mapping or Length, or a Padding that is
                // not a boolean, makes Convert throw FormatException. The space ToString puts
                // before '=' is legal XML, so names such as Description still match.
                IEnumerable<DocumentUploadObject> oBJs =
                    XElement.Parse(commandToParse.Substring(1))
                    .Elements("OBJECTNAME")
                    .Select(y => new DocumentUploadObject
                    {
                        ObjectName = y.Attribute("Name").Value,
                        ObjectFields = y.Elements("FIELD").Select(z => new DocField
                        {
                            Name = z.Attribute("Name").Value,
                            Description = z.Attribute("Description").Value,
                            FreeText = z.Attribute("FreeText").Value,
                            MappedColName = z.Attribute("Column").Value,
                            MappingType = (EnuMappingType)Convert.ToInt16(z.Attribute("Mapping").Value),
                            FieldLength = Convert.ToInt32(z.Attribute("Length").Value),
                            PaddingEnabled = Convert.ToBoolean(z.Attribute("Padding").Value)

                        }).ToList()
                    });

                // The query is lazy, so Count and First each run it, and First returns a freshly
                // built object. With no OBJECTNAME element the previous DocUploadObject is kept,
                // which is null on a new command.
                if( oBJs.Count() > 0)
                    _docUploadObject = oBJs.First();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public override bool Equals(object pobjTemp)
        {
            // Type-only comparison, which DocumentUploadManager uses to find and remove the
            // command with a new, empty DocumentUploadCmd. A null argument makes GetType throw
            // NullReferenceException.
            if (pobjTemp.GetType() == GetType())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Write a particular row in the mapper for attachment fields
        /// of document upload.
        /// </summary>
        /// <param name="pstrFieldName"> field name of the attachment</param>
        /// <param name="pColName">column name corresponding to the controls.</param>
        /// <param name="pFormattedValue">Value of the control.</param>
        public void WriteMapperRow(string pstrFieldName, int pColName, object pFormattedValue)
        {
            // select the appropiate attachment row from ObjectFields of doc upload
            DocField docField =
                (from x in _docUploadObject.ObjectFields
                 where x.Name.Equals(pstrFieldName, StringComparison.InvariantCultureIgnoreCase)
                 select x).First();

            // The field was matched by name ignoring case, and First throws
            // InvalidOperationException when no field has that name.
            switch (pColName)
            {
                case MapperColName.MappingType:
                    // The grid holds the enum name, for example "UPLOADFROMDS". A name that is not
                    // an EnuMappingType member makes Enum.Parse throw ArgumentException.
                    EnuMappingType mappingType = (EnuMappingType)Enum.Parse(typeof(EnuMappingType), pFormattedValue.ToString());
                    if (!docField.MappingType.Equals(mappingType))
                    {
                        docField.MappingType = mappingType;
                        // TxScript.DataChanged is set only when the stored value actually changes.
                        TxScript.DataChanged = true;
                    }
                    break;
                case MapperColName.MappedToValue_txt:
                    // Compares the trimmed value ignoring case, so a change only in case or
                    // surrounding spaces, such as "col1 " over "COL1", is neither stored nor
                    // marked as changed. A null pFormattedValue makes ToString throw
                    // NullReferenceException.
                    if (string.Compare(docField.MappedColName, pFormattedValue.ToString().Trim(), StringComparison.InvariantCultureIgnoreCase) != 0)
                    {
                        docField.MappedColName = pFormattedValue.ToString().Trim();
                        TxScript.DataChanged = true;
                    }
                    break;
                case MapperColName.Notes:
                    if (string.Compare(docField.FreeText, pFormattedValue.ToString().Trim(), StringComparison.InvariantCultureIgnoreCase) != 0)
                    {
                        docField.FreeText = pFormattedValue.ToString().Trim();
                        TxScript.DataChanged = true;
                    }
                    break;
                // These columns are read-only in both kinds of row built below, so edits to them
                // are not expected.
                case MapperColName.FieldLength:
                case MapperColName.FldName:
                case MapperColName.FieldType:
                    // Do nothing as we cant let the user change these fields.
                    break;
                // Only the header row leaves the description cell editable.
                case MapperColName.FldDesc:
                    if(string.Compare(docField.Description, pFormattedValue.ToString().Trim(), StringComparison.InvariantCultureIgnoreCase) != 0)
                    {
                        docField.Description = pFormattedValue.ToString().Trim();
                        TxScript.DataChanged = true;
                    }
                    break;
                default:
                    break;
            }
            
        }

        /// <summary>
        /// Gets the value of an attachment field in the object of document upload command.
        /// </summary>
        /// <param name="pstrFieldName"> field name</param>
        /// <param name="pColName">col Name</param>
        /// <returns>value of the attachment field</returns>
        public object GetValue(string pstrFieldName, int pColName)
        {
                // Only the mapping type and the mapped column can be read; any other column yields
                // null. The name is matched ignoring case, and First throws
                // InvalidOperationException if nothing matches.
                switch (pColName)
                {
                    case MapperColName.MappingType:
                        return (from x in _docUploadObject.ObjectFields
                                where x.Name.Equals(pstrFieldName, StringComparison.InvariantCultureIgnoreCase)
                                select x).First().MappingType;
                    // A field with no mapped column reads as an empty string rather than null.
                    case MapperColName.MappedToValue_txt:
                        return (from x in _docUploadObject.ObjectFields
                                where x.Name.Equals(pstrFieldName, StringComparison.InvariantCultureIgnoreCase)
                                select x).First().MappedColName ?? string.Empty;
                   
                    default:
                        return null;
                }
        }

        /// <summary>
        /// Gets the mapper rows for this document upload command.
        /// </summary>
        /// <returns>mapper rows</returns>
        public DataGridViewRow[] GetMapperRows()
        {
            // One row per field, in field order, so the header field that DocumentUploadManager
            // puts at index 0 becomes the first row.
            DataGridViewRow[] rows = new DataGridViewRow[_docUploadObject.ObjectFields.Count];
            int noOfRows = 0;

            DataGridViewRow objDataGridViewRow;
            foreach (DocField docField in _docUploadObject.ObjectFields)
            {
                objDataGridViewRow = null; // to release a previously assigned reference

                // This match is exact and case-sensitive, while the other name lookups in this
                // class ignore case.
                if (docField.Name.Equals(DocHeaderName)) // Mapper row for document upload
                {
                    objDataGridViewRow = GetHeaderRow(docField);
                }
                else //Mapper rows for attachment fields
                {
                    objDataGridViewRow = GetDocFieldRow(docField);
                }
                rows[noOfRows++] = objDataGridViewRow;
            }

            return rows;
        }

        /// <summary>
        /// Mapper row of document field
        /// </summary>
        /// <param name="docField"> Doc field</param>
        /// <returns>mapper row</returns>
        private DataGridViewRow GetDocFieldRow(DocField docField)
        {
            DataGridViewRow gridRow = new DataGridViewRow();
            // The cells come from GetOneMappingRow and are addressed below by MapperColName index,
            // so that layout must match MapperColName.
            gridRow = GetOneMappingRow(0, 0);
            // Storing this command and the row type in the row ties each row back to the command
            // that built it.
            gridRow.Cells[(int)MapperColName.ShtCmd].Value = this;
            gridRow.Cells[(int)MapperColName.RowType].Value = EnuRowType.DOCUMENT_UPLOAD;//cmdtype contains the enum for SAP commands.
            gridRow.Cells[(int)MapperColName.Enable].Value = Enable;
            // The mapping type is shown by its enum name, the same form WriteMapperRow parses
            // back.
            gridRow.Cells[(int)MapperColName.MappingType].Value = docField.MappingType.ToString();
            gridRow.Cells[(int)MapperColName.MappedToValue_txt].Value = docField.MappedColName;
            gridRow.Cells[(int)MapperColName.FldName].Value = docField.Name;
            gridRow.Cells[(int)MapperColName.FldDesc].Value = docField.Description;
            gridRow.Cells[(int)MapperColName.Notes].Value = docField.FreeText;
            SetReadOnlyCellsInDocUploadRow(gridRow);
            gridRow.Cells[(int)MapperColName.Enable].ReadOnly = true;  // header and file notes enable checkbox is always disabled.
            return gridRow;
        }

        /// <summary>
        /// Mapper row of document header
        /// </summary>
        /// <param name="docField">doc field</param>
        /// <returns>mapper row of header</returns>
        private DataGridViewRow GetHeaderRow(DocField docField)
        {
            DataGridViewRow gridRow = new DataGridViewRow();
            // The header row uses its own cell layout instead of GetOneMappingRow, so cell order
            // must stay in line with MapperColName.
            gridRow = ReadHeaderRow();
            gridRow.Cells[(int)MapperColName.ShtCmd].Value = this;
            gridRow.Cells[(int)MapperColName.RowType].Value = EnuRowType.DOC_UPLOAD_HEADER;//cmdtype contains the enum for SAP commands.
            gridRow.Cells[(int)MapperColName.Enable].Value = Enable;
            // The header row shows no field name; its description and notes come from the header
            // field.
            gridRow.Cells[(int)MapperColName.FldName].Value = string.Empty;
            gridRow.Cells[(int)MapperColName.FldDesc].Value = docField.Description;
            gridRow.Cells[(int)MapperColName.Notes].Value = docField.FreeText;
            SetReadOnlyCellsInDocUploadHeaderRow(gridRow);
            return gridRow;
        }


        /// <summary>
        /// Set cells in doc upload row as readonly
        /// </summary>
        /// <param name="pobjRow"> mapper row</param>
        private void SetReadOnlyCellsInDocUploadRow(DataGridViewRow pobjRow)
        {
            objLog.Debug("disabling cells of construct rows in mapping grid");

            // On attachment field rows only the mapping type, mapped column and notes stay
            // editable, and WriteMapperRow stores all three.
            pobjRow.Cells[(int)MapperColName.LineNo].ReadOnly = true;
            pobjRow.Cells[(int)MapperColName.Screen_Basic].ReadOnly = true;
            pobjRow.Cells[(int)MapperColName.Screen_Expert].ReadOnly = true;
            pobjRow.Cells[(int)MapperColName.FldName].ReadOnly = true;
            pobjRow.Cells[(int)MapperColName.FldDesc].ReadOnly = true;
            
            pobjRow.Cells[(int)MapperColName.MappingType].ReadOnly = false;
            pobjRow.Cells[(int)MapperColName.MappedToValue_txt].ReadOnly = false;
            pobjRow.Cells[(int)MapperColName.FieldLength].ReadOnly = true;
            pobjRow.Cells[(int)MapperColName.Notes].ReadOnly = false;
            pobjRow.Cells[(int)MapperColName.FieldType].ReadOnly = true;

        }

        /// <summary>
        /// Set cells in doc upload header row as readonly
        /// </summary>
        /// <param name="pobjRow"> mapper row</param>
        private void SetReadOnlyCellsInDocUploadHeaderRow(DataGridViewRow pobjRow)
        {
            objLog.Debug("disabling cells of construct rows in mapping grid");

            // On the header row only the description and notes are editable, and the enable
            // checkbox is locked as well.
            pobjRow.Cells[(int)MapperColName.LineNo].ReadOnly = true;
            pobjRow.Cells[(int)MapperColName.Screen_Basic].ReadOnly = true;
            pobjRow.Cells[(int)MapperColName.Screen_Expert].ReadOnly = true;
            pobjRow.Cells[(int)MapperColName.FldName].ReadOnly = true;
            pobjRow.Cells[(int)MapperColName.FldDesc].ReadOnly = false;

            pobjRow.Cells[(int)MapperColName.MappingType].ReadOnly = true;
            pobjRow.Cells[(int)MapperColName.MappedToValue_txt].ReadOnly = true;
            pobjRow.Cells[(int)MapperColName.FieldLength].ReadOnly = true;
            pobjRow.Cells[(int)MapperColName.Notes].ReadOnly = false;
            pobjRow.Cells[(int)MapperColName.FieldType].ReadOnly = true;
            pobjRow.Cells[(int)MapperColName.Enable].ReadOnly = true;
        }

        /// <summary>
        /// Styling for the row of mapper of looping on table rows and event driven loops
        /// </summary>
        /// <returns>Returns Data Grid View Cell style</returns>
        private DataGridViewCellStyle GetHeaderCellStyle()
        {
            objLog.Debug("Setting Data grid view cell style");
            // Makes a new style and font on each call, with the same colours as
            // GetHeaderCheckBoxCellStyle.
            DataGridViewCellStyle cellStyle = new DataGridViewCellStyle();
            Font screenCellFont = new Font("Tahoma", 11, FontStyle.Bold, GraphicsUnit.Pixel);
            cellStyle.BackColor = System.Drawing.Color.FromArgb(95, 73, 122);
            cellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(0, 218, 237);
            cellStyle.Font = screenCellFont;
            cellStyle.ForeColor = System.Drawing.Color.FromArgb(240, 240, 240);
            cellStyle.SelectionForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            objLog.Debug("Setting Data grid view cell style : Success");
            return cellStyle;
        }

        /// <summary>
        /// Creats one row for the mapper
        /// </summary>
        /// <returns>mapper row</returns>
        private DataGridViewRow ReadHeaderRow()
        {
            objLog.Debug("Initializing Data Grid view row of mapper");
            DataGridViewRow gridRow = new DataGridViewRow();

            DataGridViewTextBoxCell cmdNo; // col 0
            DataGridViewCheckBoxCell enable;//col 1
            DataGridViewTextBoxCell srcIndicatorCell;//col2
            DataGridViewTextBoxCell destIndicatorCell;//col3
            DataGridViewTextBoxCell descCell;//col4
            DataGridViewTextBoxCell fieldNameCell;//col5
            DataGridViewTextBoxCell fieldTypeCell;//col6
            DataGridViewTextBoxCell srcTypeCell;//col7
            DataGridViewTextBoxCell dataSourceCell;//col8
            DataGridViewTextBoxCell freeTextCell;//col9
            DataGridViewTextBoxCell cmdType;//col10
            DataGridViewTextBoxCell sapFieldNameCell;//col11
            DataGridViewTextBoxCell cmd;//col12

            // Every cell except sapFieldNameCell and the checkbox shares this one header style;
            // the checkbox uses the centred variant.
            DataGridViewCellStyle cellStyle = GetHeaderCellStyle();
            cmdNo = new DataGridViewTextBoxCell();
            cmdNo.Style = cellStyle;
            srcIndicatorCell = new DataGridViewTextBoxCell();
            srcIndicatorCell.Style = cellStyle;
            destIndicatorCell = new DataGridViewTextBoxCell();
            destIndicatorCell.Style = cellStyle;
            descCell = new DataGridViewTextBoxCell();
            descCell.Style = cellStyle;
            fieldNameCell = new DataGridViewTextBoxCell();
            fieldNameCell.Style = cellStyle;
            fieldTypeCell = new DataGridViewTextBoxCell();
            fieldTypeCell.Style = cellStyle;
            srcTypeCell = new DataGridViewTextBoxCell();
            srcTypeCell.Style = cellStyle;
            dataSourceCell = new DataGridViewTextBoxCell();
            dataSourceCell.Style = cellStyle;
            freeTextCell = new DataGridViewTextBoxCell();
            freeTextCell.Style = cellStyle;
            cmdType = new DataGridViewTextBoxCell();
            cmdType.Style = cellStyle;
            enable = new DataGridViewCheckBoxCell();
            enable.Style = GetHeaderCheckBoxCellStyle();
            sapFieldNameCell = new DataGridViewTextBoxCell();
            cmd = new DataGridViewTextBoxCell();
            cmd.Style = cellStyle;
            objLog.Debug("Initializing Data Grid view row of mapper : Success");

            // Cells are added in the column order noted on their declarations, so inserting or
            // moving one shifts every later index.
            gridRow.Cells.Add(cmdNo);
            gridRow.Cells.Add(enable);
            gridRow.Cells.Add(srcIndicatorCell);
            gridRow.Cells.Add(destIndicatorCell);
            gridRow.Cells.Add(descCell);
            gridRow.Cells.Add(fieldNameCell);
            gridRow.Cells.Add(fieldTypeCell);
            gridRow.Cells.Add(srcTypeCell);
            gridRow.Cells.Add(dataSourceCell);
            gridRow.Cells.Add(freeTextCell);
            gridRow.Cells.Add(cmdType);
            gridRow.Cells.Add(sapFieldNameCell);
            gridRow.Cells.Add(cmd);

            gridRow.Height = 20;
            objLog.Debug("Returning Mapper Row : Success");
            return gridRow;
        }
        /// <summary>
        /// Set the check box styling for the events
        /// </summary>
        /// <returns>Data Grid View Cell Style</returns>
        private DataGridViewCellStyle GetHeaderCheckBoxCellStyle()
        {
            objLog.Debug("Setting Screen Check box cell style");
            // Matches GetHeaderCellStyle except for the centred alignment, which places the
            // checkbox in the middle of its cell.
            DataGridViewCellStyle cellStyle = new DataGridViewCellStyle();
            Font screenCellFont = new Font("Tahoma", 11, FontStyle.Bold, GraphicsUnit.Pixel);
            cellStyle.BackColor = System.Drawing.Color.FromArgb(95, 73, 122);
            cellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(0, 218, 237);
            cellStyle.Font = screenCellFont;
            cellStyle.ForeColor = System.Drawing.Color.FromArgb(240, 240, 240);
            cellStyle.SelectionForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            cellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            objLog.Debug("Setting Screen Check box cell style : Success");
            return cellStyle;
        }

        #endregion

    }
}
