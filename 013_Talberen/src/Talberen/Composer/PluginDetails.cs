/*
 * Describes a plugin by name, clsId, help link, parameter names, variants and validator settings,
 * with a dictionary of parameters keyed by string. Each parameter carries its data type,
 * occurrence, list of values, required and editableName flags and a list of validators that pair a
 * regex with a message. All three are plain classes with public auto-properties and no
 * serialization attributes.
 */
using System.Collections.Generic;

namespace Talberen.Composer
{
    public class PluginDetails
    {
        public string name { get; set; }
        public string clsId { get; set; }
        public string helpLink { get; set; }
        public string parameterNames { get; set; }
        public string variants { get; set; }
        public string validatorClass { get; set; }
        public string validatorArguments { get; set; }
        public Dictionary<string, PluginParameter> parameters { get; set; }
    }

    public class PluginParameter
    {
        public string name { get; set; }
        public string description { get; set; }
        public string occurrence { get; set; }
        public string dataType { get; set; }
        public string listOfValues { get; set; }
        public bool required { get; set; }
        public bool editableName { get; set; }
        public List<PluginParameterValidator> validators { get; set; }
    }

    public class PluginParameterValidator
    {
        public string message { get; set; }
        public string regex { get; set; }
    }
}
