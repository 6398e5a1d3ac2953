namespace HubKey.Net.FrontPageRPC {
    
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A <see cref="UploadDocumentCompletedEventArgs"/> that contains the event data.</param>
    public delegate void UploadDocumentCompletedEventHandler(object sender, UploadDocumentCompletedEventArgs e);
}
