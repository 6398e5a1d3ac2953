/*
 * F4HelpExecutionParams inherits the script, logon and credential fields of WsExecutionParameters
 * and adds an SAP field, record count, mapping and search term. The response returns values in a
 * string dictionary, where each key can occur only once.
 */
using System;
using System.Collections.Generic;

namespace BrineRio.Common
{
    [Serializable]
    public class F4HelpExecutionParams : WsExecutionParameters
    {
        public string SAPFieldName { get; set; }

        public int RecordCount { get; set; }

        public string FieldMapping { get; set; }

        public string SearchTerm { get; set; }
    }

    [Serializable]
    public class F4HelpExecutionResponse
    {
        public Dictionary<string, string> DictFieldValues { get; set; }

        public string FieldMappingXml { get; set; }

        public string ErrorMessage { get; set; }
    }
}
