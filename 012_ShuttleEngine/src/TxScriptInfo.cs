/*
 * Plain data carriers. TxScriptInfo groups a script's name, its data source name and sheet name,
 * and the raw bytes of both the data source and the script. RunoptionsServer holds a single
 * integer delay setting.
 */
using Excel = Microsoft.Office.Interop.Excel;
namespace ShuttleEngine
{
    public  class TxScriptInfo
    {
        public string  ScriptName
        {
            get;
            set;
        }
        public string DataSourceName
        {
            get;
            set;
        }

        public string SheetName
        {
            get;
            set;
        }

        public byte [] DataSourceStream
        {
            get;
            set;
        }
        public byte [] ScriptStream
        {
            get;
            set;
        }
    }
    public class RunoptionsServer
    {
        public int IntDelayPerformance
        {
            get;
            set;
        }
    }
}
