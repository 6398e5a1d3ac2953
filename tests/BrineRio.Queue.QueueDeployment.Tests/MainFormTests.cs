/*
 * Runs MainForm's Configure end to end against a separate RabbitMQ node, then checks the message
 * boxes it raised, its output box and the node's state. Each test instance builds a temporary home
 * folder, AppData folder and plugins file, and points the process environment at them, so the form
 * and every rabbitmq script it starts read those paths. Configure queues the whole form run onto
 * one shared STA thread, answers its boxes from a timer, and hands the texts and any exception
 * back to the test thread.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace BrineRio.Queue.QueueDeployment.Tests
{
    /// <summary>
    /// Drives MainForm's Configure against a RabbitMQ node of its own ("qdeploy", ports 5673/15673, its own
    /// plugins file), so that the reset cannot touch the broker that other tests use.
    /// </summary>
    public class MainFormTests : IDisposable
    {
        const string Sbin = "/usr/sbin";
        const string ServerCookie = "/var/lib/rabbitmq/.erlang.cookie";
        /// <summary>
        /// A fresh folder for each test instance, so a cookie or config written by one test is
        /// never seen by another.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), "qdeploy-" + Guid.NewGuid().ToString("N"));
        // Mono posts every form's background-worker callbacks to the first thread that used WinForms, so all forms run on this one.
        static readonly BlockingCollection<Action> uiThread = new BlockingCollection<Action>();

        static MainFormTests()
        {
            // Runs queued actions one at a time for the life of the test process; as a background
            // thread, it does not keep the process alive once the tests end.
            var thread = new Thread(() => { foreach (Action action in uiThread.GetConsumingEnumerable()) action(); }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        public MainFormTests()
        {
            // The folders the form reads: the server's cookie, the user's home with its copy, and %APPDATA%\RabbitMQ.
            Directory.CreateDirectory(Path.Combine(root, "home"));
            Directory.CreateDirectory(Path.Combine(root, "AppData", "RabbitMQ"));
            // The home copy starts equal to the server's cookie; the mismatch test overwrites it.
            File.Copy(ServerCookie, Path.Combine(root, "home", ".erlang.cookie"));
            var env = new Dictionary<string, string>
            {
                { "systemroot", Path.GetDirectoryName(ServerCookie) }, { "HOMEDRIVE", root }, { "HOMEPATH", "/home" },
                { "APPDATA", Path.Combine(root, "AppData") }, { "RABBITMQ_NODENAME", "qdeploy" }, { "RABBITMQ_NODE_PORT", "5673" },
                { "RABBITMQ_NODE_IP_ADDRESS", "127.0.0.1" }, { "ERL_EPMD_ADDRESS", "127.0.0.1" },
                { "RABBITMQ_ENABLED_PLUGINS_FILE", Path.Combine(root, "enabled_plugins") },
                { "RABBITMQ_SERVER_ADDITIONAL_ERL_ARGS", "-kernel inet_dist_use_interface {127,0,0,1} -rabbitmq_management tcp_config [{ip,\"127.0.0.1\"},{port,15673}]" },
            };
            // These are process-wide, so every script and rabbitmqctl call that the test or form
            // starts inherits them; each test instance's values replace the previous instance's.
            foreach (var pair in env) Environment.SetEnvironmentVariable(pair.Key, pair.Value);
            // The form starts its scripts and reads rabbitmq.config from the current folder, as from the exe's.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
        }

        public void Dispose()
        {
            // The recursive delete also removes the cookie copy and any rabbitmq.config or plugins
            // file that the run wrote under root.
            Directory.Delete(root, true);
        }

        [Fact]
        public void ConfigureResetsNodeAddsUserEnablesManagementAndCopiesConfig()
        {
            // Starts the qdeploy node with RabbitMQService.bat, passing the sbin folder; a
            // non-zero exit fails the test before Configure runs.
            Assert.Equal(0, Run(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RabbitMQService.bat"), Sbin));
            try
            {
                var (messages, output) = Configure(Sbin);
                // Exactly one box, the reset warning; the timer answers it Yes, so the reset goes
                // ahead.
                Assert.Single(messages);
                Assert.StartsWith("This configuration will reset the current RabbitMQ node", messages[0]);
                Assert.Contains("Resetting node qdeploy@", output);
                // TrimEnd drops any trailing line breaks written after the final line.
                Assert.EndsWith("Execution Finished.", output.TrimEnd());
                Assert.Equal(0, Run(Sbin + "/rabbitmqctl", "-q authenticate_user talberen RABBITMQ_PASSWORD_PLACEHOLDER"));
                Assert.Equal(0, Run(Sbin + "/rabbitmq-plugins", "-q is_enabled rabbitmq_management"));
                // The node that RabbitMQService.bat restarted runs with the copied file.
                string config = Path.Combine(root, "AppData", "RabbitMQ", "rabbitmq.config");
                using (Process status = Process.Start(new ProcessStartInfo(Sbin + "/rabbitmqctl", "status") { UseShellExecute = false, RedirectStandardOutput = true }))
                {
                    // The path of the copied file must appear in the running node's status output.
                    Assert.Contains(config, status.StandardOutput.ReadToEnd());
                }
            }
            finally
            {
                // Runs even when an assertion fails, so the qdeploy node is not left running for
                // later tests.
                Run(Sbin + "/rabbitmqctl", "-q shutdown");
            }
        }

        [Fact]
        public void CookieMismatchStopsBeforeTheResetPrompt()
        {
            // A cookie that differs from the one under /var/lib/rabbitmq must stop the form with
            // one message and no output.
            File.WriteAllText(Path.Combine(root, "home", ".erlang.cookie"), "OTHERCOOKIE");
            var (messages, output) = Configure(Sbin);
            // The expected text follows the constructor's environment: systemroot is the cookie's
            // folder, /var/lib/rabbitmq, and HOMEDRIVE plus HOMEPATH give root followed by /home.
            Assert.Equal(new[] { "Erlang cookie values are not same.\r\nCopy .erlang.cookie file\r\nfrom /var/lib/rabbitmq\r\nto " + root + "/home" }, messages);
            Assert.Equal(string.Empty, output);
        }

        [Fact]
        public void SbinPathWithoutRabbitmqctlIsRefused()
        {
            // root holds no rabbitmqctl, so the path is refused: two boxes appear, the second
            // asking for a valid path, and nothing reaches the output box.
            var (messages, output) = Configure(root);
            Assert.Equal(2, messages.Count);
            Assert.Equal("Enter a valid path", messages[1]);
            Assert.Equal(string.Empty, output);
        }

        static int Run(string file, string arguments)
        {
            using (Process process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false }))
            {
                // 120000 ms is 2 min; a script that hangs fails the test instead of blocking it.
                Assert.True(process.WaitForExit(120000), file + " did not end within 2 min");
                return process.ExitCode;
            }
        }

        /// <summary>
        /// Clicks Configure on a shown MainForm with the given sbin path, answers every message box with Yes and
        /// waits up to 4 min for the run to end. Returns the messages shown and the output box's text.
        /// </summary>
        static (List<string>, string) Configure(string sbinPath)
        {
            var messages = new List<string>();
            string output = null;
            Exception error = null;
            var done = new ManualResetEventSlim();
            // Everything that touches the form runs on the shared UI thread; the test thread only
            // waits on done and reads the captured results.
            uiThread.Add(() =>
            {
                try
                {
                    using (var form = new MainForm())
                    {
                        Field<TextBox>(form, "PathTextBox").Text = sbinPath;
                        var timer = new System.Windows.Forms.Timer { Interval = 100 };
                        timer.Tick += (s, e) =>
                        {
                            // ToList copies the open forms first, because answering a box closes
                            // it and changes Application.OpenForms during the loop.
                            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                            {
                                messages.Add(Field<string>(box, "msgbox_text"));
                                // Setting DialogResult on a modal form closes it, so each box is
                                // recorded once and Yes answers every question the run asks.
                                box.DialogResult = DialogResult.Yes;
                            }
                        };
                        timer.Start();
                        form.Show();
                        Button configure = Field<Button>(form, "ConfigureButton");
                        configure.PerformClick();
                        DateTime until = DateTime.UtcNow.AddMinutes(4);
                        // The run counts as finished once the button is enabled again; DoEvents
                        // keeps timer ticks and background-worker callbacks flowing on this thread
                        // while it waits, for up to 4 min.
                        while (!configure.Enabled && DateTime.UtcNow < until)
                        {
                            Application.DoEvents();
                            Thread.Sleep(50);
                        }
                        timer.Stop();
                        Assert.True(configure.Enabled, "the configuration did not end within 4 min");
                        output = Field<TextBox>(form, "OutputTextBox").Text;
                    }
                }
                catch (Exception ex) { error = ex; }
                // Set in every case, so the test thread wakes as soon as the run ends or fails,
                // not after the full 5 min.
                done.Set();
            });
            // 5 min leaves one minute beyond the form's own 4 min limit for building and disposing
            // the form.
            Assert.True(done.Wait(TimeSpan.FromMinutes(5)), "the form did not close within 5 min");
            // The exception caught on the UI thread, such as a failed assertion, is rethrown here
            // as the inner exception, so the test fails with it.
            if (error != null) throw new Exception("Configure failed", error);
            return (messages, output);
        }

        static T Field<T>(object owner, string name)
        {
            // Reads a private instance field by name; this is how the tests reach the form's
            // controls and the message box text.
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }
    }
}
