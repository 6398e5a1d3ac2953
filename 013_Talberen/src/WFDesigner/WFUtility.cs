using System;
using System.IO;
using System.Text;
using System.Xml;

namespace Talberen.Composer
{
    /// <summary>
    /// XML and cabinet helpers of the form builder.
    /// </summary>
    public class WFUtility
    {
        /// <summary>
        /// Registers every prefixed namespace declared on the root element under its own prefix,
        /// e.g. "xmlns:my" becomes "my".
        /// </summary>
        public static XmlNamespaceManager LoadXmlNamespace(XmlDocument theXmlDocument)
        {
            XmlNamespaceManager aManager = new XmlNamespaceManager(theXmlDocument.NameTable);
            foreach (XmlAttribute attr in theXmlDocument.DocumentElement.Attributes)
            {
                if (attr.Name.IndexOf("xmlns:") == 0)
                {
                    aManager.AddNamespace(attr.Name.Substring(6), attr.Value);
                }
            }
            return aManager;
        }

        /// <summary>
        /// The document as UTF-8 text, indented when asked, so it can be written back to its file.
        /// </summary>
        public static string GetString(XmlDocument theXmlDocument, bool theIndent)
        {
            MemoryStream aStream = new MemoryStream();
            XmlTextWriter aWriter = new XmlTextWriter(aStream, new UTF8Encoding(false));
            if (theIndent)
            {
                aWriter.Formatting = Formatting.Indented;
            }
            theXmlDocument.Save(aWriter);
            aWriter.Flush();
            return Encoding.UTF8.GetString(aStream.ToArray());
        }

        /// <summary>
        /// Writes the MAKECAB directive file that packs every file of theExpansionDirectory into
        /// the cabinet theCabinetName inside theOptionsDirectory, and returns its path.
        /// </summary>
        public static string MakeDDFFile(string theOptionsDirectory, string theExpansionDirectory, string theCabinetName)
        {
            string aDdfName = Path.Combine(theOptionsDirectory, Path.GetFileNameWithoutExtension(theCabinetName) + ".ddf");
            using (StreamWriter aWriter = new StreamWriter(aDdfName))
            {
                aWriter.WriteLine(".OPTION EXPLICIT");
                aWriter.WriteLine(".Set CabinetNameTemplate=\"" + theCabinetName + "\"");
                aWriter.WriteLine(".Set DiskDirectoryTemplate=\"" + theOptionsDirectory + "\"");
                aWriter.WriteLine(".Set Cabinet=on");
                aWriter.WriteLine(".Set Compress=on");
                aWriter.WriteLine(".Set MaxDiskSize=0");
                foreach (string aFile in Directory.GetFiles(theExpansionDirectory))
                {
                    aWriter.WriteLine("\"" + aFile + "\"");
                }
            }
            return aDdfName;
        }

        /// <summary>
        /// MAKECAB.EXE and extrac32 are Windows programs. Elsewhere the same call goes to the
        /// script of that name in the resource folder (makecab.sh, extrac32.sh), which hands on to
        /// gcab or cabextract.
        /// </summary>
        public static string GetCabTool(string theWindowsTool)
        {
            if (Environment.OSVersion.Platform != PlatformID.Unix)
            {
                return theWindowsTool;
            }
            return Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "resource"), Path.GetFileNameWithoutExtension(theWindowsTool).ToLower() + ".sh");
        }
    }
}
