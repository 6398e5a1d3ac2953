using System.Xml;
using System;
using SVRemotable;
using Talberen.Composer;
using Talberen.WSDLParsingEngine;
using System.Collections.Generic;
using System.Collections;

namespace WFDesigner
{
  /// <summary>
  /// Summary description for InfoPathGeneratorConfigProcessor.
  /// </summary>
  public class InfoPathGeneratorConfigProcessor
  {
    private XmlDocument xmlDocument;
    private TalberenWebServiceData data;
    private string xsnFileName;
    /// <summary>
    /// Flat list of element details, linked by ParentID to ElementUniqueID; top-level entries have
    /// an empty ParentID. Only the four-argument constructor sets it, and every lookup below needs
    /// it.
    /// </summary>
    private List<InfopathElementDetails> objElements;
    /// <summary>
    /// stores what elements within the infopath file will be used
    /// </summary>
    private Hashtable usedNames = new Hashtable();
    /// <summary>
    /// if a name isn't unique, a uniqueness will be added
    /// </summary>
    /// <param name="theBase"></param>
    /// <returns></returns>
    private string GetUniqueName( string theBase )
    {
      // Names are unique across the whole form, not per group. Example: with "Name" and "Name_1"
      // taken, the next "Name" becomes "Name_2". The returned name is registered before it is
      // returned.
      string aResult = theBase;
      if ( usedNames[theBase] != null )
      {
        int aCount = 1;
        while ( usedNames[theBase + "_" + aCount.ToString()] != null )
        {
          aCount++;
        }
        aResult = theBase + "_" + aCount.ToString();
      }
      usedNames[aResult] = true;
      return aResult;
    }
    private string GetFormType( string theType )
    {
      string type = null;
      // Matching ignores case, and a null type throws here. Any type not listed returns null,
      // which callers read as a complex type or an enum. decimal maps to xsd:double, base64Binary
      // to xsd:string and int to xsd:integer.
      switch ( theType.ToLower() )
      {
        case ("string"):
          // string
          type = System.String.Intern( "xsd:string" );
          break;
        case ("datetime"):
          // dateTime
          type = System.String.Intern( "xsd:dateTime" );
          break;
        case ("date"):
          // date
          type = System.String.Intern( "xsd:date" );
          break;
        case ("boolean"):
          // boolean
          type = System.String.Intern( "xsd:boolean" );
          break;
        case ("unsignedbyte"):
          // unsignedByte
          type = System.String.Intern( "xsd:unsignedByte" );
          break;
        case ("decimal"):
        case ("double"):
          // double
          type = System.String.Intern( "xsd:double" );
          break;
        case ("short"):
          // short
          type = System.String.Intern( "xsd:short" );
          break;
        case ("int"):
          // integer
          type = System.String.Intern( "xsd:integer" );
          break;
        case ("long"):
          // long
          type = System.String.Intern( "xsd:long" );
          break;
        case ("base64binary"):
          // string
          type = System.String.Intern( "xsd:string" );
          break;
        case ("byte"):
          // byte
          type = System.String.Intern( "xsd:byte" );
          break;
        case ("time"):
          // time
          type = System.String.Intern( "xsd:time" );
          break;
        case ("float"):
          // float
          type = System.String.Intern( "xsd:float" );
          break;
      }// switch ( aType )

      return type;
    }
    /// <summary>
    /// Adds a field or group under theParent for every child of pobjParent, recursing into groups.
    /// ParentID links must form a tree, or the recursion never ends.
    /// </summary>
    private void ProcessType( string theType, string theName, IInfoPathElement theParent, System.Xml.XmlNamespaceManager nm, InfopathElementDetails pobjParent )
    {

      List<InfopathElementDetails> objValues = GetChildElements(pobjParent.ElementUniqueID);
      foreach ( InfopathElementDetails objCurrentElement in objValues )
      {

        string aName = objCurrentElement.ElementName;

        string aType = objCurrentElement.ElementType;
        bool isRepeating = objCurrentElement.IsRepeating;
        // if parent element is repeating section then child element of that parent is with in repeating
        // e.g. parent element Address1 element is reapted then child element Address1.Street1 element is
        // also repeated. using bellow logic we have set the flag:
        if ( !isRepeating && !objCurrentElement.IsSection )
          isRepeating = IsParentRepeating( objCurrentElement );

        // MaxOccurs must be non-null. A list field takes the parent's web-service name unchanged;
        // any other field appends ".name", so "Order" and "Total" give "Order.Total".
        var isListElement = false;
        if ( objCurrentElement.MaxOccurs.ToLower().Equals( "unbounded" ) )
          isListElement = true;

        string aWSFieldName = null;

        // get form type from this type...
        // if this type IS an XSD Type <xsd:string> then it goes in the infopath schema as xsd:<what-ever>
        // if it is NOT a value, then it can be put in as a value (eg. type which begins with my:<what-ever>)
        string theFormType = GetFormType( aType );

        // process type
        IInfoPathElement aParent = null;
        // Three cases: an XSD type becomes a plain field, an enum becomes a restricted field, and
        // anything else becomes a group.
        if ( theFormType != null )
        {
          if ( isListElement )
          {
            aWSFieldName = theParent.WebServiceFieldName;
          }
          else if ( theParent != null )
          {
            aWSFieldName = theParent.WebServiceFieldName + "." + aName;
          }

          aParent = new InfoPathElementFieldImpl( theParent,
            theType,
            GetUniqueName( aName ),
            aWSFieldName,
            isRepeating,
            theFormType,
            objCurrentElement.IsNillable,
            objCurrentElement.MinOccurs,
            objCurrentElement.MaxOccurs,
            objCurrentElement.IsNillableSpecified,
            objCurrentElement.ElementScope );

        }
        else if ( objCurrentElement.IsEnum )
        {

          if ( isListElement )
          {
            aWSFieldName = theParent.WebServiceFieldName;
          }
          else if ( theParent != null )
          {
            aWSFieldName = theParent.WebServiceFieldName + "." + aName;
          }

          // Enum fields get a "my:" type, while the restriction type is mapped separately to its
          // XSD type.
          aType = "my:" + aType;

          aParent = new InfoPathElementFieldImpl( theParent,
            theType,
            GetUniqueName( aName ),
            aWSFieldName,
            isRepeating,
            aType,
            objCurrentElement.IsNillable,
            true,
            objCurrentElement.TheEnumDetails.EnumPossibleEntries,
            GetFormType( objCurrentElement.TheEnumDetails.EnumRestrictionType ),
            objCurrentElement.MinOccurs,
            objCurrentElement.MaxOccurs,
            objCurrentElement.IsNillableSpecified,
            objCurrentElement.ElementScope );
        }// if ( theFormType != null )
        else if ( !objCurrentElement.IsUnendingSection )
        {
          // else it will have to be a group...
          if ( aName == theParent.InfoPathFieldName )
          {
            // this signals slap bang, dead, definite duplication of somebody at the same level using our name...
            usedNames[aName] = true;
          }
          // fix up the web service name if this is a list element
          if ( isListElement )
          {
            aWSFieldName = theParent.WebServiceFieldName + "." + aName;
          }
          else if ( theParent != null && theParent.WebServiceFieldName != null && theParent.WebServiceFieldName.Length > 0 )
          {
            // With no parent web-service name, the group gets none either.
            aWSFieldName = theParent.WebServiceFieldName + "." + aName;
          }

          // The group takes the scope of pobjParent, not its own. Elements marked
          // IsUnendingSection get neither a group nor their children.
          aParent = new InfoPathElementGroupImpl( theParent,
            theType,
            GetUniqueName( aName ),
            aWSFieldName,
            isRepeating,
            pobjParent.ElementScope );
          ProcessType( aType, aName, aParent, nm, objCurrentElement );
        }
      }
    }

    public InfoPathGeneratorConfigProcessor( System.Xml.XmlDocument theXmlDocument, TalberenWebServiceData theData,
      string theXsnFileName )
    {
      this.xmlDocument = theXmlDocument;
      this.data = theData;
      this.xsnFileName = theXsnFileName;
    }

    public InfoPathGeneratorConfigProcessor( System.Xml.XmlDocument theXmlDocument, TalberenWebServiceData theData,
            string theXsnFileName, List<InfopathElementDetails> pobjElementDetails )
    {
      this.xmlDocument = theXmlDocument;
      this.data = theData;
      this.xsnFileName = theXsnFileName;
      this.objElements = pobjElementDetails;
    }

    /// <summary>
    /// Body of program
    /// </summary>
    public InfoPathGeneratorConfig Process()
    {
      InfoPathGeneratorConfig theGeneratorConfig = null;
      IInfoPathElement theRepeatingElement = null;



      // Layout: a root group holding an Input group and an Output group, named after GroupName
      // with "_Input" and "_Output".
      IInfoPathElement theTree = new InfoPathElementGroupImpl( null, "Root", this.data.GroupName, null, InfopathElementScope.Root );
      IInfoPathElement theInput = new InfoPathElementGroupImpl( theTree, "Input", this.data.GroupName + "_Input", null, InfopathElementScope.Input );
      IInfoPathElement theOutput = new InfoPathElementGroupImpl( theTree, "Output", this.data.GroupName + "_Output", null, InfopathElementScope.Output );



      // repeating processing is fun...
      if ( this.data.IsRepeating )
      {
        // move the tree that was coming off theTree off theTree and onto theRepeatingElement
        theRepeatingElement = new InfoPathElementGroupImpl( null, "Root", this.data.GroupName, null, InfopathElementScope.Root );

        // In repeating mode the returned tree is a new root holding one repeating group. The Input
        // and Output groups built above stay off it, and every field goes into the repeating
        // group.
        theTree = new InfoPathElementGroupImpl( theRepeatingElement, "Root", this.data.GroupName + "_Repeat", null, this.data.IsRepeating, InfopathElementScope.Root );

        // AllowRun is registered before any web-service element, so a service element of the same
        // name gets a suffix instead. It defaults to "true".
        new InfoPathElementFieldImpl( theTree, "AllowRun",
          GetUniqueName( this.data.GroupName + "_allowRun" ), null, false,
          System.String.Intern( "xsd:boolean" ), true, "true", InfopathElementScope.Root );
        theInput = theTree;
        theOutput = theTree;
      }

      // load xml namespace
      XmlDocument doc = xmlDocument;
      System.Xml.XmlNamespaceManager nm = WFUtility.LoadXmlNamespace( doc );

      // get child element from child type...
      System.Collections.Generic.List<InfopathElementDetails> objChildElements = GetChildElements(String.Empty);
      System.Collections.Generic.List<InfopathElementDetails> objFinalChildElements = new System.Collections.Generic.List<InfopathElementDetails>();

      // Unless the WSDL is third-party, each top-level complex element is replaced by its
      // children; top-level scalar elements are kept as they are.
      if ( !data.IsThirdPartyWSDL )
      {
        foreach ( InfopathElementDetails objCurrentElement in objChildElements )
        {
          if ( GetFormType( objCurrentElement.ElementType ) == null && !objCurrentElement.IsEnum )
            objFinalChildElements.AddRange( GetChildElements( objCurrentElement.ElementUniqueID ) );
          else
            objFinalChildElements.Add( objCurrentElement );

        }
      }
      else
        objFinalChildElements = objChildElements;


      // foreach child element
      // - either value with type or grouping
      foreach ( InfopathElementDetails objCurrentElement in objFinalChildElements )
      {
        // work out type of this element
        // if this type IS an XSD Type <xsd:string> then it goes in the infopath schema as xsd:<what-ever>
        // if it is NOT a value, then it can be put in as a value (eg. type which begins with my:<what-ever>)
        if ( GetFormType( objCurrentElement.ElementType ) == null && !objCurrentElement.IsEnum ) // and isn't one of our "special types" e.g. don't put a group for dateTime...
        {
          // can do a group <<hustle group into position as parent>>
          IInfoPathElement aParent = null;
          // Input and InputAndOutput scopes go under the input group; every other scope goes under
          // the output group. In repeating mode both are the same group.
          if ( objCurrentElement.ElementScope == InfopathElementScope.Input || objCurrentElement.ElementScope == InfopathElementScope.InputAndOutput )
          {
            aParent = new InfoPathElementGroupImpl( theInput,
              objCurrentElement.ElementName,
              GetUniqueName( objCurrentElement.ElementName ),
              null,
              objCurrentElement.IsRepeating,
              objCurrentElement.ElementScope );
          }
          else
          {
            aParent = new InfoPathElementGroupImpl( theOutput,
              objCurrentElement.ElementName,
              GetUniqueName( objCurrentElement.ElementName ),
              null,
              objCurrentElement.IsRepeating,
              objCurrentElement.ElementScope );
          }

          // for each child
          #region children

          List<InfopathElementDetails> objValues = GetChildElements(objCurrentElement.ElementUniqueID);
          foreach ( InfopathElementDetails objElement in objValues )
          {
            string aName = objElement.ElementName;
            string aType = objElement.ElementType;

            string theFormType = GetFormType( aType );

            // Web-service names take the form "Parent.Child". For a third-party WSDL the parent
            // prefix is dropped unless the child repeats in Input scope.
            string aWSFieldName = objCurrentElement.ElementName + "." + aName;

            if ( theFormType != null )
            {
              // add it onto the item as a "field"
              if ( this.data.IsThirdPartyWSDL )
              {
                if ( objElement.IsRepeating == false || objElement.ElementScope != InfopathElementScope.Input )
                {
                  aWSFieldName = aName;
                }
              }
              // The type name passed is the enclosing element's type. The field repeats when
              // either it or its enclosing element repeats.
              new InfoPathElementFieldImpl( aParent,
                objCurrentElement.ElementType,
                GetUniqueName( aName ),
                aWSFieldName,
                objCurrentElement.IsRepeating || objElement.IsRepeating,
                theFormType,
                objElement.IsNillable,
                objElement.MinOccurs,
                objElement.MaxOccurs,
                objElement.IsNillableSpecified,
                objElement.ElementScope );
            }
            else if ( objElement.IsEnum )
            {
              aType = "my:" + aType;
              new InfoPathElementFieldImpl( aParent,
                objCurrentElement.ElementType,
                GetUniqueName( aName ),
                aWSFieldName,
                objCurrentElement.IsRepeating || objElement.IsRepeating,
                aType,
                objElement.IsNillable,
                true,
                objElement.TheEnumDetails.EnumPossibleEntries,
                GetFormType( objElement.TheEnumDetails.EnumRestrictionType ),
                objElement.MinOccurs,
                objElement.MaxOccurs,
                objElement.IsNillableSpecified,
                objElement.ElementScope );
            }
            else
            {
              bool isRepeating = objElement.IsRepeating;
              // else it will have to be a group...
              // add it onto the item as a "group"
              IInfoPathElement aDeepParent = null;
              if ( this.data.IsThirdPartyWSDL )
              {
                aDeepParent = new InfoPathElementGroupImpl( aParent,
                  objElement.ElementName,
                  GetUniqueName( aName ),
                  aName,
                  isRepeating,
                  objElement.ElementScope );
              }
              else
              {
                // Outside third-party mode the nested group reuses the enclosing element's name,
                // which is already registered, so GetUniqueName gives it a suffix such as "_1".
                aDeepParent = new InfoPathElementGroupImpl( aParent,
                  objCurrentElement.ElementName,
                  GetUniqueName( objCurrentElement.ElementName ),
                  objCurrentElement.ElementName,
                  isRepeating,
                  objElement.ElementScope );
              }
              ProcessType( aType, aName, aDeepParent, nm, objElement );

            }
          }
          #endregion
          // get the type of the node
          InfoPathElementVisitorSetDataTypeImpl aSetDataTypeVisitor = null;
          if ( !data.IsThirdPartyWSDL )
          {
            // The parent must exist in objElements; GetElementFromID returns null when it does
            // not.
            aSetDataTypeVisitor = new InfoPathElementVisitorSetDataTypeImpl(GetElementFromID(objCurrentElement.ParentID).ElementType);
          }
          else
          {
            var theElementType = objCurrentElement.ElementType;
            // Third-party type choice: InputAndOutput and OutputSchemaOnly use the element name. A
            // Input array (one repeating child) uses that child's type. Otherwise the element's own
            // type is used.
            if ( objCurrentElement.ElementScope == InfopathElementScope.InputAndOutput
              || objCurrentElement.ElementScope == InfopathElementScope.OutputSchemaOnly )
              theElementType = objCurrentElement.ElementName;

            if ( objCurrentElement.ElementScope == InfopathElementScope.Input
              && IsArray( objCurrentElement ) )
            {
              theElementType = GetChildElements( objCurrentElement.ElementUniqueID )[0].ElementType;
            }

            aSetDataTypeVisitor = new InfoPathElementVisitorSetDataTypeImpl( theElementType );
          }
          // A fresh context keeps this pass separate from the generator's visitor state.
          aParent.Visit( new InfoPathElementVisitorContext(), aSetDataTypeVisitor );

        }
        else // not section<>
        {
          // not a group, just a field with a type...

          // find parent
          IInfoPathElement aParent = null;
          if ( objCurrentElement.ElementScope == InfopathElementScope.Input || objCurrentElement.ElementScope == InfopathElementScope.InputAndOutput )
          {
            aParent = theInput;
          }
          else
          {
            aParent = theOutput;
          }

          // which involves finding the name
          string aName = objCurrentElement.ElementName;

          // and the type of it
          string aType = objCurrentElement.ElementType;

          // and converting those types...
          string theFormType = GetFormType( aType );
          // When no element matches ParentID, the element's own type is used; otherwise the
          // parent's type is used.
          var aParentElement = GetElementFromID(objCurrentElement.ParentID);
          var aTypeName = aType;
          if ( aParentElement != null )
            aTypeName = aParentElement.ElementType;

          if ( theFormType != null )
          {
            // and making a field...
            new InfoPathElementFieldImpl( aParent,
              aTypeName,
              GetUniqueName( aName ),
              aName,
              objCurrentElement.IsRepeating,
              theFormType,
              objCurrentElement.IsNillable,
              objCurrentElement.MinOccurs,
              objCurrentElement.MaxOccurs,
              objCurrentElement.IsNillableSpecified,
              objCurrentElement.ElementScope );
          }
          else if ( objCurrentElement.IsEnum )
          {

            aType = "my:" + aType;

            // and making a field...
            new InfoPathElementFieldImpl( aParent,
              aTypeName,
              GetUniqueName( aName ),
              aName,
              objCurrentElement.IsRepeating,
              aType,
              objCurrentElement.IsNillable,
              true,
              objCurrentElement.TheEnumDetails.EnumPossibleEntries,
              GetFormType( objCurrentElement.TheEnumDetails.EnumRestrictionType ),
              objCurrentElement.MinOccurs,
              objCurrentElement.MaxOccurs,
              objCurrentElement.IsNillableSpecified,
              objCurrentElement.ElementScope );
          }
        }
      }

      // create root grouping, add input group
      {
        // Returns the outer root in repeating mode, so the repeating group is included.
        if ( !this.data.IsRepeating )
        {
          theGeneratorConfig = new InfoPathGeneratorConfig( this.xsnFileName, theTree );
        }
        else
        {
          theGeneratorConfig = new InfoPathGeneratorConfig( this.xsnFileName, theRepeatingElement );
        }
      }
      return theGeneratorConfig;
    }

    private bool IsArray( InfopathElementDetails pobjInput )
    {
      bool returnValue = false;
      List<InfopathElementDetails> objChildElements = this.GetChildElements( pobjInput.ElementUniqueID );
      // An array is an element with exactly one child, and that child repeats.
      if ( objChildElements != null && objChildElements.Count == 1 && objChildElements[0].IsRepeating == true )
        returnValue = true;

      return returnValue;
    }

    private InfopathElementDetails GetElementFromID( string pstrElementId )
    {
      // Linear search; the first match wins, and the result is null when none matches.
      InfopathElementDetails objResult = null;
      foreach ( InfopathElementDetails objItem in objElements )
      {
        if ( objItem.ElementUniqueID.Equals( pstrElementId ) )
        {
          objResult = objItem;
          break;
        }
      }
      return objResult;
    }

    private bool IsParentRepeating( InfopathElementDetails pobjChildElement )
    {
      InfopathElementDetails objParentDetails = GetElementFromID( pobjChildElement.ParentID );
      // Walks up until it meets a repeating ancestor or reaches a top-level one (empty ParentID),
      // then returns that element's flag. Every ParentID on the way must resolve.
      while ( !String.IsNullOrEmpty( objParentDetails.ParentID ) )
      {
        if ( objParentDetails.IsRepeating ) break;
        objParentDetails = GetElementFromID( objParentDetails.ParentID );
      }
      return objParentDetails.IsRepeating;
    }

    private List<InfopathElementDetails> GetChildElements( string pstrParentID )
    {
      List<InfopathElementDetails> objResult = new List<InfopathElementDetails>();
      foreach ( InfopathElementDetails objItem in objElements )
      {
        // Every element must have a non-null ParentID; the result keeps list order.
        if ( objItem.ParentID.Equals( pstrParentID ) )
        {
          objResult.Add( objItem );
        }
      }
      return objResult;
    }
  }
}
