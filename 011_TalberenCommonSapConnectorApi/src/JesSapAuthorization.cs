/*
 * Builds a readable authorization report for one SAP user. It binds the connector on the base
 * class, runs the inherited S_TCODE, S_RFC and S_TABU_DIS checks over each supplied list, and
 * unbinds before returning. The list overload must set SapConnectorObj first, because the
 * inherited string checks call through the proxy that this setter creates. Each report entry
 * carries its own leading newlines, so joining the list with no separator gives the intended
 * layout. The single-argument overload runs no check and never touches the connector.
 */
namespace Talberen.Common.SapConnectorApi
{
    using ERPConnect;
    using System.Collections.Generic;
    using System.Reflection;
    using log4net;
    public class JESSapAuthorization : SapAuthorization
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
            List<string> list = new List<string>();
            this.SapConnectorObj = pobjSapConnector;
            // The first entry always names the system and the upper-cased user, so the report is
            // never empty, even when all four lists are null or empty. A null connector passes
            // through the setter, but the member access here then throws before any check runs.
            list.Add("SAP System: " + pobjSapConnector.SystemName + ", User: " + pobjSapConnector.UserName.ToUpperInvariant());

            // A null or empty list skips both its heading and its rows. For a list such as
            // ["ABC"], the report gains the heading and then "\nABC\t\t" followed by the
            // authorized, not-authorized or {Empty} text.
            if ((pobjTcodes != null) && (pobjTcodes.Count > 0))
            {
                list.Add("\n\n" + Talberen.Common.SapConnectorApi.Resource.SapConnectorResource.IDS_TcodesAuth + " \n");
                foreach (string tcode in pobjTcodes)
                {
                    list.Add("\n" + tcode + "\t\t" + this.CheckAuthorizationTCode(tcode));
                }
            }

            // Run function groups and the FM/BAPI groups below go through the same S_RFC
            // function-group check and differ only in their heading.
            if ((pobjRunFUGR != null) && (pobjRunFUGR.Count > 0))
            {
                list.Add("\n\n" + Talberen.Common.SapConnectorApi.Resource.SapConnectorResource.IDS_ObjectsAuthForRun + "\n");
                foreach (string tcode in pobjRunFUGR)
                {
                    list.Add("\n" + tcode + "\t\t" + this.CheckAuthorizationFUGR(tcode));
                }
            }

            if ((pobjFMorBAPIFUGR != null) && (pobjFMorBAPIFUGR.Count > 0))
            {
                list.Add("\n\n" + Talberen.Common.SapConnectorApi.Resource.SapConnectorResource.IDS_FM_BAPIAuth + " \n");
                foreach (string tcode in pobjFMorBAPIFUGR)
                {
                    list.Add("\n" + tcode + "\t\t" + this.CheckAuthorizationFUGR(tcode));
                }
            }

            if ((pobjTables != null) && (pobjTables.Count > 0))
            {
                list.Add("\n\n" + Talberen.Common.SapConnectorApi.Resource.SapConnectorResource.IDS_S_Tabu_Dis_AuthForTables + "\n");
                foreach (string tcode in pobjTables)
                {
                    list.Add("\n" + tcode + "\t\t" + this.CheckAuthorizationTables(tcode));
                }
            }

            // Clearing the connector also drops the base-class proxy, so later protected checks on
            // this instance have no context until a connector is bound again.
            this.SapConnectorObj = null;
            return list;
        }

        /// <summary>
        /// Check Application Objects of JES.
        /// </summary>
        /// <param name="pobjSapConnector">SapConnector object.</param>
        /// <returns>string[] of RFC result.</returns>
        public override string[] CheckAuthority(SapConnector pobjSapConnector)
        {
            // Returns a one-element array holding an empty string, without binding the connector
            // or calling SAP.
            mobjLog.Debug("Entering, CheckAuthority for JES.");
            string[] returnMessage = new string[1];
            returnMessage[0] = "";
            return returnMessage;
        }

    }
}
