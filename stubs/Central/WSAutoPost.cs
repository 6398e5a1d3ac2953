// The central site stand-in's auto-post callback service (WSAutoPost.asmx): it stores each result
// the server calls back with in the table AutoPostReturn. While the Server row's RefuseCallbacks
// is above 0 it refuses a callback instead and counts it down, so the server's retry can be tried.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;

namespace Central
{
    public partial class CentralSite
    {
        static Dictionary<string, Func<Call, object>> AutoPostMethods => new Dictionary<string, Func<Call, object>>
        {
            ["AutoPostCallback"] = AutoPostCallback,
        };

        static object AutoPostCallback(Call call)
        {
            XElement result = call.Element("autoPostReturn");
            Func<string, XElement> part = name => result.Elements().FirstOrDefault(e => e.Name.LocalName == name);
            lock (call.Central.Data)
            {
                DataRow server = call.Central.Data.Tables["Server"].Rows[0];
                int refuse = int.Parse(server["RefuseCallbacks"].ToString());
                if (refuse > 0)
                {
                    server["RefuseCallbacks"] = refuse - 1;
                    throw new InvalidOperationException("The callback for " + part("Guid")?.Value + " was refused (RefuseCallbacks was " + refuse + ").");
                }
                // DataSource stays base64; RoiDetails is the element as sent (a DataTable's schema and diffgram).
                call.Central.Table("AutoPostReturn", "Guid", "AutoPostSuccess", "ErrorMessage", "DataSource", "RoiDetails", "Received").Rows.Add(
                    part("Guid")?.Value, part("AutoPostSuccess")?.Value, part("ErrorMessage")?.Value, part("DataSource")?.Value,
                    part("RoiDetails")?.ToString(SaveOptions.DisableFormatting), DateTime.Now.ToString("s"));
            }
            return null;
        }
    }
}
