namespace HubKey.Net.FrontPageRPC {
    
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A <see cref="RemoveDocumentsCompletedEventArgs"/> that contains the event data.</param>
    public delegate void RemoveDocumentsCompletedEventHandler(object sender, RemoveDocumentsCompletedEventArgs e);
}
