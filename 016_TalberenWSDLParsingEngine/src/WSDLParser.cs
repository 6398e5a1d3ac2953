using System;
using System.Collections.Generic;
using System.Collections;
using System.Web.Services.Description;
using System.Xml;
using System.Configuration;

namespace Talberen.WSDLParsingEngine
{
    /// <summary>
    /// The ParseWSDL path reads the document given to the constructor, while
    /// GetWSDLOperations(XmlDocument) and GetSOAPPortNames read the document they are passed and
    /// use no instance state.
    /// </summary>
    public class WSDLParser : IWSDLParsingModel
    {
        /// <summary>
        /// Set by the two-argument constructor. When true, the namespace URIs may come from app
        /// settings, part processing records replacement types in objReplaceTypes, and ParseWSDL
        /// rewrites element types at the end.
        /// </summary>
        bool blnIsThirdPartyWSDL = false;
        /// <summary>
        /// The WSDL read by ParseWSDL, GetOperation and GetSoapHeaders. The parameterless
        /// constructor leaves this as an empty document with no root element.
        /// </summary>
        XmlDocument objWSDL = new XmlDocument();
        /// <summary>
        /// Namespace URIs that GetSchemaPrefix compares with the root's xmlns attribute values.
        /// They carry no trailing slash because that method trims trailing slashes and backslashes
        /// from the attribute value first, so a declaration ending in a slash still matches.
        /// </summary>
        string strXMLElementsSchema = @"http://www.w3.org/2001/XMLSchema";
        string strWSDLSchema = @"http://schemas.xmlsoap.org/wsdl";
        string strSOAPHeaders = @"http://schemas.xmlsoap.org/wsdl/soap";
        string strSOAPHeadersV12 = @"http://schemas.xmlsoap.org/wsdl/soap12";
        /// <summary>
        /// Prefixes found by GetSchemaPrefix, each either empty or a prefix ending in a colon such
        /// as "s:", so they can be placed directly in front of a local name in XPath. They stay
        /// empty until ParseWSDL fills them.
        /// </summary>
        string strElementPrefix = string.Empty;
        string strWSDLPrefix = string.Empty;
        string strSOAPHeaderPrefix = string.Empty;
        string strSOAPHeaderV12Prefix = string.Empty;

        //used when replacing partner WSDL elements with OData compatible ones
        Hashtable objReplaceTypes = new Hashtable();

        /// <summary>
        /// Leaves the flag false and the document empty, so afterwards only the methods that take
        /// an XmlDocument argument have a document to read.
        /// </summary>
        public WSDLParser()
        { }

        /// <summary>
        /// Stores the WSDL and the third-party flag. For a third-party WSDL each of the four
        /// namespace URIs may be replaced by an app setting, and a missing or empty setting keeps
        /// the default URI.
        /// </summary>
        public WSDLParser(XmlDocument pobjWSDL, bool pblnIsThirdPartyWSDL)
        {
            this.objWSDL = pobjWSDL;
            this.blnIsThirdPartyWSDL = pblnIsThirdPartyWSDL;
            if (pblnIsThirdPartyWSDL)
            {
                // Each key is read on its own, so any subset of the four URIs can be overridden.
                string temp = ConfigurationSettings.AppSettings[@"ElementsSchemaUri"];
                if (!string.IsNullOrEmpty(temp))
                {
                    strXMLElementsSchema = temp;
                }

                temp = ConfigurationSettings.AppSettings[@"WSDLSchemaUri"];
                if (!string.IsNullOrEmpty(temp))
                {
                    strWSDLSchema = temp;
                }

                temp = ConfigurationSettings.AppSettings[@"SOAPHeadersSchemaUri"];
                if (!string.IsNullOrEmpty(temp))
                {
                    strSOAPHeaders = temp;
                }

                temp = ConfigurationSettings.AppSettings[@"SOAPHeadersV12SchemaUri"];
                if (!string.IsNullOrEmpty(temp))
                {
                    strSOAPHeadersV12 = temp;
                }
            }
        }

        /// <summary>
        /// Returns the records for the named operation: input body parts first, then input header
        /// groups, then the same for output. The operation name is matched case-insensitively, and
        /// each call generates fresh GUIDs, so two calls for the same operation give records with
        /// different IDs.
        /// </summary>
        public List<InfopathElementDetails> ParseWSDL(string pstrOperationName)
        {
            List<InfopathElementDetails> objReturn = new List<InfopathElementDetails>();

            // GetOperation reads the document through ServiceDescription and needs no prefixes, so
            // it can run before they are resolved.
            WSDLOperation objOperation = GetOperation(pstrOperationName);
            // These four prefixes must be set before ProcessMessageElements, because every XPath
            // there and in the methods it calls is built from them. A namespace not declared with
            // a prefix on the root element leaves its prefix empty.
            this.strElementPrefix = GetSchemaPrefix(this.objWSDL, this.strXMLElementsSchema);
            this.strWSDLPrefix = GetSchemaPrefix(this.objWSDL, this.strWSDLSchema);
            this.strSOAPHeaderPrefix = GetSchemaPrefix(this.objWSDL, this.strSOAPHeaders);
            this.strSOAPHeaderV12Prefix = GetSchemaPrefix(this.objWSDL, this.strSOAPHeadersV12);

            // The manager registers each prefixed declaration on the root element, which is what
            // lets the prefixed names in the XPath queries resolve.
            XmlNamespaceManager objManager = LoadXmlNamespace(this.objWSDL);

            objReturn.AddRange(ProcessMessageElements(this.objWSDL, objOperation, objManager));

            //if the WSDL is a third party WSDL, there may be some incompatibilities with the type names and the 
            //OData supported type names. This method will correct them.
            if (this.blnIsThirdPartyWSDL)
            {
                // This runs after all records exist, so every record whose type was mapped during
                // part processing, nested ones included, is rewritten. Nothing in this class
                // clears objReplaceTypes, so mappings left by earlier ParseWSDL calls also apply.
                HandleSpecialWSDL(objReturn);
            }
            return objReturn;
        }

        /// <summary>
        /// Get a list of operation names defined in the WSDL
        /// </summary>
        /// <returns></returns>
        public List<string> GetWSDLOperations()
        {
            // Delegates to the overload with the instance's document.
            return GetWSDLOperations(this.objWSDL);
        }

        /// <summary>
        /// Get a list of operation names defined in the given WSDL
        /// </summary>
        /// <returns></returns>
        public List<string> GetWSDLOperations(XmlDocument pobjWSDL)
        {
            List<string> objReturn = new List<string>();

            ServiceDescription myDescription = null;
            // Any exception from ServiceDescription.Read is not caught here. Names are collected
            // from each port type that has a SOAP 1.1 binding, in document order.
            myDescription = ServiceDescription.Read(new XmlNodeReader(pobjWSDL));
            foreach (PortType myPort in myDescription.PortTypes)
            {
                if (HasSOAPBinding(myPort, myDescription))
                {
                    foreach (System.Web.Services.Description.Operation myOperation in myPort.Operations)
                    {
                        // An operation name shared by several SOAP port types is listed once. The
                        // check is case-sensitive, so names that differ only in case both appear.
                        if (!objReturn.Contains(myOperation.Name))
                        {
                            objReturn.Add(myOperation.Name);
                        }
                    }
                }
            }

            return objReturn;
        }

        /// <summary>
        /// Get a list of SOAP port names defined in the give WSDL
        /// </summary>
        /// <param name="pobjWSDL"></param>
        /// <returns></returns>
        public List<string> GetSOAPPortNames(XmlDocument pobjWSDL)
        {
            List<string> objReturn = new List<string>();

            ServiceDescription myDescription = null;
            // Returns port type names, not port or binding names; each port type that
            // HasSOAPBinding accepts adds its own name.
            myDescription = ServiceDescription.Read(new XmlNodeReader(pobjWSDL));

            foreach (PortType myPort in myDescription.PortTypes)
            {
                if (HasSOAPBinding(myPort, myDescription))
                {
                   objReturn.Add(myPort.Name);
                }
            }

            return objReturn;
        }

        /// <summary>
        /// Check whether the WSDL has predefined types to be replaced
        /// </summary>
        /// <returns></returns>
        public bool ShouldTreatSpecialWSDL()
        {
            bool blnReturn = false;

            //check special WSDL handling
            ParseWSDL(this.GetWSDLOperations()[0]);
            // ParseWSDL on the first operation fills objReplaceTypes as a side effect, and with no
            // SOAP operations the [0] index throws ArgumentOutOfRangeException. The map is filled
            // only when the third-party flag is set, so without that flag the result is false,
            // while mappings left by earlier ParseWSDL calls also count.
            if (objReplaceTypes.Count > 0)
            {
                blnReturn = true;
            }
            return blnReturn;
        }

        /// <summary>
        /// Get the operation details with given name
        /// </summary>
        /// <param name="pstrOperationName"></param>
        /// <returns></returns>
        WSDLOperation GetOperation(string pstrOperationName)
        {
            // If no SOAP 1.1 port type has an operation with this name, the returned object keeps
            // only what its constructor set.
            WSDLOperation objReturn = new WSDLOperation();

            ServiceDescription myDescription = ServiceDescription.Read(new XmlNodeReader(this.objWSDL));
            foreach (PortType myPort in myDescription.PortTypes)
            {
                if (HasSOAPBinding(myPort, myDescription))
                {
                    foreach (System.Web.Services.Description.Operation myOperation in myPort.Operations)
                    {
                        // The match is case-insensitive, but the name stored is the one written in
                        // the WSDL, which GetSoapHeaders later places in an exact-match XPath.
                        if (myOperation.Name.Equals(pstrOperationName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            objReturn.OperationName = myOperation.Name;
                            foreach (OperationMessage myMessage in myOperation.Messages)
                            {
                                // Message is a qualified name, so only its local part is kept, and
                                // the colon check strips any prefix still present; for example
                                // "tns:GetOrderIn" becomes "GetOrderIn".
                                string strMessage = myMessage.Message.Name;
                                if (strMessage.Contains(":"))
                                {
                                    strMessage = strMessage.Substring(strMessage.IndexOf(":") + 1);
                                }

                                // Only input and output messages are recorded; other message kinds
                                // in the collection are ignored.
                                if (myMessage is OperationInput)
                                {
                                    objReturn.OperationInput = strMessage;
                                }
                                else if (myMessage is OperationOutput)
                                {
                                    objReturn.OperationOutput = strMessage;
                                }
                            }
                            // This leaves only the operation loop. The port type loop goes on, so
                            // a later SOAP port type with an operation of the same name overwrites
                            // these values.
                            break;
                        }
                    }
                }
            }

            return objReturn;
        }

        /// <summary>
        /// Process the message input and output of the WSDL
        /// </summary>
        /// <param name="pobjWSDL"></param>
        /// <param name="pobjWSDLOperation"></param>
        /// <param name="pobjManager"></param>
        /// <returns></returns>
        List<InfopathElementDetails> ProcessMessageElements(XmlDocument pobjWSDL, WSDLOperation pobjWSDLOperation, XmlNamespaceManager pobjManager)
        {
            // Builds the body records for the input message, then its header groups, then the same
            // for the output message. A side whose message is not found adds nothing, not even its
            // headers.
            List<InfopathElementDetails> lstElements = new List<InfopathElementDetails>();

            //retrieve input message details
            XmlDocument objWSDL = pobjWSDL;
            // Finds the message element whose name equals the input message name, searching the
            // whole document.
            XmlNode objMainMessageElement = objWSDL.SelectSingleNode(@"//" + this.strWSDLPrefix + @"message[@name='" + pobjWSDLOperation.OperationInput + @"']", pobjManager);
            if (objMainMessageElement != null)
            {
                // Parts at message level have no parent, so their records get an empty parent ID.
                lstElements.AddRange(ProcessPartElements(pobjWSDL, objMainMessageElement, pobjManager, pobjWSDLOperation.OperationName, InfopathElementScope.Input));

                //check whether a header is defined for the input message
                List<XmlNode> lstInputSOAPHeaders = GetSoapHeaders(InfopathElementScope.Input, pobjWSDLOperation.OperationName, pobjManager, pobjWSDLOperation.OperationInput);
                // GetSoapHeaders returns the message part nodes that the binding's header entries
                // refer to, not the header entries themselves.
                if (lstInputSOAPHeaders.Count > 0)
                {
                    foreach (XmlNode objHeaderNode in lstInputSOAPHeaders)
                    {
                        // A header part declared with a type attribute instead of an element
                        // attribute is skipped entirely.
                        if (objHeaderNode.Attributes[@"element"] != null)
                        {
                            string strHeaderName = objHeaderNode.Attributes[@"element"].Value;
                            if (strHeaderName.Contains(@":"))
                            {
                                strHeaderName = strHeaderName.Substring(strHeaderName.IndexOf(@":") + 1);
                            }

                            XmlNode objParent = objHeaderNode.ParentNode;
                            string strGuid = Guid.NewGuid().ToString();
                            // Body records keep an empty string when these attributes are absent,
                            // but a header group defaults to minOccurs 0 and maxOccurs 1.
                            string strMinOccurs = "0";
                            string strMaxOccurs = "1";

                            if (objHeaderNode.Attributes[@"minOccurs"] != null)
                            {
                                strMinOccurs = objHeaderNode.Attributes[@"minOccurs"].Value;
                            }
                            if (objHeaderNode.Attributes[@"maxOccurs"] != null)
                            {
                                strMaxOccurs = objHeaderNode.Attributes[@"maxOccurs"].Value;
                            }

                            // Header parts must carry a name attribute, because it is read here
                            // without a null check. It becomes the group's caption.
                            string strCaption = objHeaderNode.Attributes["name"].Value;

                            // The group record is added before its fields, and its GUID is passed
                            // down as their parent ID, so each field can be tied back to its
                            // header.
                            lstElements.Add(new InfopathElementDetails(strGuid, strHeaderName, strCaption, string.Empty, true, false, InfopathElementScope.InputSOAPHeader, pobjWSDLOperation.OperationName,
                                                                       false, strMinOccurs, strMaxOccurs, null, false, true, false, strHeaderName));
                            // Only this header's fields are added, under this header's group ID.
                            lstElements.AddRange(ProcessPartElements(pobjWSDL, new List<XmlNode> { objHeaderNode }, pobjManager, pobjWSDLOperation.OperationName, InfopathElementScope.InputSOAPHeader, strGuid));
                        }
                    }
                }
            }

            //retrieve output message details
            objMainMessageElement = objWSDL.SelectSingleNode(@"//" + this.strWSDLPrefix + @"message[@name='" + pobjWSDLOperation.OperationOutput + @"']", pobjManager);
            // The output message is looked up by the output message name in the same way.
            if (objMainMessageElement != null)
            {
                // Output body records follow all input records in the same list and are told apart
                // by the Output scope.
                lstElements.AddRange(ProcessPartElements(pobjWSDL, objMainMessageElement, pobjManager, pobjWSDLOperation.OperationName, InfopathElementScope.Output));

                //check whether a header is defined for the output message
                List<XmlNode> lstOutputSOAPHeaders = GetSoapHeaders(InfopathElementScope.Output, pobjWSDLOperation.OperationName, pobjManager, pobjWSDLOperation.OperationInput);
                // No count check is needed, because iterating an empty list does nothing; the
                // input side's check has the same effect.
                foreach (XmlNode objHeaderNode in lstOutputSOAPHeaders)
                {
                    if (objHeaderNode.Attributes[@"element"] != null)
                    {
                        string strHeaderName = objHeaderNode.Attributes[@"element"].Value;
                        if (strHeaderName.Contains(@":"))
                        {
                            strHeaderName = strHeaderName.Substring(strHeaderName.IndexOf(@":") + 1);
                        }

                        XmlNode objParent = objHeaderNode.ParentNode;
                        // A fresh GUID for each header, so two headers that name the same element
                        // still get separate groups.
                        string strGuid = Guid.NewGuid().ToString();
                        string strMinOccurs = "0";
                        string strMaxOccurs = "1";

                        if (objHeaderNode.Attributes[@"minOccurs"] != null)
                        {
                            strMinOccurs = objHeaderNode.Attributes[@"minOccurs"].Value;
                        }
                        if (objHeaderNode.Attributes[@"maxOccurs"] != null)
                        {
                            strMaxOccurs = objHeaderNode.Attributes[@"maxOccurs"].Value;
                        }

                        string strCaption = objHeaderNode.Attributes["name"].Value;

                        lstElements.Add(new InfopathElementDetails(strGuid, strHeaderName, strCaption, string.Empty, true, false, InfopathElementScope.OutputSOAPHeader, pobjWSDLOperation.OperationName,
                                                                   false, strMinOccurs, strMaxOccurs, null, false, true, false, strHeaderName));
                        // As on the input side, only this one part is expanded, and every record
                        // gets the OutputSOAPHeader scope.
                        lstElements.AddRange(ProcessPartElements(pobjWSDL, new List<XmlNode> { objHeaderNode }, pobjManager, pobjWSDLOperation.OperationName, InfopathElementScope.OutputSOAPHeader, strGuid));
                    }
                }
            }

            return lstElements;
        }

        /// <summary>
        /// Process Parts defined in the message node
        /// </summary>
        /// <param name="pobjWSDL"></param>
        /// <param name="pobjParent"></param>
        /// <param name="pobjManager"></param>
        /// <param name="pstrFunctionName"></param>
        /// <param name="pobjElementScope"></param>
        /// <returns></returns>
        List<InfopathElementDetails> ProcessPartElements(XmlDocument pobjWSDL, XmlNode pobjParent, XmlNamespaceManager pobjManager, string pstrFunctionName, InfopathElementScope pobjElementScope)
        {
            // Walks every part under the message node. A part with a type attribute is described
            // directly from the part. A part with an element attribute is resolved to the schema
            // element, or failing that to a complexType, and that type's descendant elements
            // become the records.
            List<InfopathElementDetails> lstReturn = new List<InfopathElementDetails>();

            // The descendant search takes parts at any depth under the message, in document order.
            XmlNodeList lstPartNodes = pobjParent.SelectNodes(@".//" + this.strWSDLPrefix + "part", pobjManager);
            foreach (XmlNode objPartNode in lstPartNodes)
            {
                // Reset for each part: the special flag and the part's element name feed
                // objReplaceTypes for this part only.
                bool blnIsSpecialType = false;
                string strTankTypeName = string.Empty;

                XmlNodeList lstElementNodes = null;
                // Part given by type: the part node itself stands in as the element, and
                // lstElementNodes stays null, so the child loop below is skipped.
                if (objPartNode.Attributes[@"element"] == null)
                {
                    XmlNode objInlineType = objPartNode;
                    string strElementType = string.Empty;
                    if (objInlineType.Attributes[@"type"] != null)
                    {
                        strElementType = objInlineType.Attributes[@"type"].Value;
                        if (strElementType.Contains(@":"))
                        {
                            strElementType = strElementType.Substring(strElementType.IndexOf(@":") + 1);
                        }
                    }

                    string strElementName = string.Empty;
                    // blnIsNillable records whether a nillable attribute exists at all, and
                    // blnElementNillable holds its value, which defaults to true when the
                    // attribute is absent.
                    bool blnElementNillable = true;
                    bool blnIsNillable = false;
                    if (objInlineType.Attributes[@"name"] != null)
                    {
                        strElementName = objInlineType.Attributes[@"name"].Value;
                    }
                    string strMinOccurs = string.Empty;
                    string strMaxOccurs = string.Empty;
                    if (objInlineType.Attributes[@"minOccurs"] != null)
                    {
                        strMinOccurs = objInlineType.Attributes[@"minOccurs"].Value;
                    }
                    if (objInlineType.Attributes[@"nillable"] != null)
                    {
                        blnIsNillable = true;
                        // Convert.ToBoolean accepts "true" or "false" in any case and throws
                        // FormatException on other text such as "1".
                        blnElementNillable = Convert.ToBoolean(objInlineType.Attributes[@"nillable"].Value);
                    }

                    if (objInlineType.Attributes[@"maxOccurs"] != null)
                    {
                        strMaxOccurs = objInlineType.Attributes[@"maxOccurs"].Value;
                    }

                    // Each record gets its own GUID, which the records nested under it receive as
                    // their parent ID.
                    string strID = Guid.NewGuid().ToString();

                    // A type GetFormType knows is a leaf. Any other type, an empty one included,
                    // gets the same record plus the elements of the complexType or simpleType of
                    // that name, if one exists.
                    if (GetFormType(strElementType) != null)    //element is a primitive data type
                    {
                        lstReturn.Add(new InfopathElementDetails(strID, strElementName, strElementType, string.Empty, true, IsRepeating(objInlineType), pobjElementScope,
                                                                 pstrFunctionName, false, strMinOccurs, strMaxOccurs, blnIsNillable, blnElementNillable, false));
                    }
                    else
                    {
                        lstReturn.Add(new InfopathElementDetails(strID, strElementName, strElementType, string.Empty, true, IsRepeating(objInlineType), pobjElementScope,
                                                                 pstrFunctionName, false, strMinOccurs, strMaxOccurs, blnIsNillable, blnElementNillable, false));
                        lstReturn.AddRange(GetElementsInType(pobjWSDL, pobjManager, objInlineType, strElementType, string.Empty, string.Empty,
                                                             pstrFunctionName, pobjElementScope, strID, string.Empty));
                    }
                }
                else
                {
                    // Part given by element: the prefix is stripped, so "tns:GetOrder" becomes
                    // "GetOrder", and that name is also kept as the part's element name for
                    // objReplaceTypes.
                    string strTypeName = objPartNode.Attributes["element"].Value;
                    if (strTypeName.Contains(@":"))
                    {
                        strTypeName = strTypeName.Substring(strTypeName.IndexOf(@":") + 1);
                    }
                    strTankTypeName = strTypeName;
                    // First try: a schema element with this name anywhere in the document, taking
                    // all element nodes beneath it at any depth.
                    XmlNode objElement = pobjWSDL.SelectSingleNode(@"//" + this.strElementPrefix + @"element[@name='" + strTypeName + @"']", pobjManager);
                    if (objElement != null)
                    {
                        lstElementNodes = objElement.SelectNodes(@".//" + this.strElementPrefix + @"element", pobjManager);
                    }

                    //if element node is not found, try loading element as complex type
                    if (objElement == null || lstElementNodes == null || lstElementNodes.Count == 0)
                    {
                        // A third-party part whose named element exists but has no child elements,
                        // such as one declared only with a type attribute, is marked special. Its
                        // nested non-form types are then mapped to this part's element name.
                        if (this.blnIsThirdPartyWSDL && lstElementNodes != null && lstElementNodes.Count == 0)
                        {
                            blnIsSpecialType = true;
                        }

                        // Second try: a complexType with the same name as the element. If none
                        // exists, objElement becomes null, lstElementNodes is still empty, and the
                        // third try below runs.
                        objElement = pobjWSDL.SelectSingleNode(@"//" + this.strElementPrefix + @"complexType[@name='" + strTypeName + @"']", pobjManager);
                        if (objElement != null)
                        {
                            lstElementNodes = objElement.SelectNodes(@".//" + this.strElementPrefix + @"element", pobjManager);
                        }
                    }

                    if (lstElementNodes == null || lstElementNodes.Count == 0)
                    {
                        // Third try: follow the element's type attribute to the complexType it
                        // names. For example, element GetOrder with type "tns:OrderType", and no
                        // complexType named GetOrder, leads to complexType OrderType and its
                        // element nodes.
                        XmlNode objWsdlElement = pobjWSDL.SelectSingleNode(@"//" + this.strElementPrefix + @"element[@name='" + strTypeName + @"']", pobjManager);
                        if (objWsdlElement != null)
                        {
                            XmlAttribute objAttribute = objWsdlElement.Attributes["type"];
                            if (objAttribute != null)
                            {
                                string strTypeValue = string.Empty;
                                strTypeValue = objAttribute.Value;
                                if (!string.IsNullOrEmpty(strTypeValue) && strTypeValue.Contains(@":"))
                                {
                                    strTypeValue = strTypeValue.Substring(strTypeValue.IndexOf(@":") + 1);
                                }
                                // This './/' path runs on the document itself, so it searches the
                                // whole document just as '//' would.
                                objWsdlElement = pobjWSDL.SelectSingleNode(@".//" + this.strElementPrefix + @"complexType[@name='" + strTypeValue + @"']", pobjManager);
                                if (objWsdlElement != null)
                                {
                                    lstElementNodes = objWsdlElement.SelectNodes(@".//" + this.strElementPrefix + @"element", pobjManager);
                                }
                            }
                        }
                    }
                }
                // Null when the part was given by type, or when none of the three lookups found a
                // node; such parts add no records here.
                if (lstElementNodes != null)
                {
                    foreach (XmlNode objElementNode in lstElementNodes)
                    {
                        string strElementType = string.Empty;
                        if (objElementNode.Attributes[@"type"] != null)
                        {
                            strElementType = objElementNode.Attributes[@"type"].Value;
                            if (strElementType.Contains(@":"))
                            {
                                strElementType = strElementType.Substring(strElementType.IndexOf(@":") + 1);
                            }
                        }

                        // In a special part only, each non-form child type is mapped to the part's
                        // element name. Continuing the OrderType example, a child of type ItemType
                        // maps ItemType to GetOrder, and HandleSpecialWSDL later rewrites every
                        // record of type ItemType to GetOrder.
                        if (blnIsSpecialType && GetFormType(strElementType) == null)
                        {
                            if (!this.objReplaceTypes.ContainsKey(strElementType))
                            {
                                // The first mapping for a type wins; a later part that uses the
                                // same type does not change it.
                                this.objReplaceTypes.Add(strElementType, strTankTypeName);
                            }
                        }

                        string strElementName = string.Empty;
                        bool blnElementNillable = true;
                        bool blnIsNillable = false;
                        if (objElementNode.Attributes[@"name"] != null)
                        {
                            strElementName = objElementNode.Attributes[@"name"].Value;
                        }
                        string strMinOccurs = string.Empty;
                        string strMaxOccurs = string.Empty;
                        if (objElementNode.Attributes[@"minOccurs"] != null)
                        {
                            strMinOccurs = objElementNode.Attributes[@"minOccurs"].Value;
                        }
                        if (objElementNode.Attributes[@"nillable"] != null)
                        {
                            blnIsNillable = true;
                            blnElementNillable = Convert.ToBoolean(objElementNode.Attributes[@"nillable"].Value);
                        }

                        if (objElementNode.Attributes[@"maxOccurs"] != null)
                        {
                            strMaxOccurs = objElementNode.Attributes[@"maxOccurs"].Value;
                        }

                        bool blnIsEnum = false;
                        // Any simpleType with the child's type name counts as an enum, whether or
                        // not it lists enumeration values.
                        XmlNode objEnumCheckNode = pobjWSDL.SelectSingleNode(@"//" + this.strElementPrefix + @"simpleType[@name='" + strElementType + @"']", pobjManager);
                        if (objEnumCheckNode != null)
                        {
                            blnIsEnum = true;
                        }

                        string strID = Guid.NewGuid().ToString();

                        // The order of these checks matters: a form type is never treated as an
                        // enum, even when a simpleType of the same name exists.
                        if (GetFormType(strElementType) != null)    //element is a primitive data type
                        {
                            lstReturn.Add(new InfopathElementDetails(strID, strElementName, strElementType, string.Empty, true, IsRepeating(objElementNode), pobjElementScope,
                                                                     pstrFunctionName, false, strMinOccurs, strMaxOccurs, blnIsNillable, blnElementNillable, false));
                        }
                        else if (blnIsEnum)
                        {
                            List<string> lstEnumValues = new List<string>();
                            string strEnumBaseType = string.Empty;
                            // The restriction's base, stripped of its prefix, becomes the enum's
                            // base type; without a restriction or base attribute it stays empty.
                            XmlNode objRestriction = objEnumCheckNode.SelectSingleNode(@".//" + this.strElementPrefix + "restriction", pobjManager);
                            if (objRestriction != null && objRestriction.Attributes["base"] != null)
                            {
                                strEnumBaseType = objRestriction.Attributes["base"].Value;
                                if (strEnumBaseType.Contains(@":"))
                                {
                                    strEnumBaseType = strEnumBaseType.Substring(strEnumBaseType.IndexOf(@":") + 1);
                                }
                            }

                            // Values are collected in document order, and enumeration nodes
                            // without a value attribute are skipped, so the list may be empty.
                            foreach (XmlNode objEnumerationNode in objEnumCheckNode.SelectNodes(@".//" + this.strElementPrefix + "enumeration", pobjManager))
                            {
                                if (objEnumerationNode.Attributes["value"] != null)
                                {
                                    lstEnumValues.Add(objEnumerationNode.Attributes["value"].Value);
                                }
                            }

                            // Enum records are not expanded further.
                            lstReturn.Add(new InfopathElementDetails(strID, strElementName, strElementType, string.Empty, false, false, pobjElementScope,
                                                                     pstrFunctionName, true, strMinOccurs, strMaxOccurs, new EnumDetails(strEnumBaseType, lstEnumValues), blnIsNillable, blnElementNillable, false, string.Empty));
                        }
                        else
                        {
                            lstReturn.Add(new InfopathElementDetails(strID, strElementName, strElementType, string.Empty, true, IsRepeating(objElementNode), pobjElementScope,
                                                                     pstrFunctionName, false, strMinOccurs, strMaxOccurs, blnIsNillable, blnElementNillable, false));
                            // A complex child gets a record and then the expansion of its type,
                            // with the child record's GUID as the parent of everything below it
                            // and empty starting hierarchies.
                            lstReturn.AddRange(GetElementsInType(pobjWSDL, pobjManager, objElementNode, strElementType, string.Empty, string.Empty,
                                                                 pstrFunctionName, pobjElementScope, strID, string.Empty));
                        }
                    }
                }
            }

            return lstReturn;
        }

        /// <summary>
        /// Process Parameters as a list
        /// </summary>
        /// <param name="pobjWSDL"></param>
        /// <param name="pobjParNodes"></param>
        /// <param name="pobjManager"></param>
        /// <param name="pstrFunctionName"></param>
        /// <param name="pobjElementScope"></param>
        /// <param name="pstrParentGuid"></param>
        /// <returns></returns>
        List<InfopathElementDetails> ProcessPartElements(XmlDocument pobjWSDL, List<XmlNode> pobjParNodes, XmlNamespaceManager pobjManager,
                                                         string pstrFunctionName, InfopathElementScope pobjElementScope, string pstrParentGuid)
        {
            // Header overload: resolves each given part's element to its child elements and turns
            // each child into a record under pstrParentGuid, expanding complex types below it.
            // Each record is passed the header's element name as its SOAP header type.
            List<InfopathElementDetails> lstReturn = new List<InfopathElementDetails>();

            foreach (XmlNode objPartNode in pobjParNodes)
            {
                string strElementType = string.Empty;
                XmlNode objParentCaptionNode = objPartNode.ParentNode;
                // Every node passed in must carry an element attribute. GetSoapHeaders supplies
                // parts, and the caller has already checked that attribute.
                string strTypeName = objPartNode.Attributes["element"].Value;
                if (strTypeName.Contains(@":"))
                {
                    strTypeName = strTypeName.Substring(strTypeName.IndexOf(@":") + 1);
                }
                // Same first lookup as the message overload: the named schema element and all
                // element nodes beneath it.
                XmlNode objElement = pobjWSDL.SelectSingleNode(@"//" + this.strElementPrefix + @"element[@name='" + strTypeName + @"']", pobjManager);
                XmlNodeList lstElementNodes = null;
                if (objElement != null)
                {
                    lstElementNodes = objElement.SelectNodes(@".//" + this.strElementPrefix + @"element", pobjManager);
                }

                //if element node is not found, try loading element as complex type
                if (objElement == null || lstElementNodes == null || lstElementNodes.Count == 0)
                {
                    // An element with a type attribute takes the complexType that it names.
                    string strComplexTypeName = strTypeName;
                    // If the element has no children, its type attribute names the complexType to
                    // read; otherwise the element's own name is tried as a complexType name.
                    if (objElement != null && objElement.Attributes[@"type"] != null)
                    {
                        strComplexTypeName = objElement.Attributes[@"type"].Value;
                        // When the type has no prefix, IndexOf returns -1 and the Substring starts
                        // at 0, keeping the whole name.
                        strComplexTypeName = strComplexTypeName.Substring(strComplexTypeName.IndexOf(@":") + 1);
                    }
                    objElement = pobjWSDL.SelectSingleNode(@"//" + this.strElementPrefix + @"complexType[@name='" + strComplexTypeName + @"']", pobjManager);
                    // There is no further fallback here: the complexType must exist, because
                    // SelectNodes is called on the result without a null check.
                    lstElementNodes = objElement.SelectNodes(@".//" + this.strElementPrefix + @"element", pobjManager);
                }
                foreach (XmlNode objElementNode in lstElementNodes)
                {
                    strElementType = string.Empty;
                    if (objElementNode.Attributes[@"type"] != null)
                    {
                        strElementType = objElementNode.Attributes[@"type"].Value;
                        if (strElementType.Contains(@":"))
                        {
                            strElementType = strElementType.Substring(strElementType.IndexOf(@":") + 1);
                        }
                    }


                    string strElementName = string.Empty;
                    bool blnElementNillable = true;
                    bool blnIsNillable = false;
                    if (objElementNode.Attributes[@"name"] != null)
                    {
                        strElementName = objElementNode.Attributes[@"name"].Value;
                    }
                    string strMinOccurs = string.Empty;
                    string strMaxOccurs = string.Empty;
                    if (objElementNode.Attributes[@"minOccurs"] != null)
                    {
                        strMinOccurs = objElementNode.Attributes[@"minOccurs"].Value;
                    }
                    if (objElementNode.Attributes[@"nillable"] != null)
                    {
                        blnIsNillable = true;
                        blnElementNillable = Convert.ToBoolean(objElementNode.Attributes[@"nillable"].Value);
                    }
                    if (objElementNode.Attributes[@"maxOccurs"] != null)
                    {
                        strMaxOccurs = objElementNode.Attributes[@"maxOccurs"].Value;
                    }

                    string strID = Guid.NewGuid().ToString();

                    // Field records take the header group's GUID as parent. They are not tested
                    // for enum types here, but GetElementsInType below still detects enums among
                    // their children.
                    lstReturn.Add(new InfopathElementDetails(strID, strElementName, strElementType, pstrParentGuid, true, IsRepeating(objElementNode), pobjElementScope,
                                                             pstrFunctionName, false, strMinOccurs, strMaxOccurs, blnIsNillable, blnElementNillable, false, strTypeName));
                    // The field's own ID is passed both as its children's parent ID and as the
                    // starting name hierarchy, and the type hierarchy starts empty.
                    lstReturn.AddRange(GetElementsInType(pobjWSDL, pobjManager, objElementNode, strElementType, strID, string.Empty, pstrFunctionName, pobjElementScope, strID, strTypeName));
                }
            }

            return lstReturn;
        }

        /// <summary>
        /// Read the elements defined in the given type
        /// </summary>
        /// <param name="pobjWSDL"></param>
        /// <param name="pobjManager"></param>
        /// <param name="pobjParent"></param>
        /// <param name="pstrType"></param>
        /// <param name="pstrParentNameHierarchy"></param>
        /// <param name="pstrParentTypeHierarchy"></param>
        /// <param name="pstrParentOperationName"></param>
        /// <returns></returns>
        List<InfopathElementDetails> GetElementsInType(XmlDocument pobjWSDL, XmlNamespaceManager pobjManager, XmlNode pobjParent, string pstrType,
            string pstrParentNameHierarchy, string pstrParentTypeHierarchy, string pstrParentOperationName, InfopathElementScope pobjElementScope, string 
            pstrParentID, string pstrSOAPHeaderType)
        {
            // Recursive expansion of pstrType. A form type, or a name with no complexType or
            // simpleType, returns an empty list, which ends the recursion. Otherwise each element
            // in the type becomes a record under pstrParentID and is expanded in turn, unless the
            // type hierarchy shows a repeat.
            List<InfopathElementDetails> objReturn = new List<InfopathElementDetails>();
            //If not a form type we need to check for child elements
            if (GetFormType(pstrType) == null)
            {
                XmlDocument objWSDL = pobjWSDL;
                // complexType is looked up before simpleType, so a complexType wins when both
                // share the name.
                XmlNode objTypeInfo = objWSDL.SelectSingleNode(@"//" + this.strElementPrefix + @"complexType[@name='" + pstrType + @"']", pobjManager);
                if (objTypeInfo == null)
                {
                    objTypeInfo = objWSDL.SelectSingleNode(@"//" + this.strElementPrefix + @"simpleType[@name='" + pstrType + @"']", pobjManager);
                }
                if (objTypeInfo != null)
                {
                    // The descendant search takes element nodes at every depth of the type,
                    // including elements of nested anonymous types, and makes all of them direct
                    // children of pstrParentID.
                    XmlNodeList lstElementNodes = objTypeInfo.SelectNodes(@".//" + this.strElementPrefix + "element", pobjManager);
                    foreach (XmlNode objElementNode in lstElementNodes)
                    {
                        string strElementType = string.Empty;
                        string strElementGuid = Guid.NewGuid().ToString();
                        if (objElementNode.Attributes[@"type"] != null)
                        {
                            strElementType = objElementNode.Attributes[@"type"].Value;
                            if (strElementType.Contains(@":"))
                            {
                                strElementType = strElementType.Substring(strElementType.IndexOf(@":") + 1);
                            }
                        }
                        string strElementName = string.Empty;

                        if (objElementNode.Attributes[@"name"] != null)
                        {
                            strElementName = objElementNode.Attributes[@"name"].Value;
                            // Element names are stripped of a prefix here as well.
                            if (strElementName.Contains(@":"))
                            {
                                strElementName = strElementName.Substring(strElementName.IndexOf(@":") + 1);
                            }
                        }
                        string strParentName = string.Empty;

                        // The parent node's name and type feed the hierarchy strings; they are the
                        // same for every child in this loop.
                        if (pobjParent.Attributes["name"] != null)
                        {
                            strParentName = pobjParent.Attributes["name"].Value;
                        }

                        string strParentType = string.Empty;
                        if (pobjParent.Attributes["type"] != null)
                        {
                            strParentType = pobjParent.Attributes["type"].Value;
                            if (strParentType.Contains(@":"))
                            {
                                strParentType = strParentType.Substring(strParentType.IndexOf(@":") + 1);
                            }
                        }

                        string strMinOccurs = string.Empty;
                        if (objElementNode.Attributes[@"minOccurs"] != null)
                        {
                            strMinOccurs = objElementNode.Attributes[@"minOccurs"].Value;
                        }

                        bool blnIsNillable = false;
                        bool blnElementNillable = true;
                        if (objElementNode.Attributes[@"nillable"] != null)
                        {
                            blnIsNillable = true;
                            blnElementNillable = Convert.ToBoolean(objElementNode.Attributes[@"nillable"].Value);
                        }

                        string strMaxOccurs = string.Empty;
                        if (objElementNode.Attributes[@"maxOccurs"] != null)
                        {
                            strMaxOccurs = objElementNode.Attributes[@"maxOccurs"].Value;
                        }

                        // Appends the parent's name and type to the inherited hierarchies and
                        // returns them as [names, types]; the loop check reads only the types.
                        List<string> lstUpdatedHierarchy = UpdateHierarchy(pstrParentNameHierarchy, strParentName, pstrParentTypeHierarchy, strParentType, objElementNode, pobjManager);
                        // Trace for a type that refers to itself: expanding Order from an empty
                        // hierarchy gives "Order.", its child of type Item gives "Order.Item.",
                        // and when Item holds an Order, that Order's children see
                        // "Order.Item.Order.", which repeats Order. Those children are recorded
                        // once more with the loop flag and are not expanded.
                        bool blnIsUnendingLoop = IsUnendingLoopAhead(lstUpdatedHierarchy[1]);

                        if (blnIsUnendingLoop == false)
                        {
                            bool blnIsPrimaryType = false;
                            bool blnIsEnum = false;
                            XmlNode objEnumCheckNode = pobjWSDL.SelectSingleNode(@"//" + this.strElementPrefix + @"simpleType[@name='" + strElementType + @"']", pobjManager);
                            if (objEnumCheckNode != null)
                            {
                                blnIsEnum = true;
                            }

                            // blnIsPrimaryType is passed as true exactly when the child's type is
                            // neither a form type nor a simpleType, that is, for types that may
                            // have children of their own.
                            if (GetFormType(strElementType) == null && !blnIsEnum)
                            {
                                blnIsPrimaryType = true;
                            }

                            if (blnIsEnum == false)
                            {
                                objReturn.Add(new InfopathElementDetails(strElementGuid, strElementName, strElementType, pstrParentID, blnIsPrimaryType, IsRepeating(objElementNode), pobjElementScope,
                                                                         pstrParentOperationName, false, strMinOccurs, strMaxOccurs, blnIsNillable, blnElementNillable, false, pstrSOAPHeaderType));
                                // The recursion uses this child as the new parent node, so its
                                // name and type are what the next level appends to the
                                // hierarchies.
                                objReturn.AddRange(GetElementsInType(pobjWSDL, pobjManager, objElementNode, strElementType, lstUpdatedHierarchy[0], lstUpdatedHierarchy[1],
                                                                     pstrParentOperationName, pobjElementScope, strElementGuid, pstrSOAPHeaderType));
                            }
                            else
                            {
                                List<string> lstEnumValues = new List<string>();
                                string strEnumBaseType = string.Empty;
                                // As in ProcessPartElements, the base type and values come from
                                // the simpleType, and a simpleType without enumerations gives an
                                // empty value list.
                                XmlNode objRestriction = objEnumCheckNode.SelectSingleNode(@".//" + this.strElementPrefix + "restriction", pobjManager);
                                if (objRestriction != null && objRestriction.Attributes["base"] != null)
                                {
                                    strEnumBaseType = objRestriction.Attributes["base"].Value;
                                    if (strEnumBaseType.Contains(@":"))
                                    {
                                        strEnumBaseType = strEnumBaseType.Substring(strEnumBaseType.IndexOf(@":") + 1);
                                    }
                                }

                                foreach (XmlNode objEnumerationNode in objEnumCheckNode.SelectNodes(@".//" + this.strElementPrefix + "enumeration", pobjManager))
                                {
                                    if (objEnumerationNode.Attributes["value"] != null)
                                    {
                                        lstEnumValues.Add(objEnumerationNode.Attributes["value"].Value);
                                    }
                                }

                                string strCorrespondingHierarchy = pstrParentTypeHierarchy;
                                if (!string.IsNullOrEmpty(pstrParentTypeHierarchy))
                                {
                                    strCorrespondingHierarchy = GetImmediateParentOrType(pstrParentTypeHierarchy);
                                }

                                // Enum records at nested levels are not expanded further.
                                objReturn.Add(new InfopathElementDetails(strElementGuid, strElementName, strElementType, pstrParentID, blnIsPrimaryType, IsRepeating(objElementNode), pobjElementScope,
                                                                         pstrParentOperationName, true, strMinOccurs, strMaxOccurs, new EnumDetails(strEnumBaseType, lstEnumValues), blnIsNillable, blnElementNillable, false, pstrSOAPHeaderType));
                            }
                        }
                        else
                        {
                            // A repeated type still gets a record, with the last flag set and no
                            // children, so the output stays finite for recursive schemas.
                            objReturn.Add(new InfopathElementDetails(strElementGuid, strElementName, strElementType, pstrParentID, true, IsRepeating(objElementNode), pobjElementScope,
                                                                     pstrParentOperationName, false, strMinOccurs, strMaxOccurs, blnIsNillable, blnElementNillable, true, pstrSOAPHeaderType));
                        }
                    }
                }
            }
            return objReturn;
        }

        /// <summary>
        /// Returns the second-to-last segment of a dot-terminated hierarchy. "Order.Item." is cut
        /// at its last dot to "Order.Item", and then the part after that string's last dot, "Item",
        /// is returned. "Order." gives "Order", and a string with no dot, or an empty one, gives an
        /// empty string.
        /// </summary>
        string GetImmediateParentOrType(string pstrCorrespondingHierarchy)
        {
            string strReturn = string.Empty;
            if (!string.IsNullOrEmpty(pstrCorrespondingHierarchy))
            {
                //Prevents index out of bounds error
                if (pstrCorrespondingHierarchy.Contains(@"."))
                {
                    strReturn = pstrCorrespondingHierarchy.Substring(0, pstrCorrespondingHierarchy.LastIndexOf(@"."));
                    if (strReturn.Contains(@"."))
                    {
                        strReturn = strReturn.Substring(strReturn.LastIndexOf(@".") + 1);
                    }
                }
            }
            return strReturn;
        }

        /// <summary>
        /// Check whether the given node is repeating
        /// </summary>
        /// <param name="pobjSection"></param>
        /// <returns></returns>
        bool IsRepeating(XmlNode pobjSection)
        {
            // An absent maxOccurs counts as 1. For example, "5" and "unbounded" give true, while
            // "0", "1" and an empty value give false.
            bool blnReturn = false;

            string strMaxOccurs = "1";

            if (pobjSection.Attributes["maxOccurs"] != null)
            {
                strMaxOccurs = pobjSection.Attributes["maxOccurs"].Value;
            }

            int intMaxVal = 1;
            if (Int32.TryParse(strMaxOccurs, out intMaxVal))
            {
                if (intMaxVal > 1)
                {
                    blnReturn = true;
                }
            }
            else
            {
                // Non-numeric text counts only if it is "unbounded", in any case; any other text
                // gives false.
                if (strMaxOccurs.Equals("unbounded", StringComparison.InvariantCultureIgnoreCase))
                {
                    blnReturn = true;
                }
            }

            return blnReturn;
        }

        /// <summary>
        /// Get the list of input or output soap headers for a given function, for a given WSDL and manager
        /// </summary>
        /// <param name="pobjScope"></param>
        /// <param name="pstrOperationName"></param>
        /// <param name="pobjManager"></param>
        /// <param name="pstrMessageName"></param>
        /// <returns></returns>
        List<XmlNode> GetSoapHeaders(InfopathElementScope pobjScope, string pstrOperationName, XmlNamespaceManager pobjManager, string pstrMessageName)
        {
            // Finds the header entries under the named operation's input or output element and
            // returns the message parts they refer to. pobjScope's name in lower case becomes the
            // child element name, so Input looks under "input" and Output under "output".
            List<XmlNode> objReturn = new List<XmlNode>();

            // Get SOAP 1.1 Headers
            XmlNodeList objHeaderNodes = objWSDL.SelectNodes(@"//" + this.strWSDLPrefix + @"operation[@name='" + pstrOperationName + @"']/" + this.strWSDLPrefix + pobjScope.ToString().ToLower() + @"/" + this.strSOAPHeaderPrefix + @"header", pobjManager);
            // SOAP 1.2 headers are searched only when no SOAP 1.1 header is found, so when both
            // exist, only the 1.1 ones are returned.
            if (objHeaderNodes == null || objHeaderNodes.Count == 0)
            {
                // Get SOAP 1.2 Headers
                objHeaderNodes = objWSDL.SelectNodes(@"//" + this.strWSDLPrefix + @"operation[@name='" + pstrOperationName + @"']/" + this.strWSDLPrefix + pobjScope.ToString().ToLower() + @"/" + this.strSOAPHeaderV12Prefix + @"header", pobjManager);
            }
            if (objHeaderNodes != null)
            {
                // Headers are matched by operation name across all bindings in the document, so
                // the list may hold parts from several bindings of the same operation.
                foreach (XmlNode objItem in objHeaderNodes)
                {
                    string strPartName = string.Empty;
                    if (objItem.Attributes[@"part"] != null)
                    {
                        strPartName = objItem.Attributes[@"part"].Value;
                        if (strPartName.Contains(@":"))
                        {
                            strPartName = strPartName.Substring(strPartName.IndexOf(@":") + 1);
                        }
                    }

                    // A part is found by name within the message the header names, so part names
                    // used again in other messages don't match. A header without a message
                    // attribute searches the whole document.
                    string strMessagePath = string.Empty;
                    if (objItem.Attributes[@"message"] != null)
                    {
                        string strMessageName = objItem.Attributes[@"message"].Value;
                        strMessagePath = this.strWSDLPrefix + @"message[@name='" + strMessageName.Substring(strMessageName.IndexOf(@":") + 1) + @"']/";
                    }
                    // A header whose part cannot be found is dropped, so the result may be shorter
                    // than the list of header entries.
                    XmlNode objPart = objWSDL.SelectSingleNode(@"//" + strMessagePath + this.strWSDLPrefix + @"part[@name='" + strPartName + @"']", pobjManager);
                    if (objPart != null)
                    {
                        objReturn.Add(objPart);
                    }
                }
            }
            return objReturn;
        }

        /// <summary>
        /// Update the hierarchy as we drill down the wsdl
        /// </summary>
        /// <param name="pstrOldNameValue"></param>
        /// <param name="pstrCurrentName"></param>
        /// <param name="pstrOldTypeValue"></param>
        /// <param name="pstrCurrentType"></param>
        /// <param name="pobjTypeNode"></param>
        /// <param name="pobjManager"></param>
        /// <returns></returns>
        List<string> UpdateHierarchy(string pstrOldNameValue, string pstrCurrentName, string pstrOldTypeValue, string pstrCurrentType, XmlNode pobjTypeNode, XmlNamespaceManager pobjManager)
        {
            // Returns two strings, the name hierarchy and then the type hierarchy. When the
            // current type is not a form type, its name and type are appended with a trailing dot;
            // for example, "Order." plus Item gives "Order.Item.", and "OrderType." plus ItemType
            // gives "OrderType.ItemType.". A form type leaves both strings unchanged.
            List<string> lstReturn = new List<string>();

            string strNewName = string.Empty;
            string strNewType = string.Empty;

            if (GetFormType(pstrCurrentType) == null)
            {
                strNewName = pstrOldNameValue + pstrCurrentName + @".";
                strNewType = pstrOldTypeValue + pstrCurrentType + @".";
            }
            else
            {
                strNewName = pstrOldNameValue;
                strNewType = pstrOldTypeValue;
            }

            lstReturn.Add(strNewName);
            lstReturn.Add(strNewType);

            return lstReturn;
        }

        /// <summary>
        /// Check whether there is an unending loop in going to next section
        /// </summary>
        /// <param name="pstrTypeHierarchy"></param>
        /// <returns></returns>
        bool IsUnendingLoopAhead(string pstrTypeHierarchy)
        {
            bool blnReturn = false;

            // Drops the trailing dot, splits on dots, and reports true when the last type also
            // appears at any earlier position. "A.B.A." gives [A, B, A] and true; "A.B." gives
            // false; a single type never counts as a loop. The comparison is case-sensitive.
            if (pstrTypeHierarchy.EndsWith(@"."))
            {
                pstrTypeHierarchy = pstrTypeHierarchy.Substring(0, pstrTypeHierarchy.LastIndexOf(@"."));
            }

            if (pstrTypeHierarchy.Contains(@"."))
            {
                string[] lstTypes = pstrTypeHierarchy.Split('.');
                for (int i = 0; i < lstTypes.Length - 1; i++)
                {
                    if (lstTypes[i].Equals(lstTypes[lstTypes.Length - 1]))
                    {
                        blnReturn = true;
                        break;
                    }
                }
            }

            return blnReturn;
        }

        /// <summary>
        /// Get the prefix of the given schema
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <param name="pstrProvider"></param>
        /// <returns></returns>
        string GetSchemaPrefix(XmlDocument xmlDoc, string pstrProvider)
        {
            // Looks through the root element's attributes for one whose value, with trailing
            // slashes and backslashes trimmed, equals pstrProvider case-insensitively and whose
            // name has a colon. For example, xmlns:wsdl set to the WSDL namespace with a trailing
            // slash yields "wsdl:".
            string strReturn = string.Empty;

            XmlNamespaceManager ns = new XmlNamespaceManager(xmlDoc.NameTable);
            foreach (XmlAttribute attr in xmlDoc.DocumentElement.Attributes)
            {
                string strValue = attr.Value;
                strValue = attr.Value.TrimEnd(new char[] { '\\', '/' });
                if (strValue.Equals(pstrProvider, StringComparison.InvariantCultureIgnoreCase))
                {
                    // A default namespace declaration (a plain xmlns) has no colon and is passed
                    // over, so a namespace declared only that way gives an empty prefix. The first
                    // prefixed match wins.
                    if (attr.Name.Contains(@":"))
                    {
                        strReturn = attr.Name;
                        break;
                    }
                }
            }
            // With no match strReturn is empty, IndexOf gives -1, and Substring(0) leaves it
            // empty, so no colon is added.
            strReturn = strReturn.Substring(strReturn.IndexOf(@":") + 1);
            if (!string.IsNullOrEmpty(strReturn))
            {
                strReturn = strReturn + @":";
            }

            return strReturn;
        }

        /// <summary>
        /// Initialize the namespace manager for given wsdl document
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <returns></returns>
        XmlNamespaceManager LoadXmlNamespace(XmlDocument xmlDoc)
        {
            // Registers each prefixed namespace declared on the root element under its prefix;
            // declarations on inner elements are not included. GetSchemaPrefix reads the same
            // attributes, so the prefixes it returns resolve in this manager.
            XmlNamespaceManager objManager = new XmlNamespaceManager(xmlDoc.NameTable);

            foreach (XmlAttribute attr in xmlDoc.DocumentElement.Attributes)
            {
                if (attr.Name.IndexOf(@"xmlns:") == 0)
                {
                    // Six is the length of "xmlns:", so this leaves just the prefix.
                    string strNamespace = attr.Name.Substring(6);
                    objManager.AddNamespace(strNamespace, attr.Value);
                }
            }

            return objManager;
        }

        /// <summary>
        /// Get the primitive type from WSDL type
        /// </summary>
        /// <param name="theType"></param>
        /// <returns></returns>
        string GetFormType(string theType)
        {
            // Maps an XML Schema built-in local name, compared case-insensitively, to an
            // xsd-prefixed type name; any other name, including an empty one, gives null. Callers
            // read null as "look this type up in the schema" and non-null as a leaf.
            string ftype = null;

            switch (theType.ToLower())
            {
                case "string":
                    ftype = "xsd:string";
                    break;
                case "datetime":
                    ftype = "xsd:dateTime";
                    break;
                case "date":
                    ftype = "xsd:date";
                    break;
                case "boolean":
                    ftype = "xsd:boolean";
                    break;
                case "unsignedbyte":
                    ftype = "xsd:unsignedByte";
                    break;
                // decimal shares the double mapping, and int (below) maps to xsd:integer.
                case "decimal":
                case "double":
                    ftype = "xsd:double";
                    break;
                case "short":
                    ftype = "xsd:short";
                    break;
                case "int":
                    ftype = "xsd:integer";
                    break;
                // base64Binary is treated as a plain string.
                case "base64binary":
                    ftype = "xsd:string";
                    break;
                case "byte":
                    ftype = "xsd:byte";
                    break;
                case "time":
                    ftype = "xsd:time";
                    break;
                case "long":
                    ftype = "xsd:long";
                    break;
                case "float":
                    ftype = "xsd:float";
                    break;
            }

            return ftype;
        }

        /// <summary>
        /// Update the element type of the enum type to parent
        /// </summary>
        /// <param name="plstElements"></param>
        void UpdateEnumParentType(List<InfopathElementDetails> plstElements)
        {
            // For each enum record, copies its element type onto its parent record, found by ID,
            // changing that record in place. An enum record whose parent ID matches no record is
            // left alone.
            foreach (InfopathElementDetails objElement in plstElements)
            {
                if (objElement.IsEnum)
                {
                    InfopathElementDetails objParent = GetElementById(objElement.ParentID, plstElements);
                    if (objParent != null)
                    {
                        objParent.ElementType = objElement.ElementType;
                    }
                }
            }
        }

        /// <summary>
        /// Get the element by given id
        /// </summary>
        /// <param name="pstrElementID"></param>
        /// <param name="plstElements"></param>
        /// <returns></returns>
        InfopathElementDetails GetElementById(string pstrElementID, List<InfopathElementDetails> plstElements)
        {
            // Linear search for the first record whose unique ID equals the given ID, returning
            // null when none matches. pstrElementID must not be null, since Equals is called on
            // it.
            InfopathElementDetails objReturn = null;
            foreach (InfopathElementDetails objElement in plstElements)
            {
                if (pstrElementID.Equals(objElement.ElementUniqueID))
                {
                    objReturn = objElement;
                    break;
                }
            }
            return objReturn;
        }

        /// <summary>
        /// Check whether the given porttype has a SOAP binding
        /// </summary>
        /// <param name="pobjPortType"></param>
        /// <param name="pobjWSDLDescription"></param>
        /// <returns></returns>
        bool HasSOAPBinding(PortType pobjPortType, ServiceDescription pobjWSDLDescription)
        {
            // True when a binding whose type's local name equals the port type's name carries a
            // SOAP 1.1 binding extension. The namespace of the binding's type is not compared.
            bool blnReturn = false;

            foreach (Binding myBinding in pobjWSDLDescription.Bindings)
            {
                if (pobjPortType.Name.Equals(myBinding.Type.Name))
                {
                    foreach (ServiceDescriptionFormatExtension formatExtension in myBinding.Extensions)
                    {
                        // Soap12Binding derives from SoapBinding, so the second test is what keeps
                        // SOAP 1.2 bindings out.
                        if (formatExtension is SoapBinding && !(formatExtension is Soap12Binding))
                        {
                            blnReturn = true;
                            break;
                        }
                    }
                    // The search ends at the first binding of the port type that is SOAP 1.1;
                    // other bindings of it, such as a SOAP 1.2 one, are passed over.
                    if (blnReturn)
                    {
                        break;
                    }
                }
            }

            return blnReturn;
        }

        /// <summary>
        /// Handle functions in the third party WSDL
        /// </summary>
        /// <param name="pobjReturn"></param>
        void HandleSpecialWSDL(List<InfopathElementDetails> pobjReturn)
        {
            // Changes records in place: a record whose type is a key in objReplaceTypes gets the
            // part element name stored for that key. Keys are strings compared case-sensitively.
            if (objReplaceTypes.Count > 0)
            {
                foreach (InfopathElementDetails ele in pobjReturn)
                {
                    if (objReplaceTypes.ContainsKey(ele.ElementType))
                    {
                        ele.ElementType = objReplaceTypes[ele.ElementType].ToString();
                    }
                }
            }
        }
    }
}
