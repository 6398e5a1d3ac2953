using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Reflection;
using log4net;

namespace ShuttleEngine.UtilityFiles
{
    /// <summary>
    /// Class to handle all the Path related stuffs
    /// </summary>
    public static class PathFunctions
    {
        static readonly ILog objLog = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        const int NO_ERROR = 0;
        // The folder separator of the platform the engine runs on (a backslash on Windows).
        static readonly string Separator = Path.DirectorySeparatorChar.ToString();

        const int ERROR_MORE_DATA = 234;
        const int ERROR_NOT_CONNECTED = 2250;
        const int UNIVERSAL_NAME_INFO_LEVEL = 1;

        [DllImport("mpr.dll", CharSet = CharSet.Auto)]
        static extern int WNetGetUniversalName(string lpLocalPath, int dwInfoLevel, ref UNIVERSAL_NAME_INFO lpBuffer, ref int lpBufferSize);
        [DllImport("mpr", CharSet = CharSet.Auto)]
        static extern int WNetGetUniversalName(string lpLocalPath, int dwInfoLevel, IntPtr lpBuffer, ref int lpBufferSize);

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct UNIVERSAL_NAME_INFO
        {
            [MarshalAs(UnmanagedType.LPTStr)]
            public string LpUniversalName;
        }

        public static string GetUNCPath(string pstrFileName)
        {
            objLog.Debug("Get universal path of a file");
            // Paths that already start with a double backslash are returned unchanged without
            // querying the network provider.
            if (pstrFileName.StartsWith(@"\\"))
            {
                //return the file name if the file is in UNC
                return pstrFileName;
            }
            // Only the first two characters, for example "Z:", are resolved. The rest of the path
            // is appended unchanged after the share name. A path shorter than two characters
            // throws here.
            string driveletter = pstrFileName.Substring(0, 2);
            UNIVERSAL_NAME_INFO uni = new UNIVERSAL_NAME_INFO();
            int bufferSize = Marshal.SizeOf(uni);
            // The first call passes a struct-sized buffer. ERROR_MORE_DATA reports the size
            // actually needed in bufferSize, and the second call uses an unmanaged buffer of that
            // size.
            int retval = WNetGetUniversalName(driveletter, UNIVERSAL_NAME_INFO_LEVEL, ref uni, ref bufferSize);
            IntPtr ptr;
            if (ERROR_MORE_DATA == retval)
            {
                ptr = Marshal.AllocHGlobal(bufferSize);
                try
                {
                    retval = WNetGetUniversalName(driveletter, UNIVERSAL_NAME_INFO_LEVEL, ptr, ref bufferSize);
                    if (NO_ERROR == retval)
                    {
                        uni = (UNIVERSAL_NAME_INFO)Marshal.PtrToStructure(ptr, typeof(UNIVERSAL_NAME_INFO));
                    }
                }
                finally
                {
                    // Freed in finally so the buffer is released even if marshalling the result
                    // throws.
                    Marshal.FreeHGlobal(ptr);
                }
            }
            // Any code other than NO_ERROR, such as ERROR_NOT_CONNECTED for a local drive, leaves
            // the path as it was passed in.
            switch ((int)retval)
            {
                case NO_ERROR:
                    // Function found no errors.
                    pstrFileName = uni.LpUniversalName.ToString() + pstrFileName.Substring(2);
                    return pstrFileName;
            }
            objLog.Debug("Universal path found");
            return pstrFileName;
        }

        //****************************************************************
        //* Subroutine    : GetFileORPath   
        //* Description   : To get the file or path from the given file name/path
        //* Method        : 
        //* Input Paramtrs: pstrFullName - File name/path
        //*                 pshtWhat     - What is required - File or Path
        //* Output Params : None
        //* Return Values : File(PShtWhat=2 or path(pshtWhat=1) from the given File name or Path
        //****************************************************************
        public static string GetFileORPath(string pstrFullName, short pshtWhat)
        {
            objLog.Debug("Getting the file or directory path of the given file");
            // Throws on a null name. pshtWhat 1 returns the folder, 2 returns the file name, and
            // any other value returns empty.
            pstrFullName = pstrFullName.Trim();
            if (pstrFullName.Length == 0)
            {
                return string.Empty;
            }
            // Without a separator the whole text counts as a file name with no folder. On Windows
            // forward slashes are not treated as separators.
            if (pstrFullName.Contains(Separator) == false)
            {
                if (2 == pshtWhat)
                {
                    return pstrFullName;
                }
                else if (1 == pshtWhat)
                {
                    return string.Empty;
                }
            }
            if (2 == pshtWhat)
            {
                return pstrFullName.Substring(pstrFullName.LastIndexOf(Separator) + 1);
            }
            else if (1 == pshtWhat)
            {
                // Drops the last backslash itself. For example "C:\a\b.txt" gives "C:\a", and
                // "C:\b.txt" gives "C:".
                return pstrFullName.Substring(0, pstrFullName.LastIndexOf(Separator));
            }
            return string.Empty;
        }

        //****************************************************************
        //* Subroutine    : AddCurrentTxRPathIfRequired  
        //* Description   : To add the TxRliesTxR path to the User File name - if necessary
        //* Method        : 
        //* Input Paramtrs: pstrCurrentTxRunfile - The TxR file which is currently in run
        //*                 pstrFileName         - Data File name mentioned in the DataFile Node
        //* Output Params : None
        //* Return Values : 
        //****************************************************************
        public static string AddCurrentTxRPathIfRequired(string pstrCurrentTxRunfile, string pstrFileName, string strDefaultFolder)
        {
            objLog.Debug("Adding current TxR path to the File name, if required");
            string strPath = string.Empty;
            string strFullPath = string.Empty;
            // Data files named without any folder are placed beside the running TxR file. If that
            // file has no folder either, strDefaultFolder is used instead.
            strPath = PathFunctions.GetFileORPath(pstrCurrentTxRunfile, 1);
            if (strPath.Length == 0)
            {
                strPath = strDefaultFolder;
            }
            strFullPath = PathFunctions.GetFileORPath(pstrFileName, 1);
            if (strFullPath.Length == 0)
            {
                strFullPath = strPath + Separator + pstrFileName;
            }
            else
            {
                // Any name that contains a backslash is kept as given, even when it is relative.
                strFullPath = pstrFileName;
            }
            objLog.Debug("Current TxR path is added to the file: " + pstrFileName);
            return strFullPath;
        }
        //****************************************************************
        //* Subroutine    : GetPath   
        //* Description   : Get the path or file part of the given full path file name.
        //* Method        : 
        //* Input Paramtrs: pstrFullPath - Full path of the file
        //*                 pshtWhat     - What is required - File or Path
        //* Output Params : None
        //* Return Values : File(PShtWhat=2 or path(pshtWhat=1) from the given path file name
        //****************************************************************
        public static string GetPath(string pstrFullPath, short pshtWhat)
        {
            objLog.Debug("Extracting path from the file and path");
            pstrFullPath = pstrFullPath.Trim();
            if (pstrFullPath.Length == 0)
            {
                return string.Empty;
            }
            if (pstrFullPath.Contains("\\") == false)
            {
                if (pshtWhat == 2)
                {
                    return pstrFullPath;
                }
                else if (pshtWhat == 1)
                {
                    return string.Empty;
                }
            }
            if (pshtWhat == 2)
            {
                return pstrFullPath.Substring(pstrFullPath.LastIndexOf("\\") + 1);
            }
            else if (pshtWhat == 1)
            {
                return pstrFullPath.Substring(0, pstrFullPath.LastIndexOf("\\"));
            }
            return string.Empty;
        }

        public static string AddALFPathIfRequired(string pstrCurrentTxRunfile, string pstrFileName, string pstrFolder_ALF)
        {
            objLog.Debug("Adding current TxR path to the File name, if required");
            string strPath = string.Empty;
            string strFullPath = string.Empty;
            // Same resolution as AddCurrentTxRPathIfRequired, but it falls back to pstrFolder_ALF
            // and does not log the result.
            strPath = PathFunctions.GetFileORPath(pstrCurrentTxRunfile, 1);
            if (strPath.Length == 0)
            {
                strPath = pstrFolder_ALF;
            }
            strFullPath = PathFunctions.GetFileORPath(pstrFileName, 1);
            if (strFullPath.Length == 0)
            {
                strFullPath = strPath + "\\" + pstrFileName;
            }
            else
            {
                strFullPath = pstrFileName;
            }
            return strFullPath;
        }
        //****************************************************************
        //* Subroutine    : GetAbsolutePath  
        //* Description   : To get the Absolute path from the relative path
        //* Method        : 
        //* Input Paramtrs: strRootDir        - Root directory of the file
        //*                 pstrRelativePath - Relative path
        //* Output Params : None
        //* Return Values : Absolute Path
        //****************************************************************
        public static string GetAbsolutePath(string strRootDir, string pstrRelativePath)
        {
            objLog.Debug("Getting absolute path from relative path");
            pstrRelativePath = pstrRelativePath.Trim();
            // Only paths starting with ".\" or "..\" are resolved. Everything else, including
            // "../x", is returned trimmed but unchanged.
            if ((!pstrRelativePath.StartsWith(@".\")) && (!pstrRelativePath.StartsWith(@"..\")))
            {
                return pstrRelativePath;
            }
            strRootDir = strRootDir.Trim();
            // Takes the folder of strRootDir, so the last segment is always treated as a file name
            // and dropped. "C:\a\b" becomes "C:\a".
            strRootDir = PathFunctions.GetPath(strRootDir, 1);
            string[] arrPath;
            // A root that contains "/" is walked with '/' as the separator, but the relative path
            // still has to begin with ".\" or "..\" to get this far.
            char chSeperator = (strRootDir.IndexOf("/") > -1 ? '/' : '\\');
            // Since the path begins with "." by now, this branch is never taken for a backslash
            // separator.
            if (pstrRelativePath.StartsWith(chSeperator.ToString()))
            {
                // \abc
                // .\abc
                strRootDir = strRootDir.Substring(0, strRootDir.IndexOf("\\") + 1);
                pstrRelativePath = pstrRelativePath.Substring(1);
            }
            // Removes one trailing backslash so each segment joins with exactly one separator.
            if (strRootDir.EndsWith(@"\"))
            {
                strRootDir = strRootDir.Substring(0, strRootDir.Length - 1);
            }
            if (pstrRelativePath.IndexOf(chSeperator) != -1)
            {
                arrPath = pstrRelativePath.Split(chSeperator);
            }
            else
            {
                arrPath = new string[1];
                arrPath[0] = pstrRelativePath;
            }
            // Each ".." drops the last root segment, "." is skipped, and any other segment is
            // appended. Empty segments from doubled separators are appended as empty names. For
            // example, root "C:\a\b\f.txr" with "..\c\d.xls" gives "C:\a\c\d.xls".
            for (short Index = 0; Index < arrPath.Length; Index++)
            {
                if (arrPath[Index] == "..")
                {
                    Int16 pos = (short)strRootDir.LastIndexOf(chSeperator);
                    if (pos > -1)
                    {
                        strRootDir = strRootDir.Substring(0, pos);
                    }
                    else
                    {   //We shouldn't send back to root directory if relative
                        // An empty string means the ".." steps climbed above the first segment of
                        // the root.
                        return string.Empty;
                    }
                }
                else if (arrPath[Index] != ".")
                {
                    strRootDir = strRootDir + chSeperator + arrPath[Index];
                }
            }
            objLog.Debug("New absolute path is created");
            return strRootDir.Trim();
        }

        /// <summary>
        /// Function to check whether a passed filename is a server file or not
        /// </summary>
        public static bool IsServerFile(string pstrFilename)
        {
            objLog.Debug("Checking if the file is a server file or not");
            bool blnIsServerFile = false;
            // Only the http and https schemes count, with any letter case. Other URI schemes are
            // treated as local paths.
            if (pstrFilename.StartsWith("HTTP://", StringComparison.InvariantCultureIgnoreCase)
                || pstrFilename.StartsWith("HTTPS://", StringComparison.InvariantCultureIgnoreCase))
            {
                blnIsServerFile = true;
            }
            return blnIsServerFile;
        }

        public static bool VerifyDataFile(string pDataFile)
        {
            bool returnValue = false;
            if (IsServerFile(pDataFile))
            {
                // Web addresses are not checked for existence and always count as valid.
                returnValue = true;
            }
            else
            {
                // File.Exists returns false on null, empty or inaccessible paths rather than
                // throwing.
                returnValue = File.Exists(pDataFile);
            }

            return returnValue;
        }

        internal static string GetUri(string strFileName)
        {
            objLog.Debug("Getting URI from the File name");
            string strUri = strFileName;
            if (IsServerFile(strFileName))
            {
                // Builds a Uri from the server name so AbsoluteUri returns the escaped, normalized
                // form. A malformed address throws UriFormatException.
                Uri urlFilenameUri = new Uri(strFileName);
                strUri = urlFilenameUri.AbsoluteUri;
            }

            return strUri;
        }
    }
}
