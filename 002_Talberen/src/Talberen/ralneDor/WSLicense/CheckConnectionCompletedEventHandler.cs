namespace Talberen.ralneDor.WSLicense {
    
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A <see cref="CheckConnectionCompletedEventArgs"/> that contains the event data.</param>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void CheckConnectionCompletedEventHandler(object sender, CheckConnectionCompletedEventArgs e);
}
