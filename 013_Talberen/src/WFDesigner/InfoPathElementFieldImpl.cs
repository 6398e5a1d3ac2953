/*
 * Field node of the InfoPath element tree, extending the shared element state with an element
 * type, nillability, occurrence bounds and optional enumeration data. Every constructor that
 * receives a parent registers the new field in that parent's Children, so constructing a field
 * attaches it to the tree. The shorter constructors chain to longer ones with defaults. Visit
 * hands the field to a visitor only while Active is true.
 */
using System.Collections.Generic;
using Talberen.WSDLParsingEngine;

namespace WFDesigner
{
    public class InfoPathElementFieldImpl : InfoPathElementCommon, IInfoPathElement
    {
        private string elementType;
        private bool blnIsNillableSpecified;
        private bool blnIsEnum;
        /// <summary>
        /// Null unless the 14-argument constructor supplies a list.
        /// </summary>
        private List<string> lstPossibleEnumValues;
        /// <summary>
        /// Fields start active; setting Active to false hides the field from every visitor.
        /// </summary>
        private bool active = true;
        /// <summary>
        /// Each constructor overwrites this initializer with blnTempNillable.
        /// </summary>
        private bool blnIsNillable = true;
        private string strEnumRestrictionType = string.Empty;
        /// <summary>
        /// The occurrence bounds stay empty unless the 11- or 14-argument constructor supplies
        /// them.
        /// </summary>
        private string strMinOccurs = string.Empty;
        private string strMaxOccurs = string.Empty;

        /// <summary>
        /// End of the chain for the 8- and 6-argument overloads, and the only one taking an
        /// explicit default value.
        /// </summary>
        public InfoPathElementFieldImpl(IInfoPathElement theParent, string theDataType, string theInfoPathField, string theWebServiceField, bool theRepeating, string theElementType, bool blnTempNillable, string theDefaultValue, InfopathElementScope pobjElementScope)
            : base(theParent, theDataType, theInfoPathField, theWebServiceField, theRepeating, theDefaultValue, pobjElementScope)
        {
            elementType = theElementType;
            blnIsNillable = blnTempNillable;
            // With a null parent, the field is a root and is not added anywhere.
            if (theParent != null)
            {
                theParent.Children.Add(this);
            }
        }

        /// <summary>
        /// Same as the 9-argument constructor, with an empty default value.
        /// </summary>
        public InfoPathElementFieldImpl(IInfoPathElement theParent, string theDataType, string theInfoPathField, string theWebServiceField, bool theRepeating, string theElementType, bool blnTempNillable, InfopathElementScope pobjElementScope)
            : this(theParent, theDataType, theInfoPathField, theWebServiceField, theRepeating, theElementType, blnTempNillable, string.Empty, pobjElementScope)
        {
        }

        /// <summary>
        /// Passes null as elementType and true as nillable down to the 8-argument overload.
        /// </summary>
        public InfoPathElementFieldImpl(IInfoPathElement theParent, string theDataType, string theInfoPathField, string theWebServiceField, bool theRepeating, InfopathElementScope pobjElementScope)
            : this(theParent, theDataType, theInfoPathField, theWebServiceField, theRepeating, null, true, pobjElementScope)
        {
        }

        /// <summary>
        /// Passes an empty default value to the base and records minOccurs, maxOccurs and whether
        /// nillable was specified; enum data stays unset.
        /// </summary>
        public InfoPathElementFieldImpl(IInfoPathElement theParent, string theDataType, string theInfoPathField, string theWebServiceField, bool theRepeating, string theElementType, bool blnTempNillable, string pstrMinOccurs, string pstrMaxOccurs, bool pblnIsNillableSpecified, InfopathElementScope pobjElementScope)
            : base(theParent, theDataType, theInfoPathField, theWebServiceField, theRepeating, string.Empty, pobjElementScope)
        {
            elementType = theElementType;
            blnIsNillable = blnTempNillable;
            if (theParent != null)
            {
                theParent.Children.Add(this);
            }
            strMinOccurs = pstrMinOccurs;
            strMaxOccurs = pstrMaxOccurs;
            blnIsNillableSpecified = pblnIsNillableSpecified;
        }

        /// <summary>
        /// The only overload that sets enum data; the plstPossibleEntries reference is stored as
        /// given.
        /// </summary>
        public InfoPathElementFieldImpl(IInfoPathElement theParent, string theDataType, string theInfoPathField, string theWebServiceField, bool theRepeating, string theElementType, bool blnTempNillable, bool pblnIsEnum, List<string> plstPossibleEntries, string pstrEnumRestrictionType, string pstrMinOccurs, string pstrMaxOccurs, bool pblnIsNillableSpecified, InfopathElementScope pobjElementScope)
            : base(theParent, theDataType, theInfoPathField, theWebServiceField, theRepeating, string.Empty, pobjElementScope)
        {
            elementType = theElementType;
            blnIsNillable = blnTempNillable;
            if (theParent != null)
            {
                theParent.Children.Add(this);
            }
            blnIsEnum = pblnIsEnum;
            lstPossibleEnumValues = plstPossibleEntries;
            strEnumRestrictionType = pstrEnumRestrictionType;
            strMinOccurs = pstrMinOccurs;
            strMaxOccurs = pstrMaxOccurs;
            blnIsNillableSpecified = pblnIsNillableSpecified;
        }

        /// <summary>
        /// An inactive field never reaches the visitor; anything beyond this one call is up to the
        /// visitor's own Visit.
        /// </summary>
        public void Visit(InfoPathElementVisitorContext theContext, IInfoPathElementVisitor v)
        {
            if (Active)
            {
                v.Visit(theContext, this);
            }
        }

        public bool Active
        {
            get { return active; }
            set { active = value; }
        }

        public string ElementType
        {
            get { return elementType; }
        }

        public bool IsNillable
        {
            get { return blnIsNillable; }
        }

        public string MinOccurs
        {
            get { return strMinOccurs; }
        }

        public string MaxOccurs
        {
            get { return strMaxOccurs; }
        }

        public bool IsEnum
        {
            get { return blnIsEnum; }
        }

        public bool IsNillableSpecified
        {
            get { return blnIsNillableSpecified; }
        }

        /// <summary>
        /// Returns the stored list itself, so changes made by callers show up here; null for fields
        /// built without enum data.
        /// </summary>
        public List<string> PossibleEnumEntries
        {
            get { return lstPossibleEnumValues; }
        }

        public string EnumRestrictionType
        {
            get { return strEnumRestrictionType; }
        }
    }
}
