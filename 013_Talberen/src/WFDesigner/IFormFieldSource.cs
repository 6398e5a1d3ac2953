namespace WFDesigner
{
    /// <summary>
    /// A source for form fields, handed to InfoPathGenerator.
    /// </summary>
    public interface IFormFieldSource
    {
    }
}
