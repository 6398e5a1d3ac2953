#region LoopCmd - Namespaces

using System;
using System.Security.Permissions;
using System.Xml.Serialization;
using System.Windows.Forms;
using log4net;
using static DalbeTia.Proxies.SAPContext;
using ShuttleEngine.DataSources;
using ShuttleEngine.Resource;
using ShuttleEngine.ShuttleFile;
using ShuttleEngine.ExtendedControls;
using ShuttleEngine.UtilityFiles;

#endregion

namespace ShuttleEngine.CommandManager
{
    /// <summary>
    /// Script row for a loop marker. It is parsed from a "+Loop" line, written back as "+Loop", and
    /// shown in the mapping grid as an "LO" row.
    /// </summary>
    [Serializable()] 
    public sealed class LoopCmd:  ShuttleCommand, ICloneable
    {
        #region Declaration

        private static readonly ILog objLog = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Constructor
        public LoopCmd()
        {
            objLog.Debug("Default Constructor called");
            // Parse sets the row type again, so a LoopCmd built here or parsed from text always
            // ends up as a loop row.
            RowType = EnuRowType.LOOP_ROW;
            // Creating a loop command marks both the script and the mapper as changed, so a newly
            // inserted loop counts as an unsaved edit.
            TxScript.DataChanged = true;
            TxScript.MapperDataChanged = true;
        }

        #endregion

        #region Public methods

        public override int GetHashCode()
        {
            return 0;
        }

        public override void Parse(String pstrCmd,int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing Loop command");
            
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
            RowType = EnuRowType.LOOP_ROW;
            // A leading "%" marks the command as disabled, and ToString puts the "%" back. For
            // example, "%+Loop" parses with Enable false.
            Enable = !(pstrCmd.StartsWith("%"));
            Int16 intPos = -1;
            // Everything after "+CN" (matched case-insensitively) is the free-text comment.
            // "+Loop+CNnext batch" gives FreeText "next batch". Without "+CN", FreeText is left as
            // it was.
            intPos = (Int16)(pstrCmd.IndexOf("+CN", StringComparison.OrdinalIgnoreCase));
            if (intPos >= 0)
            {
                FreeText = pstrCmd.Substring(intPos + 3);          
            }
        }

        public override String ToString()
        {
            objLog.Debug("Getting command string - Loop");
            
            String strRet = String.Empty;
            // Only the enable marker and "+Loop" are written back. FreeText is not part of the
            // returned text.
            strRet = (Enable ? String.Empty : "%") + "+Loop";
            return strRet;
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        /// <summary>
        /// Returns Copy of this object
        /// </summary>
        /// <returns>Copy of this Current Method object</returns>
        public LoopCmd Clone()
        {
            // MemberwiseClone is shallow, so the copy shares every reference-type member with the
            // original.
            LoopCmd dup = this.MemberwiseClone() as LoopCmd;
            return dup;
        }

        /// <summary>
        /// Modifies Row to have command Data
        /// </summary>
        /// <param name="objUploadRow">Row to be modified</param>
        public void Process(BDCDATAStructure objUploadRow)
        {
            objLog.Debug("Process: Loop for gui scripting");
            // For upload, a loop only tags the row's IndexLoop with "END". No other field of the
            // row is touched.
            objUploadRow.IndexLoop = "END";
        }

        /// <summary>
        /// Sets cell properties for a row used to display current command
        /// </summary>
        /// <param name="pintDataSourceType">DataSource Type</param>
        /// <param name="pshtRunMode">Run mode - Normal, Single or Continuous</param>
        /// <returns>DataGridView Row</returns>
        public override DataGridViewRow GetMapperRow(Int32 pshtCntDoWhile, Int32 pintDataSourceType,short pshtRunMode)
        {
            objLog.Debug("Setting Mapper row properties and returns mapper row");

            DataGridViewRow objRow = new DataGridViewRow();
            // The row from GetOneMappingRow replaces the one just created, so all cell setup below
            // applies to that row.
            objRow = GetOneMappingRow(pintDataSourceType, pshtRunMode);

            objRow.Cells[(int)MapperColName.ShtCmd].Value = this;
            objRow.Cells[(int)MapperColName.RowType].Value = RowType;
            objRow.Cells[(int)MapperColName.Enable].Value = Enable;
            objRow.Cells[(int)MapperColName.Screen_Basic].Value = string.Empty;
            // The Condition column shows "LO" for loop rows. WriteMapperRow(row, string) toggles
            // this same text.
            objRow.Cells[(int)MapperColName.Screen_Expert].Value = "LO";
            objRow.Cells[(int)MapperColName.Notes].Value = FreeText;
            objRow.Cells[(int)MapperColName.MappedToValue_txt].Value = string.Empty;
            ((TextAndImageCell)objRow.Cells[(int)MapperColName.Screen_Expert]).IndentLevel = IndentLevel;

            // The base read-only rules run first. Enable and CommandObj are locked afterwards, so
            // they stay read-only whatever the base sets.
            SetReadOnlyCellsInMapperRow(objRow);

            objRow.Cells[(int)MapperColName.Enable].ReadOnly = true;
            objRow.Cells[(int)MapperColName.ShtCmd].ReadOnly = true;

            objLog.Debug("Returns mapper row : Success");     
            return objRow;
        }

        /// <summary>
        /// Increment or decrement Indent level 
        /// </summary>
        public override void WriteMapperRow(DataGridViewRow pobjRow, bool blnIncIndentLevel)
        {
            objLog.Debug("Setting Indent level");
            // The new indent is also pushed into the Condition cell so the drawn indentation
            // matches IndentLevel. Nothing stops the value going below zero.
            if (blnIncIndentLevel)
                IndentLevel++;
            else
                IndentLevel--;

            ((TextAndImageCell)(pobjRow.Cells[(int) MapperColName.Screen_Expert])).IndentLevel = IndentLevel;
            objLog.Debug("Setting Indent level : Success");
        }


        /// <summary>
        /// Sets cell properties for a row used to display current command
        /// </summary>
        ///<param name="pColName">ColIndex (With in DataGridViewRow mentioned explicitly)</param>
        ///<param name="pFormattedValue">New value of the cell</param>
        /// Update Mapper row to either enable/disable or set freetext
        public override void WriteMapperRow(int pColName, object pFormattedValue)
        {
            // Only Enable and FreeText are editable on a loop row, and any other column index is
            // ignored. The Enable value must be a boolean, or the cast throws.
            switch (pColName)
            {
                case (int)MapperColName.Enable:
                    Enable = (bool)pFormattedValue;
                    break;
                case (int)MapperColName.Notes:
                    // Free text is stored trimmed, so leading and trailing spaces typed in the
                    // grid are dropped.
                    FreeText = pFormattedValue.ToString().Trim();
                    break;
            }
        }

        /// <summary>
        /// Sets cell properties for a row used to display current command
        /// </summary>
        ///<param name="pobjRow">Contains ScreenField in specified Index</param>
        ///<param name="pstrScreenExpertText">Contains Screen Expert formatted text which user sees</param>
        public override void WriteMapperRow(DataGridViewRow pobjRow, string pstrScreenExpertText)
        {
            // This is a toggle. An empty current text puts "LO" in the Condition cell, and any
            // non-empty text clears it.
            if (pstrScreenExpertText.Length == 0)
                pstrScreenExpertText = "LO";
            else
                pstrScreenExpertText = String.Empty;

            pobjRow.Cells[(int)MapperColName.Screen_Expert].Value = pstrScreenExpertText;
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Enable or disable the command
        /// </summary>
        /// <param name="pblnValue">True or False</param>
        protected override void EnableCmd(bool pblnValue)
        {
            this.Enable = pblnValue;
        }

        #endregion
    }
}
