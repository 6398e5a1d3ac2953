// Stand-in for the ERPConnect library (SAP RFC client): the RFC data types of fields and parameters.
namespace ERPConnect
{
    /// <summary>
    /// RFC data types. The callers use both the short names and the RFCTYPE_ names; the RFCTYPE_
    /// names are mapped to the short ones when a column or parameter is made, so Type.ToString()
    /// always gives the short name (CHAR, NUM, ...).
    /// </summary>
    public enum RFCTYPE
    {
        CHAR,
        DATE,
        BCD,
        TIME,
        BYTE,
        NUM,
        FLOAT,
        INT,
        INT2,
        INT1,
        STRING,
        XSTRING,
        RFCTYPE_CHAR = 100,
        RFCTYPE_NUM = 105,
        RFCTYPE_INT = 107,
        RFCTYPE_STRING = 110
    }

    internal static class RfcTypes
    {
        /// <summary>
        /// Maps an RFCTYPE_ name to its short name.
        /// </summary>
        internal static RFCTYPE Normal(RFCTYPE type)
        {
            return (int)type >= 100 ? (RFCTYPE)((int)type - 100) : type;
        }

        /// <summary>
        /// The empty value of a field of the type: text for the character-like types.
        /// </summary>
        internal static object Initial(RFCTYPE type, int length)
        {
            switch (type)
            {
                case RFCTYPE.INT:
                case RFCTYPE.INT2:
                case RFCTYPE.INT1:
                    return 0;
                case RFCTYPE.BCD:
                    return 0m;
                case RFCTYPE.FLOAT:
                    return 0d;
                case RFCTYPE.BYTE:
                    return new byte[length];
                case RFCTYPE.XSTRING:
                    return new byte[0];
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Converts a value set by a caller to the kind the type holds.
        /// </summary>
        internal static object Convert(RFCTYPE type, object value, int length)
        {
            System.Globalization.CultureInfo inv = System.Globalization.CultureInfo.InvariantCulture;
            if (value == null || value is System.DBNull)
            {
                return Initial(type, length);
            }

            string text = value as string;
            switch (type)
            {
                case RFCTYPE.INT:
                case RFCTYPE.INT2:
                case RFCTYPE.INT1:
                    return text != null ? (text.Trim().Length == 0 ? 0 : int.Parse(text.Trim(), inv)) : System.Convert.ToInt32(value, inv);
                case RFCTYPE.BCD:
                    return text != null ? (text.Trim().Length == 0 ? 0m : decimal.Parse(text.Trim(), inv)) : System.Convert.ToDecimal(value, inv);
                case RFCTYPE.FLOAT:
                    return text != null ? (text.Trim().Length == 0 ? 0d : double.Parse(text.Trim(), inv)) : System.Convert.ToDouble(value, inv);
                case RFCTYPE.BYTE:
                case RFCTYPE.XSTRING:
                    return value as byte[] ?? System.Text.Encoding.UTF8.GetBytes(System.Convert.ToString(value, inv));
                default:
                    return System.Convert.ToString(value, inv);
            }
        }
    }
}
