/*
 * Runs a script whose completion mail goes to an SMTP catcher on a free loopback port, then checks
 * the envelope and subject that were sent. SmtpCatcher starts listening in its constructor, so its
 * port is known before the mail options point at it, and a background thread answers one session.
 * Received waits for that session to end, so it is called after Run returns. The mail options are
 * process-wide, and the hosted-service switch is put back in a finally block.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ShuttleEngine.AppOptions;
using ShuttleEngine.ShuttleFile;
using Xunit;

namespace ShuttleEngine.Tests
{
    /// <summary>
    /// The notification mail after a run, through the SMTP server the mail options name (here a catcher on this machine).
    /// The hosted mail service's page is a fixed outside address in the code; its path is not run.
    /// </summary>
    public class MailTests
    {
        /// <summary>Answers one SMTP session on 127.0.0.1 and keeps what the client sent.</summary>
        private sealed class SmtpCatcher
        {
            /// <summary>
            /// Port 0 lets the OS choose a free port, which Port reads back once Start has run.
            /// </summary>
            private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            private readonly StringBuilder received = new StringBuilder();
            private readonly Thread thread;

            internal SmtpCatcher()
            {
                this.listener.Start();
                // A background thread cannot keep the test process alive if no client ever
                // connects.
                this.thread = new Thread(this.Serve) { IsBackground = true };
                this.thread.Start();
            }

            internal int Port
            {
                get { return ((IPEndPoint)this.listener.LocalEndpoint).Port; }
            }

            internal string Received()
            {
                // Waits up to ten seconds for the session to end, then stops listening and returns
                // everything recorded.
                this.thread.Join(10000);
                this.listener.Stop();
                return this.received.ToString();
            }

            private void Serve()
            {
                // Only one client is accepted; a second connection would get no answer.
                using (TcpClient client = this.listener.AcceptTcpClient())
                using (StreamReader reader = new StreamReader(client.GetStream(), Encoding.ASCII))
                using (StreamWriter writer = new StreamWriter(client.GetStream(), Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" })
                {
                    // The client waits for this greeting before sending its first command.
                    writer.WriteLine("220 localhost");
                    bool data = false;
                    string line;
                    // Every line, commands and message body alike, is recorded. Outside DATA each
                    // command gets 250, and DATA gets 354 and switches to body mode.
                    while ((line = reader.ReadLine()) != null)
                    {
                        this.received.AppendLine(line);
                        if (data)
                        {
                            // A lone dot ends the message body in SMTP, and the message is
                            // answered with 250.
                            if (line == ".")
                            {
                                data = false;
                                writer.WriteLine("250 queued");
                            }
                        }
                        else if (line.StartsWith("DATA", StringComparison.OrdinalIgnoreCase))
                        {
                            data = true;
                            writer.WriteLine("354 go on");
                        }
                        else if (line.StartsWith("QUIT", StringComparison.OrdinalIgnoreCase))
                        {
                            writer.WriteLine("221 bye");
                            // Returning after 221 closes the connection and ends the thread, which
                            // lets Received's Join finish.
                            return;
                        }
                        else
                        {
                            writer.WriteLine("250 ok");
                        }
                    }
                }
            }
        }

        [Fact]
        public void RunSendsTheNotificationMailThroughTheConfiguredSmtpServer()
        {
            string folder = ScriptFileTests.NewFolder();
            string path = RunTests.Script(folder, "+BI1", "4", "9");
            SmtpCatcher catcher = new SmtpCatcher();
            InternalMailSettings mail = ApplicationOptions.Instance.InternalMailSettings;
            // Switching the hosted mail service off makes the engine use Host and Port. The
            // finally block switches it back on for other tests.
            mail.UseTalberenEmail = false;
            mail.Host = "127.0.0.1";
            mail.Port = catcher.Port;
            mail.EmailAddress = "engine@localhost";
            TxScript script = ScriptFileTests.Open(path);
            script.runOptions = new TxScript.RunOptions { RunType = TxScript.RunType.Run };
            // The recipient the run mails once it completes.
            script.MstrEmailAddresses = "ops@localhost";
            try
            {
                Assert.True(script.PreRunChecks());
                script.Run(false, null);
            }
            finally
            {
                mail.UseTalberenEmail = true;
            }

            // Called after Run, so the SMTP session has already taken place.
            string sent = catcher.Received();
            Assert.Contains("RCPT TO:<ops@localhost>", sent);
            Assert.Contains("MAIL FROM:<engine@localhost>", sent);
            Assert.Contains("Subject: SAP Shuttle run completed (auto-email)", sent);
            // IsMailSent records that the send finished.
            Assert.Equal(TxScript.MailSendingState.SendComplete, script.IsMailSent);
        }
    }
}
