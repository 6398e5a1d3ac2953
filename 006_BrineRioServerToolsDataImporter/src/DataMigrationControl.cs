using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;

using BrineRio.ServerTools.DataImporter.ResourceStrings;

namespace BrineRio.ServerTools.DataImporter
{
    /// <summary>
    /// DataMigrationControl class
    /// </summary>
    public partial class DataMigrationControl : UserControl
    {
        private DataImporter mobjImporter;

        /// <summary>
        /// parameterless constructor
        /// </summary>
        public DataMigrationControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// parameterized constructor
        /// </summary>
        /// <param name="pobjImproter">DataImporter object</param>
        public DataMigrationControl(DataImporter pobjImproter)
            : this()
        {
            this.mobjImporter = pobjImproter;
        }

        /// <summary>
        /// Gets the new server Url
        /// </summary>
        public string NewServerUrl
        {
            get
            {
                if (this.NewServerUrlCheckBox.Checked)
                {
                    return this.NewServerUrlTextBox.Text.Trim();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the new central Urls
        /// </summary>
        public StringDictionary NewCentralUrls
        {
            get
            {
                return this.GetNewCentralUrls();
            }
        }

        /// <summary>
        /// used to fill required Migration properties
        /// </summary>
        public void FillMigrationProperties()
        {
            //setting new server url, to which all the services are to be migrated
            if (this.NewServerUrlCheckBox.Checked)
            {
                string newServerUrl = this.NewServerUrlTextBox.Text.Trim();
                newServerUrl = newServerUrl.ToLowerInvariant().TrimEnd(new char[] { '/' });

                if (string.IsNullOrEmpty(newServerUrl) || newServerUrl.EndsWith(".svc"))
                {
                    throw new System.Exception(ResourceStrings.ResourceStrings.IDS_InvalidServerUrl);
                }

                this.mobjImporter.NewServerUrl = newServerUrl;
            }

            // Always assigned. It is null when the central URL box is unchecked.
            this.mobjImporter.NewCentralUrls = this.GetNewCentralUrls();
        }

        /// <summary>
        /// used to get new central urls
        /// </summary>
        /// <returns>new central urls</returns>
        private StringDictionary GetNewCentralUrls()
        {
            // Returns null, not an empty dictionary, when the box is unchecked. It is empty when
            // checked but no row qualifies.
            StringDictionary centralUrls = null;

            //setting new central urls, which will be used to update central urls while migration
            if (this.CentralUrlCheckBox.Checked)
            {
                centralUrls = new StringDictionary();

                for (int i = 0; i < this.dataGridView1.Rows.Count; ++i)
                {
                    // check if the old url is different from the new url
                    if (this.dataGridView1[0, i].Value != this.dataGridView1[1, i].Value)
                    {
                        // StringDictionary keys are case-insensitive, and Add throws if an old URL
                        // repeats. Only the new value is lower-cased.
                        centralUrls.Add(dataGridView1[0, i].Value.ToString(), this.dataGridView1[1, i].Value.ToString().ToLowerInvariant());
                    }
                }
            }

            return centralUrls;
        }

        /// <summary>
        /// Called on loading of the form
        /// </summary>
        /// <param name="sender">firing object</param>
        /// <param name="e">Event args</param>
        private void DataMigrationControl_Load(object sender, System.EventArgs e)
        {
            FileVersionInfo serverToolsVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            // The Version constructor throws if ProductVersion is not a dotted numeric string.
            Version serverToolsVersion = new Version(serverToolsVersionInfo.ProductVersion);

            if (serverToolsVersion.EqualsTo(this.mobjImporter.NewDbVersion))
            {
                InfoLabel.Text = string.Format(ResourceStrings.ResourceStrings.IDS_VersionInfo, mobjImporter.OldDbVersion.ToString(), serverToolsVersion.ToString(3));
            }
            else
            {
                throw new System.Exception(ResourceStrings.ResourceStrings.IDM_MigrationNotPossible);
            }
        }

        /// <summary>
        /// Called on change of CentralUrls checkbox state
        /// </summary>
        /// <param name="sender">firing object</param>
        /// <param name="e">Event args</param>
        private void CentralUrlCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            dataGridView1.Enabled = this.CentralUrlCheckBox.Checked;
            // Rows are loaded only the first time the box is checked, so later toggles keep the
            // user's edits.
            if (dataGridView1.Rows.Count == 0)
            {
                List<string> urlList = this.mobjImporter.GetCentralUrlsList();

                if (urlList.Count > 0)
                {
                    // Adds empty rows first, then fills them. Both columns start with the same
                    // URL, so an unedited row maps a URL to itself.
                    dataGridView1.Rows.Add(urlList.Count);
                    for (int i = 0; i < urlList.Count; ++i)
                    {
                        dataGridView1[0, i].Value = urlList[i];
                        dataGridView1[1, i].Value = urlList[i];
                    }
                }
            }
        }

        /// <summary>
        /// Called on change of NewServerUrls checkbox state
        /// </summary>
        /// <param name="sender">firing object</param>
        /// <param name="e">Event args</param>
        private void NewServerUrlCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            NewServerUrlTextBox.Enabled = NewServerUrlCheckBox.Checked;
        }



    }
}
