/*
 * Builds the XML forms data source through the factory and gives it a form document. It then
 * drives the source the way the engine does: it reads header fields by mapped column and reads
 * repeated loop blocks through a loop command. Afterwards it writes upload results, download
 * values and a log entry back into the same document. The Open helper fixes the order used: the
 * app is built, the XML is assigned, then Validate runs before any row is read. Every result is
 * checked by loading the returned XML and querying it with XPath.
 */
using System.Data;
using System.Xml;
using ShuttleEngine.CommandManager;
using ShuttleEngine.DataSources;
using ShuttleEngine.ShuttleFile;
using Xunit;

namespace ShuttleEngine.Tests
{
    /// <summary>The XML forms source on a document in the layout it reads (/shuttlefile/field, loop[@id], //LogField).</summary>
    public class XmlFormsTests
    {
        /// <summary>
        /// Fields reach table columns by mappedname: A and B carry upload values read into rows, D
        /// and E are empty download slots. The two loop elements share id ITEMS and differ only by
        /// count, so they give two item rows.
        /// </summary>
        private const string Form =
            "<shuttlefile>" +
            "<field fieldname='VBAK-VBELN' mappedname='A' fieldtype='upload'>4711</field>" +
            "<field fieldname='VBAK-NETWR' mappedname='D' fieldtype='download'/>" +
            "<loop id='ITEMS' count='0'><field fieldname='VBAP-POSNR' mappedname='B' fieldtype='upload'>10</field>" +
            "<field fieldname='VBAP-MATNR' mappedname='E' fieldtype='download'/></loop>" +
            "<loop id='ITEMS' count='1'><field fieldname='VBAP-POSNR' mappedname='B' fieldtype='upload'>20</field>" +
            "<field fieldname='VBAP-MATNR' mappedname='E' fieldtype='download'/></loop>" +
            "<LogField run='false'/><ExtendedLogField/>" +
            "</shuttlefile>";

        private static IDataSourceManager Open(string xml)
        {
            // The instance is not kept; it is only built before the factory call.
            new TxApp(TxApp.Edition.transactionSHUTTLE);
            // The next line checks that kind 2 yields XmlForms.
            IDataSourceManager ds = DataSourceFactory.GetDataSourceObject(2, false, "Orders.TxR", null);
            Assert.IsType<XmlForms>(ds);
            ds.XmlDocument = xml;
            TxScript.LogStructure log = new TxScript.LogStructure();
            // Validate takes the log by ref; its result is not checked here.
            ds.Validate(ref log);
            return ds;
        }

        /// <summary>
        /// Each column name is a mapped name that the source fills when it reads a row.
        /// </summary>
        private static DataTable Columns(params string[] names)
        {
            DataTable table = new DataTable();
            foreach (string name in names)
                table.Columns.Add(name);
            return table;
        }

        [Fact]
        public void RunReadsHeaderAndLoopAndWritesSapValuesAndLog()
        {
            IDataSourceManager ds = Open(Form);
            DataTable header = Columns("A"), items = Columns("B");
            // Only the loop id ITEMS ties this command to the document's loop elements; the other
            // arguments are passed as shown.
            DoWhileCmd loop = new DoWhileCmd("A", "H", "ITEMS", false, string.Empty);

            Assert.True(ds.GetNextRow(ref header, TxScript.RunType.Run, string.Empty, null));
            ds.SetTableCounter(true);
            // Loop rows are appended to the same table, so after two reads items holds "10" and
            // then "20".
            Assert.True(ds.GetNextRow(ref items, loop, TxScript.RunType.Run, null));
            Assert.True(ds.GetNextRow(ref items, loop, TxScript.RunType.Run, null));
            // The third read returns false because only two ITEMS blocks exist.
            Assert.False(ds.GetNextRow(ref items, loop, TxScript.RunType.Run, null));
            Assert.Equal("4711", header.Rows[0][0]);
            Assert.Equal(new object[] { "10", "20" }, new[] { items.Rows[0][0], items.Rows[1][0] });

            // The key "D.0" lands in the field whose mappedname is D, as the first XPath check
            // below shows.
            ds.Write(new[,] { { "D.0", "1234.50" } }, false);
            DataSet downloads = new DataSet();
            downloads.Tables.Add(Columns("Field", "Value"));
            // Two rows for the same field E fill successive loop blocks, so MAT-2 ends up in the
            // block with count 1.
            downloads.Tables[0].Rows.Add("E", "MAT-1");
            downloads.Tables[0].Rows.Add("E", "MAT-2");
            ds.WriteDownloadData(downloads);
            // LogError true gives the "Err: " prefix and sets the run attribute to "true", as
            // checked below.
            ds.WriteLog(new TxScript.LogStructure { LogError = true, LogFieldMsg = "Order 4711 is locked", ExtLogFieldMsg = "V1 042" });
            // The document holds one header record, so a second header read returns false.
            Assert.False(ds.GetNextRow(ref header, TxScript.RunType.Run, string.Empty, null));

            XmlDocument result = new XmlDocument();
            // XmlDocument now returns the updated document with all the writes applied.
            result.LoadXml(ds.XmlDocument);
            Assert.Equal("1234.50", result.SelectSingleNode("//field[@mappedname='D']").InnerText);
            Assert.Equal("MAT-2", result.SelectSingleNode("//loop[@count='1']/field[@mappedname='E']").InnerText);
            Assert.Equal("true", result.SelectSingleNode("//LogField/@run").Value);
            Assert.Equal("Err: Order 4711 is locked", result.SelectSingleNode("//LogField").InnerText);
            Assert.Equal("V1 042", result.SelectSingleNode("//ExtendedLogField").InnerText);
        }

        [Fact]
        public void DocumentWithoutTheMappedFieldsGivesNoRow()
        {
            // The only field maps to Z, so nothing fills column A and the read adds no row.
            IDataSourceManager ds = Open("<shuttlefile><field mappedname='Z' fieldtype='upload'>1</field><LogField run='false'/></shuttlefile>");
            DataTable header = Columns("A");
            Assert.False(ds.GetNextRow(ref header, TxScript.RunType.Run, string.Empty, null));
            Assert.Empty(header.Rows);
        }
    }
}
