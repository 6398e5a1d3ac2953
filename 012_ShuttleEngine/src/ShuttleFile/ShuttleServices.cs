using System;
using System.Collections;
using System.IO.Compression;
using System.Windows.Forms;
using System.ServiceModel;
using log4net;
using Google.GData.Client;
using Google.GData.Extensions;
using Google.GData.Spreadsheets;
using Google.GData.Documents;
using ShuttleEngine.AppOptions;

namespace ShuttleEngine.ShuttleFile
{
    /// <summary>
    /// Structure of a single run log message
    /// </summary>
    public class RunLogStructure
    {
        /// <summary>
        /// Message class
        /// </summary>
        public string MsgID
        {
            // Plain holder for one message returned from a run; every field is a string and may be
            // null.
            get;
            set;
        }

        /// <summary>
        /// Message number
        /// </summary>
        public string MsgNo
        {
            get;
            set;
        }

        /// <summary>
        /// Message variable 1
        /// </summary>
        public string MsgV1
        {
            get;
            set;
        }

        /// <summary>
        /// Message variable 2
        /// </summary>
        public string MsgV2
        {
            get;
            set;
        }

        /// <summary>
        /// Message variable 3
        /// </summary>
        public string MsgV3
        {
            get;
            set;
        }

        /// <summary>
        /// Message variable 4
        /// </summary>
        public string MsgV4
        {
            get;
            set;
        }

        /// <summary>
        /// Message type
        /// </summary>
        public string MsgTY
        {
            get;
            set;
        }

        /// <summary>
        /// Message text
        /// </summary>
        public string MsgTX
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Internal class for storing all the shuttle execution values
    /// </summary>
    [Serializable]
    internal class ShuttleSnapShot
    {
        /// <summary>
        /// Command list values
        /// </summary>
        public ArrayList ObjCommandList
        {
            // The snapshot is marked Serializable, so every value stored in these lists must
            // itself be serializable for the snapshot to be saved.
            get { return mobjCommandList; }
            set { mobjCommandList = value; }
        }

        /// <summary>
        /// Syntax error collection
        /// </summary>
        public ArrayList ObjSyntaxError
        {
            get { return mobjSyntaxError; }
            set { mobjSyntaxError = value; }
        }

        /// <summary>
        /// Was there a change made from the last save/made from a blank shuttle to the current status
        /// </summary>
        public bool BlnDataChanged
        {
            // Set when the script changes after the last save or since a blank shuttle was
            // started.
            get { return mblnDataChanged; }
            set { mblnDataChanged = value; }
        }

        /// <summary>
        /// Was there a change made from the last save/made from a blank shuttle to the current status in the Mapper
        /// </summary>
        public bool BlnMapperDataChanged
        {
            // Tracks changes in the Mapper separately from BlnDataChanged, so each flag can be
            // cleared on its own.
            get { return mblnMapperDataChanged; }
            set { mblnMapperDataChanged = value; }
        }

        /// <summary>
        /// Script file path (without exe extension)
        /// </summary>
        public string StrFileName
        {
            get { return mstrFileName; }
            set { mstrFileName = value; }
        }

        #region Private Variables
        private bool mblnDataChanged;
        private bool mblnMapperDataChanged;
        /// <summary>
        /// Starts empty rather than null so a new snapshot has a usable file name.
        /// </summary>
        private string mstrFileName = string.Empty;
        private ArrayList mobjCommandList;
        private ArrayList mobjSyntaxError;
        #endregion
    }
}
