namespace Talberen.ralneDor.SPListService {
    
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A <see cref="ApplyContentTypeToListCompletedEventArgs"/> that contains the event data.</param>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void ApplyContentTypeToListCompletedEventHandler(object sender, ApplyContentTypeToListCompletedEventArgs e);
}
