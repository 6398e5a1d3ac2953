/*
 * Carries an error number and four free-text descriptions as event data, derived from EventArgs so
 * it fits the standard event handler pattern. The constructor sets all five values at once. Each
 * property then reads or replaces one of them, so a handler can also change them.
 */
using System;

namespace DalbeTia.GuiScripting
{
    public class SessionErrorEventArgs : EventArgs
    {

        private int _errorId;
        private string _description1;
        private string _description2;
        private string _description3;
        private string _description4;

        /// <summary>
        /// Stores the arguments exactly as given and checks none of them. A null description stays
        /// null and comes back as null from its Desc property.
        /// </summary>
        public SessionErrorEventArgs(int pintErrorId, string pstrDesc1, string pstrDesc2, string pstrDesc3, string pstrDesc4)
        {
            _errorId = pintErrorId;
            _description1 = pstrDesc1;
            _description2 = pstrDesc2;
            _description3 = pstrDesc3;
            _description4 = pstrDesc4;
            
        }

        public int ErrorId
        {
            get
            {
                return _errorId;
            }

            set
            {
                _errorId = value;
            }
        }

        public string Desc1
        {
            get
            {
                return _description1;
            }

            set
            {
                _description1 = value;
            }
        }

        public string Desc2
        {
            get
            {
                return _description2;
            }

            set
            {
                _description2 = value;
            }
        }

        public string Desc3
        {
            get
            {
                return _description3;
            }

            set
            {
                _description3 = value;
            }
        }

        public string Desc4
        {
            get
            {
                return _description4;
            }

            set
            {
                _description4 = value;
            }
        }
    }
}
