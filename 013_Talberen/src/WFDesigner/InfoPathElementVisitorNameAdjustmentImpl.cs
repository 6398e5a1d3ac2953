/*
 * Gives a field a name that does not clash with nodes already in the sample XML, then adds it to
 * both the schema and sample documents. A field that is new or clashes may be renamed by appending
 * _1, _2 and so on until the name is free. Its chain of ancestors is then copied with CopyPath,
 * and the schema visitor and then the sample visitor run over that copy. Groups are not visited
 * for renaming; a group's name changes only while CopyPath copies it as an ancestor.
 */
using System.Collections;
using System.Xml;
namespace WFDesigner
{
	public class InfoPathElementVisitorNameAdjustmentImpl : InfoPathElementVisitorCommon, IInfoPathElementVisitor
	{
		private XmlDocument schemaXml;
		private XmlDocument sampleXml;
		private XmlNamespaceManager schemaNm, sampleNm;


		public InfoPathElementVisitorNameAdjustmentImpl(XmlDocument theSchemaXml, XmlDocument theSampleXml, string theNamespace)
		{
			schemaXml = theSchemaXml;
			sampleXml = theSampleXml;
			schemaNm = Talberen.Composer.WFUtility.LoadXmlNamespace(schemaXml);
			sampleNm = Talberen.Composer.WFUtility.LoadXmlNamespace(sampleXml);
			myNamespace = theNamespace;
		}

		/// <summary>
		/// Builds a fresh chain of elements mirroring theStart and its ancestors, and returns the
		/// copy of the root, so one traversal of it covers just this branch.
		/// </summary>
		private IInfoPathElement CopyPath(IInfoPathElement theStart)
		{
			IInfoPathElement first = null;
			ArrayList list = new ArrayList();
			
			list.Add(theStart);
			for (IInfoPathElement e = theStart.Parent; e != null; e = e.Parent)
			{
				list.Add(e);
			}

			IInfoPathElement parent = null;
			for (int i=0,l=list.Count;i<l;i++)
			{
				// The list runs from theStart up to the root, so reading it backwards creates the
				// root first and each later copy under the one before it.
				IInfoPathElement e = (IInfoPathElement)list[list.Count-i-1];
				IInfoPathElement curr =  null;
				if (e is InfoPathElementFieldImpl)
				{
					curr = new InfoPathElementFieldImpl(parent, e.DataType, e.InfoPathFieldName, e.WebServiceFieldName, e.Repeating, e.ElementScope);
				}
				else
				{
					
					// First check to ensure whether existing element is
					// defined in the InfoPath view or not. If no, create new record.
					
					// Check withing previous record, check specific value exists or not.
					XmlNode checkNode = sampleXml.SelectSingleNode("//my:" + e.InfoPathFieldName, sampleNm);

					// A group whose name appears somewhere in the sample but not at this exact
					// path gets a suffixed name; the rename is written back to the original
					// element as well as used for the copy.
					if(checkNode != null)
					{
						string xPath = "/my:myFields/" + GetPath(e);

						checkNode = sampleXml.SelectSingleNode(xPath , sampleNm);
						if(checkNode == null)
						{
							XmlNode node = sampleXml.SelectSingleNode("//my:" + e.InfoPathFieldName, sampleNm);
							int cnt = 1;
							string lbl = e.InfoPathFieldName;
							// Tries name_1, name_2 and so on; if Address and Address_1 both exist,
							// the loop stops at Address_2.
							while (node != null)
							{
								lbl = e.InfoPathFieldName + "_" + cnt.ToString();
								node = sampleXml.SelectSingleNode("//my:" + lbl, sampleNm);
								cnt ++;
							}
							e.InfoPathFieldName = lbl;
					
						}

					}

					// The group constructor adds the copy to its parent copy's Children, which
					// links the chain for Visit.
					curr = new InfoPathElementGroupImpl(parent,e.DataType, e.InfoPathFieldName, e.WebServiceFieldName, e.Repeating, e.ElementScope);
				}

				parent = curr;
				if (first == null)
				{
					first = curr;
				}
			}

			return first;
		}

		/// <summary>
		/// Three cases: no node at the full path and the name unused anywhere, so the field is
		/// created as is; no node at the path but the name used elsewhere, so it is renamed or
		/// reused; a node at the path, renamed only when its schema declaration has no type.
		/// </summary>
		public  void Visit(InfoPathElementVisitorContext theContext, InfoPathElementFieldImpl theElement)
		{
			
			string path = GetPath(theElement);
			IInfoPathElement child = theElement;
			
			string xpath = "/my:myFields/" + path;
			XmlNode node = sampleXml.SelectSingleNode(xpath, sampleNm);
			if (node == null)
			{
				XmlNode node2 = sampleXml.SelectSingleNode("//my:" + child.InfoPathFieldName, sampleNm);
				if (node2 == null)
				{
					IInfoPathElement item = CopyPath(child);

					// Fresh contexts leave ReuseElements false for these traversals.
					InfoPathElementVisitorSchemaImpl v = new InfoPathElementVisitorSchemaImpl(schemaXml);
					item.Visit(new InfoPathElementVisitorContext(), v);
					
					InfoPathElementVisitorSampleImpl v2 = new InfoPathElementVisitorSampleImpl(sampleXml,  myNamespace);
					item.Visit(new InfoPathElementVisitorContext(), v2);

				}
				else
				{
					// only if the context specifies we can reuse nodes
					// we reuse nodes that are not repeating
					if (theContext.ReuseElements && !child.Repeating && !IsInsideRepeatingSection(child))
					{
						
						node2 = schemaXml.SelectSingleNode("//xsd:element[@name='" + child.InfoPathFieldName +"']", schemaNm);
						// Only a declaration without a type attribute, such as a group's, forces a
						// new name; node2 is used without a null check, so the declaration must
						// exist.
						if (node2.Attributes["type"] == null)
						{
							node = sampleXml.SelectSingleNode("//my:" + child.InfoPathFieldName, sampleNm);
							int cnt = 1;
							string lbl = child.InfoPathFieldName;
							while (node != null)
							{
								lbl = child.InfoPathFieldName + "_" + cnt.ToString();
								node = sampleXml.SelectSingleNode("//my:" + lbl, sampleNm);
								cnt ++;
							}
							child.InfoPathFieldName = lbl;

                            InfoPathElementVisitorSchemaImpl v = new InfoPathElementVisitorSchemaImpl(schemaXml);
                            IInfoPathElement item = CopyPath(child);

                            item.Visit(new InfoPathElementVisitorContext(), v);

                            InfoPathElementVisitorSampleImpl v2 = new InfoPathElementVisitorSampleImpl(sampleXml, myNamespace);
                            item.Visit(new InfoPathElementVisitorContext(), v2);

                        }
                        else
                        {
                            // A typed declaration with this name already exists, so the field is
                            // marked inactive instead of getting another node.
                            child.Active = false;
                        }
                    }
					else
					{
						// not reusable; find a new name and create new node off existing
						node = sampleXml.SelectSingleNode("//my:" + child.InfoPathFieldName, sampleNm);
						int cnt = 1;
						string lbl = child.InfoPathFieldName;
						while (node != null)
						{
							lbl = child.InfoPathFieldName + "_" + cnt.ToString();
							node = sampleXml.SelectSingleNode("//my:" + lbl, sampleNm);
							cnt ++;
						}
						child.InfoPathFieldName = lbl;
						
						IInfoPathElement item = CopyPath(child);
						
						InfoPathElementVisitorSchemaImpl v = new InfoPathElementVisitorSchemaImpl(schemaXml);
						item.Visit(new InfoPathElementVisitorContext(), v);
					
						InfoPathElementVisitorSampleImpl v2 = new InfoPathElementVisitorSampleImpl(sampleXml,  myNamespace);
						item.Visit(new InfoPathElementVisitorContext(), v2);
					}
				}
			}
			else
			{
				// child exists at required path
				XmlNode node2 = schemaXml.SelectSingleNode("//xsd:element[@name='" + child.InfoPathFieldName + "']", schemaNm);
				// Same rule as above: an untyped declaration means the name belongs to a
				// container, so a free name is found; a typed one means the field is already in
				// place and nothing is done.
				if (node2.Attributes["type"] == null)
				{
					// we need a new label since we have a collision here

					int cnt = 1;
					string lbl = child.InfoPathFieldName;
					node = sampleXml.SelectSingleNode("//my:" + lbl, sampleNm);	
					while (node != null)
					{
						lbl = child.InfoPathFieldName + "_" + cnt.ToString();
						node = sampleXml.SelectSingleNode("//my:" + lbl, sampleNm);
						cnt ++;
					}
					child.InfoPathFieldName = lbl;
					InfoPathElementVisitorSchemaImpl v = new InfoPathElementVisitorSchemaImpl(schemaXml);
					IInfoPathElement item = CopyPath(child);
					item.Visit(new InfoPathElementVisitorContext(), v);

					InfoPathElementVisitorSampleImpl v2 = new InfoPathElementVisitorSampleImpl(sampleXml,  myNamespace);
					item.Visit(new InfoPathElementVisitorContext(), v2);

				}
			}			
			
		}

		/// <summary>
		/// True when any ancestor, not counting the element itself, is repeating.
		/// </summary>
		private bool IsInsideRepeatingSection(IInfoPathElement pobjElement)
		{
			bool blnFound = false;
			for (IInfoPathElement e = pobjElement.Parent; e!=null; e=e.Parent)
			{
				if (e.Repeating)
				{
					blnFound = true;
					break;
				}
			}

			return blnFound;
		}

		public void Visit(InfoPathElementVisitorContext theContext, InfoPathElementGroupImpl theElement)
		{
			// we don't adjust names of ground elements, since groups are
			// repeating elements and the names for the same are already adjusted while
			// creating the data in the manager
		}
	}
}
