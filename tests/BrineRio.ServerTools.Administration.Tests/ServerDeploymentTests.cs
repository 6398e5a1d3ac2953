/*
 * Tests the ServerDeployment control against a private copy of the server's web.config.
 * PopulateControl must load each hosting setting into its controls, and SaveServerChanges must
 * write edits back, swapping the active system.serviceModel section between HTTP and HTTPS while
 * keeping the other section as an XML comment. Each test gets a new instance with its own temp
 * copy, form and control, and Dispose removes the copy. Failures are checked through MessageOf,
 * which closes the error box the control shows and returns its caption and text.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;
using BrineRio.ServerTools.Administration;
using Xunit;

public class ServerDeploymentTests : IDisposable
{
    /// <summary>
    /// A GUID file name keeps each test's copy apart; this copy is the only file the control reads
    /// or writes.
    /// </summary>
    private readonly string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".config");
    private readonly Form form = new Form();
    private readonly ServerDeployment control = new ServerDeployment();

    public ServerDeploymentTests()
    {
        File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "web.config"), path);
        // The path is set with a space on each side, and the tests below still expect the control
        // to read and save this copy.
        control.Configurationpath = " " + path + " ";
        form.Controls.Add(control);
        // The control is shown inside a form before any test reads or sets its child controls.
        form.Show();
    }

    public void Dispose()
    {
        form.Dispose();
        File.Delete(path);
    }

    /// <summary>
    /// The search includes nested child controls; Single fails the test if the name matches none,
    /// or more than one.
    /// </summary>
    private T Find<T>(string name) where T : Control => (T)control.Controls.Find(name, true).Single();

    /// <summary>
    /// The inactive section is an XComment, not an element, so the only system.serviceModel element
    /// is the active one.
    /// </summary>
    private static XElement Active(XDocument doc) => doc.Root.Element("system.serviceModel");

    /// <summary>
    /// Returns the security element of the single binding whose name attribute matches, looking in
    /// the active section only.
    /// </summary>
    private static XElement Binding(XDocument doc, string name) =>
        Active(doc).Descendants("binding").Single(b => (string)b.Attribute("name") == name).Element("security");

    /// <summary>Runs the call, answers the message box it shows, and returns its caption and text (null if none).</summary>
    private static Tuple<string, string> MessageOf(Action call)
    {
        Tuple<string, string> shown = null;
        var timer = new Timer { Interval = 100 };
        // call runs on this thread and blocks while its box is open, so these ticks arrive inside
        // that box's message loop.
        timer.Tick += (s, e) =>
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
            {
                // Any open form with a private msgbox_text field counts as a message box; if
                // several are seen, the last one read is returned.
                FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (text != null)
                {
                    shown = Tuple.Create(f.Text, (string)text.GetValue(f));
                    f.Close();
                }
            }
        };
        timer.Start();
        call();
        timer.Dispose();
        return shown;
    }

    [Fact]
    public void PopulateControl_ShowsTheWebConfigSettings()
    {
        Assert.True(control.PopulateControl());

        Assert.Equal("ALL", Find<ComboBox>("cmbServerDevTrace").SelectedItem);
        Assert.Equal(8192m, Find<NumericUpDown>("numMaxLength").Value);
        Assert.True(Find<CheckBox>("chkFormsBinding").Checked);
        Assert.False(Find<CheckBox>("chkAuthenticatedWsdl").Checked);
        Assert.Equal("None", Find<ComboBox>("cmbServiceAuthentication").SelectedItem);
        Assert.Equal("HTTP", Find<ComboBox>("cmbProtocol").SelectedItem);
    }

    [Fact]
    public void SaveServerChanges_WritesTheSettingsAndSwitchesToHttps()
    {
        control.PopulateControl();
        Find<ComboBox>("cmbServerDevTrace").SelectedItem = "ERROR";
        Find<NumericUpDown>("numMaxLength").Value = 20480;
        Find<CheckBox>("chkFormsBinding").Checked = false;
        Find<CheckBox>("chkAuthenticatedWsdl").Checked = true;
        Find<ComboBox>("cmbServiceAuthentication").SelectedItem = "Basic";
        Find<ComboBox>("cmbProtocol").SelectedItem = "HTTPS";

        Assert.True(control.SaveServerChanges());

        XDocument doc = XDocument.Load(path);
        // The trace level lands on the ServerDevTrace log4net logger, and the length lands on
        // httpRuntime's maxRequestLength.
        Assert.Equal("ERROR", doc.Root.Element("log4net").Elements("logger").Single(l => (string)l.Attribute("name") == "ServerDevTrace").Element("level").Attribute("value").Value);
        Assert.Equal("20480", doc.Root.Element("system.web").Element("httpRuntime").Attribute("maxRequestLength").Value);

        // The HTTPS section is now active; the HTTP one is kept as a comment.
        Assert.Single(doc.Root.Elements("system.serviceModel"));
        // httpsGetEnabled on serviceMetadata shows that the HTTPS section is the live one.
        Assert.Equal("true", doc.XPathSelectElement("//serviceMetadata").Attribute("httpsGetEnabled").Value);
        // The HTTP section survives as a comment that starts with the element's own tag and still
        // holds httpGetEnabled.
        Assert.Contains(doc.Root.Nodes().OfType<XComment>(), c => c.Value.StartsWith("<system.serviceModel>") && c.Value.Contains("httpGetEnabled=\"true\""));

        // With the forms binding box cleared, no endpoint with the address basic is left in the
        // active section.
        Assert.DoesNotContain(Active(doc).Descendants("endpoint"), e => (string)e.Attribute("address") == "basic");
        XElement wsdl = Binding(doc, "Wsdl_webBindingConfig");
        // Authenticated WSDL gives the web binding Transport mode with Windows credentials, while
        // Basic authentication goes to the Transaction and Query bindings and MetaService stays at
        // None.
        Assert.Equal("Transport", wsdl.Attribute("mode").Value);
        Assert.Equal("Windows", wsdl.Element("transport").Attribute("clientCredentialType").Value);
        Assert.Equal("Basic", Binding(doc, "Transaction_basicBindingConfig").Element("transport").Attribute("clientCredentialType").Value);
        Assert.Equal("Basic", Binding(doc, "Query_basicBindingConfig").Element("transport").Attribute("clientCredentialType").Value);
        Assert.Equal("None", Binding(doc, "MetaService_basicBindingConfig").Element("transport").Attribute("clientCredentialType").Value);

        // A second control that is never shown reads the saved file back, so the protocol and
        // length are checked on a round trip.
        var reread = new ServerDeployment { Configurationpath = path };
        Assert.True(reread.PopulateControl());
        Assert.Equal("HTTPS", ((ComboBox)reread.Controls.Find("cmbProtocol", true)[0]).SelectedItem);
        Assert.Equal("20480", ((NumericUpDown)reread.Controls.Find("numMaxLength", true)[0]).Text);
    }

    [Fact]
    public void SaveServerChanges_SwitchingBackToHttpRestoresTheSavedSection()
    {
        // The server's own web.config, as shipped: only the protocol, then only maxRequestLength, changes.
        control.PopulateControl();
        Find<ComboBox>("cmbProtocol").SelectedItem = "HTTPS";
        Find<CheckBox>("chkFormsBinding").Checked = false;
        Assert.True(control.SaveServerChanges());

        // Switching back to HTTP with the forms binding box set again must bring back the
        // commented HTTP section.
        Find<ComboBox>("cmbProtocol").SelectedItem = "HTTP";
        Find<CheckBox>("chkFormsBinding").Checked = true;
        Assert.True(control.SaveServerChanges());
        // A further save after the switch checks that edits land in the restored section.
        Find<NumericUpDown>("numMaxLength").Value = 10240;
        Assert.True(control.SaveServerChanges());

        XDocument doc = XDocument.Load(path);
        Assert.Equal("10240", doc.Root.Element("system.web").Element("httpRuntime").Attribute("maxRequestLength").Value);
        // The trace level was never changed, so it stays ALL.
        Assert.Equal("ALL", doc.Root.Element("log4net").Elements("logger").Single(l => (string)l.Attribute("name") == "ServerDevTrace").Element("level").Attribute("value").Value);
        Assert.Equal("true", doc.XPathSelectElement("//serviceMetadata").Attribute("httpGetEnabled").Value);
        Assert.Equal("None", Binding(doc, "Wsdl_webBindingConfig").Attribute("mode").Value);
        // The forms endpoint, the one with the address basic on the MetaService service, is back
        // with its MetaService binding configuration.
        XElement forms = Active(doc).Elements("services").Elements("service").Single(s => (string)s.Attribute("name") == "BrineRio.MetaService")
            .Elements("endpoint").Single(e => (string)e.Attribute("address") == "basic");
        Assert.Equal("MetaService_basicBindingConfig", forms.Attribute("bindingConfiguration").Value);
        // The HTTPS section is now the one kept as a comment.
        Assert.Contains(doc.Root.Nodes().OfType<XComment>(), c => c.Value.Contains("httpsGetEnabled=\"true\""));
    }

    [Fact]
    public void PopulateControl_WebConfigWithoutSystemWeb_ShowsTheError()
    {
        XDocument doc = XDocument.Load(path);
        // Without system.web, reading fails; PopulateControl reports this with an Error box and a
        // false result, not an exception.
        doc.Root.Element("system.web").Remove();
        doc.Save(path);

        bool result = true;
        var shown = MessageOf(() => result = control.PopulateControl());

        Assert.False(result);
        Assert.Equal("Error", shown.Item1);
        Assert.StartsWith("Failed to read the server hosting options from the configuration file: ", shown.Item2);
    }

    [Fact]
    public void SaveServerChanges_FailedEdit_ShowsTheErrorAndLeavesTheFile()
    {
        // Populated from the intact file first, so the control holds valid settings before the
        // file is broken underneath it.
        control.PopulateControl();
        XDocument doc = XDocument.Load(path);
        // Without webHttpBinding in the active section, the save cannot edit the web binding and
        // fails.
        Active(doc).Element("bindings").Element("webHttpBinding").Remove();
        doc.Save(path);
        string before = File.ReadAllText(path);
        Find<ComboBox>("cmbServerDevTrace").SelectedItem = "OFF";

        bool result = true;
        var shown = MessageOf(() => result = control.SaveServerChanges());

        Assert.False(result);
        Assert.Equal("Error", shown.Item1);
        Assert.StartsWith("Failed to save the server configuration file: ", shown.Item2);
        // The file is unchanged byte for byte, so the failed save wrote nothing, not even the
        // trace level edited before it.
        Assert.Equal(before, File.ReadAllText(path));
    }
}
