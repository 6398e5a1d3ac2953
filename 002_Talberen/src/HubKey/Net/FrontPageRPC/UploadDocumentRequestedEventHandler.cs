namespace HubKey.Net.FrontPageRPC {
    
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A <see cref="UploadDocumentRequestedEventArgs"/> that contains the event data.</param>
    public delegate void UploadDocumentRequestedEventHandler(object sender, UploadDocumentRequestedEventArgs e);
}
