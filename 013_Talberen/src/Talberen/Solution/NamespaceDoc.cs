namespace Talberen.Solution
{
    /// <summary>
    /// Talberen.Solution is the namespace SolutionHandler imports. The handler uses none of its
    /// types, so this empty one only lets the namespace exist.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
