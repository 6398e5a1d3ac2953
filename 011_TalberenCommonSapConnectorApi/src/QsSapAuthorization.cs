namespace Talberen.Common.SapConnectorApi
{
    using System.Collections.Generic;
    using ERPConnect;
    using log4net;
    using System.Reflection;
    /// <summary>
    /// Authorization check for the Talberen Query product line; both overloads bind and release the
    /// connector without running checks.
    /// </summary>
    public class QsSapAuthorization: SapAuthorization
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
            mobjLog.Debug("Entering, CheckAuthority for Talberen Query.");
            List<string> strResult = new List<string>();
            this.SapConnectorObj = pobjSapConnector;
            mobjLog.Debug("Exiting, CheckAuthority for Talberen Query.");
            this.SapConnectorObj = null;
            return strResult;
        }


        /// <summary>
        /// Returns null, not an empty array, so callers must test for null.
        /// </summary>
        public override string[] CheckAuthority(SapConnector pobjSapConnector)
        {
            mobjLog.Debug("Entering, CheckAuthority for Talberen Query.");

            string[] arrObjSHRead = null;

            this.SapConnectorObj = pobjSapConnector;

            mobjLog.Debug("Exiting, CheckAuthority for Talberen Query.");
            this.SapConnectorObj = null;
            return arrObjSHRead;
        }


    }
}
