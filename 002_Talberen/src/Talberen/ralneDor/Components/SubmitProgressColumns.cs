/*
 * Two column-name keys for submit progress; the file-name key contains a space.
 */
using System.Data.SqlClient;


namespace Talberen.ralneDor.Components
{
    public struct SubmitProgressColumns
    {
        public const string FileName = "File Name";
        public const string Status = "Status";
    }
}
