/*
 * Declares NotifyAction, the handler type for events carrying NotifyActionEventArgs; handlers
 * return nothing.
 */
using System.Management;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Xml.Serialization;
using ICSharpCode.SharpZipLib.Zip;
using log4net;

namespace Talberen.ralneDor.Utilities
{
    public delegate void NotifyAction(object sender, NotifyActionEventArgs e);
}
