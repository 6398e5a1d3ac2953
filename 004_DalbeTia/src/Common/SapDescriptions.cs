using ERPConnect;
using ERPConnect.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace DalbeTia.Common
{
    using log4net;
    using DalbeTia.Proxies;

    /// <summary>
    /// Implements Description  Functionalities
    /// </summary>
    public class SapDescriptions : IDisposable
    {
        #region [ Class level variables ]

        /// <summary>
        /// The logger
        /// </summary>
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The Fields Table
        /// </summary>
        private SAPContext.FIELDSTable mobjFIELDSTable;

        /// <summary>
        /// The Where Clause Table
        /// </summary>
        private SAPContext.WHERECLAUSETable mobjOPTIONSTable;

        /// <summary>
        /// The Data Table
        /// </summary>
        private SAPContext.DATATable mobjDataTable;

        /// <summary>
        /// The Fields Structure
        /// </summary>
        private SAPContext.FIELDSStructure mobjFIELDSStructure;

        /// <summary>
        /// The sap context
        /// </summary>
        private SAPContext mobjProxy;

        /// <summary>
        /// The language
        /// </summary>
        private string mstrLanguage;

        private bool disposed;
        #endregion

        #region [ Constructor Function ]
        /// <summary>
        /// Paramterized contructor accepts R3Connection object and initializes the DataTable, FieldsTable, FieldsStructre, WhereclauseTable objects for future uuse
        /// </summary>
        /// <param name="pobjConnection">The R3Connection Object</param>
        public SapDescriptions(R3Connection pobjConnection)
        {
            objLog.Debug(@"Sap Description Constructor, initializing connection object");
            this.mobjProxy = new SAPContext(pobjConnection);
            // The language is trimmed and upper-cased once here, and every where clause embeds it
            // in this form.
            this.mstrLanguage = pobjConnection.Language.Trim().ToUpperInvariant();

            this.mobjFIELDSStructure = SAPContext.GetRfcObject<SAPContext.FIELDSStructure>(pobjConnection.IsUnicode);
            this.mobjFIELDSTable = SAPContext.GetRfcObject<SAPContext.FIELDSTable>(pobjConnection.IsUnicode);
            this.mobjOPTIONSTable = SAPContext.GetRfcObject<SAPContext.WHERECLAUSETable>(pobjConnection.IsUnicode);
            // The data table is built with the same TxRfcReadTable flag that ReadDescFromTable
            // passes to RFC_READ_TABLE. SetAvailableFunctions sets that flag, so it must run
            // before this constructor for the two to agree.
            this.mobjDataTable = SAPContext.GetRfcObject<SAPContext.DATATable>(SAPUtility.RfcFunctionsAvailableObject.TxRfcReadTable, pobjConnection.IsUnicode);
        }

        #endregion

        #region [ Dispose ]

        /// <summary>
        /// Finalizes an instance of the <see cref="SapDescriptions" /> class.
        /// Destructor function for SapDescriptions class
        /// </summary>
        ~SapDescriptions()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Implements Dispose
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion [ Dispose ]

        #region [ ReadDescForRecording ]
        /// <summary>
        /// Reads the field description based on the option using the RFC function RFC_READ_TABLE
        /// </summary>
        /// <param name="strOption">option based on which the query is prepared</param>
        /// <param name="strProgOrTab">Program or Table</param>
        /// <param name="strDynrOrFld">Screen number or Field name</param>
        /// <returns>A string value that holds the Field Description.</returns>
        public string ReadDescForRecording(string strOption, string strProgOrTab, string strDynrOrFld)
        {
            objLog.Debug(@"Reading field description based on option " + strOption);
            string strTableName = null;
            string strWhereClause = null;
            string strFieldName = null;
            string strDescFld = null;
            int intIdxOf = 0;
            // A null option throws here. Any option other than "T" or "X" is treated as a table
            // field lookup.
            strOption = strOption.Trim();

            if (strOption == "T") // Transaction Code
            {
                // Get the text from the TSTCT table where SPRSAL is the language and
                // tcode is equal to the transaction code.
                strTableName = "TSTCT";
                // Only the transaction code is trimmed; program, screen and field values go in as
                // given. Quotes are doubled so a value cannot end the literal early.
                strWhereClause = "SPRSL = '" + this.mstrLanguage + "' AND TCODE = '" + EscapeQuotes(strProgOrTab.Trim()) + "'";
                strFieldName = "TTEXT";
            }
            else if (strOption == "X") // Transaction code screen Number
            {
                // Get the text from the D020T table where LANG is the language,
                // PROG is the program name and DYNR is the screen number
                strTableName = "D020T";
                strWhereClause = "LANG = '" + this.mstrLanguage + "' AND PROG = '" + EscapeQuotes(strProgOrTab) + "' AND DYNR = '" + EscapeQuotes(strDynrOrFld) + "'";
                strFieldName = "DTXT";
            }
            else
            {
                // A field name may carry a suffix in parentheses. Everything from the first "(" is
                // cut, e.g. "WRBTR(3)" becomes "WRBTR".
                intIdxOf = strDynrOrFld.IndexOf("(", StringComparison.InvariantCultureIgnoreCase);
                if (intIdxOf > -1)
                {
                    strDynrOrFld = strDynrOrFld.Substring(0, intIdxOf);
                }

                strTableName = "DD03M";
                strWhereClause = "DDLANGUAGE = '" + this.mstrLanguage + "' AND TABNAME = '" + EscapeQuotes(strProgOrTab) + "' AND FIELDNAME = '" + EscapeQuotes(strDynrOrFld) + "'";
                strFieldName = "DDTEXT";
            }

            // Gets the description from the specified Table mapping to the provided Where clause
            strDescFld = this.ReadDescFromTable(strFieldName, strTableName, strWhereClause);

            objLog.Debug(@"Reading field description : Successs");
            return strDescFld;
        }

        #endregion

        #region [ ReadDescFromTable ]

        /// <summary>
        /// Reads the description from the table that is assigned(Table Name and Where Clause)
        /// </summary>
        /// <param name="strFieldName">Name of the field</param>
        /// <param name="strTableName">Name of the table</param>
        /// <param name="strWhereClause">The where clause</param>
        /// <returns>A string value that holds the description.</returns>
        public string ReadDescFromTable(string strFieldName, string strTableName, string strWhereClause)
        {
            objLog.Debug(@"Reading field description based on Table name " + strTableName);
            string strDescField = null;
            // Reinitialize the tables
            this.mobjFIELDSTable.Table.Clear();
            this.mobjOPTIONSTable.Table.Clear();
            this.mobjDataTable.Table.Clear();

            // Only one field is requested, so the WA of each result row holds just that field's
            // text.
            this.mobjFIELDSStructure = this.mobjFIELDSTable.AddRow();
            this.mobjFIELDSStructure.FIELDNAME = strFieldName;

            this.CreateWhereClause(strWhereClause);
            this.mobjProxy.RFC_READ_TABLE(
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                strTableName,
                0,
                0,
                this.mobjDataTable,
                this.mobjFIELDSTable,
                this.mobjOPTIONSTable,
                SAPUtility.RfcFunctionsAvailableObject.TxRfcReadTable);

            strDescField = string.Empty;
            // Only the first matching row is used. No match returns an empty string, never null.
            if (this.mobjDataTable.RowCount > 0)
            {
                strDescField = this.mobjDataTable.Rows[0].WA;
            }

            objLog.Debug(@"Reading field description based on Table name : Success");
            return strDescField;
        }

        #endregion

        #region [ Data Type ]

        /// <summary>
        /// Searches for the datatype based on the fieldname passed as an argument. Returns the data type as string.
        /// </summary>
        /// <param name="fieldNames">string to be searched in the DATATYPE field.</param>
        /// <param name="tableNames">the name of the tables wherein the data was read</param>
        /// <returns>A string value that holds the datatype.</returns>
        internal string[] ReadDataType(List<string> fieldNames, List<string> tableNames)
        {
            string strWhereClause = string.Empty;
            // Result index k matches input index k.
            string[] funcReturnVal = new string[fieldNames.Count];
            int i = 0;
            // tableNames must be at least as long as fieldNames, since both are read at the same
            // index.
            while (i <= fieldNames.Count - 1)
            {
                // j marks the first index of the current batch for the result loop.
                int j = i;

                if (fieldNames[i] != null && tableNames[i] != null)
                {
                    strWhereClause = "TABNAME = '" + EscapeQuotes(tableNames[i]) + "' AND FIELDNAME = '" + EscapeQuotes(fieldNames[i]) + "'";
                }

                i++;

                // 5 is the MAXLIMIT
                while (i % 5 != 0 && i <= fieldNames.Count - 1)
                {
                    if (tableNames[i] != null && fieldNames[i] != null)
                    {
                        if (strWhereClause.Length > 0)
                        {
                            strWhereClause += " OR ";
                        }

                        // The clause has the shape "TABNAME = 'A' AND FIELDNAME = 'B' OR TABNAME =
                        // ...". Each pair stays grouped because AND binds tighter than OR.
                        strWhereClause += "TABNAME = '" + EscapeQuotes(tableNames[i]) + "' AND FIELDNAME = '" + EscapeQuotes(fieldNames[i]) + "'";
                    }

                    i++;
                }

                this.CreateWhereClause(strWhereClause);
                // ReadTable returns its result as a DataTable, which allows the per-field Select
                // below.
                ReadTable objReadTable = new ReadTable(this.mobjProxy.Connection);
                objReadTable.WhereClause = strWhereClause;
                objReadTable.TableName = "DD03L";
                // DATATYPE is added first, so column 0 of each matching row, read as Fields[0][0],
                // is the data type.
                objReadTable.AddField("DATATYPE");
                objReadTable.AddField("FIELDNAME");
                objReadTable.AddField("TABNAME");
                objReadTable.Run();
                for (int k = j; k < i; k++)
                {
                    // Rows come back in no fixed order and one batch covers several fields, so
                    // each input pair is matched by field and table name. The DataTable filter
                    // syntax also escapes a quote by doubling it.
                    DataRow[] Fields = objReadTable.Result.Select("FIELDNAME = '" + EscapeQuotes(fieldNames[k]) + "' AND TABNAME = '" + EscapeQuotes(tableNames[k]) + "'");

                    if (Fields.Count() > 0)
                    {
                        funcReturnVal[k] = Fields[0][0].ToString();
                    }
                    else
                    {
                        funcReturnVal[k] = string.Empty; // Not specifying will result in error
                    }
                }
            }

            return funcReturnVal;
        }

        #endregion

        /// <summary>
        /// Doubles the single quotes of a value that is placed inside a quoted literal.
        /// </summary>
        /// <param name="pstrValue">the value to escape</param>
        /// <returns>the escaped value</returns>
        private static string EscapeQuotes(string pstrValue)
        {
            // Null passes through unchanged and becomes an empty literal when concatenated into a
            // clause.
            return pstrValue == null ? null : pstrValue.Replace("'", "''");
        }

        /// <summary>
        /// Creates the where clause.
        /// </summary>
        /// <param name="pstrWhereClause">a string for wherre clause</param>
        private void CreateWhereClause(string pstrWhereClause)
        {
            objLog.Debug(@"Creating WHERE clause");
            string strWhereClause = null;
            string strMsg = null;
            int intIdxOf = 0;

            SAPContext.WHERECLAUSEStructure objOptionsStruc = SAPContext.GetRfcObject<SAPContext.WHERECLAUSEStructure>(this.mobjProxy.Connection.IsUnicode);
            // A null clause throws here.
            strWhereClause = pstrWhereClause.Trim();

            // RFC_READ_TABLE option rows hold 72 characters each, so a longer clause is spread
            // over several rows.
            while (strWhereClause.Length > 72)
            {
                objOptionsStruc = this.mobjOPTIONSTable.AddRow();

                strMsg = strWhereClause.Substring(0, 72);
                // The split falls at the last space within the first 72 characters so no word is
                // cut across rows. Example: for a 100-character clause whose last space in that
                // window is at index 68, the row gets 68 characters and the 32-character remainder
                // starts with that space.
                intIdxOf = strMsg.LastIndexOf(" ");
                strMsg = strWhereClause.Substring(0, intIdxOf);
                // The remainder keeps its leading space, so the joined rows still separate the
                // words.
                strWhereClause = strWhereClause.Substring(intIdxOf);

                objOptionsStruc.TEXT = strMsg;
            }

            // Rows are added to whatever the options table already holds; ReadDescFromTable clears
            // it before building. An empty or blank clause adds no row.
            if (!string.IsNullOrEmpty(strWhereClause))
            {
                objOptionsStruc = this.mobjOPTIONSTable.AddRow();
                objOptionsStruc.TEXT = strWhereClause;
            }

            objLog.Debug(@"Creating WHERE clause : Success");
        }

        /// <summary>
        /// Disposes the resources used by the class
        /// </summary>
        /// <param name="disposing">Determines whether it is called from Dispose or destructor</param>
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Dispose managed resources
                    this.mobjFIELDSStructure = null;
                    this.mobjFIELDSTable = null;
                    this.mobjOPTIONSTable = null;
                    this.mobjDataTable = null;
                    this.mobjProxy = null;
                }

                this.disposed = true;
            }
        }
    }
}
