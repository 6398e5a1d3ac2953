using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;

namespace BrineRio.QueueManagement
{
    /// <summary>
    /// Lets the formatter make only the types that queue messages are made of: the message classes
    /// of BrineRio.Common and the framework's values, collections and data tables they hold.
    /// Any other type in a message body is refused.
    /// </summary>
    internal class MessageBinder : SerializationBinder
    {
        static readonly HashSet<Type> allowedTypes = new HashSet<Type>
        {
            typeof(string), typeof(decimal), typeof(DateTime), typeof(TimeSpan), typeof(Guid), typeof(DBNull), typeof(Nullable<>),
            typeof(List<>), typeof(Dictionary<,>), typeof(KeyValuePair<,>), EqualityComparer<string>.Default.GetType().GetGenericTypeDefinition(),
            // A DataTable is written with the version of its remoting format.
            typeof(DataTable), typeof(Version)
        };

        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsAllowed(type))
            {
                throw new SerializationException("Type " + typeName + " is not allowed in a queue message.");
            }
            return type;
        }

        static bool IsAllowed(Type type)
        {
            if (type.IsArray)
            {
                return IsAllowed(type.GetElementType());
            }
            if (type.IsGenericType)
            {
                return allowedTypes.Contains(type.GetGenericTypeDefinition()) && type.GetGenericArguments().All(IsAllowed);
            }
            return type.IsPrimitive || allowedTypes.Contains(type) || type.Assembly.GetName().Name == "BrineRio.Common";
        }
    }
}
