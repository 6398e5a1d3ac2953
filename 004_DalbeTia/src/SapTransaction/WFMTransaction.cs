/*
 * Runs a transaction in WFM mode by passing the inherited Data tables to two proxy calls,
 * TALBEREN_TX_RECORD and TALBEREN_TX_RUN. Record makes a fresh ObjGuid and sends options as TEXT1
 * lines of WinOptionsTable. It then reads a RECMODE value back from that table into
 * Options.WFMmode. Run sends MODE, RECMODE and TRACE options and reuses the recorded ObjGuid if
 * one exists. It then trims the returned message fields into Data.LogObject and Data.MsgV1 to
 * MsgV4 and formats the message text. Calling Record before Run carries the recording's GUID and
 * mode into the run.
 */
using System;
using System.Runtime.InteropServices;
using log4net;
using DalbeTia.Common;
using Talberen.Common.SapConnectorApi;
using DalbeTia.Proxies;



namespace DalbeTia.SapTransaction
{
    public class WFMTransaction : Transaction
    {
        private static readonly ILog objLog = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The connector is passed by ref to the base constructor. The _connector, Proxy, Data and
        /// Options members used below come from the base class.
        /// </summary>
        public WFMTransaction (ref SapConnector pobjConnection) : base (ref pobjConnection)
        {
            objLog.Debug("WFMTransaction Constructor called");
        }

        public override void Record()
        {
            objLog.Debug("Initializing Recording");

            // Each Record call gets a new GUID, which ties its tables to a fresh identifier that
            // Run later reuses.
            Data.ObjGuid = Guid.NewGuid().ToString();
            // Clearing both tables keeps messages and options from an earlier call from being sent
            // or read again.
            Data.BdcMsgCollTable.Table.Clear();
            Data.WinOptionsTable.Table.Clear();

            // A null or empty WFMmode adds no TRULE line. Otherwise a WFMmode of "X" sends
            // "TRULE=X".
            if ((Options.WFMmode != string.Empty) && (Options.WFMmode != null))
            {
                Data.WinOptionsTable.AddRow().TEXT1 = "TRULE=" + Options.WFMmode;
            }

            if (Options.SapTrace == true)
            {
                Data.WinOptionsTable.AddRow().TEXT1 = "TRACE";
            }

            // Upper-casing with the invariant culture keeps the transaction code independent of
            // the thread's locale. The three ref tables may come back replaced by the call.
            Proxy.TALBEREN_TX_RECORD(TransactionCode.ToUpperInvariant(), Data.ObjGuid,
                                       ref Data.CntsVarsStructureTable, ref Data.HexDataTable,
                                       ref Data.TxtDataTable, Data.BdcDataTable, Data.CatDpFldTable,
                                       Data.CatDpForTable, Data.CatDpProTable, Data.CatDpTabTable,
                                       Data.CatParamsTable, Data.CatVarsTable, Data.CatVerbsTable,
                                       Data.BdcMsgCollTable, Data.WinOptionsTable, Data.BdcDataTable1);

            // Scans the options as they stand after the call. If several lines start with RECMODE,
            // the last one wins.
            for (int i = 0; i < Data.WinOptionsTable.RowCount; ++i)
            {
                if (Data.WinOptionsTable.Rows[i].TEXT1.StartsWith("RECMODE") == true)
                {
                    // Keeps the value after the "=", without the blanks around it.
                    string strOption = Data.WinOptionsTable.Rows[i].TEXT1;
                    // For "RECMODE = B ", IndexOf finds '=' at 8, Substring(9) gives " B " and
                    // Trim yields "B". Without any '=', IndexOf returns -1 and the whole line is
                    // kept, trimmed.
                    Options.WFMmode = strOption.Substring(strOption.IndexOf('=') + 1).Trim();
                }
            }
            objLog.Debug("Recording completed in WFM mode");
        }

        public override void Run()
        {
            objLog.Debug("Initializing Run");
            
            String MSGID = string.Empty;
            String MSGNO = string.Empty;
            String MSGTX = string.Empty;
            String MSGTY = string.Empty;
            String MSGV1 = string.Empty;
            String MSGV2 = string.Empty;
            String MSGV3 = string.Empty;
            String MSGV4 = string.Empty;
            int MSGLINE = 0;

            // Options are rebuilt on every run. DisplayScreens sends MODE=A, DisplayScreensOnError
            // sends MODE=E, and the other processing modes send no MODE line.
            Data.WinOptionsTable.Table.Clear();

            if (Options.ProcessingMode == DalbeTia.Common.TransactionProcessingModes.DisplayScreens)
            {
                Data.WinOptionsTable.AddRow().TEXT1 = "MODE=A";
            }
            else if (Options.ProcessingMode == DalbeTia.Common.TransactionProcessingModes.DisplayScreensOnError)
            {
                Data.WinOptionsTable.AddRow().TEXT1 = "MODE=E";
            }

            if ((Options.WFMmode != string.Empty) && (Options.WFMmode != null))
            {
                Data.WinOptionsTable.AddRow().TEXT1 = "RECMODE=" + Options.WFMmode;
            }

            if (Options.SapTrace == true)
            {
                Data.WinOptionsTable.AddRow().TEXT1 = "TRACE";
            }

            // Reuses the GUID set by a previous Record. A run without one gets a new GUID, so the
            // call never receives a null or empty identifier.
            if ((Data.ObjGuid == string.Empty) || (Data.ObjGuid == null))
            {
                Data.ObjGuid = Guid.NewGuid().ToString();
            }


            // Clearing the message table first keeps messages from earlier runs out of it.
            Data.BdcMsgCollTable.Table.Clear();

           Proxy.TALBEREN_TX_RUN(out MSGID, out MSGNO, out MSGTX, out MSGTY, out MSGV1, out MSGV2, 
                                      out MSGV3, out MSGV4, out MSGLINE,TransactionCode.ToUpperInvariant(), Data.ObjGuid,
                                      ref Data.CntsVarsStructureTable, ref Data.HexDataTable, ref Data.TxtDataTable, Data.BdcDataTable, Data.DownloadTable,
                                      Data.CatDpFldTable, Data.CatDpForTable, Data.CatDpProTable, Data.CatDpTabTable, Data.CatParamsTable, Data.CatVarsTable, Data.CatVerbsTable,
                                      SAPContext.GetRfcObject<SAPContext.FBPARTable>(_connector.SapConnectionObj.IsUnicode),
                                      Data.BdcMsgCollTable, Data.BdcDataTable1, Data.WinOptionsTable);


           Data.LogObject.MSGID = MSGID.Trim();

           Data.LogObject.MSGNO = MSGNO.Trim();
           Data.LogObject.MSGTX = MSGTX.Trim();
           Data.LogObject.MSGTY = MSGTY.Trim();

           // This runs before the variables are trimmed and stored. FormatMessage below receives
           // these adjusted but untrimmed values, not Data.MsgV1 to MsgV4.
           TruncateExtraMessages(ref MSGV1, ref MSGV2, ref MSGV3, ref MSGV4);

            Data.MsgV1 = MSGV1.Trim();
            Data.MsgV2 = MSGV2.Trim();
            Data.MsgV3 = MSGV3.Trim();
            Data.MsgV4 = MSGV4.Trim();
            
            // Replaces the trimmed raw MSGTX with text built from the message ID, number, type and
            // the four variables.
            Data.LogObject.MSGTX = Data.FormatMessage(_connector, Data.LogObject.MSGID, Data.LogObject.MSGNO,
                                                       Data.LogObject.MSGTX, MSGV1, MSGV2, MSGV3, MSGV4,
                                                       Data.LogObject.MSGTY);
            
            // The extended log is rebuilt only when requested. Otherwise any ExtendedLog text from
            // an earlier run stays in Data.
            if (Options.GenerateExtendedLog == true)
            {
                // Clearing first means that if GetExtendedLog throws, no log from an earlier run
                // remains.
                Data.ExtendedLog = string.Empty;
                Data.ExtendedLog = Data.GetExtendedLog(_connector);
            }

            objLog.Debug("Run completed in WFM mode");
        }

    }
}
