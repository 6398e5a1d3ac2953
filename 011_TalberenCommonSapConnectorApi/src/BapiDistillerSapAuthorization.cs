namespace Talberen.Common.SapConnectorApi
{
    using System.Collections.Generic;
    using ERPConnect;
    using System.Reflection;
    using log4net;
    /// <summary>
    /// Authorization check for the Bapi distiller product line; it runs no checks and always
    /// returns an empty list.
    /// </summary>
    public class BapiDistillerSapAuthorization: SapAuthorization
    {
        private static readonly ILog mobjLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

         /// <summary>
        /// CheckAuthority
        /// </summary>
        /// <param name="pobjSapConnector">SapConnector object.</param>
        /// <param name="pobjTcodes">List of tcodes.</param>
        /// <param name="pobjRunFUGR">List of Run FUGR.</param>
        /// <param name="pobjFMorBAPIFUGR">List of FUGR.</param>
        /// <param name="pobjTables">Table List.</param>
        public override List<string> CheckAuthority(SapConnector pobjSapConnector, List<string> pobjTcodes, List<string> pobjRunFUGR, List<string> pobjFMorBAPIFUGR, List<string> pobjTables)
        {
            mobjLog.Debug("Entering, CheckAuthority for  Bapi distiller.");
            List<string> strResult = new List<string>();
            this.SapConnectorObj = pobjSapConnector;
            mobjLog.Debug("Exiting, CheckAuthority for  Bapi distiller.");
            this.SapConnectorObj = null;
            return strResult;
        }

        /// <summary>
        /// Like the list check, binds and releases the connector; returns null.
        /// </summary>
        public override string[] CheckAuthority(SapConnector pobjSapConnector)
        {
            mobjLog.Debug("Entering, CheckAuthority for  Bapi distiller.");
            string[] arrObjBDRead = null;
            this.SapConnectorObj = pobjSapConnector;
            mobjLog.Debug("Exiting, CheckAuthority for  Bapi distiller.");
            this.SapConnectorObj = null;
            return arrObjBDRead;
        }
    }
}
