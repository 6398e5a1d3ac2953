namespace Talberen.ralneDor.WSFiles {
    
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A <see cref="IsFileCheckedOutCompletedEventArgs"/> that contains the event data.</param>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void IsFileCheckedOutCompletedEventHandler(object sender, IsFileCheckedOutCompletedEventArgs e);
}
