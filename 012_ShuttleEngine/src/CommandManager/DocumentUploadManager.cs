using System;
using System.ServiceModel;
using System.Collections;
using System.Linq;

using ShuttleEngine.CommandManager;
using ShuttleEngine.ShuttleFile;
using ShuttleEngine.AppOptions;
using System.Windows.Forms;

namespace ShuttleEngine.CommandManager
{
    /// <summary>
    /// Process-wide singleton that adds and removes the document upload command in a command list.
    /// </summary>
    public class DocumentUploadManager
    {
        private static DocumentUploadManager objDocUploadManager;
        private static readonly object lockobject = new object();

        /// <summary>
        /// Private default constructor for singleton implementation
        /// </summary>
        private DocumentUploadManager()
        {
        }

        /// <summary>
        /// Singleton implementation of Document upload manager
        /// </summary>
        /// <returns>returns single instance of DocumentUploadManager</returns>
        public static DocumentUploadManager Instance
        {
            get
            {
                lock (lockobject)
                {
                    if (objDocUploadManager == null)
                    {
                        objDocUploadManager = new DocumentUploadManager();
                    }
                    return objDocUploadManager;
                }
            }
            // The setter only takes effect while no instance exists yet; after that it is silently
            // ignored.
            set
            {
                lock (lockobject)
                {
                    if (objDocUploadManager == null)
                    {
                        objDocUploadManager = value;
                    }
                }
            }
        }

        /// <summary>
        /// Add the Document upload command, with its header and attachment location
        /// fields, to the command list below the run mode (or log column) command.
        /// </summary>
        /// <param name="pobjCommandList">Command list</param>
        /// <param name="pstrTxCode">Transaction code</param>
        public bool AddDocumentUploadCommands(ArrayList pobjCommandList, string pstrTxCode)
        {
            // Clone keeps the inserted header and location fields out of the shared rule object. A
            // null result from GetDocumentUploadObjectForTCode returns false before Clone is called.
            DocumentUploadObject docRule = ApplicationOptions.Instance.ShuttleRule.GetDocumentUploadObjectForTCode(pstrTxCode);
            if (docRule == null)
                return false;
            DocumentUploadObject docObject = docRule.Clone();

            // add header
            DocField docFldHeader = new DocField { Name = DocumentUploadCmd.DocHeaderName, Description = DocumentUploadCmd.DocHeaderDesc };

            // add attachment location
            DocField docFldAttachmentLoc = new DocField { Name = DocumentUploadCmd.AttachmentLocName, Description = DocumentUploadCmd.AttachmentLocDesc };

            // adjust fields
            docObject.ObjectFields.Insert(0, docFldHeader);
            // Header first and location last: GetMapperRows shows the fields in this order.
            docObject.ObjectFields.Add(docFldAttachmentLoc);

            if (docObject == null)
                return false;

            // get the index of the run mode command in list
            int docIndex = pobjCommandList.IndexOf(new RunMode());

            // If neither RunMode nor LogCol is present, the index stays -1, and the increment
            // below puts the command at position 0.
            if (docIndex == -1)
            {
                docIndex = pobjCommandList.IndexOf( new LogCol() );
            }

            //increment the index by 1 to put the document upload command below it.
            docIndex++;

            pobjCommandList.Insert(docIndex, new DocumentUploadCmd(docObject));

            return true;

        } // AddDocumentUploadCommands

        /// <summary>
        /// Remove doc upload command from the given command list
        /// </summary>
        /// <param name="pobjCommandList"> Command list</param>
        public void RemoveDocumentUploadCommands(ArrayList pobjCommandList)
        {
            // Matches by type alone (see DocumentUploadCmd.Equals), so only the first such command
            // is removed.
            int intIndex = pobjCommandList.IndexOf(new DocumentUploadCmd());
            // if -1, means doc upload command is not there
            if (intIndex > -1)
                pobjCommandList.RemoveAt(intIndex);
        } // RemoveDocumentUploadCommands

        /// <summary>
        /// This concatenates all the field values and returns them as 
        /// a single string
        /// </summary>
        /// <param name="pobjDocObject">Document upload object with Fields</param>
        /// <returns></returns>
        public string GetObjectKeyFromValues(DocumentUploadObject pobjDocObject)
        {
            // Joins field values in list order, skipping the header and location fields. Example:
            // values "123" and "AB" with padding on and length 6 give "000123AB".
            string strFinalKey = string.Empty;
            string strCalc = string.Empty;
            long lngVal;
            foreach (DocField field in pobjDocObject.ObjectFields)
            {
                if (!field.Name.Equals(DocumentUploadCmd.AttachmentLocName, System.StringComparison.InvariantCultureIgnoreCase)
                    && !field.Name.Equals(DocumentUploadCmd.DocHeaderName, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    strCalc = field.Value;
                    if (field.PaddingEnabled)
                    {
                        lngVal = 0;
                        // Only numbers that do not already start with '0' are padded, so "0123"
                        // stays as it is. PadLeft does not cut values longer than FieldLength.
                        if (long.TryParse(strCalc, out lngVal) && !strCalc.StartsWith("0"))
                        {
                            strCalc = strCalc.PadLeft(field.FieldLength, '0');
                        }
                    }
                    strFinalKey += strCalc;

                }

            }

            return strFinalKey;
        }
    }
}
