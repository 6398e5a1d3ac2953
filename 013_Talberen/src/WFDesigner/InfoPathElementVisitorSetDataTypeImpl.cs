/*
 * Sets every visited field's DataType to the given value, except fields whose DataType is
 * "AllowRun", which keep theirs; groups are not changed.
 */
namespace WFDesigner
{
	public class InfoPathElementVisitorSetDataTypeImpl : InfoPathElementVisitorCommon, IInfoPathElementVisitor
	{
		private string dataType;

		public InfoPathElementVisitorSetDataTypeImpl(string theDataType)
		{
			dataType = theDataType;			
		}

		
		public  void Visit(InfoPathElementVisitorContext theContext, InfoPathElementFieldImpl theElement)
		{
			if(theElement.DataType != "AllowRun")
			{
				theElement.DataType = dataType;
			}			
		}

		public  void Visit(InfoPathElementVisitorContext theContext, InfoPathElementGroupImpl theElement) 
		{
			// do nothing
		}
	}
}
