/*
 * Models the #XS command, written as "#XS<interval>" with an optional ",CLOSE". Param1 holds the
 * interval text and, through its setter, the numeric SaveAfterInterval, while Param2 records
 * whether a comma followed. Parse fills both from the command text, and ToString rebuilds the
 * command from Param1 and Param2 only. A value assigned directly to SaveAfterInterval is therefore
 * never written back.
 */
using System;
using System.Reflection;
using log4net;

namespace ShuttleEngine.CommandManager
{   
    [Serializable]
    public sealed class SaveDSonRun : ShuttleCommand
    {
        /// <summary>
        /// The default text "0" matches an interval of 0.
        /// </summary>
        private string _param1 = "0";
        private bool _param2;
        private long _saveAfterInterval;
        public SaveDSonRun()
        {
            objLog.Debug("Default Constructor Called - #XS");
        }

        public SaveDSonRun(String pParam1, bool pParam2)
        {
            objLog.Debug("OverLoaded Constructor Called - #XS");
            Param1 = pParam1;
            Param2 = pParam2;
        }

        public String Param1
        {
            get
            {
                return _param1;
            }
            set
            {
                _param1 = value;
                long lngTempValue;
                // Text that is not numeric, such as "ABC", leaves the interval at 0 because
                // TryParse fails, while "30" gives 30.
                long.TryParse(_param1, out lngTempValue);
                if (lngTempValue != 0)
                {
                    _saveAfterInterval = lngTempValue;
                }
                else
                {
                    _saveAfterInterval = 0;
                }
            }
        }

        public Boolean Param2
        {
            get { return _param2; }
            set { _param2 = value; }
        }

        public long SaveAfterInterval
        {
            get
            {
                return _saveAfterInterval;
            }
            set
            {
                _saveAfterInterval = value;
            }
        }

        public override bool Equals(object pobjTemp)
        {
            return pobjTemp.GetType() == this.GetType();
        }

        public override int GetHashCode()
        {
            return 0;
        }

        public override void Parse(string pstrCmd, int plngLineNo, int pintIndentLevel)
        {
            objLog.Debug("Parsing the Command - #XS");
            string pstrTemp;

            pstrTemp = pstrCmd.Substring(3);
            LineNo = plngLineNo;
            IndentLevel = pintIndentLevel;
            _param2 = false;
            // Any comma sets Param2, and whatever follows it is discarded. So "#XS30,CLOSE" and
            // "#XS30,X" both parse to interval 30 with Param2 true, and both render as
            // "#XS30,CLOSE".
            if (pstrTemp.IndexOf(",") != -1)
            {
                _param2 = true;
                Param1 = pstrTemp.Substring(0, pstrTemp.IndexOf(",")).ToUpperInvariant();
            }
            else
            {
                Param1 = pstrTemp.ToUpperInvariant();
            }
        }

        public override String ToString()
        {
            objLog.Debug("Getting Command String - #XS");
            // With Param2 false the output is just the prefix and Param1, for example "#XS30".
            return "#XS" + _param1 + (_param2 == true ? ",CLOSE" : string.Empty);
        }

        protected override void EnableCmd(bool pblnValue)
        {
            Enable = pblnValue;
        }
        private static readonly log4net.ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    }
}
