using System;
using System.Data;
using System.IO;

namespace Talberen.ralneDor.Components
{
    /// <summary>
    /// The sign-ins of this machine's Windows users (site, site user, credential type), kept in
    /// ShuttleUser.xml in the user's application data. A sign-in is added before the licence
    /// checkout and written to the file only once the user is authenticated.
    /// </summary>
    internal class ShuttleUser_xml
    {
        private static readonly string mstrFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Talberen", "ralneDor", "ShuttleUser.xml");
        private static DataTable mdtblUsers;

        public ShuttleUser_xml()
        {
            if (mdtblUsers != null)
                return;
            mdtblUsers = new DataTable("ShuttleUser");
            foreach (string strColumn in new[] { "WindowsUser", "ShuttleUser", "SiteURL", "CredentialsType" })
                mdtblUsers.Columns.Add(strColumn);
            if (File.Exists(mstrFilePath))
                mdtblUsers.ReadXml(mstrFilePath);
        }

        /// <summary>
        /// Records the sign-in, replacing an earlier one of the Windows user on the same site.
        /// </summary>
        public void AddShuttleUser(string pstrWindowsUser, string pstrShuttleUser, string pstrSiteUrl, EnuCredentialsType penuCredentialsType)
        {
            foreach (DataRow objRow in mdtblUsers.Select())
            {
                if (objRow["WindowsUser"].ToString() == pstrWindowsUser && objRow["SiteURL"].ToString() == pstrSiteUrl)
                    mdtblUsers.Rows.Remove(objRow);
            }
            mdtblUsers.Rows.Add(pstrWindowsUser, pstrShuttleUser, pstrSiteUrl, penuCredentialsType.ToString());
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(mstrFilePath));
            mdtblUsers.WriteXml(mstrFilePath, XmlWriteMode.WriteSchema);
        }
    }
}
