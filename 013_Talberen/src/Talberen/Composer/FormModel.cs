namespace Talberen.Composer
{
    /// <summary>
    /// The form a solution's Form_JSON element holds. The preview page only reads it back from
    /// JSON and uses none of its members, so it declares none.
    /// </summary>
    public class FormModel
    {
    }
}
