using System;
using System.ComponentModel;
using System.Data;
using System.Net;
using Talberen.ralneDor.Utilities;
using Talberen.ralneDor.WebProxy;
using ralneDorResources = Talberen.ralneDor.Resources.ralneDorResources;

namespace Talberen.ralneDor.Components
{
    /// <summary>
    /// The product licence of this process. The program that loads the library sets Edition and
    /// ProductId; the central site grants the licence at CheckOut, and SetLicenseInfo then applies
    /// the licence's terms (evaluation, expiry, maintenance).
    /// </summary>
    public class License
    {
        public enum EnuCallingApp
        {
            transactionSHUTTLE,
            runSHUTTLE,
            TxRunnerAddIn2000,
            TxRunnerAddIn2002,
            TxRunnerAddIn2003,
            TxRunnerAddIn2007,
            TxRunnerAddIn2010,
            querySHUTTLE,
            xSHUTTLE,
            QsRunnerAddIn2000,
            QsRunnerAddIn2002,
            QsRunnerAddIn2003,
            QsRunnerAddIn2007,
            QsRunnerAddIn2010,
            Workflow,
            Other,
            Direct
        }

        private static readonly License mobjInstance = new License();
        private static readonly log4net.ILog objLog = log4net.LogManager.GetLogger(typeof(License));

        /// <summary>
        /// Product id of the licence held, 0 while none is checked out.
        /// </summary>
        private short mshtCheckedOutProductId;

        private License()
        {
        }

        public static License Instance
        {
            get { return mobjInstance; }
        }

        public EnuCallingApp Edition { get; set; }

        public short ProductId { get; set; }

        public EnumVersion ServerVersion { get; private set; }

        public bool RalneDorLicenceOnly { get; private set; }

        /// <summary>
        /// The product's name as users know it; the add-ins carry their product's name.
        /// </summary>
        public string ProductName
        {
            get
            {
                string strEdition = Edition.ToString();
                if (strEdition.StartsWith("TxRunnerAddIn"))
                    return EnuCallingApp.transactionSHUTTLE.ToString();
                if (strEdition.StartsWith("QsRunnerAddIn"))
                    return EnuCallingApp.querySHUTTLE.ToString();
                return strEdition;
            }
        }

        /// <summary>
        /// Checks a licence out from the site. pblnAuthenticated tells whether it was granted; a
        /// refusal is thrown with the site's reason.
        /// </summary>
        public void CheckOut(string pstrSiteUrl, string pstrUserName, short pshtProductId, ICredentials pobjCredentials, ref bool pblnAuthenticated, string pstrServerVersion)
        {
            objLog.Debug("CENTRAL: License CheckOut started, Parameters pstrUserName: " + pstrUserName + ", pshtProductId: " + pshtProductId);
            var alstResult = new LicenseService(pstrSiteUrl, pobjCredentials).CheckOutLicense(pstrUserName, pshtProductId, pstrServerVersion);
            pblnAuthenticated = alstResult != null && Convert.ToBoolean(alstResult[0]);
            if (!pblnAuthenticated)
            {
                string strReason = alstResult != null && alstResult.Count > 1 ? Convert.ToString(alstResult[1]) : string.Empty;
                throw new BubbleUiException(strReason.Length > 0 ? strReason : ralneDorResources.IDM_LicenseRefused);
            }
            mshtCheckedOutProductId = pshtProductId;
        }

        /// <summary>
        /// Gives the licence held back to the site; does nothing when none is held.
        /// </summary>
        public void CheckIn(string pstrSiteUrl, string pstrUserName, ICredentials pobjCredentials)
        {
            if (mshtCheckedOutProductId == 0)
                return;
            objLog.Debug("CENTRAL: License CheckIn, Parameters pstrUserName: " + pstrUserName);
            new LicenseService(pstrSiteUrl, pobjCredentials).CheckInLicense(pstrUserName, mshtCheckedOutProductId);
            mshtCheckedOutProductId = 0;
        }

        /// <summary>
        /// Applies the checked-out licence's terms. An evaluation ends at its expiry date; a full
        /// licence past its expiry date runs on only while under maintenance.
        /// </summary>
        public void SetLicenseInfo(bool pblnEvaluation, DateTime pdtExpiryDate, bool pblnMaintenance, short pshtProductId, string pstrServerVersion, bool pblnRalneDorLicenceOnly)
        {
            if (pdtExpiryDate.Date < DateTime.Today && (pblnEvaluation || !pblnMaintenance))
                throw new BubbleUiException(pblnEvaluation ? ralneDorResources.IDM_EvaluationExpired : ralneDorResources.IDM_LicenseExpired);

            ProductId = pshtProductId;
            RalneDorLicenceOnly = pblnRalneDorLicenceOnly;
            // The server's release ("10.4") is ordered by EnumServerVersion, whose numbers EnumVersion shares.
            ServerVersion = 0;
            foreach (EnumServerVersion enuVersion in Enum.GetValues(typeof(EnumServerVersion)))
            {
                var objField = typeof(EnumServerVersion).GetField(enuVersion.ToString());
                var objDescription = (DescriptionAttribute)Attribute.GetCustomAttribute(objField, typeof(DescriptionAttribute));
                if (objDescription.Description == pstrServerVersion)
                    ServerVersion = (EnumVersion)(int)enuVersion;
            }
        }
    }

    /// <summary>
    /// The central site's server release, from the login result when it holds one, else asked of the site.
    /// </summary>
    public class ServerVersion
    {
        public string GetServerVersion(DataSet pdsetLoginResult, string pstrSiteUrl, ICredentials pobjCredentials)
        {
            if (pdsetLoginResult != null && pdsetLoginResult.Tables.Count > 0 && pdsetLoginResult.Tables[0].Columns.Contains("ServerVersion"))
                return pdsetLoginResult.Tables[0].Rows[0]["ServerVersion"].ToString();
            return new LicenseService(pstrSiteUrl, pobjCredentials).GetServerVersion();
        }
    }
}
