/*
 * Bapi is an XML-serializable command that carries one Information value through its property.
 * Equals treats any object of the same runtime type as equal, and ToString returns an empty
 * string.
 */
using System;
using System.Xml.Serialization;

namespace ShuttleEngine.CommandManager
{
	#pragma warning disable 1591

	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	[System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
	public class Bapi : ShuttleCommand
    {
        private Information mobjBapiInformationField;

		public Information Information
		{
			get
			{
				return this.mobjBapiInformationField;
			}
			set
			{
				this.mobjBapiInformationField = value;
			}
		}

        public override bool Equals(object objectBapi)
        {
            if (this.GetType() == objectBapi.GetType())
                return true;
            return false;
        }

        /// <summary>
        /// The constant hash matches Equals, under which all Bapi instances are equal.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }

        public override string ToString()
        {
            return String.Empty;
        }

	}
	#pragma warning restore 1591
}
