/*
 * Gathers string constants whose values match their own identifiers, so other code can name
 * columns by constant instead of by repeated literal.
 */
namespace DalbeTia.Common
{
    public struct BdcColumns
    {
        public const string PROGRAM = "PROGRAM";
        public const string DYNPRO = "DYNPRO";
        public const string DYNBEGIN = "DYNBEGIN";
        public const string FNAM = "FNAM";
        public const string FVAL = "FVAL";
        public const string DESCRIPTION = "DESCRIPTION";
        public const string READONLY = "READONLY";
    }
}
