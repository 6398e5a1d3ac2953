namespace Talberen.ralneDor.WSClientFeatures {
    
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A <see cref="GetClientFeaturesValueBySiteCompletedEventArgs"/> that contains the event data.</param>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void GetClientFeaturesValueBySiteCompletedEventHandler(object sender, GetClientFeaturesValueBySiteCompletedEventArgs e);
}
