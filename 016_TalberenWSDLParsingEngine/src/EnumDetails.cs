using System;
using System.Collections.Generic;

namespace Talberen.WSDLParsingEngine
{
    /// <summary>
    /// This class holds details about the enum type in the WSDL
    /// </summary>
    public class EnumDetails
    {
        //we need the RestrictionType to create the enum
        string strRestrictionType = string.Empty;

        //Possible Values are optional by may not have any possible values
        List<string> lstPossibleValues = new List<string>();

        public EnumDetails(string pstrEnumRestrictionType, List<string> plstPossibleEntries)
        {
            strRestrictionType = pstrEnumRestrictionType;

            // The caller's list is stored as is, not copied, so later changes to it show through
            // EnumPossibleEntries; a null argument replaces the empty default list.
            lstPossibleValues = plstPossibleEntries;
        }

        /// <summary>
        /// Returns the associated Enum restrictions (e.g. RetrieveResultsFormat)
        /// </summary>
        public string EnumRestrictionType
        {
            get
            {
                return strRestrictionType;
            }
        }

        /// <summary>
        /// Returns the possible entries for this Enum 
        /// (This is not always returned in a WSDL file and is optional)
        /// </summary>
        public List<string> EnumPossibleEntries
        {
            get
            {
                // Returns the stored list itself, so callers can change this object's entries
                // through it.
                return lstPossibleValues;
            }
        }
    }
}
