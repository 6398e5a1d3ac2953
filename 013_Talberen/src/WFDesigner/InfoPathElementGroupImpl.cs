/*
 * A group node in the InfoPath element tree. Building it links it into its parent's Children.
 * Visit passes it to a visitor only while it is active, then recurses into every child. Whether it
 * is active comes from its children and is not stored.
 */
using System.Collections;
namespace WFDesigner
{
	public class InfoPathElementGroupImpl : InfoPathElementCommon, IInfoPathElement
	{
		private bool blnIsUnending = false;
		


		public InfoPathElementGroupImpl(IInfoPathElement theParent, string theDataType, string theInfoPathField, string theWebServiceField, Talberen.WSDLParsingEngine.InfopathElementScope pobjElementScope)
			: this(theParent, theDataType, theInfoPathField, theWebServiceField, false, pobjElementScope)
		{
		}

        private string strParentRepeatingSectionName = string.Empty;

		public InfoPathElementGroupImpl(IInfoPathElement theParent, 
			string theDataType, string theInfoPathField, 
			string theWebServiceField, bool theRepeating, Talberen.WSDLParsingEngine.InfopathElementScope pobjElementScope)
			:base(theParent, theDataType, theInfoPathField, theWebServiceField, theRepeating, string.Empty, pobjElementScope)
		{
			if (theParent!=null)
			{
				// Nodes add themselves to their parent, so the tree builds as they are
				// constructed; CopyPath in the name-adjustment visitor relies on this to chain the
				// copied groups.
				theParent.Children.Add(this);
			}
		}
		
		
		public  void Visit(InfoPathElementVisitorContext theContext, IInfoPathElementVisitor v)
		{
			// visit if active

			if (Active)
			{
				// The group is visited before its children, so the schema and sample visitors
				// create its node before a child looks that node up.
				v.Visit(theContext, this);
			}

			// visit children also

			foreach (IInfoPathElement child in Children)
			{
				child.Visit(theContext, v);
			}
		}

		public bool Active
		{
			get 
			{
				// A group with no children stays inactive, since the loop never sets the flag.
				bool blnActive=false;

				// a group is active if and only if at least on of its children is active

				ArrayList list = Children;
				foreach (IInfoPathElement e in list)
				{
					if (e.Active) 
					{
						blnActive = true;
						break;
					}
				}

				return blnActive; 
			}
			set 
			{
				// dont do anything, since the "Active" proeprty is derived from my children
			}
		}

        public bool IsUnendingSection
        {
            get { return blnIsUnending; }
        }

        public string ParentUnedndingSection
        {
            get { return strParentRepeatingSectionName; }
        }
	}
}
