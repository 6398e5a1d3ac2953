using System;
using System.Windows.Forms;
using Google.GData.Client;
using Google.GData.Spreadsheets;
using ShuttleEngine.AppOptions;
using ShuttleEngine.CommandManager;
using static ShuttleEngine.ShuttleFile.TxScript;
using ShuttleEngine.UtilityFiles;

namespace ShuttleEngine.DataSources
{
    public static class DataSourceFactory
    {

        /// <summary>
        /// Maps a numeric data-set type to a concrete data source. 0 is Excel, 1 Access, 2 XML
        /// forms, 3 online spreadsheet, and any other value falls back to the COM Excel handler.
        /// The Google service is used only for type 3. Excel automation is a stand-in here, so the
        /// COM Excel handler is the SpreadsheetGear one, as for a web service call.
        /// </summary>
        public static IDataSourceManager GetDataSourceObject(short mDataSetType, bool mUseComObjectOnly, string mTxRfilename, GoogleService objGoogleService)
        {
            IDataSourceManager objDS = null;
            switch (mDataSetType)
            {
                case 0:

                    // The COM Excel handler is chosen only when spreadsheet-based Excel is off in
                    // the options or the caller demands COM. A web service call still gets the
                    // SpreadsheetGear handler, so COM Excel is never used from a web service.
                    if ((!ApplicationOptions.Instance.DataSourceDefaults.ExcelviaSpreadsheet || mUseComObjectOnly))
                    {
                        if (ApplicationOptions.Instance.IsWebServiceCall == false)
                        {

                            objDS = new SpreadSheetGear(mTxRfilename);


                        }
                        else
                        {
                            objDS = new SpreadSheetGear(mTxRfilename);
                        }
                    }
                    else
                    {
                        objDS = new SpreadSheetGear(mTxRfilename);
                    }
                    break;
                case 1:
                    // Access, XML forms and the online spreadsheet throw for ProServer and any
                    // edition ranked above it. This check runs before a handler is constructed.
                    if (TxApp.ApplicationEdition >= TxApp.Edition.ProServer)
                        throw new Exception(Resource.ShuttleResource.IDS_MapToAccess);
                    objDS = new MsAccess(ref mTxRfilename);
                    break;
                case 2:
                    if (TxApp.ApplicationEdition >= TxApp.Edition.ProServer)
                        throw new Exception(Resource.ShuttleResource.IDS_MapToXmlForm);
                    objDS = new XmlForms(ref mTxRfilename);
                    break;
                case 3:
                    if (TxApp.ApplicationEdition >= TxApp.Edition.ProServer)
                        throw new Exception(Resource.ShuttleResource.IDS_MapToGoogleSpreadsheetForm);
                    // A null service is rejected here rather than being handed to the constructor.
                    if (objGoogleService == null)
                        throw new DataSourceException("Google service has not initialized.");
                    objDS = new GoogleSpreadSheet(mTxRfilename, objGoogleService);
                    break;
                default:
                    objDS = new SpreadSheetGear(mTxRfilename);
                    break;
            }
            return objDS;
        }

    }



}
