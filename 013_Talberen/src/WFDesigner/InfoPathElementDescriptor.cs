/*
 * Pairs an InfoPath element type, fixed at construction, with a name that can be changed later.
 */
namespace WFDesigner
{
    public class InfoPathElementDescriptor
    {
        private InfoPathElementType elementType;
        private string name;

        public InfoPathElementDescriptor(InfoPathElementType theElementType, string theName)
        {
            elementType = theElementType;
            name = theName;
        }

        public InfoPathElementType ElementType
        {
            get { return elementType; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
    }
}
