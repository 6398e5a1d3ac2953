using System;

namespace SVRemotable
{
    /// <summary>
    /// What the form builder needs to know about the web service a form is made for: the name of
    /// the form's root group, whether the whole form repeats, and whether the WSDL is a third
    /// party's rather than one of the suite's own services.
    /// </summary>
    [Serializable]
    public class TalberenWebServiceData
    {
        private string groupName;
        private bool isRepeating;
        private bool isThirdPartyWSDL;

        public string GroupName
        {
            get { return groupName; }
            set { groupName = value; }
        }

        public bool IsRepeating
        {
            get { return isRepeating; }
            set { isRepeating = value; }
        }

        public bool IsThirdPartyWSDL
        {
            get { return isThirdPartyWSDL; }
            set { isThirdPartyWSDL = value; }
        }
    }
}
