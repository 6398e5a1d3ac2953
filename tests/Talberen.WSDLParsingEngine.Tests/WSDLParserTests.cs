/*
 * Checks, with xUnit, what WSDLParser reports for the Orders.wsdl file copied beside the test
 * binaries. Each test builds its own parser in third-party mode, so no parser state is shared
 * between tests. The tests read the operation names, then the flat list of element details for one
 * operation, and match elements to their parents through ElementUniqueID and ParentID. One test
 * edits the loaded XmlDocument in memory before parsing, so the file on disk stays the same for
 * the others.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Talberen.WSDLParsingEngine;
using Xunit;

namespace Talberen.WSDLParsingEngine.Tests
{
    public class WSDLParserTests
    {
        /// <summary>
        /// Shared by the tests that need the file as it stands; each call loads a fresh document.
        /// </summary>
        static WSDLParser LoadParser()
        {
            XmlDocument objWSDL = new XmlDocument();
            objWSDL.Load(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Orders.wsdl"));
            // Third-party mode reads the four schema URIs from the test project's appSettings.
            return new WSDLParser(objWSDL, true);
        }

        [Fact]
        public void ParsesOperationIntoElementsWithHeaderEnumAndRepeatedSection()
        {
            WSDLParser objParser = LoadParser();
            Assert.Equal(new List<string> { "PlaceOrder", "GetOrder" }, objParser.GetWSDLOperations());

            // The lower-case name still selects PlaceOrder, as the ParentOperation check at the
            // end of this test requires.
            List<InfopathElementDetails> lstElements = objParser.ParseWSDL("placeorder");
            Assert.Equal(new[] { "Order", "Customer", "Status", "Line", "Material", "Quantity", "AuthHeader", "UserName", "Ticket", "TraceHeader", "CorrelationId", "OrderNumber" },
                         lstElements.Select(e => e.ElementName).ToArray());
            // ToDictionary throws on a duplicate key; the twelve names asserted above are all
            // distinct.
            Dictionary<string, InfopathElementDetails> objByName = lstElements.ToDictionary(e => e.ElementName);

            InfopathElementDetails objOrder = objByName["Order"];
            // A top-level element has an empty string, not null, as its parent ID.
            Assert.Equal(string.Empty, objOrder.ParentID);
            Assert.Equal(InfopathElementScope.Input, objOrder.ElementScope);
            Assert.Equal(objOrder.ElementUniqueID, objByName["Customer"].ParentID);

            InfopathElementDetails objStatus = objByName["Status"];
            Assert.True(objStatus.IsEnum);
            Assert.Equal("string", objStatus.TheEnumDetails.EnumRestrictionType);
            Assert.Equal(new List<string> { "Open", "Closed" }, objStatus.TheEnumDetails.EnumPossibleEntries);

            InfopathElementDetails objLine = objByName["Line"];
            // Line is the repeating section (minOccurs 0, maxOccurs unbounded), while its child
            // Quantity is not repeating itself.
            Assert.True(objLine.IsRepeating);
            Assert.Equal("0", objLine.MinOccurs);
            Assert.Equal("unbounded", objLine.MaxOccurs);
            Assert.Equal(objLine.ElementUniqueID, objByName["Quantity"].ParentID);
            Assert.False(objByName["Quantity"].IsRepeating);

            InfopathElementDetails objHeader = objByName["AuthHeader"];
            Assert.Equal(InfopathElementScope.InputSOAPHeader, objHeader.ElementScope);
            Assert.Equal("AuthHeader", objHeader.SOAPHeaderType);
            Assert.Equal(objHeader.ElementUniqueID, objByName["UserName"].ParentID);
            Assert.Equal(InfopathElementScope.InputSOAPHeader, objByName["UserName"].ElementScope);
            Assert.Equal(objHeader.ElementUniqueID, objByName["Ticket"].ParentID);
            // TraceHeader is a second header, and its child links to it the same way UserName
            // links to AuthHeader.
            Assert.Equal(objByName["TraceHeader"].ElementUniqueID, objByName["CorrelationId"].ParentID);

            Assert.Equal(InfopathElementScope.Output, objByName["OrderNumber"].ElementScope);
            // Every element, including header and output elements, carries the operation it came
            // from.
            Assert.All(lstElements, e => Assert.Equal("PlaceOrder", e.ParentOperation));
        }

        [Fact]
        public void HeaderPartsAreTakenFromTheirOwnMessageWithTheirNamedTypeAndASoap12BindingFirstHidesNoOperation()
        {
            XmlDocument objWSDL = new XmlDocument();
            objWSDL.Load(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Orders.wsdl"));
            XmlNamespaceManager objManager = new XmlNamespaceManager(objWSDL.NameTable);
            objManager.AddNamespace("wsdl", "http://schemas.xmlsoap.org/wsdl/");
            objManager.AddNamespace("s", "http://www.w3.org/2001/XMLSchema");
            // The Auth header's part is named like the body's part, and its element takes a named type.
            ((XmlElement)objWSDL.SelectSingleNode("//wsdl:message[@name='PlaceOrderAuth']/wsdl:part", objManager)).SetAttribute("name", "parameters");
            ((XmlElement)objWSDL.SelectSingleNode("//*[@part='Auth']", objManager)).SetAttribute("part", "parameters");
            // The header's inline type is its first child; it becomes a named top-level type that
            // the element then references through its type attribute.
            XmlElement objAuthHeader = (XmlElement)objWSDL.SelectSingleNode("//s:element[@name='AuthHeader']", objManager);
            XmlElement objAuthType = (XmlElement)objAuthHeader.FirstChild;
            objAuthType.SetAttribute("name", "AuthType");
            // AppendChild moves the node, so AuthHeader no longer holds an inline type.
            objAuthHeader.ParentNode.AppendChild(objAuthType);
            objAuthHeader.SetAttribute("type", "tns:AuthType");
            // A SOAP 1.2 binding of the port type comes before its SOAP 1.1 binding.
            XmlElement objBinding = objWSDL.CreateElement("wsdl", "binding", "http://schemas.xmlsoap.org/wsdl/");
            objBinding.SetAttribute("name", "OrdersSoap12");
            objBinding.SetAttribute("type", "tns:OrdersSoap");
            objBinding.AppendChild(objWSDL.CreateElement("soap12", "binding", "http://schemas.xmlsoap.org/wsdl/soap12/"));
            // The new binding goes before the first existing binding, which is found before the
            // insert, so a walk in document order meets the SOAP 1.2 binding first.
            objWSDL.DocumentElement.InsertBefore(objBinding, objWSDL.SelectSingleNode("//wsdl:binding", objManager));
            WSDLParser objParser = new WSDLParser(objWSDL, true);

            Assert.Equal(new List<string> { "PlaceOrder", "GetOrder" }, objParser.GetWSDLOperations());
            List<InfopathElementDetails> lstElements = objParser.ParseWSDL("PlaceOrder");
            // Despite the renamed part and the named type, the element list is the same as in the
            // unedited file.
            Assert.Equal(new[] { "Order", "Customer", "Status", "Line", "Material", "Quantity", "AuthHeader", "UserName", "Ticket", "TraceHeader", "CorrelationId", "OrderNumber" },
                         lstElements.Select(e => e.ElementName).ToArray());
            // Index 6 is AuthHeader and index 7 is UserName, so the header's children are still
            // found through the named type.
            Assert.Equal(lstElements[6].ElementUniqueID, lstElements[7].ParentID);
        }

        [Fact]
        public void UnknownOperationFindsNoMessagesAndGivesNoElements()
        {
            // CancelOrder is not one of the two operations, so the result is an empty list rather
            // than an exception.
            Assert.Empty(LoadParser().ParseWSDL("CancelOrder"));
        }
    }
}
