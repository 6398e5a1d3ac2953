// Stand-in for the outside library HubKey.Net.FrontPageRPC (not served by any registry): only the
// event-args types that the FrontPage RPC event handlers in 002_Talberen name, each carrying the
// data of its framework base class.
using System;
using System.ComponentModel;

namespace HubKey.Net.FrontPageRPC
{
    public class MoveDocumentsCompletedEventArgs : AsyncCompletedEventArgs
    {
        public MoveDocumentsCompletedEventArgs(Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState) { }
    }

    public class RemoveDocumentsCompletedEventArgs : AsyncCompletedEventArgs
    {
        public RemoveDocumentsCompletedEventArgs(Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState) { }
    }

    public class UploadDocumentCompletedEventArgs : AsyncCompletedEventArgs
    {
        public UploadDocumentCompletedEventArgs(Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState) { }
    }

    public class UploadDocumentsCompletedEventArgs : AsyncCompletedEventArgs
    {
        public UploadDocumentsCompletedEventArgs(Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState) { }
    }

    public class MoveProgressChangedEventArgs : ProgressChangedEventArgs
    {
        public MoveProgressChangedEventArgs(int progressPercentage, object userState)
            : base(progressPercentage, userState) { }
    }

    public class RemoveProgressChangedEventArgs : ProgressChangedEventArgs
    {
        public RemoveProgressChangedEventArgs(int progressPercentage, object userState)
            : base(progressPercentage, userState) { }
    }

    public class UploadProgressChangedEventArgs : ProgressChangedEventArgs
    {
        public UploadProgressChangedEventArgs(int progressPercentage, object userState)
            : base(progressPercentage, userState) { }
    }

    public class UploadDocumentRequestedEventArgs : EventArgs
    {
    }

    public class UploadDocumentsRequestedEventArgs : EventArgs
    {
    }
}
