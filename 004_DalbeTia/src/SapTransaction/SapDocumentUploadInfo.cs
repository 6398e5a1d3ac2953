/*
 * Carries a file's bytes and name with an object name and key; no logic.
 */
namespace DalbeTia.SapTransaction
{
    public class SapDocumentUploadInfo
    {
        public byte[] FileByteArray { get; set; }

        public string ObjectName { get; set; }

        public string ObjectKey { get; set; }

        public string FileName { get; set; }
    }
}
