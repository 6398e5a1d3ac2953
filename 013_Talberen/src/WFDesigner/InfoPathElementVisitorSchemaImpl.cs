/*
 * Adds XSD declarations to the schema document for each visited element. Each element needs an
 * xsd:element ref inside its parent's complexType sequence and a top-level xsd:element with its
 * name; each is added only when missing, so visiting an element twice adds nothing more. Fields
 * also get a type, an optional nillable flag and, for enums, a simpleType. Groups get an empty
 * complexType/sequence that their children's refs are appended to, so a group must be visited
 * before its children.
 */
using System;
using System.Xml;
namespace WFDesigner
{
	public class InfoPathElementVisitorSchemaImpl : InfoPathElementVisitorCommon, IInfoPathElementVisitor
	{
		private XmlDocument xmlDocument;

		public InfoPathElementVisitorSchemaImpl(XmlDocument theXmlDocument)
		{
			xmlDocument = theXmlDocument;			
		}

		public XmlDocument Document
		{
			get 
			{
				return xmlDocument; 
			}
		}

		public  void Visit(InfoPathElementVisitorContext theContext, InfoPathElementFieldImpl theElement)
		{
			XmlDocument xmlDocument = this.xmlDocument;
			
			XmlNamespaceManager nbm = Talberen.Composer.WFUtility.LoadXmlNamespace(xmlDocument);
			
			XmlNode parent;
			
			// Elements without a parent hang off the myFields root declaration; parents are
			// matched by name only, not by full path.
			string parentPath = "myFields";
			if (theElement.Parent != null)
			{
				parentPath = theElement.Parent.InfoPathFieldName;
			}
			
			
			parent = xmlDocument.SelectSingleNode("/xsd:schema/xsd:element[@name='" + parentPath + "']/xsd:complexType/xsd:sequence/xsd:element[@ref='my:" + theElement.InfoPathFieldName + "']", nbm);
			if (parent == null)
			{
				// create the element and append to the document


				parent = xmlDocument.SelectSingleNode("/xsd:schema/xsd:element[@name='" + parentPath + "']/xsd:complexType/xsd:sequence", nbm);
				XmlNode newNode = xmlDocument.CreateElement("xsd", "element", "http://www.w3.org/2001/XMLSchema");
				parent.AppendChild(newNode);

				XmlAttribute attr = xmlDocument.CreateAttribute("ref");
				attr.Value = "my:" + theElement.InfoPathFieldName;
				newNode.Attributes.Append(attr);

				// Occurrence bounds are written only when the field supplies them, so the XSD
				// defaults apply otherwise.
				if (!string.IsNullOrEmpty(theElement.MinOccurs))
				{
					attr = xmlDocument.CreateAttribute("minOccurs");
					attr.Value = @theElement.MinOccurs;
					newNode.Attributes.Append(attr);
				}


				if (!string.IsNullOrEmpty(theElement.MaxOccurs))
				{
					attr = xmlDocument.CreateAttribute("maxOccurs");
					attr.Value = @theElement.MaxOccurs;
					newNode.Attributes.Append(attr);
				}

			}
			
			// ok, lets create the element in the .xsd:element section

			parent = xmlDocument.SelectSingleNode("/xsd:schema/xsd:element[@name='" + theElement.InfoPathFieldName + "']", nbm);
			if (parent == null)
			{
				// create a new element
				parent = xmlDocument.SelectSingleNode("/xsd:schema", nbm);				
				// New top-level declarations are appended after the existing ones at the schema
				// root.
				XmlNode newNode = xmlDocument.CreateElement("xsd", "element", "http://www.w3.org/2001/XMLSchema");
				parent.AppendChild(newNode);

				XmlAttribute attr = xmlDocument.CreateAttribute("name");
				attr.Value = theElement.InfoPathFieldName;
				newNode.Attributes.Append(attr);

				attr = xmlDocument.CreateAttribute("type");
				// A field without an element type is declared as xsd:string.
				if (theElement.ElementType != null)
				{
					attr.Value = theElement.ElementType;
				}
				else
				{
					attr.Value = "xsd:string";
				}
				newNode.Attributes.Append(attr);


				// added on 28-Feb-07 to handle nillable manipulation from teh button editor
				// only if the element is not of type string
				if (theElement.ElementType != null && !theElement.ElementType.Equals("xsd:string"))
				{
				attr = xmlDocument.CreateAttribute("nillable");
				attr.Value = System.Convert.ToString(theElement.IsNillable).ToLower();
				newNode.Attributes.Append(attr);
				}
			}

			// added for version 3.0
			// check whether the element points to a simple type, in which case
			// we need to declare its enum entries now

			if (theElement.IsEnum)
			{
				// Strips the namespace prefix, so "my:Colour" becomes "Colour"; with no colon
				// IndexOf gives -1 and the whole name is kept.
				string tname = theElement.ElementType.Substring(theElement.ElementType.IndexOf(":")+1);

				// see if the type is already defined

				XmlNode simpleTypeNode = xmlDocument.SelectSingleNode("//xsd:simpleType[@name='" + tname + "']", nbm);
				// The simple type is created once per name; later enum fields of the same type
				// reuse it without adding entries.
				if (simpleTypeNode == null)
				{
					// if not defined, define it now

					XmlNode root1 = xmlDocument.SelectSingleNode("/xsd:schema", nbm);				
					XmlNode simpleType = xmlDocument.CreateElement("xsd", "simpleType", "http://www.w3.org/2001/XMLSchema");
					root1.AppendChild(simpleType);

					XmlAttribute attr = xmlDocument.CreateAttribute("name");		
					attr.Value = tname;
					simpleType.Attributes.Append(attr);

					XmlNode restriction = xmlDocument.CreateElement("xsd", "restriction", "http://www.w3.org/2001/XMLSchema");
					simpleType.AppendChild(restriction);
					

					XmlAttribute attr2 = xmlDocument.CreateAttribute("base");
					attr2.Value = theElement.EnumRestrictionType;
					restriction.Attributes.Append(attr2);


					// Each possible entry becomes one xsd:enumeration under a restriction whose
					// base is EnumRestrictionType.
					foreach (string e in theElement.PossibleEnumEntries)
					{
						XmlNode enumeration = xmlDocument.CreateElement("xsd", "enumeration", "http://www.w3.org/2001/XMLSchema");
						restriction.AppendChild(enumeration);
						
						XmlAttribute attr3 = xmlDocument.CreateAttribute("value");
						attr3.Value = e;
						enumeration.Attributes.Append(attr3);
					}
				}
			}
		}

		/// <summary>
		/// Like the field case, but the ref always has minOccurs 0, gets maxOccurs unbounded when
		/// repeating, and the top-level declaration holds a complexType with an empty sequence
		/// instead of a type.
		/// </summary>
		public  void Visit(InfoPathElementVisitorContext theContext, InfoPathElementGroupImpl theElement)
		{
			XmlDocument xmlDocument = this.xmlDocument;
			
			XmlNamespaceManager nbm = Talberen.Composer.WFUtility.LoadXmlNamespace(xmlDocument);
			
			XmlNode parent;
			
			string parentPath = "myFields";
			if (theElement.Parent != null)
			{
				parentPath = theElement.Parent.InfoPathFieldName;
			}
			
			
			// For an unending section the ref points at ParentUnedndingSection rather than the
			// group's own name.
			parent = xmlDocument.SelectSingleNode("/xsd:schema/xsd:element[@name='" + parentPath + "']/xsd:complexType/xsd:sequence/xsd:element[@ref='my:" + (theElement.IsUnendingSection ? theElement.ParentUnedndingSection : theElement.InfoPathFieldName) + "']", nbm);
			if (parent == null)
			{
				// create the element and append to the document


				parent = xmlDocument.SelectSingleNode("/xsd:schema/xsd:element[@name='" + parentPath + "']/xsd:complexType/xsd:sequence", nbm);
				XmlNode newNode = xmlDocument.CreateElement("xsd", "element", "http://www.w3.org/2001/XMLSchema");
				parent.AppendChild(newNode);

				XmlAttribute attr = xmlDocument.CreateAttribute("ref");
                if (!theElement.IsUnendingSection)
                {
					attr.Value = "my:" + theElement.InfoPathFieldName;
				}
                else
                {
					attr.Value = "my:" + theElement.ParentUnedndingSection;
                }
                
                newNode.Attributes.Append(attr);

                attr = xmlDocument.CreateAttribute("minOccurs");
                attr.Value = "0";
                newNode.Attributes.Append(attr);

                if (theElement.Repeating)
                {
                    attr = xmlDocument.CreateAttribute("maxOccurs");
                    attr.Value = "unbounded";
                    newNode.Attributes.Append(attr);
                }

			}
			
			// ok, lets create the element in the .xsd:element section

			parent = xmlDocument.SelectSingleNode("/xsd:schema/xsd:element[@name='" + theElement.InfoPathFieldName + "']", nbm);
			// The empty sequence created here is where the children's refs are appended when they
			// are visited next.
			if (parent == null)
			{
				// create a new element
				parent = xmlDocument.SelectSingleNode("/xsd:schema", nbm);				
				XmlNode newNode = xmlDocument.CreateElement("xsd", "element", "http://www.w3.org/2001/XMLSchema");
				parent.AppendChild(newNode);

				XmlAttribute attr = xmlDocument.CreateAttribute("name");
				attr.Value = theElement.InfoPathFieldName;
				newNode.Attributes.Append(attr);

				XmlNode complexTypeNode = xmlDocument.CreateElement("xsd", "complexType", "http://www.w3.org/2001/XMLSchema");
				newNode.AppendChild(complexTypeNode);

				XmlNode sequenceNode = xmlDocument.CreateElement("xsd", "sequence", "http://www.w3.org/2001/XMLSchema");
				complexTypeNode.AppendChild(sequenceNode);
			}
		}
	}
}
