/*
 * Loads one XML rules file when constructed and answers two lookups against it. The first returns
 * the child elements of the BAPI element whose Name attribute matches, as element name to inner
 * text. The second returns the same kind of table for every DATATYPE element, keyed by that
 * element's Name attribute. The file comes from the configured folder, or from the running
 * assembly's folder when none is set. It is read once, and both lookups reuse the loaded document.
 */
using System.Reflection;
using System.Xml;
using System.Xml.XPath;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using ShuttleEngine.AppOptions;
using ShuttleEngine.UtilityFiles;
using log4net;

namespace ShuttleEngine.ShuttleFile
{
    /// <summary>
    /// Class to provide all the BAPI rule functionality
    /// </summary>
    internal sealed class BapiRule
    {
        #region Process Attributes

        /// <summary>
        /// Constructor
        /// </summary>
        internal BapiRule()
        {
            string xmlFilePath = ApplicationOptions.Instance.XmlRulesFilePath;
            if (string.IsNullOrEmpty(xmlFilePath))
            {
                // This fallback runs when no folder is configured, so the rules file is then
                // expected next to the assembly.
                xmlFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }
            xmlFilePath = Path.Combine(xmlFilePath, cBAPIRULEXMLFILENAME);

            _xmlDoc = new XmlDocument();
            // A null resolver stops the loader from fetching external DTDs or entities named in
            // the file.
            _xmlDoc.XmlResolver = null;
            // A missing or malformed file throws here, so in that case no BapiRule object is
            // created.
            _xmlDoc.Load(xmlFilePath);
        }

        #endregion

        #region Main body of the Class

        /// <summary>
        /// Will return the collection of BAPI properties.
        /// </summary>
        /// <returns>Collection of BAPI Properties</returns>
        internal Hashtable GetBapiRuleProperties(string pstrBapiName)
        {
            objLog.Debug("Getting Properties for Bapi : " + pstrBapiName);
            Hashtable hshProperties = null;

            // '//' searches the whole document, and the first BAPI element with a matching Name
            // wins.
            XmlNode node = _xmlDoc.SelectSingleNode("//BAPI[@Name='" + pstrBapiName + "']");
            if (node != null)
            {
                if (node.ChildNodes.Count > 0)
                {
                 hshProperties = new Hashtable();
                     // Every child node counts, including comments and text, which enter under
                     // names such as #comment or #text. If there are two <X> children, only the
                     // first one's text is kept.
                     foreach (XmlNode ndProperty in node.ChildNodes)
                     {
                           // Skip duplicate property names
                           if (!hshProperties.ContainsKey(ndProperty.Name))
                         hshProperties.Add(ndProperty.Name,ndProperty.InnerText);
                     }
                }
            }

            // The result is null when no BAPI matches or the match has no children, so callers
            // must check before use.
            return hshProperties; 
        }

        /// <summary>
        /// Will return the collection of DataType properties of BAPI
        /// </summary>
        /// <returns>Collection of DateType properties of BAPI</returns>
        internal Dictionary<string, Hashtable> GetDataTypeProperties()
        {
            objLog.Debug("Getting DataTypes for Bapi : ");
            // There is one entry per DATATYPE element, in document order; the result is empty when
            // the file has none.
            Dictionary<string, Hashtable> hshProperties = new Dictionary<string, Hashtable>();
            Hashtable hshDataProperties = null;

            XmlNodeList ndDataTypeList = _xmlDoc.SelectNodes("//DATATYPE");
            foreach (XmlNode nd in ndDataTypeList)
            {
                if (ndDataTypeList != null)
                {
                    if (nd.ChildNodes.Count > 0)
                    {
                        hshDataProperties = new Hashtable();
                        foreach (XmlNode ndProperty in nd.ChildNodes)
                        {
                             // Skip duplicate property names
                             if (!hshDataProperties.ContainsKey(ndProperty.Name))
                            hshDataProperties.Add(ndProperty.Name, ndProperty.InnerText);
                        }
                    }
                }
                // Each DATATYPE needs a Name attribute, and a repeated Name makes Dictionary.Add
                // throw.
                hshProperties.Add(nd.Attributes["Name"].Value, hshDataProperties);
            }
            return hshProperties;
        }

        #endregion

        #region Private Attributes

        /// <summary>
        /// Name of the BAPI rule file
        /// </summary>
        private const string cBAPIRULEXMLFILENAME = "BapiRule.xml";

        /// <summary>
        /// Logger variable
        /// </summary>
        private static readonly ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Filled once by the constructor and only read afterwards by both lookup methods.
        /// </summary>
        private XmlDocument _xmlDoc;

        #endregion

    }
}
