namespace HubKey.Net.FrontPageRPC {
    public enum ProcessingType {
        
        /// <summary>
        /// Syncronous is the zero value, so an unset field means synchronous processing.
        /// </summary>
        Syncronous,
        
        Asyncronous,
    }

    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A <see cref="MoveDocumentsCompletedEventArgs"/> that contains the event data.</param>
    public delegate void MoveDocumentsCompletedEventHandler(object sender, MoveDocumentsCompletedEventArgs e);
}
