/*
 * Carries one element's description as a record that other code fills once and then reads: its
 * name, type, place in the tree, occurrence bounds, nillability, enum values and SOAP header type.
 * Each constructor copies its arguments into private fields without checking or converting them,
 * and the properties hand those fields back unchanged. ElementType is the only value that can be
 * changed after construction. The full constructors differ in which optional values they set: the
 * one taking EnumDetails fills the enum data and the SOAP header type, while the other two leave
 * the enum data null.
 */
using System;

namespace Talberen.WSDLParsingEngine
{
    public class InfopathElementDetails
    {
        /// <summary>
        /// These flags start as false. The parameterless constructor leaves them so, and every
        /// other constructor overwrites each one.
        /// </summary>
        bool blnIsSection = false;
        bool blnIsRepeating = false;
        bool blnIsEnum = false;
        bool blnIsNillableSpecified = false;
        bool blnIsUnendingSection = false;

        InfopathElementScope objElementScope;
        /// <summary>
        /// Stays null unless the constructor taking an EnumDetails is used, so TheEnumDetails can
        /// return null even when IsEnum is true.
        /// </summary>
        EnumDetails objEnumDetails;

        string strElementName = string.Empty;
        string strElementType = string.Empty;
        string strParentOperation = string.Empty;
        /// <summary>
        /// Occurrence bounds are kept as the raw strings given, not parsed as numbers, so any text
        /// the caller passes, an empty string included, comes back as is.
        /// </summary>
        string strMinOccurs = string.Empty;
        string strMaxOccurs = string.Empty;
        /// <summary>
        /// Unlike the other flags this starts as true, so an object built with the parameterless
        /// constructor reports IsNillable as true while IsNillableSpecified is false.
        /// </summary>
        bool blnIsNillable = true;
        /// <summary>
        /// The ID and parent ID are stored independently, and nothing here checks that the parent
        /// ID matches the ID of any other element.
        /// </summary>
        string strID = string.Empty;
        string strParentID = string.Empty;
        /// <summary>
        /// Stays empty when the first full constructor is used, because it takes no SOAP header
        /// type.
        /// </summary>
        string strSOAPHeaderType = string.Empty;


        /// <summary>
        /// Leaves every field at its initial value: empty strings, false flags except nillable, and
        /// no enum details. After that, only ElementType can be set.
        /// </summary>
        public InfopathElementDetails()
        {

        }

        /// <summary>
        /// Use this constructor when your element is NOT an Enum
        /// </summary>
        /// <param name="pstrElementID"></param>
        /// <param name="pstrElementName"></param>
        /// <param name="pstrElementType"></param>
        /// <param name="pstrParentID"></param>
        /// <param name="pblnIsSection"></param>
        /// <param name="pblnIsRepeating"></param>
        /// <param name="pobjElementScope"></param>
        /// <param name="pstrParentOperation"></param>
        /// <param name="pblnIsEnum"></param>
        /// <param name="pstrMinOccurs"></param>
        /// <param name="pstrMaxOccurs"></param>
        /// <param name="pblnIsNillableSpecified"></param>
        /// <param name="pblnNillable"></param>
        /// <param name="pblnIsUnendingSection"></param>
        public InfopathElementDetails(string pstrElementID, string pstrElementName,
            string pstrElementType, string pstrParentID, bool pblnIsSection,
            bool pblnIsRepeating, InfopathElementScope pobjElementScope,
            string pstrParentOperation, bool pblnIsEnum, string pstrMinOccurs,
            string pstrMaxOccurs, bool pblnIsNillableSpecified, bool pblnNillable,
            bool pblnIsUnendingSection)
        {
            // Enum details and SOAP header type are not assigned in this overload, so they keep
            // their initial null and empty values.
            strElementName = pstrElementName;
            strElementType = pstrElementType;
            blnIsSection = pblnIsSection;
            blnIsRepeating = pblnIsRepeating;
            objElementScope = pobjElementScope;
            strParentOperation = pstrParentOperation;
            strMinOccurs = pstrMinOccurs;
            strMaxOccurs = pstrMaxOccurs;
            // IsEnum is taken straight from the argument. This overload cannot supply EnumDetails,
            // so passing true here still leaves TheEnumDetails null.
            blnIsEnum = pblnIsEnum;
            blnIsNillable = pblnNillable;
            blnIsNillableSpecified = pblnIsNillableSpecified;
            blnIsUnendingSection = pblnIsUnendingSection;
            strID = pstrElementID;
            strParentID = pstrParentID;
        }

        /// <summary>
        /// Use this as a default constructor when your element is an Enum
        /// </summary>
        /// <param name="pstrElementID"></param>
        /// <param name="pstrElementName"></param>
        /// <param name="pstrElementType"></param>
        /// <param name="pstrParentID"></param>
        /// <param name="pblnIsSection"></param>
        /// <param name="pblnIsRepeating"></param>
        /// <param name="pobjElementScope"></param>
        /// <param name="pstrParentOperation"></param>
        /// <param name="pblnIsEnum"></param>
        /// <param name="pstrMinOccurs"></param>
        /// <param name="pstrMaxOccurs"></param>
        /// <param name="pobjEnumDetails"></param>
        /// <param name="pblnIsNillableSpecified"></param>
        /// <param name="pblnNillable"></param>
        /// <param name="pblnIsUnendingSection"></param>
        public InfopathElementDetails(string pstrElementID, string pstrElementName, string pstrElementType,
            string pstrParentID, bool pblnIsSection, bool pblnIsRepeating,
            InfopathElementScope pobjElementScope, string pstrParentOperation,
            bool pblnIsEnum, string pstrMinOccurs, string pstrMaxOccurs,
            EnumDetails pobjEnumDetails, bool pblnIsNillableSpecified,
            bool pblnNillable, bool pblnIsUnendingSection, string pstrSOAPHeaderType)
        {
            strElementName = pstrElementName;
            strElementType = pstrElementType;
            blnIsSection = pblnIsSection;
            blnIsRepeating = pblnIsRepeating;
            objElementScope = pobjElementScope;
            strParentOperation = pstrParentOperation;
            strMinOccurs = pstrMinOccurs;
            strMaxOccurs = pstrMaxOccurs;
            blnIsEnum = pblnIsEnum;
            // The caller's EnumDetails object is stored by reference, so later changes to its list
            // of possible entries show through TheEnumDetails.
            objEnumDetails = pobjEnumDetails;
            blnIsNillable = pblnNillable;
            blnIsNillableSpecified = pblnIsNillableSpecified;
            blnIsUnendingSection = pblnIsUnendingSection;
            strID = pstrElementID;
            strParentID = pstrParentID;
            strSOAPHeaderType = pstrSOAPHeaderType;
        }

        /// <summary>
        /// Use this constructor when your element is NOT an Enum
        /// </summary>
        /// <param name="pstrElementID"></param>
        /// <param name="pstrElementName"></param>
        /// <param name="pstrElementType"></param>
        /// <param name="pstrParentID"></param>
        /// <param name="pblnIsSection"></param>
        /// <param name="pblnIsRepeating"></param>
        /// <param name="pobjElementScope"></param>
        /// <param name="pstrParentOperation"></param>
        /// <param name="pblnIsEnum"></param>
        /// <param name="pstrMinOccurs"></param>
        /// <param name="pstrMaxOccurs"></param>
        /// <param name="pblnIsNillableSpecified"></param>
        /// <param name="pblnNillable"></param>
        /// <param name="pblnIsUnendingSection"></param>
        public InfopathElementDetails(string pstrElementID, string pstrElementName, string pstrElementType,
            string pstrParentID, bool pblnIsSection, bool pblnIsRepeating,
            InfopathElementScope pobjElementScope, string pstrParentOperation,
            bool pblnIsEnum, string pstrMinOccurs, string pstrMaxOccurs,
            bool pblnIsNillableSpecified, bool pblnNillable,
            bool pblnIsUnendingSection, string pstrSOAPHeaderType)
        {
            // Does the same as the first full constructor except that it also stores the SOAP
            // header type. The extra trailing string is what tells the two overloads apart at a
            // call site.
            strElementName = pstrElementName;
            strElementType = pstrElementType;
            blnIsSection = pblnIsSection;
            blnIsRepeating = pblnIsRepeating;
            objElementScope = pobjElementScope;
            strParentOperation = pstrParentOperation;
            strMinOccurs = pstrMinOccurs;
            strMaxOccurs = pstrMaxOccurs;
            blnIsEnum = pblnIsEnum;
            blnIsNillable = pblnNillable;
            blnIsNillableSpecified = pblnIsNillableSpecified;
            blnIsUnendingSection = pblnIsUnendingSection;
            strID = pstrElementID;
            strParentID = pstrParentID;
            strSOAPHeaderType = pstrSOAPHeaderType;
        }

        public string ElementName
        {
            get
            {
                return strElementName;
            }
        }

        public string ElementType
        {
            get 
            { 
                return strElementType; 
            }
            // This is the only setter in the class, so the element type can be rewritten after
            // construction while every other value stays fixed.
            set 
            { 
                strElementType = value; 
            }
        }

        public bool IsSection
        {
            get
            {
                return blnIsSection;
            }
        }

        public bool IsRepeating
        {
            get
            {
                return blnIsRepeating;
            }
        }

        public InfopathElementScope ElementScope
        {
            get
            {
                return objElementScope;
            }
        }

        public string ParentOperation
        {
            get
            {
                return strParentOperation;
            }
        }

        public bool IsEnum
        {
            get
            {
                return blnIsEnum;
            }
        }

        public string MinOccurs
        {
            get
            {
                return strMinOccurs;
            }
        }

        public string MaxOccurs
        {
            get
            {
                return strMaxOccurs;
            }
        }

        /// <summary>
        /// If this element is an enum, this returns the EnumDetails relating
        /// to this enum
        /// </summary>
        public EnumDetails TheEnumDetails
        {
            get
            {
                return objEnumDetails;
            }
        }

        /// <summary>
        /// Both nillability values are stored exactly as passed, and nothing here derives one from
        /// the other.
        /// </summary>
        public bool IsNillableSpecified
        {
            get { return blnIsNillableSpecified; }
        }

        public bool IsNillable
        {
            get { return blnIsNillable; }
        }

        public bool IsUnendingSection
        {
            get { return blnIsUnendingSection; }
        }

        public string ElementUniqueID
        {
            get
            {
                return strID;
            }
        }

        public string ParentID
        {
            get
            {
                return strParentID;
            }
        }

        /// <summary>
        /// Returns an empty string for objects built by the parameterless constructor or by the
        /// first full constructor.
        /// </summary>
        public string SOAPHeaderType
        {
            get { return strSOAPHeaderType; }
        }
    }
}
