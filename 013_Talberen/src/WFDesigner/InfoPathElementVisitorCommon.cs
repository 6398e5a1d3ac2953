/*
 * Shared base for visitors that write InfoPath XML: GetPath turns an element's chain of ancestors
 * into a my:-prefixed path, and AddNode uses that path to add the element under /my:myFields when
 * it is absent.
 */
using System.Xml;
namespace WFDesigner
{
	public class InfoPathElementVisitorCommon
	{
		protected string myNamespace;

		protected  string GetPath(IInfoPathElement theElement)
		{
			string path = "";
			// Walks up to the root, prepending each name, so a field c under group b under group a
			// gives "my:a/my:b/my:c"; a null element gives an empty path, which places a top-level
			// element directly under my:myFields.
			for (IInfoPathElement e = theElement; e != null; e = e.Parent)
			{
				string qp = e.InfoPathFieldName;

				if (path.Length>0) 
				{
					path = "/" + path;
				}

				path = "my:" + qp + path;
			}

			return path;
		}

		protected  void AddNode(InfoPathElementVisitorContext theContext, XmlDocument theXmlDocument, IInfoPathElement theElement)
		{
			XmlNamespaceManager nbm = Talberen.Composer.WFUtility.LoadXmlNamespace(theXmlDocument);

			XmlNode parent;
			string path = GetPath(theElement.Parent);
			
			// we don't worry about indexes here; since 
			// all lists are written out as array entities
			
			parent = theXmlDocument.SelectSingleNode("/my:myFields/" + path + ((path.Length>0)?"/":"") + "my:" + theElement.InfoPathFieldName, nbm);
			if (parent == null)
			{
				// create the element and append to the document


				parent = theXmlDocument.SelectSingleNode("/my:myFields" + ((path.Length>0)?"/":"") + path, nbm);
				XmlNode newNode = theXmlDocument.CreateElement("my",theElement.InfoPathFieldName, myNamespace);

				if (!string.IsNullOrEmpty(theElement.DefaultValue))
				{
					newNode.InnerText = theElement.DefaultValue;
				}

				parent.AppendChild(newNode);
				
			}		

		}


	}
}
