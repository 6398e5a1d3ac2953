/*
 * Adds a sample-XML node for every visited field and group through AddNode; a traversal from the
 * root creates ancestors before descendants, which AddNode needs to find the parent node.
 */
using System.Xml;
namespace WFDesigner
{
	public class InfoPathElementVisitorSampleImpl : InfoPathElementVisitorCommon, IInfoPathElementVisitor
	{
		private XmlDocument xmlDocument;

		public InfoPathElementVisitorSampleImpl(XmlDocument theXmlDocument, string theNamespace)
		{
			xmlDocument = theXmlDocument;	
			myNamespace = theNamespace;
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
			AddNode(theContext, xmlDocument, theElement);
		}

		public  void Visit(InfoPathElementVisitorContext theContext, InfoPathElementGroupImpl theElement)
		{
			AddNode(theContext, xmlDocument, theElement);
		}
	}
}
