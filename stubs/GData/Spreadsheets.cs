// Stand-in for Google.GData.Spreadsheets: the spreadsheet service, its worksheet and cell feeds,
// queries and entries, answered from the local store (see LocalStore).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Google.GData.Client;

namespace Google.GData.Spreadsheets
{
    public static class GDataSpreadsheetsNameTable
    {
        public const string WorksheetRel = "http://schemas.google.com/spreadsheets/2006#worksheetsfeed";
        public const string CellRel = "http://schemas.google.com/spreadsheets/2006#cellsfeed";
    }

    public class CountElement
    {
        public CountElement(uint count) { Count = count; }

        public uint Count { get; set; }
    }

    public class WorksheetQuery : FeedQuery
    {
        public WorksheetQuery(string baseUri) : base(baseUri) { }
    }

    public class CellQuery : FeedQuery
    {
        public CellQuery(string baseUri) : base(baseUri) { }

        /// <summary>A1-style cell or block (A1:C8) to return; all cells when empty.</summary>
        public string Range { get; set; }
    }

    public class SpreadsheetFeed : AtomFeed { }

    public class WorksheetFeed : AtomFeed
    {
        internal string Key { get; set; }
    }

    public class CellFeed : AtomFeed { }

    public class CellEntry : AtomEntry
    {
        public CellEntry(uint row, uint column, string inputValue)
        {
            Row = row;
            Column = column;
            // The input text is stored and read back unchanged as the value, so a formula is never
            // evaluated here, whereas the real service gives the computed result as the value and
            // keeps the typed text as the input value.
            Value = inputValue;
        }

        public uint Row { get; private set; }
        public uint Column { get; private set; }
        public string Value { get; set; }
    }

    public class WorksheetEntry : AtomEntry
    {
        public WorksheetEntry(uint rows, uint columns, string title)
        {
            RowCount = new CountElement(rows);
            ColCount = new CountElement(columns);
            Title.Text = title;
        }

        internal string Key { get; set; }
        internal string Id { get; set; }

        public CountElement RowCount { get; private set; }
        public CountElement ColCount { get; private set; }

        public uint Cols
        {
            get { return ColCount.Count; }
            set { ColCount.Count = value; }
        }

        /// <summary>Stores the changed title and size.</summary>
        public override void Update()
        {
            if (Key == null)
                base.Update();
            XElement document = LocalStore.Load(Key);
            XElement sheet = LocalStore.Worksheet(document, Id);
            sheet.SetAttributeValue("title", Title.Text);
            sheet.SetAttributeValue("rows", RowCount.Count);
            sheet.SetAttributeValue("cols", ColCount.Count);
            LocalStore.Save(document);
        }
    }

    /// <summary>
    /// The spreadsheet service. Google's sign-in is not rebuilt: the credentials are kept and the
    /// login token is a plain local one.
    /// </summary>
    public class SpreadsheetsService
    {
        private static readonly Regex CellName = new Regex(@"^\$?([A-Za-z]+)\$?([0-9]+)$");

        public SpreadsheetsService(string applicationName) { ApplicationName = applicationName; }

        public string ApplicationName { get; private set; }

        public GDataCredentials Credentials { get; set; }

        public void setUserCredentials(string username, string password)
        {
            Credentials = new GDataCredentials(username, password);
        }

        public string QueryClientLoginToken()
        {
            // No password is checked and nothing can fail here, unlike the real service, whose
            // sign-in request throws on wrong credentials; with no credentials set the token is
            // just "local:".
            return "local:" + (Credentials == null ? string.Empty : Credentials.Username);
        }

        public WorksheetFeed Query(WorksheetQuery query)
        {
            string key, worksheetId;
            LocalStore.ParseFeed(query.Uri.ToString(), out key, out worksheetId);
            XElement document = LocalStore.Load(key);
            WorksheetFeed feed = new WorksheetFeed { Key = key };
            foreach (XElement sheet in document.Elements("worksheet"))
                feed.Entries.Add(ToEntry(key, sheet));
            return feed;
        }

        /// <summary>The cells in the query's range that hold a value, by row and then column.</summary>
        public CellFeed Query(CellQuery query)
        {
            string key, worksheetId;
            LocalStore.ParseFeed(query.Uri.ToString(), out key, out worksheetId);
            XElement sheet = LocalStore.Worksheet(LocalStore.Load(key), worksheetId);
            uint row1 = 1, column1 = 1, row2 = uint.MaxValue, column2 = uint.MaxValue;
            if (!string.IsNullOrEmpty(query.Range))
            {
                string[] parts = query.Range.Split(':');
                ParseCell(parts[0], out row1, out column1);
                if (parts.Length > 1)
                    ParseCell(parts[1], out row2, out column2);
                else
                {
                    row2 = row1;
                    column2 = column1;
                }
            }
            CellFeed feed = new CellFeed();
            IEnumerable<XElement> cells = sheet.Elements("cell")
                .Where(c => (uint)c.Attribute("row") >= row1 && (uint)c.Attribute("row") <= row2
                         && (uint)c.Attribute("col") >= column1 && (uint)c.Attribute("col") <= column2)
                .OrderBy(c => (uint)c.Attribute("row")).ThenBy(c => (uint)c.Attribute("col"));
            foreach (XElement cell in cells)
                feed.Entries.Add(new CellEntry((uint)cell.Attribute("row"), (uint)cell.Attribute("col"), cell.Value));
            return feed;
        }

        /// <summary>Writes a cell into the cells feed at <paramref name="feedUri"/>; an empty value clears it.</summary>
        public CellEntry Insert(Uri feedUri, CellEntry entry)
        {
            string key, worksheetId;
            LocalStore.ParseFeed(feedUri.ToString(), out key, out worksheetId);
            XElement document = LocalStore.Load(key);
            XElement sheet = LocalStore.Worksheet(document, worksheetId);
            XElement cell = sheet.Elements("cell").FirstOrDefault(c => (uint)c.Attribute("row") == entry.Row && (uint)c.Attribute("col") == entry.Column);
            if (cell != null)
                cell.Remove();
            if (!string.IsNullOrEmpty(entry.Value))
                sheet.Add(new XElement("cell", new XAttribute("row", entry.Row), new XAttribute("col", entry.Column), entry.Value));
            if ((uint)sheet.Attribute("rows") < entry.Row)
                sheet.SetAttributeValue("rows", entry.Row);
            if ((uint)sheet.Attribute("cols") < entry.Column)
                sheet.SetAttributeValue("cols", entry.Column);
            LocalStore.Save(document);
            return entry;
        }

        /// <summary>Adds a worksheet to the spreadsheet of <paramref name="feed"/>.</summary>
        public WorksheetEntry Insert(WorksheetFeed feed, WorksheetEntry entry)
        {
            XElement document = LocalStore.Load(feed.Key);
            int number = 1;
            while (document.Elements("worksheet").Any(s => (string)s.Attribute("id") == "od" + number))
                number++;
            XElement sheet = new XElement("worksheet", new XAttribute("id", "od" + number), new XAttribute("title", entry.Title.Text),
                new XAttribute("rows", entry.RowCount.Count), new XAttribute("cols", entry.ColCount.Count));
            document.Add(sheet);
            LocalStore.Save(document);
            return ToEntry(feed.Key, sheet);
        }

        internal static WorksheetEntry ToEntry(string key, XElement sheet)
        {
            WorksheetEntry entry = new WorksheetEntry((uint)sheet.Attribute("rows"), (uint)sheet.Attribute("cols"), (string)sheet.Attribute("title"));
            entry.Key = key;
            entry.Id = (string)sheet.Attribute("id");
            entry.Links.Add(new AtomLink(GDataSpreadsheetsNameTable.CellRel, "application/atom+xml", LocalStore.CellsUri(key, entry.Id)));
            return entry;
        }

        private static void ParseCell(string name, out uint row, out uint column)
        {
            Match match = CellName.Match(name.Trim());
            if (!match.Success)
                throw new ArgumentException("Not a cell: " + name);
            column = 0;
            foreach (char letter in match.Groups[1].Value.ToUpperInvariant())
                column = column * 26 + (uint)(letter - 'A' + 1);
            row = uint.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture);
        }
    }
}
