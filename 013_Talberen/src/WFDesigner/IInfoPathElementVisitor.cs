namespace WFDesigner
{
    /// <summary>
    /// One pass over the element tree; each element calls the overload for its own kind.
    /// </summary>
    public interface IInfoPathElementVisitor
    {
        void Visit(InfoPathElementVisitorContext theContext, InfoPathElementFieldImpl theElement);
        void Visit(InfoPathElementVisitorContext theContext, InfoPathElementGroupImpl theElement);
    }
}
