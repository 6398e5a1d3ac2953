/*
 * Adds a Version comparison that matches major, minor and build while never looking at revision.
 */
using System;

namespace BrineRio.ServerTools.DataImporter
{
    internal static class VersionExtension
    {
        internal static bool EqualsTo(this Version pVersion1, Version pVersion2)
        {
            bool blnResult = true;
            if ((pVersion1.Major != pVersion2.Major) || (pVersion1.Minor != pVersion2.Minor))
            {
                blnResult = false;
            }
            else
            {
                int lintVersion1Build = 0;
                int lintVersion2Build = 0;
                // An undefined build (-1) counts as 0, so 1.2 equals 1.2.0 but not 1.2.1. Both
                // arguments are dereferenced, so a null throws.
                if (pVersion1.Build != -1)
                {
                    lintVersion1Build = pVersion1.Build;
                }
                if (pVersion2.Build != -1)
                {
                    lintVersion2Build = pVersion2.Build;
                }
                if (lintVersion1Build != lintVersion2Build)
                {
                    blnResult = false;
                }
            }
            return blnResult;
        }
    }    
}
