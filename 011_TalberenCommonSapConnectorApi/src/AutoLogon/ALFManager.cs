/*
 * Converts SAP logon settings to and from the single-line encrypted ALF format, using either a
 * SapConnector object or the first row of a DataTable. To write, it joins fields with "<>": server
 * fields, then the authentication marker, the App or Msg marker, the SNC settings, the scheme
 * number and an optional Siteminder block. That text is encrypted with EncryptionHandler. An older
 * layout instead hex-encodes each field, separates the fields with high character codes and runs
 * the result through Cipher128. To read, it decrypts and splits the string, then copies the fields
 * into a new connector stored in the SapConnector property or into a new DataTable row; file
 * loading tries the newer layout first and falls back to the older one.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;

namespace Talberen.Common.SapConnectorApi.AutoLogon
{
    /// <summary>
    /// Instances hold state: the loaders replace the connector held here, and the no-argument
    /// writers read from it. Set or load SapConnector before calling Save, GetConnectionString() or
    /// the no-argument GetEncryptedSaveStringV8.
    /// </summary>
    public class ALFManager
    {
        #region Enum
        public enum LogonProcessEnum : int
        {
            Normal = 0x0,
            EP = 0x1,
        }

        public enum LogonTypeEnum : int
        {
            Ini = 0x0,
            App = 0x1,
            Msg = 0x2,
        }
        #endregion
        #region Private Members

        /// <summary>
        /// One logger shared by all instances, named after this class by reflecting on the
        /// declaring type; the static Decrpyt and Encrypt helpers log through it as well.
        /// </summary>
        private static readonly log4net.ILog mobjLog = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// The connector the writers read from. PopulateObject and PopulateObjectV7 replace it with
        /// a new SapConnectorMsgServer or SapConnectorAppServer, so a reference taken before a load
        /// still points at the old object.
        /// </summary>
        private SapConnector sapConnector;

        // Constants

        // For 7.0 only
        private const string McstrALFKey = "<alf-v7-key>";

        // For 7.5 only
        private const string EncryptKey = "<alf-key>";
        private string defaultLogonLanguage = string.Empty;
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public ALFManager()
        {
            mobjLog.Debug("ALFManager constructor");
        }

        #endregion

        #region Properties

        /// <summary>
        /// Read this after a GetLogonFieldsFromALF* call to get the connector built from the ALF
        /// data, because loading assigns a new instance instead of filling the one set here.
        /// </summary>
        public SapConnector SapConnector
        {
            get
            {
                return sapConnector;
            }
            set
            {
                sapConnector = value;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Generate encrypted ALF connection string from supplied connection string.
        /// </summary>
        /// <param name="pstrConnString"></param>
        /// <returns></returns>
        public string GetEncryptedSaveStringV8(string pstrConnString)
        {
            // Encrypts the given text unchanged with the newer key and assembles no fields, so the
            // caller must pass a payload already in the "<>" layout that PopulateObject can split.
            return EncryptionHandler.EncryptString(pstrConnString, ALFManager.EncryptKey);
        }

        /// <summary>
        /// Requires SapConnector to be set, and its concrete class must match what GetLogonType
        /// reports, because each case casts to that class. The router-prefix steps write back into
        /// the connector's address properties, so this call changes the connector.
        /// </summary>
        public string GetEncryptedSaveStringV8()
        {
            mobjLog.Debug("Entering, GetEncryptedSaveStringV8()");

            string mstrData = null;
            // A logon type that matches no case leaves mstrData null; the later += steps treat
            // null as empty, so the payload then begins with the authentication marker.
            switch (sapConnector.GetLogonType())
            {
                case SapLogonType.SapIniLogon:
                    SapConnectorIni iniSapConnector = (SapConnectorIni)sapConnector;
                    // An ini connector that has a message server address gets the router prefix on
                    // that address; otherwise the application server address is prefixed.
                    if (iniSapConnector.MsgServerAddress.Length > 0)
                    {
                        // The prefix is added only when the address doesn't already start with the
                        // router string (ignoring case), so repeated saves add it once. For
                        // example, router "/H/r/" and address "host" become "/H/r/host", and a
                        // second call leaves that unchanged. An empty router string matches any
                        // start, so nothing is added.
                        if (!iniSapConnector.MsgServerAddress.StartsWith(iniSapConnector.RouterString, StringComparison.InvariantCultureIgnoreCase))
                        {
                            iniSapConnector.MsgServerAddress = iniSapConnector.RouterString + iniSapConnector.MsgServerAddress;
                        }
                    }
                    else
                    {
                        if (!iniSapConnector.AppServerAddress.StartsWith(iniSapConnector.RouterString, StringComparison.InvariantCultureIgnoreCase))
                        {
                            iniSapConnector.AppServerAddress = iniSapConnector.RouterString + iniSapConnector.AppServerAddress;
                        }
                    }

                    // Nine fields in fixed order become indexes 0–8 after splitting.
                    // PopulateObject tests index 8, the message server address, to decide which
                    // connector type to build.
                    mstrData = CreateServerString(iniSapConnector.SystemName,
                                              iniSapConnector.Language,
                                              iniSapConnector.AppServerAddress,
                                              iniSapConnector.Client,
                                              iniSapConnector.UserName,
                                              iniSapConnector.Password,
                                              iniSapConnector.SystemNumber,
                                              iniSapConnector.MsgServerGroup,
                                              iniSapConnector.MsgServerAddress);
                    break;

                case SapLogonType.SapAppServerLogon:
                    SapConnectorAppServer appSapConnector = (SapConnectorAppServer)sapConnector;
                    if (!appSapConnector.AppServerAddress.StartsWith(appSapConnector.RouterString, StringComparison.InvariantCultureIgnoreCase))
                    {
                        appSapConnector.AppServerAddress = appSapConnector.RouterString + appSapConnector.AppServerAddress;
                    }
                    // An application server logon leaves the group and message server address
                    // empty, so the reader's index-8 test picks the application server branch.
                    mstrData = CreateServerString(appSapConnector.SystemName,
                                              appSapConnector.Language,
                                              appSapConnector.AppServerAddress,
                                              appSapConnector.Client,
                                              appSapConnector.UserName,
                                              appSapConnector.Password,
                                              appSapConnector.SystemNumber,
                                              String.Empty,
                                              String.Empty);
                    break;

                case SapLogonType.SapMsgServerLogon:
                    SapConnectorMsgServer msgSapConnector = (SapConnectorMsgServer)sapConnector;
                    if (!msgSapConnector.MsgServerAddress.StartsWith(msgSapConnector.RouterString, StringComparison.InvariantCultureIgnoreCase))
                    {
                        msgSapConnector.MsgServerAddress = msgSapConnector.RouterString + msgSapConnector.MsgServerAddress;
                    }
                    // A message server logon writes MsgServerSystemName as the system name and
                    // leaves the application address and system number empty. A nonempty address
                    // at index 8 makes the reader build a message server connector.
                    mstrData = CreateServerString(msgSapConnector.MsgServerSystemName,
                                              msgSapConnector.Language,
                                              String.Empty,
                                              msgSapConnector.Client,
                                              msgSapConnector.UserName,
                                              msgSapConnector.Password,
                                              String.Empty,
                                              msgSapConnector.MsgServerGroup,
                                              msgSapConnector.MsgServerAddress);
                    break;
            }

            // && binds tighter than ||, so this branch runs for EnterprisePortal, or for None with
            // a nonempty EPUrl. Because CreateServerString ended with "<>", the URL lands at index
            // 9 and "EP" at index 10. The Siteminder and Normal branches leave index 9 empty and
            // put their marker at index 10.
            if (sapConnector.EPAuthScheme == EPAuthScheme.EnterprisePortal || sapConnector.EPAuthScheme == EPAuthScheme.None && !string.IsNullOrEmpty(sapConnector.EPUrl))
            {
                mstrData += sapConnector.EPUrl + "<>EP";
            }
            else if (sapConnector.EPAuthScheme == EPAuthScheme.Siteminder)
            {
                mstrData += "<>SITEMINDER";
            }
            else if (sapConnector.EPAuthScheme == EPAuthScheme.None)
            {
                mstrData += "<>Normal";
            }
            // Index 11 is "App" for SapConnectorAppServer instances, subclasses included, and
            // "Msg" for any other connector.
            if (sapConnector is SapConnectorAppServer)
            {
                mstrData += "<>App";
            }
            else
            {
                mstrData += "<>Msg";
            }
            // Indexes 12–16 are SNC mode, partner name, library, own name and quality of
            // protection, in the order PopulateObject reads them back.
            mstrData += "<>" + sapConnector.SNCMode + "<>" + sapConnector.SNCPartnerName + "<>" + sapConnector.SNCLib + "<>" + sapConnector.SNCMyName + "<>" + sapConnector.SNCQop;

            // Index 17 is the literal label and index 18 the scheme's numeric enum value, which
            // the reader parses back with int.TryParse.
            mstrData += "<>EPAuthScheme<>" + Convert.ToInt32(sapConnector.EPAuthScheme).ToString();

            // Only the Siteminder scheme adds index 19, the tagged URL, user and password block.
            if (sapConnector.EPAuthScheme == EPAuthScheme.Siteminder)
            {
                mstrData += CreateSiteMinderString(sapConnector.SMUrl, sapConnector.SMUser, sapConnector.SMPwd);
            }
            // The whole joined payload is encrypted once with the newer key; PopulateObject
            // decrypts it before splitting.
            mstrData = EncryptionHandler.EncryptString(mstrData, ALFManager.EncryptKey);
            mobjLog.Debug("Exiting, GetEncryptedSaveStringV8()");
            return mstrData;
        }

        /// <summary>
        /// Generate encrypted ALF connection string from supplied data table
        /// </summary>
        /// <param name="pdtblConnParams"></param>
        /// <returns></returns>
        public string GetEncryptedSaveStringV8(DataTable pdtblConnParams)
        {
            // Reads only row 0, so an empty table throws here. The row must have every column
            // named below; the SMURL, SMUSER and SMPWD columns are read only for Siteminder.
            // LogonType must hold an integer, because int.Parse throws on anything else. Unlike
            // the object overload, no router prefix is added.
            string lstrData = null;

            DataRow ldrRow = pdtblConnParams.Rows[0];

            // logon type
            SapLogonType lenuLogonType = (SapLogonType)int.Parse(ldrRow["LogonType"].ToString());

            // An unrecognised logon type leaves lstrData null, and the later += steps treat null
            // as empty.
            switch (lenuLogonType)
            {
                case SapLogonType.SapIniLogon:
                    lstrData = CreateServerString(ldrRow["SystemName"].ToString(),
                                              ldrRow["Language"].ToString(),
                                              ldrRow["AppServerAddress"].ToString(),
                                              ldrRow["Client"].ToString(),
                                              ldrRow["UserName"].ToString(),
                                              ldrRow["Password"].ToString(),
                                              ldrRow["SystemNumber"].ToString(),
                                              ldrRow["MsgServerGroup"].ToString(),
                                              ldrRow["MsgServerAddress"].ToString());
                    break;

                case SapLogonType.SapAppServerLogon:
                    lstrData = CreateServerString(ldrRow["SystemName"].ToString(),
                                              ldrRow["Language"].ToString(),
                                              ldrRow["AppServerAddress"].ToString(),
                                              ldrRow["Client"].ToString(),
                                              ldrRow["UserName"].ToString(),
                                              ldrRow["Password"].ToString(),
                                               ldrRow["SystemNumber"].ToString(),
                                               String.Empty,
                                               String.Empty);
                    break;

                case SapLogonType.SapMsgServerLogon:
                    // Message server rows take the system name from the SystemName column, where
                    // the object overload uses MsgServerSystemName.
                    lstrData = CreateServerString(ldrRow["SystemName"].ToString(),
                                               ldrRow["Language"].ToString(),
                                               String.Empty,
                                               ldrRow["Client"].ToString(),
                                               ldrRow["UserName"].ToString(),
                                               ldrRow["Password"].ToString(),
                                               String.Empty,
                                               ldrRow["MsgServerGroup"].ToString(),
                                               ldrRow["MsgServerAddress"].ToString());
                    break;
            }

            // An empty or non-numeric EPAuthScheme cell makes TryParse leave 0. That 0 is both
            // cast to the enum and written at index 18.
            int lenuEPAuthScheme = 0;
            int.TryParse(ldrRow["EPAuthScheme"].ToString(), out lenuEPAuthScheme);
            EPAuthScheme enuAuthScheme = (EPAuthScheme)lenuEPAuthScheme;

            // Only an explicit EnterprisePortal scheme writes the URL. Unlike the object overload,
            // None with a URL takes the Normal branch.
            if (enuAuthScheme == EPAuthScheme.EnterprisePortal)
            {
                string url = ldrRow["EPUrl"].ToString();
                lstrData += url + "<>EP";
            }
            else if (enuAuthScheme == EPAuthScheme.Siteminder)
            {
                lstrData += "<>SITEMINDER";
            }
            else if (enuAuthScheme == EPAuthScheme.None)
            {
                lstrData += "<>Normal";
            }

            // Only the application server logon type writes "App"; ini and message server rows are
            // marked "Msg".
            if (lenuLogonType == SapLogonType.SapAppServerLogon)
            {
                lstrData += "<>App";
            }
            else
            {
                lstrData += "<>Msg";
            }
            // SNC cells are copied as their ToString text, so a boolean SNCMode cell gives "True"
            // or "False", which PopulateObject reads back with Convert.ToBoolean.
            lstrData += "<>" + ldrRow["SNCMode"].ToString() + "<>" + ldrRow["SNCPartnerName"].ToString() + "<>" + ldrRow["SNCLib"].ToString() + "<>" + ldrRow["SNCMyName"].ToString() + "<>" + ldrRow["SNCQop"].ToString();

            lstrData += "<>EPAuthScheme<>" + lenuEPAuthScheme;

            if (enuAuthScheme == EPAuthScheme.Siteminder)
            {
                lstrData += CreateSiteMinderString(
                    ldrRow["SMURL"].ToString(),

                    ldrRow["SMUSER"].ToString(),
                    ldrRow["SMPWD"].ToString());
            }
            lstrData = EncryptionHandler.EncryptString(lstrData, ALFManager.EncryptKey);
            return lstrData;
        }

        /// <summary>
        /// Every field is followed by "&lt;&gt;", the last one too, so the result ends with the
        /// separator and the next appended value starts index 9. Example:
        /// ("SYS","EN","host","100","u","p","00","","") gives
        /// "SYS&lt;&gt;EN&lt;&gt;host&lt;&gt;100&lt;&gt;u&lt;&gt;p&lt;&gt;00&lt;&gt;&lt;&gt;&lt;&gt;".
        /// Values must not contain "&lt;&gt;", since the reader splits on it and every later index
        /// would move.
        /// </summary>
        private string CreateServerString(string pstrSystemName, string pstrLanguage, string pstrAppServerAddress,
            string pstrClient, string pstrUserName, string pstrPassword, string pstrSystemNumber,
            string pstrMsgServerGroup, string pstrMsgServerAddress)
        {
            return pstrSystemName + "<>" + pstrLanguage + "<>" + pstrAppServerAddress + "<>" + pstrClient + "<>"
                + pstrUserName + "<>" + pstrPassword + "<>" + pstrSystemNumber + "<>" + pstrMsgServerGroup + "<>"
                + pstrMsgServerAddress + "<>";
        }
        /// <summary>
        /// Begins with "&lt;&gt;" so the block becomes its own element, index 19, after splitting.
        /// Between the tags only "&gt;&lt;" occurs, never "&lt;&gt;", so the block stays in one
        /// element. The reader finds each value between its opening and closing tags, so a value
        /// must not contain its closing tag.
        /// </summary>
        private string CreateSiteMinderString(string pstrUrl, string pstrUser, string pstrPwd)
        {
            return "<><Siteminder>" +
"<SMURL>" + pstrUrl + "</SMURL>" +
"<SMUSER>" + pstrUser + "</SMUSER>" +
"<SMPWD>" + pstrPwd + "</SMPWD>" +
"</Siteminder>";
        }


        /// <summary>
        /// Read a saved ALF file, decrypt connection data and return logon fields.
        /// </summary>
        /// <param name="pstrFilePath"></param>
        public void GetLogonFieldsFromALF(string pstrFilePath)
        {
            mobjLog.Debug("Entering, GetLogonFieldsFromALF()");

            StreamReader streamReader = null;
            string mstrFileBuffer = string.Empty;

            try
            {
                // A failure to open the file is logged and rethrown as SapConnectorException, with
                // the path and the original message.
                streamReader = File.OpenText(pstrFilePath); // Parse and return the connection parameters.
            }
            catch (Exception ex)
            {
                mobjLog.Error(ex);
                throw new SapConnectorException(String.Format(Resource.SapConnectorResource.IDM_ErrOpeningAlf, pstrFilePath)
                    + Environment.NewLine + Environment.NewLine + ex.Message);
            }

            // Only the first line is read, because Save writes the whole encrypted payload as one
            // line. A null result means the file was empty.
            mstrFileBuffer = streamReader.ReadLine();
            streamReader.Close();

            if (mstrFileBuffer != null)
            {
                try
                {
                    // Any failure in the newer-format parser leads to a second try with the older
                    // layout. The error is raised only if that also fails, and it then carries the
                    // older parser's message.
                    PopulateObject(mstrFileBuffer); // For 7.5
                }
                catch
                {
                    try
                    {
                        PopulateObjectV7(mstrFileBuffer); // For 7.0
                    }
                    catch (Exception ex)
                    {
                        mobjLog.Error("Error in GetLogonFieldsFromALF()", ex);
                        throw new SapConnectorException(Resource.SapConnectorResource.IDM_ErrReadingAlf
                            + Environment.NewLine + Environment.NewLine + ex.Message);
                    }
                }
            }
            else
            {
                // An empty file is reported as corrupt with a plain Exception rather than
                // SapConnectorException.
                throw new Exception(Resource.SapConnectorResource.IDM_Corrupt_ALF);
            }
            mobjLog.Debug("Exiting, GetLogonFieldsFromALF()");
        }

        /// <summary>
        /// Decrypt supplied ALF connection string and return logon fields.
        /// </summary>
        /// <param name="pstrConnectionString"></param>
        public void GetLogonFieldsFromALFString(string pstrConnectionString)
        {
            // Accepts only the newer layout: unlike the file loader, there is no fallback to
            // PopulateObjectV7, so an older-format string ends in the invalid-data exception. The
            // result is placed in SapConnector.
            mobjLog.Debug("Entering, GetLogonFieldsFromALFString()");

            if (pstrConnectionString != null)
            {
                PopulateObject(pstrConnectionString); // For 7.5
            }
            else
            {
                throw new Exception(Resource.SapConnectorResource.IDM_Corrupt_ALF);
            }

            mobjLog.Debug("Exiting, GetLogonFieldsFromALFString()");
        }

        /// <summary>
        /// Decrypt suplied ALF connections string and return data in supplied data table.
        /// </summary>
        /// <param name="pstrConnectionString"></param>
        /// <param name="pdtblConnParams"></param>
        public void GetLogonFieldsFromALFString(string pstrConnectionString, System.Data.DataTable pdtblConnParams)
        {
            // Appends one row to the given table, which must already define the columns
            // PopulateObject writes; the SapConnector property is left unchanged.
            if (pstrConnectionString != null)
            {
                PopulateObject(pstrConnectionString, pdtblConnParams);
            }
            else
                throw new Exception(Resource.SapConnectorResource.IDM_Corrupt_ALF);
        }

        /// <summary>
        /// Save connection data to ALF file
        /// </summary>
        /// <param name="pstrAlfFile"></param>
        /// <param name="pshtAlfVersion"></param>
        public void Save(string pstrAlfFile, short pshtAlfVersion)
        {
            // pshtAlfVersion 1 writes the newer "<>" layout and 2 the older Cipher128 layout. Any
            // other value leaves mstrData null, and WriteLine then writes only a line break.
            mobjLog.Debug("Entering, Save Alf file");

            System.IO.StreamWriter objStreamWriter = null;
            string mstrData = null;

            try
            {
                // The payload is built before the file is created, so an encryption failure leaves
                // any existing file untouched; File.CreateText overwrites an existing file.
                switch (pshtAlfVersion)
                {
                    case 1:
                        mstrData = GetEncryptedSaveStringV8();
                        break;

                    case 2:
                        mstrData = GetEncryptedSaveStringV7();
                        break;
                }

                objStreamWriter = System.IO.File.CreateText(pstrAlfFile);
                objStreamWriter.WriteLine(mstrData);
            }
            catch (System.IO.IOException exIO)
            {
                // I/O errors get a message that names the target path. All other errors, including
                // failures while building the payload, get the generic save-logon message.
                mobjLog.Error(String.Format(Resource.SapConnectorResource.IDM_ErrSavingAlftoPath, pstrAlfFile) + Environment.NewLine + Environment.NewLine + exIO.Message);
                throw new Exception(String.Format(Resource.SapConnectorResource.IDM_ErrSavingAlftoPath, pstrAlfFile)
                + Environment.NewLine + Environment.NewLine + exIO.Message);
            }
            catch (Exception ex)
            {
                mobjLog.Error("Error in save Alf file: " + String.Format(Resource.SapConnectorResource.IDM_ErrMsg, ex.Message));
                throw new Exception(Resource.SapConnectorResource.IDM_ErrSaveLogon + "\n\n"
                    + String.Format(Resource.SapConnectorResource.IDM_ErrMsg, ex.Message));
            }
            finally
            {
                // The writer is closed on every path, so the file handle is released even after an
                // exception.
                if (objStreamWriter != null)
                {
                    objStreamWriter.Close();
                }
                mobjLog.Debug("Exiting, Save Alf file");
            }
        }

        /// <summary>
        /// Returns encrypted connection string
        /// </summary>
        /// <returns></returns>
        public string GetConnectionString()
        {
            // Returns the same encrypted newer-format payload that Save writes for version 1. Any
            // failure is wrapped in an exception with the encrypt-logon message, and the original
            // exception appears only in the log.
            mobjLog.Debug("Entering, AlfManger GetConnectionString");

            try
            {
                return GetEncryptedSaveStringV8();
            }
            catch (Exception ex)
            {
                mobjLog.Error("Error in, AlfManger GetConnectionString: " + String.Format(Resource.SapConnectorResource.IDM_ErrMsg, ex.Message));
                throw new Exception(Resource.SapConnectorResource.IDM_ErrEncryptLogon
                    + "\n\n" + String.Format(Resource.SapConnectorResource.IDM_ErrMsg, ex.Message));
            }
            finally
            {
                mobjLog.Debug("Exiting, AlfManger GetConnectionString");
            }
        }

        /// <summary>
        /// Generate encrypted connection string from supplied data table
        /// </summary>
        /// <returns></returns>
        public string GetConnectionString(DataTable pdtblConnParams)
        {
            // Same wrapping for the DataTable overload; the table rules of
            // GetEncryptedSaveStringV8(DataTable) apply.
            mobjLog.Debug("Entering, AlfManger GetConnectionString");

            try
            {
                return GetEncryptedSaveStringV8(pdtblConnParams);
            }
            catch (Exception ex)
            {
                mobjLog.Error("Error in, AlfManger GetConnectionString: " + String.Format(Resource.SapConnectorResource.IDM_ErrMsg, ex.Message));
                throw new Exception(Resource.SapConnectorResource.IDM_ErrEncryptLogon
                    + "\n\n" + String.Format(Resource.SapConnectorResource.IDM_ErrMsg, ex.Message));
            }
            finally
            {
                mobjLog.Debug("Exiting, AlfManger GetConnectionString");
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Return version 7 encrypted string
        /// </summary>
        /// <returns></returns>
        private string GetEncryptedSaveStringV7()
        {
            // Builds the older layout. Each field, and each fixed literal placed between fields,
            // is hex-encoded by Encrypt and followed by its own separator character, using codes
            // 245 up to 255, then 244 and 243. PopulateObjectV7 finds fields by these separators.
            // Encrypt emits only hex digits, which never equal these codes, so every separator
            // marks exactly one field boundary.
            mobjLog.Debug("Entering, GetEncryptedSaveStringV7()");

            string mstrData = null;

            // Any connector that is not a SapConnectorAppServer is cast to SapConnectorMsgServer,
            // and that cast throws unless it is one; Save's catch then wraps the error.
            if (sapConnector is SapConnectorAppServer)
            {
                SapConnectorAppServer objAppConnect = (SapConnectorAppServer)sapConnector;
                // Application server records leave the two message server slots, before 244 and
                // before 243, as encoded empty strings. PopulateObjectV7 uses that empty address
                // to choose the application server branch.
                mstrData = Encrypt(objAppConnect.SystemName) + ((char)245) +
                    Encrypt("%jumble^dumble$") + ((char)246) +
                    Encrypt(objAppConnect.Language) + ((char)247) +
                    Encrypt(objAppConnect.AppServerAddress) + ((char)248) +
                    Encrypt("dum!#@blejumble#$%!") + ((char)249) +
                    Encrypt("tickw@*ick") + ((char)250) +
                    Encrypt(objAppConnect.Client) + ((char)251) +
                    Encrypt(objAppConnect.UserName) + ((char)252) +
                    Encrypt(objAppConnect.Password) + ((char)253) +
                    Encrypt("win*dip^si!p") + ((char)254) +
                    Encrypt(objAppConnect.SystemNumber) + ((char)255) +
                    Encrypt(String.Empty) + ((char)244) +
                    Encrypt(String.Empty) + ((char)243);
            }
            else
            {
                SapConnectorMsgServer objMsgServerConnect = (SapConnectorMsgServer)sapConnector;

                // Message server records leave the application address slot, before 248, and the
                // system number slot, before 255, empty.
                mstrData = Encrypt(objMsgServerConnect.MsgServerSystemName) + ((char)245) +
                    Encrypt("%jumble^dumble$") + ((char)246) +
                    Encrypt(objMsgServerConnect.Language) + ((char)247) +
                    Encrypt(String.Empty) + ((char)248) +
                    Encrypt("dum!#@blejumble#$%!") + ((char)249) +
                    Encrypt("tickw@*ick") + ((char)250) +
                    Encrypt(objMsgServerConnect.Client) + ((char)251) +
                    Encrypt(objMsgServerConnect.UserName) + ((char)252) +
                    Encrypt(objMsgServerConnect.Password) + ((char)253) +
                    Encrypt("win*dip^si!p") + ((char)254) +
                    Encrypt(String.Empty) + ((char)255) +
                    Encrypt(objMsgServerConnect.MsgServerGroup) + ((char)244) +
                    Encrypt(objMsgServerConnect.MsgServerAddress) + ((char)243);
            }

            // The separated, hex-encoded record is then encrypted as a whole with the older key;
            // PopulateObjectV7 undoes this step first.
            Cipher128 McipCipher128 = new Cipher128();
            mstrData = McipCipher128.Crypt(mstrData, McstrALFKey);

            mobjLog.Debug("Exiting, GetEncryptedSaveStringV7()");
            return mstrData;
        }


        /// <summary>
        /// Parsing and populate v7 ALF object to sapConnector object
        /// </summary>
        /// <param name="pstrFileBuffer"></param>
        private void PopulateObjectV7(string pstrFileBuffer)
        {
            mobjLog.Debug("Entering, PopulateObjectV7()");

            try
            {
                int intStartPos = 0;
                int intEndPos = 0;

                Cipher128 McipCipher128 = new Cipher128();
                // Decrypts with the same Cipher128 key that GetEncryptedSaveStringV7 used, before
                // any separator is searched for.
                pstrFileBuffer = McipCipher128.Decrypt(pstrFileBuffer, McstrALFKey);

                // Each field is the text between its preceding and following separator. The start
                // is one past the first separator and the length is the gap to the second. For
                // example, 244 at index 40 and 243 at 52 give Substring(41, 11), the hex of the
                // message server address.
                intStartPos = (pstrFileBuffer.IndexOf((char)244, 0) + 1);
                intEndPos = (pstrFileBuffer.IndexOf((char)243, 0));

                string mstrMsgServerAddress = Decrpyt(pstrFileBuffer.Substring(intStartPos, intEndPos - intStartPos));

                // A nonempty message server address selects a message server connector; otherwise
                // the record is read as an application server record.
                if (mstrMsgServerAddress.Length > 0)
                {
                    //Message Server
                    sapConnector = new SapConnectorMsgServer();

                    SapConnectorMsgServer objMsgServerConnector = (SapConnectorMsgServer)sapConnector;

                    objMsgServerConnector.MsgServerAddress = Decrpyt(pstrFileBuffer.Substring(intStartPos, intEndPos - intStartPos));

                    // The message server group is the slot between separators 255 and 244.
                    intStartPos = (pstrFileBuffer.IndexOf((char)255, 0) + 1);
                    intEndPos = (pstrFileBuffer.IndexOf((char)244, 0));
                    objMsgServerConnector.MsgServerGroup = Decrpyt(pstrFileBuffer.Substring(intStartPos, intEndPos - intStartPos));

                    // The system name has no leading separator. With start fixed at 1 and end one
                    // past 245, Substring(0, index of 245) takes everything before it; for
                    // example, 245 at 6 gives Substring(0, 6).
                    intStartPos = 1;
                    intEndPos = (pstrFileBuffer.IndexOf((char)245, 0) + 1);
                    objMsgServerConnector.MsgServerSystemName = Decrpyt(pstrFileBuffer.Substring(intStartPos - 1, intEndPos - intStartPos));
                }
                else
                {
                    // App Server
                    sapConnector = new SapConnectorAppServer();

                    SapConnectorAppServer objAppServerConnector = (SapConnectorAppServer)sapConnector;

                    // The address lies between 247 and 248 and the system number between 254 and
                    // 255, in the writer's order.
                    intStartPos = (pstrFileBuffer.IndexOf((char)247, 0) + 1);
                    intEndPos = (pstrFileBuffer.IndexOf((char)248, 0));
                    objAppServerConnector.AppServerAddress = Decrpyt(pstrFileBuffer.Substring(intStartPos, intEndPos - intStartPos));

                    intStartPos = (pstrFileBuffer.IndexOf((char)254, 0) + 1);
                    intEndPos = (pstrFileBuffer.IndexOf((char)255, 0));
                    objAppServerConnector.SystemNumber = Decrpyt(pstrFileBuffer.Substring(intStartPos, intEndPos - intStartPos));
                }

                // SystemName is set on the base connector for both record kinds, so message server
                // records carry it in addition to MsgServerSystemName.
                intStartPos = 1;
                intEndPos = (pstrFileBuffer.IndexOf((char)245, 0) + 1);

                sapConnector.SystemName = Decrpyt(pstrFileBuffer.Substring(intStartPos - 1, intEndPos - intStartPos));

                intStartPos = (pstrFileBuffer.IndexOf((char)246, 0) + 1);
                intEndPos = (pstrFileBuffer.IndexOf((char)247, 0));
                sapConnector.Language = Decrpyt(pstrFileBuffer.Substring(intStartPos, intEndPos - intStartPos));

                // Client, user name and password are the slots between 250/251, 251/252 and
                // 252/253; the fixed literal slots in between are skipped.
                intStartPos = (pstrFileBuffer.IndexOf((char)250, 0) + 1);
                intEndPos = (pstrFileBuffer.IndexOf((char)251, 0));
                sapConnector.Client = Decrpyt(pstrFileBuffer.Substring(intStartPos, intEndPos - intStartPos));

                intStartPos = (pstrFileBuffer.IndexOf((char)251, 0) + 1);
                intEndPos = (pstrFileBuffer.IndexOf((char)252, 0));
                sapConnector.UserName = Decrpyt(pstrFileBuffer.Substring(intStartPos, intEndPos - intStartPos));

                intStartPos = (pstrFileBuffer.IndexOf((char)252, 0) + 1);
                intEndPos = (pstrFileBuffer.IndexOf((char)253, 0));
                sapConnector.Password = Decrpyt(pstrFileBuffer.Substring(intStartPos, intEndPos - intStartPos));

                // The older layout stores no EP or SNC data, so these settings are set explicitly
                // to their off values.
                sapConnector.EPUrl = string.Empty;
                sapConnector.EPLogonUsing = EPLogonUsing.None;
                sapConnector.EPAuthScheme = EPAuthScheme.None;

                // SNC default properties for V7 file format
                sapConnector.SNCMode = false;
                sapConnector.SNCPartnerName = string.Empty;
                sapConnector.SNCLib = string.Empty;
                sapConnector.SNCMyName = string.Empty;
                sapConnector.SNCQop = 0;
            }
            catch (Exception ex)
            {
                // Any parse failure, such as a missing separator that gives a negative length or
                // bad hex, is logged and rethrown as a generic invalid-data exception.
                mobjLog.Error("Error in PopulateObjectV7(): " + Resource.SapConnectorResource.IDS_InvalidData, ex);
                throw new Exception(Resource.SapConnectorResource.IDS_InvalidData);
            }

            mobjLog.Debug("Exiting, PopulateObjectV7()");
        }

        /// <summary>
        /// Parsing and populate ALF object to sapConnector object
        /// </summary>
        /// <param name="pstrFileBuffer"></param>
        private void PopulateObject(string pstrFileBuffer)
        {
            mobjLog.Debug("Entering, PopulateObject()");

            try
            {
                // decrypt the contents of the ALF data.
                pstrFileBuffer = EncryptionHandler.DecryptString(pstrFileBuffer, ALFManager.EncryptKey);

                // StringSplitOptions.None keeps empty entries, so positions stay fixed and empty
                // fields, such as a missing system number, remain "" at their index.
                string[] mstrDataArray = pstrFileBuffer.Split(new string[] { "<>" }, StringSplitOptions.None);

                // Index 8 is the message server address; a nonempty value means a message server
                // record.
                if (mstrDataArray[8].Length > 0)
                {
                    sapConnector = new SapConnectorMsgServer();

                    SapConnectorMsgServer objMsgServerConnect = (SapConnectorMsgServer)sapConnector;

                    objMsgServerConnect.MsgServerGroup = mstrDataArray[7];
                    objMsgServerConnect.MsgServerAddress = mstrDataArray[8];
                    objMsgServerConnect.MsgServerSystemName = mstrDataArray[0];
                }
                else
                {
                    sapConnector = new SapConnectorAppServer();
                    SapConnectorAppServer objAppServerConnect = (SapConnectorAppServer)sapConnector;
                    objAppServerConnect.AppServerAddress = mstrDataArray[2];
                    objAppServerConnect.SystemNumber = mstrDataArray[6];
                }

                // Index 0 also goes to SystemName for both kinds, and indexes 1, 3, 4 and 5 are
                // language, client, user and password.
                sapConnector.SystemName = mstrDataArray[0];
                sapConnector.Language = mstrDataArray[1];
                sapConnector.Client = mstrDataArray[3];
                sapConnector.UserName = mstrDataArray[4];
                sapConnector.Password = mstrDataArray[5];
                // The scheme and logon method start at None and are raised only if later indexes
                // call for it.
                sapConnector.EPAuthScheme = EPAuthScheme.None;
                sapConnector.EPLogonUsing = EPLogonUsing.None;

                // A nonempty EP URL at index 9 means Credentials when a user name is stored and
                // SPNego when the user name is empty.
                if (mstrDataArray.Length > 9)
                {
                    sapConnector.EPUrl = mstrDataArray[9];
                    if (sapConnector.EPUrl.Length > 0)
                    {
                        if (sapConnector.UserName.Length > 0)
                        {
                            sapConnector.EPLogonUsing = EPLogonUsing.Credentials;
                        }
                        else
                        {
                            sapConnector.EPLogonUsing = EPLogonUsing.SPNego;
                        }
                    }
                }

                // Strings made by GetEncryptedSaveStringV8 have at least 19 elements, so indexes
                // 12–18 exist for them. A nonempty partner name turns SNC on whatever index 12
                // says.
                if (mstrDataArray.Length > 12)
                {
                    sapConnector.SNCMode = System.Convert.ToBoolean(mstrDataArray[12]);
                    sapConnector.SNCPartnerName = mstrDataArray[13];

                    if (!String.IsNullOrEmpty(mstrDataArray[13]))
                    {
                        sapConnector.SNCMode = true;
                    }
                    sapConnector.SNCLib = mstrDataArray[14];
                    sapConnector.SNCMyName = mstrDataArray[15];
                    short x;
                    x = 0;
                    // A quality-of-protection value that doesn't parse falls back to 0.
                    short.TryParse(mstrDataArray[16], out x);
                    sapConnector.SNCQop = x;

                    // If SNC value is True and QOP values is Value NONE (default is 9) then blank SNC field values.
                    // This will prevent the SNC field values to be set for the silent logon.
                    if (sapConnector.SNCMode == true && sapConnector.SNCQop == 0)
                    {
                        sapConnector.SNCPartnerName = string.Empty;
                        sapConnector.SNCLib = string.Empty;
                        sapConnector.SNCMyName = string.Empty;
                        // Blanking happens only when SNC ends up on with quality 0; the DataTable
                        // variant stores 9 in that case instead.
                        sapConnector.SNCQop = 0;
                    }
                }

                if (mstrDataArray.Length > 17)
                {
                    int x = 0;
                    // Index 17 holds only the label; the scheme number is at 18 and a Siteminder
                    // block at 19.
                    int.TryParse(mstrDataArray[18], out x);
                    sapConnector.EPAuthScheme = (EPAuthScheme)x;
                    if (sapConnector.EPAuthScheme == EPAuthScheme.Siteminder)
                    {
                        // Each value is the text between its tags, starting at the opening tag's
                        // index plus its length. In "<Siteminder><SMURL>abc</SMURL>...", <SMURL>
                        // sits at 12, so the start is 19; </SMURL> sits at 22, giving
                        // Substring(19, 3) = "abc".
                        string data = mstrDataArray[19];
                        int sidx = -1;
                        int eidx = -1;

                        sidx = data.IndexOf("<SMURL>") + "<SMURL>".Length;
                        eidx = data.IndexOf("</SMURL>");
                        sapConnector.SMUrl = data.Substring(sidx, eidx - sidx);

                        sidx = data.IndexOf("<SMUSER>") + "<SMUSER>".Length;

                        eidx = data.IndexOf("</SMUSER>");
                        sapConnector.SMUser = data.Substring(sidx, eidx - sidx);

                        sidx = data.IndexOf("<SMPWD>") + "<SMPWD>".Length;
                        eidx = data.IndexOf("</SMPWD>");
                        sapConnector.SMPwd = data.Substring(sidx, eidx - sidx);
                        // Siteminder logon clears the SNC settings read earlier, but SNCMode keeps
                        // the value taken from index 12.
                        sapConnector.SNCPartnerName = string.Empty;
                        sapConnector.SNCLib = string.Empty;
                        sapConnector.SNCMyName = string.Empty;
                        sapConnector.SNCQop = 0;
                    }
                }

                // This runs after index 18 is read, so an explicit scheme is kept; only None
                // combined with a URL becomes EnterprisePortal.
                if (sapConnector.EPAuthScheme == EPAuthScheme.None && sapConnector.EPUrl.Length > 0)
                {
                    // Old format ALF. To not break silent logon we'll use EP when we see an EP URL.
                    sapConnector.EPAuthScheme = EPAuthScheme.EnterprisePortal;
                }
            }
            catch (Exception ex)
            {
                // All parse errors, including indexes past the end of a short array, become one
                // invalid-data exception; the original appears only in the log.
                mobjLog.Error("Error in PopulateObject(): " + Resource.SapConnectorResource.IDS_InvalidData, ex);
                throw new Exception(Resource.SapConnectorResource.IDS_InvalidData);
            }
            mobjLog.Debug("Exiting, PopulateObject()");
        }

        /// <summary>
        /// Parsing and populate ALF object to  pdtblConnParams data table
        /// </summary>
        /// <param name="pstrFileBuffer"></param>
        /// <param name="pdtblConnParams"></param>
        private void PopulateObject(string pstrFileBuffer, System.Data.DataTable pdtblConnParams)
        {
            try
            {
                // Same decryption and split as the object variant. The row is filled first and
                // added to the table only at the end, so a parse failure leaves the table
                // unchanged.
                pstrFileBuffer = EncryptionHandler.DecryptString(pstrFileBuffer, ALFManager.EncryptKey);

                string[] mstrDataArray = pstrFileBuffer.Split(new string[] { "<>" }, StringSplitOptions.None);

                DataRow dtrow = pdtblConnParams.NewRow();

                // Message server logon
                if (mstrDataArray[8].Length > 0)
                {
                    // Message server rows get the message server LogonType and application server
                    // rows the application server type; reading never yields the ini type.
                    dtrow["MsgServerGroup"] = mstrDataArray[7];
                    dtrow["MsgServerAddress"] = mstrDataArray[8];
                    dtrow["SystemName"] = mstrDataArray[0];
                    dtrow["LogonType"] = (int)SapLogonType.SapMsgServerLogon;
                }
                else
                {
                    dtrow["AppServerAddress"] = mstrDataArray[2];
                    dtrow["SystemNumber"] = mstrDataArray[6];
                    dtrow["LogonType"] = (int)SapLogonType.SapAppServerLogon;
                }

                // SystemId and SystemName both receive index 0.
                dtrow["SystemId"] = mstrDataArray[0];
                dtrow["SystemName"] = mstrDataArray[0];
                dtrow["Language"] = mstrDataArray[1];
                dtrow["Client"] = mstrDataArray[3];
                dtrow["UserName"] = mstrDataArray[4];
                dtrow["Password"] = mstrDataArray[5];

                // EPLogonUsing defaults to 0. With an EP URL it becomes 1 when a user name is
                // stored and 2 when it is not, the same test the object variant uses.
                dtrow["EPLogonUsing"] = 0;
                if (mstrDataArray.Length > 9)
                {
                    dtrow["EPUrl"] = mstrDataArray[9];
                    if (mstrDataArray[9].Length > 0)
                    {
                        if (mstrDataArray[4].Length > 0)
                        {
                            dtrow["EPLogonUsing"] = 1;
                        }
                        else
                        {
                            dtrow["EPLogonUsing"] = 2;
                        }
                    }
                }

                if (mstrDataArray.Length > 12)
                {
                    dtrow["SNCMode"] = Convert.ToBoolean(mstrDataArray[12]);
                    dtrow["SNCPartnerName"] = mstrDataArray[13];

                    if (!String.IsNullOrEmpty(mstrDataArray[13]))
                    {
                        dtrow["SNCMode"] = true;
                    }
                    dtrow["SNCLib"] = mstrDataArray[14];
                    dtrow["SNCMyName"] = mstrDataArray[15];
                    short x = 0;
                    short.TryParse(mstrDataArray[16], out x);
                    dtrow["SNCQop"] = x;

                    // VB Legacy code: If connection string has SNC check box selected with ”QOP NONE” value then SNCQop should be set to ‘9’ 
                    if (Convert.ToBoolean(mstrDataArray[12]) && x == 0)
                    {
                        // Unlike the object variant, which blanks the SNC fields here, this keeps
                        // partner name, library and own name. The test reads the flag from index
                        // 12 alone, so a partner name without the flag doesn't trigger it, even
                        // though SNCMode was set true above.
                        dtrow["SNCQop"] = 9;
                    }

                }

                if (mstrDataArray.Length > 17)
                {
                    int x = 0;
                    int.TryParse(mstrDataArray[18], out x);
                    // The EPAuthScheme column gets the raw parsed number, and text that doesn't
                    // parse gives 0.
                    dtrow["EPAuthScheme"] = x;

                    if ((EPAuthScheme)x == EPAuthScheme.Siteminder)
                    {
                        string data = mstrDataArray[19];
                        int sidx = -1;
                        int eidx = -1;

                        sidx = data.IndexOf("<SMURL>") + "<SMURL>".Length;
                        eidx = data.IndexOf("</SMURL>");
                        // Siteminder values use the same tag search as the object variant, but the
                        // SNC columns are not cleared here.
                        dtrow["SMURL"] = data.Substring(sidx, eidx - sidx);

                        sidx = data.IndexOf("<SMUSER>") + "<SMUSER>".Length;

                        eidx = data.IndexOf("</SMUSER>");
                        dtrow["SMUser"] = data.Substring(sidx, eidx - sidx);

                        sidx = data.IndexOf("<SMPWD>") + "<SMPWD>".Length;
                        eidx = data.IndexOf("</SMPWD>");
                        dtrow["SMPWD"] = data.Substring(sidx, eidx - sidx);
                    }

                }

                // Rows.Add checks the table's constraints, and a violation is caught below like
                // any parse error.
                pdtblConnParams.Rows.Add(dtrow);
            }
            catch
            {
                // The bare catch replaces the original exception with the invalid-data message
                // and, unlike the object variant, logs nothing.
                throw new Exception(Resource.SapConnectorResource.IDS_InvalidData);
            }
        }

        /// <summary>
        /// Decrypt supplied string
        /// </summary>
        /// <param name="pstrValue"></param>
        /// <returns></returns>
        private static string Decrpyt(string pstrValue)
        {
            mobjLog.Debug("Entering, Decrpyt()");
            string mstrDecrypt = string.Empty;

            // Reverses Encrypt: it reads two hex digits at a time and puts each character in
            // front, undoing Encrypt's reversal. For example, "4241" gives 0x42 'B', then 0x41 'A'
            // in front, so "AB". The round trip holds only for character codes 16–255, which
            // Encrypt writes as exactly two digits; an odd-length input makes Substring throw.
            pstrValue = pstrValue.Trim();

            for (int intLoopCounter = 0; intLoopCounter < pstrValue.Length; intLoopCounter += 2)
            {
                mstrDecrypt = Convert.ToChar(Convert.ToInt32(pstrValue.Substring(intLoopCounter, 2), 16)) + mstrDecrypt;
            }

            mobjLog.Debug("Exiting, Decrpyt()");
            return mstrDecrypt;
        }

        private static bool CheckString(string pstrData, string pstrStringType)
        {
            mobjLog.Debug("Entering, CheckString()");

            int intLoopCounter = 0;
            int intCheck = 0;

            try
            {
                switch (pstrStringType.Trim().ToUpperInvariant())
                {
                    case "NUMBER":
                        for (intLoopCounter = 0; intLoopCounter < pstrData.Length; intLoopCounter++)
                        {
                            intCheck = Convert.ToInt32(pstrData.Substring(intLoopCounter, 1));
                        }
                        break;

                    case "STRING":
                        for (intLoopCounter = 0; intLoopCounter < pstrData.Length; intLoopCounter++)
                        {
                            intCheck = Convert.ToInt32(pstrData[intLoopCounter]);
                            if (!((intCheck >= 65 && intCheck <= 90) || (intCheck >= 97 && intCheck <= 122)))
                            {
                                return false;
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                mobjLog.Error("Error in CheckString()", ex);
                throw new Exception(ex.Message);
            }

            mobjLog.Debug("Exiting, CheckString()");
            return true;
        }

        /// <summary>
        /// Encrypt supplied string and return encrytped string
        /// </summary>
        /// <param name="pstrValue"></param>
        /// <returns></returns>
        private static string Encrypt(string pstrValue)
        {
            mobjLog.Debug("Entering, Encrypt()");

            string mstrEncrypt = string.Empty;

            // Walks the trimmed string from last character to first, appending each code in
            // uppercase hex without padding; for example, "AB" gives "4241". Leading and trailing
            // spaces are dropped, so values come back trimmed.
            pstrValue = pstrValue.Trim();
            for (int intLoopCounter = pstrValue.Length - 1; intLoopCounter >= 0; intLoopCounter--)
            {
                mstrEncrypt = mstrEncrypt + Convert.ToInt16(Convert.ToChar(pstrValue.Substring(intLoopCounter, 1))).ToString("X");
            }

            mobjLog.Debug("Exiting, Encrypt()");
            return mstrEncrypt;
        }
        #endregion
    }
}
