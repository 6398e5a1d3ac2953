/*
 * Data contract carrying three strings to the Record operation. None is validated or defaulted, so
 * an unset value arrives as null.
 */
using System.Runtime.Serialization;

namespace Talberen.GuiScriptingInterface
{
	[DataContract]
	public class RecordingParameters
	{
		private string _connstring;
		private string _strtcode;
		private string _strlocale;


		[DataMember]
		public string Connstring
		{
			get { return _connstring; }
			set { _connstring = value; }
		}

		[DataMember]
		public string StrTcode
		{
			get { return _strtcode; }
			set { _strtcode = value; }
		}

		[DataMember]
		public string StrLocale
		{
			get { return _strlocale; }
			set { _strlocale = value; }
		}
	}
}
