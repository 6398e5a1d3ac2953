namespace HubKey.Net.FrontPageRPC {
    /// <summary>
    /// This is a flags enum, but None is 16, not 0. A value of None can be combined with other
    /// bits, and a value with no bits set means no member at all. Test for it with HasFlag(None),
    /// not with == 0.
    /// </summary>
    [System.FlagsAttribute()]
    public enum RenameOptionEnum {
        
        CreateDir = 1,
        
        FindBacklinks = 2,
        
        NoChangeAll = 4,
        
        PatchPrefix = 8,
        
        None = 16,
    }

    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A <see cref="RemoveProgressChangedEventArgs"/> that contains the event data.</param>
    public delegate void RemoveProgressChangedEventHandler(object sender, RemoveProgressChangedEventArgs e);
}
