using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using log4net;
using Google.GData.Client;
using Google.GData.Spreadsheets;
using Google.GData.Documents;
using ShuttleEngine.Resource;
using ShuttleEngine.AppOptions;
using System.Reflection;

namespace ShuttleEngine.UtilityFiles
{
    /// <summary>
    /// Class with utils methods for eliminate duplicate codes
    /// </summary>
    public class GoogleUtils
    {
        #region constants

        public const string StrResourceIDPrefix = "spreadsheet:";

        #endregion constants

        #region Methods
        /// <summary>
        /// Check if Cell exist or not
        /// </summary>
        /// <param name="pstrFieldname"></param>
        /// <returns></returns>
        public static bool CellExists(string pstrFieldname)
        {
            // A null name throws at ToUpper before the try block.
            objLog.Debug("Check if cell exist or not: " + pstrFieldname);
            long intRowCount = 0;
            int intColCount = 0;
            int intTemp = 0;
            int intIndex = 0;

            pstrFieldname = pstrFieldname.ToUpper();
            try
            {
                if (!string.IsNullOrEmpty(pstrFieldname))
                {
                    // Since we will take the 0 to 255 column value we cant do just -64
                    for (int i = pstrFieldname.Length - 1; i >= 0; i--)
                    {
                        // Works for both uppercase, lower case and number
                        // Alphabets are ascii value 65 (A) - 90 (Z) capital, and 97 (a) - 122 (z) small
                        // Numbers are ascii value 48 (0) - 57 (9)
                        if ((pstrFieldname[i] > 64 && pstrFieldname[i] < 91) || (pstrFieldname[i] > 47 && pstrFieldname[i] < 58))
                        {
                            // So if its below 58 then we know its a number 
                            if (pstrFieldname[i] > 47 && pstrFieldname[i] < 58)
                            {
                                // A cell cannot end with a character
                                if (intTemp > 0)
                                {
                                    return false;
                                }
                                else
                                {
                                    // Ends as the index of the leftmost digit, the start of the
                                    // row number.
                                    intIndex = i;
                                }
                            }
                            else
                            {
                                intColCount = intColCount + Convert.ToInt32((pstrFieldname[i] - 64) * Math.Pow(26, intTemp));
                                intTemp++;
                            }
                        }
                        else
                        {
                            // If not alphanumerical muct be fail
                            return false;
                        }
                    }

                    // Not a valid cell
                    if (intIndex == 0 || intColCount == 0)
                    {
                        return false;
                    }

                    // Just to make sure that the length is not above the limit
                    intRowCount = Convert.ToInt64(pstrFieldname.Substring(intIndex));
                    // Both column and row must fall between 1 and the limits in the application
                    // options.
                    if (intColCount <= (ApplicationOptions.Instance.MsOfficeStructure.Column) && intColCount > 0
                        && intRowCount <= ApplicationOptions.Instance.MsOfficeStructure.RowCount && intRowCount > 0)
                    {
                        return true;
                    }

                }
            }
            catch (Exception ex)
            {
                objLog.Warn(ex.Message, ex);
            }

            // This message is logged only on the failing paths; true returns earlier.
            objLog.Debug("Check if cell exist or not: SUCCESS");
            return false;
        }

        /// <summary>
        /// Check if Column exists or not
        /// </summary>
        /// <param name="pstrFieldname"></param>
        /// <returns></returns>
        public static bool ColumnExists(string pstrFieldname)
        {
            objLog.Debug("Check if column exist or not: " + pstrFieldname);
            int intColCount = 0;
            int intTemp = 0;
            pstrFieldname = pstrFieldname.ToUpper();
            try
            {
                // Since we will take the 0 to 255 column value we cant do just -64
                if (!string.IsNullOrEmpty(pstrFieldname))
                {
                    for (int i = pstrFieldname.Length - 1; i >= 0; i--)
                    {
                        if (pstrFieldname[i] >= 'A' && pstrFieldname[i] <= 'Z')
                        {
                            // Only letters are allowed; "AA" gives 1*26 + 1 = 27. Overflow from a
                            // very long name is caught and gives false.
                            intColCount = intColCount + Convert.ToInt32((pstrFieldname[i] - 64) * Math.Pow(26, intTemp));
                            intTemp++;
                        }
                        else
                        {
                            return false;
                        }
                    }

                    // Just to make sure that the length is not above the limit
                    if (intColCount <= (ApplicationOptions.Instance.MsOfficeStructure.Column))
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                objLog.Warn(ex.Message, ex);
            }

            objLog.Debug("Check if column exist or not: SUCCESS");
            return false;
        }

        #endregion

        #region Private attributes

        /// <summary>
        /// Logger variable
        /// </summary>
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion


    }
}
