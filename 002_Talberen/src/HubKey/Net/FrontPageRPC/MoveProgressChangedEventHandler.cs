namespace HubKey.Net.FrontPageRPC {
    public enum MetaAccessEnum {
        
        /// <summary>
        /// These values are not contiguous. Code must not do range or ordering checks on them.
        /// </summary>
        ReadOnly = 82,
        
        ReadWrite = 87,
        
        NoAccess = 88,
    }

    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A <see cref="MoveProgressChangedEventArgs"/> that contains the event data.</param>
    public delegate void MoveProgressChangedEventHandler(object sender, MoveProgressChangedEventArgs e);
}
