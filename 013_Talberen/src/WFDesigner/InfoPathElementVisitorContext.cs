/*
 * Per-traversal options; ReuseElements lets name adjustment reuse existing non-repeating nodes.
 */
namespace WFDesigner
{
	public class InfoPathElementVisitorContext
	{
		bool reuseElements = false;

		public bool ReuseElements
		{
			get 
			{
				return reuseElements;
			}
			set
			{
				reuseElements = value;
			}
		}

	}
}
