namespace WFDesigner
{
    /// <summary>
    /// The two kinds of element in the tree.
    /// </summary>
    public enum InfoPathElementType
    {
        Field,
        Group
    }
}
