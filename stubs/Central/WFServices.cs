// The central site stand-in's workflow service (WFServices.asmx): the field packs it stores, from
// the data, as the JSON of a FieldPack (one member a column).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Script.Serialization;

namespace Central
{
    public partial class CentralSite
    {
        static Dictionary<string, Func<Call, object>> WFServicesMethods => new Dictionary<string, Func<Call, object>>
        {
            ["getFieldPack"] = GetFieldPack,
        };

        /// <summary>
        /// The field pack of that guid and major version, its highest minor version, or null when there is none.
        /// </summary>
        static object GetFieldPack(Call call)
        {
            DataRow pack = call.Central.Data.Tables["FieldPack"].Rows.Cast<DataRow>()
                .Where(row => Same(row["guid"], call["guid"]) && row["majorVersion"].ToString() == call["majorVersion"])
                .OrderByDescending(row => int.Parse(row["minorVersion"].ToString())).FirstOrDefault();
            return pack == null ? null : new JavaScriptSerializer().Serialize(pack.Table.Columns.Cast<DataColumn>().ToDictionary(column => column.ColumnName,
                column => pack[column] is DBNull ? null : int.TryParse(pack[column].ToString(), out int number) ? number : pack[column]));
        }
    }
}
