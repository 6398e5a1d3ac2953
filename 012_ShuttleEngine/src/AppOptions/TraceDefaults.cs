/*
 * Holds the trace switches and the trace file path. Both switches start false, SapTraceOn as an
 * auto-property. The file path is built from the user's Personal folder for every new instance and
 * can be replaced through its setter without checks.
 */
namespace ShuttleEngine.AppOptions
{
    using System;

    public sealed class TraceDefaults
    {
        private bool _appTraceOn;
        private string _fileUploadedData = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\TalbeRen\\TRANSACTION\\Trace\\Tx8_UploadedData.txt";

        public string File_UploadedData
        {
            get
            {
                return this._fileUploadedData;
            }
            set
            {
                this._fileUploadedData = value;
            }
        }

        public bool AppTraceOn
        {
            get
            {
                return this._appTraceOn;
            }
            set
            {
                this._appTraceOn = value;
            }
        }

        public bool SapTraceOn { get; set; }
    }
}
