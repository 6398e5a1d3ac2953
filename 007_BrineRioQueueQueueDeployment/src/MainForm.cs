/*
 * Checks that the Erlang cookie files in the system root and in the user's home folder match, asks
 * for confirmation, validates the sbin path and, in cluster mode, the node host name. It then runs
 * a fixed series of batch scripts on a BackgroundWorker. Script output goes through ReportProgress
 * into the output box, which is revealed by moving the splitter. Configure and Close are disabled
 * before the worker starts and re-enabled only in RunWorkerCompleted. Between the scripts,
 * rabbitmq.config is copied into %APPDATA%\RabbitMQ, and any existing copy is renamed first.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace BrineRio.Queue.QueueDeployment
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Holds designer components; the designer's Dispose disposes it when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;

        public MainForm()
        {
            InitializeComponent();

            PathTextBox.SelectionStart = 0;

            scntnrMain.SplitterWidth = 1;
            // Puts the splitter at the bottom edge so the output panel has almost no height until
            // a run starts; for example, a height of 267 and a width of 1 give 266. Panel2MinSize
            // of 0 permits this.
            scntnrMain.SplitterDistance = scntnrMain.Height - scntnrMain.SplitterWidth;
            scntnrMain.Panel2.Hide();
        }

        private void RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // Both radio buttons share this handler, so the host name box is enabled exactly when
            // cluster mode is checked.
            HostNameTextBox.Enabled = rbtnCluster.Checked;
        }
        
        private void BrowseButton_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderBrowser = new FolderBrowserDialog();
            folderBrowser.ShowDialog();
            PathTextBox.Text = folderBrowser.SelectedPath;
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void ConfigureButton_Click(object sender, EventArgs e)
        {
            // ValidateCookie shows its own message on failure, so a false result just ends the
            // click silently.
            if (ValidateCookie())
            {
                DialogResult dr = MessageBox.Show("This configuration will reset the current RabbitMQ node, that will remove all existing queues and their data and all other custom changes." + Environment.NewLine + "Do you want to continue?", "Queue Deployment", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);

                if (dr.Equals(DialogResult.Yes))
                {
                    string path = PathTextBox.Text.Trim();
                    // Upper-casing keeps pasted text consistent with the regex below, which admits
                    // only upper-case letters.
                    string hostName = HostNameTextBox.Text.Trim().ToUpperInvariant();

                    // Accepts the sbin folder if it holds either the Windows batch form or the
                    // extensionless form of rabbitmqctl.
                    if (!File.Exists(Path.Combine(path, "rabbitmqctl.bat")) && !File.Exists(Path.Combine(path, "rabbitmqctl")))
                    {
                        System.Windows.Forms.MessageBox.Show("Enter a valid path");
                        return;
                    }
                    if (rbtnCluster.Checked && string.IsNullOrEmpty(hostName))
                    {
                        System.Windows.Forms.MessageBox.Show("Enter Master Node HostName");
                        return;
                    }
                    // Allows only A-Z, digits, dot, underscore, at and hyphen; for example,
                    // RABBIT@NODE1 passes and a name with a space fails.
                    if (rbtnCluster.Checked && !Regex.IsMatch(hostName, @"^[A-Z0-9._@-]+$"))
                    {
                        System.Windows.Forms.MessageBox.Show("Enter a valid Master Node HostName");
                        return;
                    }

                    ConfigureButton.Enabled = false;
                    CloseButton.Enabled = false;

                    AdjustSplitContainer();

                    // Index 0 is the path and index 1 the host name; the host name is passed even
                    // in stand-alone mode, where it may be empty.
                    backgroundWorker1.RunWorkerAsync(new string[] { path, hostName });
                }
            }
        }

        private bool ValidateCookie()
        {
            string loc1 = Environment.ExpandEnvironmentVariables("%systemroot%");
            string loc2 = Environment.ExpandEnvironmentVariables("%HOMEDRIVE%%HOMEPATH%");
            // The name starts with a separator so it can be appended directly to the expanded
            // folder paths.
            string filename = Path.DirectorySeparatorChar + ".erlang.cookie";

            bool loc1FileExists = File.Exists(loc1 + filename);
            bool loc2FileExists = File.Exists(loc2 + filename);

            string	errMsg = string.Empty;

            // Both files must exist before they are compared; otherwise the message lists only the
            // missing locations and leaves a blank line for each one that is present.
            if (loc1FileExists && loc2FileExists != false)
            {
                try
                {
                    if (!FileEquals((loc1 + filename), (loc2 + filename)))
                    {
                        errMsg = string.Format("Erlang cookie values are not same."
                        + "\r\nCopy .erlang.cookie file\r\nfrom {0}\r\nto {1}", loc1, loc2);
                    }
                }
                catch (Exception ex)
                {
                    errMsg = string.Format("Error occurred while reading .erlang.cookie file: " + "\r\n" + ex.Message);
                }
            }
            else
                errMsg = string.Format(".erlang.cookie file doesn't exist or user does not have proper access rights in following location:"
                    + "\r\n{0}" + "\r\n{1}", !loc1FileExists ? loc1 : string.Empty, !loc2FileExists ? loc2 : string.Empty);

            // A non-empty error message is the only failure signal.
            bool status = true;

            if (!string.IsNullOrEmpty(errMsg))
            {
                System.Windows.Forms.MessageBox.Show(errMsg);
                status = false;
            }

            return status;
        }

        private bool FileEquals(string path1, string path2)
        {
            bool status = false;
			// Both files are read fully into memory and compared byte by byte.
			byte[] file1Bytes = File.ReadAllBytes(path1);
			byte[] file2Bytes = File.ReadAllBytes(path2);

			// Differing lengths leave status false; status becomes true only after at least one
			// matching byte, so two empty files also give false.
			if (file1Bytes.Length == file2Bytes.Length)
            {
				for (int i = 0; i < file1Bytes.Length; i++)
                {
					if (file1Bytes[i] != file2Bytes[i])
                    {
                        status = false;
                        break;
                    }

                    status = true;
                }
            }
            return status;
        }

        private void AdjustSplitContainer()
        {
            OutputTextBox.Text = "Executing RabbitMQ Commands ..." + Environment.NewLine;                       

            // Moves the splitter up to 155 so the lower panel shows the output box.
            scntnrMain.SplitterDistance = 155;
            scntnrMain.Panel2.Show();
            scntnrMain.Refresh();
        }

        private void BackgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;

            try
            {
                string[] args = e.Argument as string[];

                // Steps run in order: base commands, optional clustering, config copy, plugins
                // with output hidden, then the service script.
                ExecuteCommand(worker, "RabbitMQCommands.bat", string.Format("\"{0}\" {1}", args[0], @"RABBITMQ_PASSWORD_PLACEHOLDER"), true);

                if (rbtnCluster.Checked)
                {
                    // The clustering script runs only in cluster mode and receives the entered
                    // host name.
                    ExecuteCommand(worker, "RabbitMQClustering.bat", string.Format("\"{0}\" {1}", args[0], args[1]), true);
                }

                CreateConfigFile();

                ExecuteCommand(worker, "RabbitMQPlugins.bat", string.Format("\"{0}\"", args[0]), false);

                ExecuteCommand(worker, "RabbitMQService.bat", string.Format("\"{0}\"", args[0]), true);

                // The percentage is always 0; the handler uses only the text.
                worker.ReportProgress(0, "Execution Finished.");
            }
            catch (Exception ex)
            {
                // Any exception ends the series, so the remaining scripts are skipped.
                worker.ReportProgress(0, "Execution Failed: " + ex.Message);

            }
        }

        private void BackgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            string message = e.UserState as string;
            // Filters out null, which OutputDataReceived sends when the output stream ends.
            if (!string.IsNullOrEmpty(message))
            {
                OutputTextBox.AppendText(Environment.NewLine + message);
            }
        }

        private void BackgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ConfigureButton.Enabled = true;
            CloseButton.Enabled = true;
        }

        private void ExecuteCommand(BackgroundWorker worker, string command, string arguments, bool displayOutput)
        {
            ProcessStartInfo psi = new ProcessStartInfo(command, arguments);
            psi.CreateNoWindow = true;
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;

            Process process = new Process();
            if (displayOutput)
            {
                // The handler is attached only when output should be shown; BeginOutputReadLine
                // still reads the redirected output in either case.
                process.OutputDataReceived += (s, e) =>
                {
                    worker.ReportProgress(0, e.Data);
                };
            }
            process.StartInfo = psi;

            process.Start();

            process.BeginOutputReadLine();

            // Blocks the worker thread until the script exits, which keeps the steps sequential.
            process.WaitForExit();
        }

        private void CreateConfigFile()
        {
            // The trailing separator lets file names be appended by plain concatenation.
            string rabbitmqApadterPath = Path.Combine(System.Environment.ExpandEnvironmentVariables(@"%APPDATA%"), "RabbitMQ") + Path.DirectorySeparatorChar;
            string configfilename = "rabbitmq.config";            
            try
            {
                if (File.Exists(rabbitmqApadterPath + configfilename))
                {
                    DateTime dt = DateTime.Now;
                    // The backup name carries the current date and time to the second.
                    string newFileName = string.Format("rabbitmq_{0}_{1}.config", dt.ToString("yyyyMMdd"), dt.ToString("HHmmss"));

                    File.Move(rabbitmqApadterPath + configfilename, rabbitmqApadterPath + newFileName);
                }

                // Copies from the working directory; File.Copy fails if the target exists, which
                // is why the old file is moved first.
                File.Copy(@configfilename, rabbitmqApadterPath + configfilename);
            }
            catch (Exception ex)
            {
                // The error is shown but not rethrown, so the plugin and service scripts still run
                // afterwards.
                System.Windows.Forms.MessageBox.Show("Below error occurred while copying rabbitmq.config to path %APPDATA%\\RabbitMQ. So copy rabbitmq.config file manually." + Environment.NewLine + ex.Message);
            }
        }
    }
}
