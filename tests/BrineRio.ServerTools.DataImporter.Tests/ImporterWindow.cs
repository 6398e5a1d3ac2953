/*
 * Gives the importer tests access to the real MainForm: controls found by name, Next clicked while
 * a timer answers message boxes, and helpers that reset and query SQLite files directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Mono.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrineRio.ServerTools.DataImporter.Tests
{
    /// <summary>
    /// The importer's main window, shown under Xvfb and driven through its controls; message
    /// boxes it opens are answered with OK and their texts kept in Messages.
    /// </summary>
    internal sealed class ImporterWindow : IDisposable
    {
        /// <summary>
        /// Reads the importer assembly's own strings, so expected message texts follow whichever
        /// culture the tests run in.
        /// </summary>
        public static readonly ResourceManager Strings = new ResourceManager("BrineRio.ServerTools.DataImporter.ResourceStrings.ResourceStrings", typeof(MainForm).Assembly);

        public readonly MainForm Form = new MainForm();
        public readonly List<string> Messages = new List<string>();

        public ImporterWindow()
        {
            this.Form.Show();
            // DoEvents lets the form finish showing before a test reads or sets its controls.
            Application.DoEvents();
        }

        public T Get<T>(string name) where T : Control
        {
            return (T)this.Form.Controls.Find(name, true).Single();
        }

        public void Next()
        {
            // PerformClick runs the click handler on this thread, and the timer ticks inside the
            // loop of each box it opens, closing the box after keeping its text.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    this.Messages.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                    box.Close();
                }
            };
            timer.Start();
            this.Get<Button>("NextButton").PerformClick();
            timer.Stop();
            // Processes work left queued by the click before the test checks Messages or the
            // files.
            Application.DoEvents();
        }

        public static string TempDb(string name)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
            File.Delete(path);
            return path;
        }

        public static object Query(string path, string sql)
        {
            using (var connection = new SqliteConnection("Data Source=" + path + ";Version=3;"))
            using (var command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = sql;
                // Returns the first column of the first row; SQLite integers come back as long.
                return command.ExecuteScalar();
            }
        }

        public void Dispose()
        {
            this.Form.Dispose();
        }
    }
}
