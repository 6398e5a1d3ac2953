using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using ShuttleEngine;
using ShuttleEngine.AppOptions;
using ShuttleEngine.CommandManager;
using ShuttleEngine.ShuttleFile;

namespace BrineRio.Worker.Description
{
    /// <summary>
    /// Writes the WSDL of a published service, in the form the server's request handlers read: a
    /// document/literal SOAP 1.1 service in the namespace http://talberen.com/server/ whose methods
    /// (Run, RunWithSAPCreds and, when asked for, RunAsync, RunWithSAPCredsAsync and
    /// GetRequestStatus) take the script's inputs in RunParameter and give its outputs in
    /// RunResult. The schema is the first under types, with the prefixes tns and s, as the server
    /// validates requests against it. The address is the server's deployment path placeholder,
    /// which the server replaces with its own URL when it hands out the WSDL.
    /// </summary>
    class ServiceDescription
    {
        private static readonly XNamespace wsdl = "http://schemas.xmlsoap.org/wsdl/";
        private static readonly XNamespace soap = "http://schemas.xmlsoap.org/wsdl/soap/";
        private static readonly XNamespace s = "http://www.w3.org/2001/XMLSchema";
        private static readonly XNamespace tns = "http://talberen.com/server/";

        /// <summary>
        /// The WSDL of a transaction (or BAPI) script. The script's fields are renamed to valid
        /// element names first (wsdlInfo.ScriptBlob becomes the renamed script); loops become
        /// LineItemsN in RunParameter and LineResponsesN in RunResult, numbered in script order,
        /// each holding its rows under the same name.
        /// </summary>
        internal string CreateTransactionWsdl(WsdlInfo wsdlInfo)
        {
            ApplicationOptions.Instance.IsWebServiceCall = true;
            TxApp objTxApp = new TxApp(TxApp.Edition.Basic);
            objTxApp.TxScript.Open(wsdlInfo.ScriptBlob, string.Empty, string.Empty);
            BrineRioInterface objServerInterface = objTxApp.TxScript.ServerInterfaceObject;

            wsdlInfo.IsGuiEnabled = objTxApp.TxScript.GetScriptRecordingMode() == RecordingMode.Gui;
            bool isBapi = objTxApp.TxScript.CommandList.IndexOf(new BapiCommand()) > -1;
            wsdlInfo.ScriptBlob = objServerInterface.GetBytesofScriptForWebService();
            ArrayList fieldLists = isBapi ? objServerInterface.GetFieldListForBAPI() : objServerInterface.GetFieldListForTransaction();

            List<XElement> types = new List<XElement>();
            int loopCount = 0;
            List<XElement> inputs = Elements((ArrayList)fieldLists[0], "LineItems", ref loopCount, types);
            if (isBapi)
            {
                inputs.Add(Element("RecordCount", "s:int", "0"));
            }

            List<FieldInfo> documentFields = objServerInterface.GetDocumentUploadList();
            if (documentFields != null)
            {
                types.Add(ComplexType("DocumentUpload", Elements(new ArrayList(documentFields), null, ref loopCount, types)));
                types.Add(ComplexType("ArrayOfDocumentUpload", new[] { Element("DocumentUpload", "tns:DocumentUpload", "0", "unbounded") }));
                inputs.Add(Element("DocumentUploadList", "tns:ArrayOfDocumentUpload"));
            }

            loopCount = 0;
            types.Add(ComplexType("RunParameter", inputs));
            types.Add(ComplexType("RunResult", Elements((ArrayList)fieldLists[1], "LineResponses", ref loopCount, types)));

            return CreateWsdl(wsdlInfo, "{WinshutleServer_DeploymentPath}", types, new[] { Element("Validate", "s:boolean") });
        }

        /// <summary>
        /// The WSDL of a query: its inputs go in RunParameter as they are, the record limit in
        /// QueryParameter; RunResult holds the log and one OutputData per record.
        /// </summary>
        internal string CreateQueryWsdl(WsdlInfo wsdlInfo)
        {
            XElement any = new XElement(s + "any", new XAttribute("minOccurs", "0"), new XAttribute("maxOccurs", "unbounded"), new XAttribute("processContents", "lax"));
            List<XElement> types = new List<XElement>
            {
                ComplexType("RunParameter", new[] { any }),
                ComplexType("QueryParameter", new[] { Element("RecordCount", "s:int"), Element("GetRecordsCountOnly", "s:boolean") }),
                ComplexType("OutputData", new[] { new XElement(any) }),
                ComplexType("RunResult", new[] { Element("LogField", "s:string"), Element("OutputData", "tns:OutputData", "0", "unbounded") })
            };

            return CreateWsdl(wsdlInfo, "{ElvotraServer_DeploymentPath}", types, new[] { Element("QueryParameter", "tns:QueryParameter") });
        }

        /// <summary>
        /// The elements of a field list: a field is an element of its type (a list of values makes
        /// it an enumeration); a loop (a nested list) is an element named loopName and its number,
        /// holding its rows as elements of the same name.
        /// </summary>
        private List<XElement> Elements(ArrayList fields, string loopName, ref int loopCount, List<XElement> types)
        {
            List<XElement> elements = new List<XElement>();
            foreach (object field in fields)
            {
                FieldInfo fieldInfo = field as FieldInfo;
                if (fieldInfo != null)
                {
                    elements.Add(Element(fieldInfo.Name, FieldType(fieldInfo, types)));
                }
                else
                {
                    string name = loopName + (++loopCount);
                    types.Add(ComplexType(name, Elements((ArrayList)field, loopName, ref loopCount, types)));
                    types.Add(ComplexType("ArrayOf" + name, new[] { Element(name, "tns:" + name, "0", "unbounded") }));
                    elements.Add(Element(name, "tns:ArrayOf" + name));
                }
            }

            return elements;
        }

        private string FieldType(FieldInfo fieldInfo, List<XElement> types)
        {
            if (fieldInfo.XmlListofValues != null)
            {
                DataTable listOfValues = new DataTable();
                listOfValues.ReadXml(new StringReader(fieldInfo.XmlListofValues));
                types.Add(new XElement(s + "simpleType", new XAttribute("name", fieldInfo.Name + "Values"),
                    new XElement(s + "restriction", new XAttribute("base", "s:string"),
                        listOfValues.Rows.Cast<DataRow>().Select(row => new XElement(s + "enumeration", new XAttribute("value", row[FieldCmd.ListValueColumnFval]))))));
                return "tns:" + fieldInfo.Name + "Values";
            }

            switch (fieldInfo.FieldDataType)
            {
                case FieldDataType.Date:
                    return "s:date";
                case FieldDataType.ByteArray:
                    return "s:base64Binary";
                default:
                    return "s:string";
            }
        }

        /// <summary>
        /// The WSDL around the service's types (RunParameter and RunResult among them):
        /// runOptions are the product's own request elements after the credentials.
        /// </summary>
        private string CreateWsdl(WsdlInfo wsdlInfo, string deploymentPath, List<XElement> types, XElement[] runOptions)
        {
            types.Add(ComplexType("SAPCredentials", new[] { Element("SAPUser", "s:string"), Element("SAPPassword", "s:string") }));
            List<XElement> credentials = new List<XElement>();
            if (wsdlInfo.IsIntegratedLogon && !wsdlInfo.IsCertSSO)
            {
                types.Add(ComplexType("WindowsCredentials", new[] { Element("WindowsUserName", "s:string"), Element("WindowsPassword", "s:string") }));
                credentials.Add(Element("WindowsCredentials", "tns:WindowsCredentials", "1"));
            }

            XElement runParameter = Element("RunParameter", "tns:RunParameter", "1");
            XElement sapCredentials = Element("SAPCredentials", "tns:SAPCredentials", "1");
            XElement runResult = Element("RunResult", "tns:RunResult");
            XElement sessionId = Element("SessionId", "s:string");

            XElement[] run = new[] { runParameter }.Concat(credentials).Concat(runOptions).ToArray();
            XElement[] runWithSapCredentials = new[] { runParameter, sapCredentials }.Concat(credentials).Concat(runOptions).ToArray();
            // Each method by its name: its request's elements and its response's.
            Dictionary<string, XElement[][]> operations = new Dictionary<string, XElement[][]>
            {
                { "Run", new[] { run, new[] { runResult } } },
                { "RunWithSAPCreds", new[] { runWithSapCredentials, new[] { runResult } } }
            };
            if (wsdlInfo.IsGenerateAsyncMethods)
            {
                operations.Add("RunAsync", new[] { run, new[] { sessionId } });
                operations.Add("RunWithSAPCredsAsync", new[] { runWithSapCredentials, new[] { sessionId } });
                operations.Add("GetRequestStatus", new[] { new[] { sessionId }, new[] { Element("GetRequestStatusResult", "s:string"), Element("ErrorMessage", "s:string"), runResult } });
            }

            string serviceName = Regex.Replace(wsdlInfo.ServiceName, @"[^a-zA-Z0-9_\-]", "_");
            XElement schema = new XElement(s + "schema", new XAttribute("elementFormDefault", "qualified"), new XAttribute("targetNamespace", tns.NamespaceName),
                operations.SelectMany(operation => new[]
                {
                    new XElement(s + "element", new XAttribute("name", operation.Key), new XElement(s + "complexType", new XElement(s + "sequence", operation.Value[0]))),
                    new XElement(s + "element", new XAttribute("name", operation.Key + "Response"), new XElement(s + "complexType", new XElement(s + "sequence", operation.Value[1])))
                }),
                types);

            XDocument document = new XDocument(new XDeclaration("1.0", "utf-8", null),
                new XElement(wsdl + "definitions",
                    new XAttribute(XNamespace.Xmlns + "wsdl", wsdl.NamespaceName),
                    new XAttribute(XNamespace.Xmlns + "soap", soap.NamespaceName),
                    new XAttribute(XNamespace.Xmlns + "s", s.NamespaceName),
                    new XAttribute(XNamespace.Xmlns + "tns", tns.NamespaceName),
                    new XAttribute("targetNamespace", tns.NamespaceName),
                    new XElement(wsdl + "types", schema),
                    operations.Keys.SelectMany(name => new[]
                    {
                        new XElement(wsdl + "message", new XAttribute("name", name + "SoapIn"), new XElement(wsdl + "part", new XAttribute("name", "parameters"), new XAttribute("element", "tns:" + name))),
                        new XElement(wsdl + "message", new XAttribute("name", name + "SoapOut"), new XElement(wsdl + "part", new XAttribute("name", "parameters"), new XAttribute("element", "tns:" + name + "Response")))
                    }),
                    new XElement(wsdl + "portType", new XAttribute("name", serviceName + "Soap"),
                        operations.Keys.Select(name => new XElement(wsdl + "operation", new XAttribute("name", name),
                            new XElement(wsdl + "input", new XAttribute("message", "tns:" + name + "SoapIn")),
                            new XElement(wsdl + "output", new XAttribute("message", "tns:" + name + "SoapOut"))))),
                    new XElement(wsdl + "binding", new XAttribute("name", serviceName + "Soap"), new XAttribute("type", "tns:" + serviceName + "Soap"),
                        new XElement(soap + "binding", new XAttribute("transport", "http://schemas.xmlsoap.org/soap/http")),
                        operations.Keys.Select(name => new XElement(wsdl + "operation", new XAttribute("name", name),
                            new XElement(soap + "operation", new XAttribute("soapAction", tns.NamespaceName + name), new XAttribute("style", "document")),
                            new XElement(wsdl + "input", new XElement(soap + "body", new XAttribute("use", "literal"))),
                            new XElement(wsdl + "output", new XElement(soap + "body", new XAttribute("use", "literal")))))),
                    new XElement(wsdl + "service", new XAttribute("name", serviceName),
                        new XElement(wsdl + "port", new XAttribute("name", serviceName + "Soap"), new XAttribute("binding", "tns:" + serviceName + "Soap"),
                            new XElement(soap + "address", new XAttribute("location", deploymentPath + "/?" + WebUtility.UrlEncode(wsdlInfo.ServiceName) + ".wsdl"))))));

            return document.Declaration + document.ToString();
        }

        private static XElement ComplexType(string name, IEnumerable<XElement> elements)
        {
            return new XElement(s + "complexType", new XAttribute("name", name), new XElement(s + "sequence", elements));
        }

        private static XElement Element(string name, string type, string minOccurs = "0", string maxOccurs = "1")
        {
            return new XElement(s + "element", new XAttribute("minOccurs", minOccurs), new XAttribute("maxOccurs", maxOccurs), new XAttribute("name", name), new XAttribute("type", type));
        }
    }
}
