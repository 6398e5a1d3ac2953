namespace HubKey.Net.FrontPageRPC {
    
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A <see cref="UploadDocumentsRequestedEventArgs"/> that contains the event data.</param>
    public delegate void UploadDocumentsRequestedEventHandler(object sender, UploadDocumentsRequestedEventArgs e);
}
