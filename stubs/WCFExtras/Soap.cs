// Stand-in for the outside library WCFExtras (not served by any registry): only the SOAP header
// attributes and the header helper that 014_BrineRio's service contracts and services name. The
// attributes describe the header an operation carries; the helper reads that header from the
// message of the operation being served.
namespace WCFExtras.Soap
{
    using System;
    using System.ServiceModel;
    using System.ServiceModel.Channels;

    /// <summary>
    /// Which message of an operation carries a declared header.
    /// </summary>
    public enum SoapHeaderDirection
    {
        In,
        Out,
        InOut
    }

    /// <summary>
    /// Marks a service contract whose operations declare SOAP headers with SoapHeaderAttribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class)]
    public sealed class SoapHeadersAttribute : Attribute
    {
    }

    /// <summary>
    /// Declares that an operation carries the header element Name, holding a data contract of
    /// HeaderType.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class SoapHeaderAttribute : Attribute
    {
        public SoapHeaderAttribute(string name, Type headerType)
        {
            this.Name = name;
            this.HeaderType = headerType;
            this.Direction = SoapHeaderDirection.In;
        }

        public string Name { get; private set; }

        public Type HeaderType { get; private set; }

        public SoapHeaderDirection Direction { get; set; }
    }

    /// <summary>
    /// Reads SOAP headers of the request being served.
    /// </summary>
    public static class SoapHeaderHelper<T>
    {
        /// <summary>
        /// Returns the incoming header with the given element name (in any namespace),
        /// deserialized as T, or default(T) when the request has no such header or no operation
        /// is being served.
        /// </summary>
        public static T GetInputHeader(string headerName)
        {
            OperationContext context = OperationContext.Current;
            if (context == null)
            {
                return default(T);
            }

            MessageHeaders headers = context.IncomingMessageHeaders;
            for (int i = 0; i < headers.Count; i++)
            {
                if (headers[i].Name == headerName)
                {
                    return headers.GetHeader<T>(i);
                }
            }

            return default(T);
        }
    }
}
