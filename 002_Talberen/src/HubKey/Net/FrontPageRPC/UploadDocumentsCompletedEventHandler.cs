namespace HubKey.Net.FrontPageRPC {
    
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A <see cref="UploadDocumentsCompletedEventArgs"/> that contains the event data.</param>
    public delegate void UploadDocumentsCompletedEventHandler(object sender, UploadDocumentsCompletedEventArgs e);
}
