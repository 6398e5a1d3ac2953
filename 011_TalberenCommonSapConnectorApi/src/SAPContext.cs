using ERPConnect;
using System;

namespace Talberen.Common.SapConnectorApi
{
    /// <summary>
    /// SAP helper function class contains a few RFC involved with SAP connection.
    /// </summary>
    internal class SAPContext
    {
        /// <summary>
        /// Every RFC method below opens this connection when Ping fails and leaves it open
        /// afterwards.
        /// </summary>
        private ERPConnect.R3Connection Connection;

        #region Constructors

        public SAPContext(string username, string password)
        {
           
        }
        
        /// <summary>
        /// Constructor with connection string
        /// </summary>
        /// <param name="connectionString"></param>
        public SAPContext(string connectionString)
        {
            // The connection is not opened here; the first RFC call opens it.
            this.Connection = new ERPConnect.R3Connection(connectionString);
        }

        /// <summary>
        /// Constructor with SAP connector
        /// </summary>
        /// <param name="objSapConnector">SAP connector holding the connection.</param>
        public SAPContext(ref SapConnector objSapConnector)
        {
            // Shares the connector's connection, so opening or closing it through either object
            // affects both. The cast throws InvalidCastException when SapConnectionObj is not an
            // R3Connection.
            this.Connection = (ERPConnect.R3Connection)objSapConnector.SapConnectionObj;
        }

        /// <summary>
        /// Constructor with Connection 
        /// </summary>
        /// <param name="pobjConnection">ERPConnection Object ERPConnect.R3Connection</param>
        public SAPContext(ERPConnect.R3Connection pobjConnection)
        {
            this.Connection = pobjConnection;
        }

        public SAPContext(string host, int system, string username, string password, string language, string client)
        {
            
        }

        public SAPContext(string httpUrl, string username, string password, string language, string client)
        {
           
        }

        public SAPContext(string messageServer, string SID, string logonGroup, string username, string password, string language, string client)
        {
          
        }

        #endregion

        #region Helper RFC function area

        /// <summary>
        /// This RFC used to call SAP plugin function method which returns installed bapi version number.
        /// </summary>
        /// <param name="pintExpectedClientVersion">expected version number</param>
        /// <returns>installed version number</returns>
        public int _ELVITRO_QRE_RFC_GETVER(int pintExpectedClientVersion)
        {
            // Open throws if the system cannot be reached. Nothing is sent before this check.
            if (!Connection.Ping())
            {
                Connection.Open();
            }

            ERPConnect.RFCFunction function = this.Connection.CreateFunction("/ELVITRO/QRE_RFC_GETVER");

            function.Exports["APPVERSION"].ParamValue = pintExpectedClientVersion;

            function.Execute();

            // The cast assumes the import value is boxed as int.
            return (int)function.Imports["EXPAPPVER"].ParamValue;
        }

        /// <summary>
        /// Native RFC call to read the interface of an SAP function module.
        /// </summary>
        /// <param name="FUNCNAME">function module name</param>
        /// <param name="LANGUAGE">language key</param>
        /// <param name="NONE_UNICODE_LENGTH">not passed to SAP</param>
        public void RFC_GET_FUNCTION_INTERFACE(string FUNCNAME, string LANGUAGE, string NONE_UNICODE_LENGTH)
        {
            if (!Connection.Ping())
            {
                Connection.Open();
            }

            // No import or table of the result is read. The only outcome the caller sees is an
            // exception from Execute.
            ERPConnect.RFCFunction function = this.Connection.CreateFunction("RFC_GET_FUNCTION_INTERFACE");

            function.Exports["FUNCNAME"].ParamValue = FUNCNAME;
            function.Exports["LANGUAGE"].ParamValue = LANGUAGE;

            function.Execute();

        }

        /// <summary>
        /// Native RFC call to check authority of user on SAP transaction.
        /// </summary>
        public void AUTHORITY_CHECK(string FIELD1, string FIELD2, string FIELD3, string FIELD4, string FIELD5, string FIELD6, string FIELD7,
            string FIELD8, string FIELD9, string FIELD10, string OBJECT1, string USER, string VALUE1, string VALUE2, string VALUE3, string VALUE4,
            string VALUE5, string VALUE6, string VALUE7, string VALUE8, string VALUE9, string VALUE10)
        {
            if (!Connection.Ping())
            {
                Connection.Open();
            }

            ERPConnect.RFCFunction function = this.Connection.CreateFunction("AUTHORITY_CHECK");

            function.Exports["FIELD1"].ParamValue = FIELD1;
            function.Exports["FIELD2"].ParamValue = FIELD2;
            function.Exports["FIELD3"].ParamValue = FIELD3;
            function.Exports["FIELD4"].ParamValue = FIELD4;
            function.Exports["FIELD5"].ParamValue = FIELD5;
            function.Exports["FIELD6"].ParamValue = FIELD6;
            function.Exports["FIELD7"].ParamValue = FIELD7;
            function.Exports["FIELD8"].ParamValue = FIELD8;
            function.Exports["FIELD9"].ParamValue = FIELD9;
            function.Exports["FIELD10"].ParamValue = FIELD10;
            // OBJECT1 is passed as the OBJECT parameter. The check's result is not read here.
            function.Exports["OBJECT"].ParamValue = OBJECT1;
            function.Exports["USER"].ParamValue = USER;
            function.Exports["VALUE1"].ParamValue = VALUE1;
            function.Exports["VALUE2"].ParamValue = VALUE2;
            function.Exports["VALUE3"].ParamValue = VALUE3;
            function.Exports["VALUE4"].ParamValue = VALUE4;
            function.Exports["VALUE5"].ParamValue = VALUE5;
            function.Exports["VALUE6"].ParamValue = VALUE6;
            function.Exports["VALUE7"].ParamValue = VALUE7;
            function.Exports["VALUE8"].ParamValue = VALUE8;
            function.Exports["VALUE9"].ParamValue = VALUE9;
            function.Exports["VALUE10"].ParamValue = VALUE10;

            function.Execute();

        }

        #endregion
    }
}
