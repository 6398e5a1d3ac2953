/*
 * Checks the SapSystem and helper calls that read SAP metadata over RFC. These cover value help,
 * field lengths, the step-by-step probe, user formats, transaction authorizations, dictionary
 * descriptions and data types, the add-on access check with its audit trail, and release and patch
 * checks. Each test logs on through SapLogonTests.Logon as the developer or clerk user and closes
 * the connections it opened. The two users differ in authorizations, and the checks compare them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DalbeTia.Common;
using DalbeTia.SapTransaction;
using Xunit;

namespace DalbeTia.Tests
{
    public class SapFunctionTests
    {
        [Fact]
        public void ValueHelpListsTheFieldsFixedValuesAndRefusesANameWithoutTable()
        {
            SapSystem sapSystem = SapLogonTests.Logon("CLERK", "Clerk#01", "SU3");
            // The screen-based overload returns padded fixed values, hence the Trim. It leaves the
            // connection closed, so the connection is reopened before the other overloads.
            ArrayList values = sapSystem.GetF4Help("USDEFAULTS", "DATFM", "0100", "SAPLSUU5", false);
            Assert.Equal(new[] { "1", "2", "3", "4", "5", "6" }, values.Cast<string>().Select(v => v.Trim()));
            Assert.False(sapSystem.Connector.IsConnectionOpen);

            sapSystem.Connector.OpenConnection();
            // This overload takes the recorded field-name form and a pattern; *YYYY* with 2 yields
            // the keys 1 and 2.
            Dictionary<string, string> texts = sapSystem.GetF4Help("txtUSDEFAULTS-DATFM.text", "*YYYY*", 2);
            Assert.Equal(new[] { "1", "2" }, texts.Keys.Select(k => k.Trim()));
            // Matching ignores case here: mm/dd/yyyy finds the single text MM/DD/YYYY.
            Assert.Equal("MM/DD/YYYY", sapSystem.GetF4Help("USDEFAULTS-DATFM", "mm/dd/yyyy", 0).Values.Single().Trim());
            Assert.Equal(new[] { "1" }, sapSystem.GetF4Help("USDEFAULTS-DATFM", "*DD.MM.YY", 0).Keys.Select(k => k.Trim()));
            // A name without a TABLE- part throws.
            Assert.ThrowsAny<Exception>(() => sapSystem.GetF4Help("DATFM", string.Empty, 0));
            sapSystem.CloseConnection(false);
        }

        [Fact]
        public void FieldLengthStepByStepModeAndUserSettingsAreReadFromTheSystem()
        {
            SapSystem sapSystem = SapLogonTests.Logon("DEVELOPER", "Init1234", "SU3");
            // A BAPI-mode transaction with an empty code is created because GetSAPUserSetting and
            // RunforGetSAPUserSetting below are called on sapSystem.Transaction.
            sapSystem.Transaction = new TransactionFactory().InitTransactionObject(sapSystem.Connector, TransactionModes.BapiMode, string.Empty, false, null, false);
            // USDEFAULTS-DATFM gives 2 and BDCDATA-PROGRAM gives 80; USDEFAULTS-TZONE and the bare
            // DATFM both give -1.
            Assert.Equal(new[] { 2, 80, -1, -1 }, new[] { "USDEFAULTS-DATFM", "BDCDATA-PROGRAM", "USDEFAULTS-TZONE", "DATFM" }.Select(sapSystem.GetFieldLength));

            // The stand-in's kernel has no RFC_CALL_TRANSACTION2 in TFDIR.
            Assert.False(sapSystem.IsStepByStepSupported());

            Assert.True(SAPUtility.SetAvailableDateFM(sapSystem.Connector.SapConnectionObj));
            DataTable formats = sapSystem.Transaction.GetSAPUserSetting();
            // Each row holds one padded "NAME: value" string, date format first, then the decimal
            // format.
            Assert.Equal(new[] { "DATFM: DD.MM.YYYY", "DCPFM: 1,234,567.89" }, formats.Rows.Cast<DataRow>().Select(r => r[0].ToString().Trim()));

            // As the engine reads the formats without the add-on (TxScript: rows 2 and 3).
            sapSystem.Transaction.RunforGetSAPUserSetting();
            // The results land in FVAL of rows 2 and 3 of the transaction's download table.
            ERPConnect.RFCStructureCollection download = sapSystem.Transaction.Data.DownloadTable.Table.Rows;
            Assert.Equal(new[] { "X", "1" }, new[] { download[2]["FVAL"].ToString().Trim(), download[3]["FVAL"].ToString().Trim() });
            sapSystem.CloseConnection(false);
        }

        [Fact]
        public void AuthorizationChecksFindTheClerksMissingBatchClassificationAuthorization()
        {
            SapSystem clerk = SapLogonTests.Logon("CLERK", "Clerk#01", "SU3");
            SapSystem developer = SapLogonTests.Logon("DEVELOPER", "Init1234", "SU3");
            using (SapAuthorizations authorizations = new SapAuthorizations(clerk.Connector.SapConnectionObj))
            {
                // The flag is cleared first, so the assert after the check shows
                // CheckRfcABAP4Authorization sets it again; 0 is the clerk's result for SU3.
                SAPUtility.RfcFunctionsAvailableObject.RfcABAP4Authorization = false;
                Assert.Equal(0, authorizations.CheckRfcABAP4Authorization("SU3"));
                Assert.True(SAPUtility.RfcFunctionsAvailableObject.RfcABAP4Authorization);
                Assert.True(authorizations.CheckTxnAuthorization("SU3"));
                // The clerk is refused cl02, and the developer is allowed CL02.
                Assert.False(authorizations.CheckTxnAuthorization("cl02"));
                Assert.True(new SapAuthorizations(developer.Connector.SapConnectionObj).CheckTxnAuthorization("CL02"));
            }

            clerk.CloseConnection(false);
            developer.CloseConnection(false);
        }

        [Fact]
        public void DescriptionsOfTransactionsScreensAndFieldsAndDataTypesAreReadFromTheDictionary()
        {
            SapSystem sapSystem = SapLogonTests.Logon("CLERK", "Clerk#01", "SU3");
            using (SapDescriptions descriptions = new SapDescriptions(sapSystem.Connector.SapConnectionObj))
            {
                // The first argument picks the lookup. T takes a transaction code, and spaces
                // around it are accepted. X takes program and screen. Empty takes table and field,
                // where a trailing (1) is accepted. A field name with a quote gives empty text.
                Assert.Equal("Maintain Own User Data", descriptions.ReadDescForRecording("T", " SU3 ", string.Empty));
                Assert.Equal("Maintain Own User Defaults", descriptions.ReadDescForRecording("X", "SAPLSUU5", "0100"));
                Assert.Equal("Date format", descriptions.ReadDescForRecording(string.Empty, "USDEFAULTS", "DATFM(1)"));
                Assert.Equal(string.Empty, descriptions.ReadDescForRecording(string.Empty, "USDEFAULTS", "O'NEIL"));
            }

            // Six fields go in two reads of five; a where clause of five fields spans several lines.
            string[] types = TransactionData.RetriveDatTypes(sapSystem.Connector,
                new List<string> { "BNAME", "DOC_COUNT", "OFFSET", "DATFM", "PASSCODE", "TZONE" },
                new List<string> { "USR02", "BAPISIGNAT", "RFC_DB_FLD", "USDEFAULTS", "USR02", "USDEFAULTS" });
            // Types come back in input order; TZONE of USDEFAULTS gives an empty type.
            Assert.Equal(new[] { "CHAR", "INT4", "NUMC", "CHAR", "CHAR", string.Empty }, types.Select(t => t.Trim()));
            sapSystem.CloseConnection(false);
        }

        [Fact]
        public void AddOnAccessCheckAndAuditTrailFollowTheUsersAccessRules()
        {
            SapSystem clerk = SapLogonTests.Logon("CLERK", "Clerk#01", "SU3");
            using (TalberenFnModules modules = new TalberenFnModules(clerk.Connector.SapConnectionObj, clerk))
            {
                // Codes are matched without regard to case: su3 passes with N and SU3 fails with
                // D. The unknown zz99 yields Bdc_InvalidTransaction, error 7 on the clerk's
                // SapSystem, and a short text holding the upper-cased code.
                Assert.Equal(ShuttleConnectorResult.TAM_UserAccessPassed, modules.CheckWSUserAccess("su3", "N"));
                Assert.Equal(ShuttleConnectorResult.TAM_UserAccessFailed, modules.CheckWSUserAccess("SU3", "D"));
                Assert.Equal(ShuttleConnectorResult.Bdc_InvalidTransaction, modules.CheckWSUserAccess("zz99", "N"));
                Assert.Equal(7, clerk.ErrDesc.ErrNum);
                Assert.Contains("ZZ99", clerk.ErrDesc.ShortErrDesc);

                // The entry written with 3 is read back below by the developer from TXAUDIT: the
                // row for the clerk, SU3 and 3 has the text RUN.
                Assert.Equal(ShuttleConnectorResult.TAM_LogWritten, modules.WriteWSAuditTrail("SU3", "N", 3));
            }

            SapSystem developer = SapLogonTests.Logon("DEVELOPER", "Init1234", "SU3");
            using (SapDescriptions descriptions = new SapDescriptions(developer.Connector.SapConnectionObj))
            {
                Assert.Equal("RUN", descriptions.ReadDescFromTable("TXULVTEXT", "TXAUDIT", "TXUNM = 'CLERK' AND TXUTC = 'SU3' AND TXURC = '3'"));
            }

            clerk.CloseConnection(false);
            developer.CloseConnection(false);
        }

        [Fact]
        public void VersionAndPatchChecksReadTheReleaseAndTheAddOnsModules()
        {
            SapSystem sapSystem = SapLogonTests.Logon("DEVELOPER", "Init1234", "SU3");
            // The dot is dropped and the SP number appended, so "7.20 SP3" becomes 7203; the
            // session's release already reads 620.
            Assert.Equal("620", SAPUtility.GetKernelReleaseNumber(sapSystem.KernelRelease));
            Assert.Equal("7203", SAPUtility.GetKernelReleaseNumber("7.20 SP3"));
            Assert.Equal(10624, SAPUtility.GetClientVersion());
            Assert.True(SAPUtility.SetAvailableF4WFM(sapSystem.Connector.SapConnectionObj));
            Assert.False(SAPUtility.CheckPatch24(sapSystem.Connector.SapConnectionObj));
            sapSystem.CloseConnection(false);
        }
    }
}
