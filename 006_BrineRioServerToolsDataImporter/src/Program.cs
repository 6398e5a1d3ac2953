/*
 * Starts the application on an STA thread with visual styles on and GDI text rendering by default,
 * then runs MainForm until it closes.
 */
using System;
using System.Windows.Forms;

namespace BrineRio.ServerTools.DataImporter
{
    /// <summary>
    /// Program class
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Main function
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
