using System.Data;

namespace Talberen.ralneDor.Components
{
    /// <summary>
    /// The signed-in user's roles on the site ("UserRoles" of the login result) and the
    /// proficiency level ranges they are read against. Cleared when the connection closes.
    /// </summary>
    public static class Roles
    {
        public static DataTable RolesList { get; set; }

        public static DataTable ProficiencyLevelRange { get; private set; }

        /// <summary>
        /// Without a roles table from the site the user holds no role: an empty list.
        /// </summary>
        public static void FillUserRoles()
        {
            FillUserRoles(null);
        }

        public static void FillUserRoles(DataTable pdtblPLRange)
        {
            if (RolesList == null)
                RolesList = new DataTable(LoginTableNames.UserRoles);
            ProficiencyLevelRange = pdtblPLRange;
        }
    }

    /// <summary>
    /// Features whose settings the site controls (keys in ServerControlledFeturesKey), read for
    /// the signed-in session and cleared when the connection closes or is checked again.
    /// </summary>
    public static class ServerControlledFeatures
    {
        public static DataSet ServerControlledFeature { get; set; }
    }

    /// <summary>
    /// The signed-in user's default libraries ("UserDefaults" and "UserDefaultsInfo" of the login
    /// result; columns in UserDefaultsColumns). Without them the user has none.
    /// </summary>
    public class UserDefaults
    {
        public UserDefaults(DataTable pdtblUserDefaults, DataTable pdtblUserDefaultsInfo)
        {
            Defaults = pdtblUserDefaults ?? new DataTable(LoginTableNames.UserDefaults);
            DefaultsInfo = pdtblUserDefaultsInfo;
        }

        public DataTable Defaults { get; }

        public DataTable DefaultsInfo { get; }
    }

    /// <summary>
    /// SAP logon credentials kept by the central site for the signed-in user; handed to the SAP
    /// logon (LogonParametersAppOptions.CentralSapCredentialsRepository). Made anew at each login.
    /// </summary>
    public class SapCredentialsRepository
    {
    }
}
