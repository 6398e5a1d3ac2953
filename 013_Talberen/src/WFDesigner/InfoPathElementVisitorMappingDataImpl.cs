/*
 * Collects one TalberenMappingData per visited field into the supplied collection, copying its
 * data type, names, repetition and element type; groups add nothing.
 */
using SVRemotable;
namespace WFDesigner
{
	public class InfoPathElementVisitorMappingDataImpl : InfoPathElementVisitorCommon, IInfoPathElementVisitor
	{
		private TalberenMappingDataCollection collection;


		public InfoPathElementVisitorMappingDataImpl(TalberenMappingDataCollection theCollection)
		{
			collection = theCollection;
			
		}

		public  void Visit(InfoPathElementVisitorContext theContext, InfoPathElementFieldImpl theElement)
		{
			// Entries are added in visit order, each group's fields before later siblings.
			collection.Add(new TalberenMappingData(theElement.DataType, theElement.InfoPathFieldName, theElement.WebServiceFieldName, theElement.Repeating, theElement.ElementType));
		}

		public void Visit(InfoPathElementVisitorContext theContext, InfoPathElementGroupImpl theElement)
		{
		}
	}
}
