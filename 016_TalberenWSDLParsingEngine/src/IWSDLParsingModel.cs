namespace Talberen.WSDLParsingEngine
{
    // "IWSDLParsingModel" interface contains exposed methods to use WSDL Parser
    public interface IWSDLParsingModel
    {
        // "ParseWSDL" method will performe WSDL parsing activity
        System.Collections.Generic.List<InfopathElementDetails> ParseWSDL(string strOperationName);

        // "GetWSDLOperations" will return all possible operations in the given WSDL
        System.Collections.Generic.List<string> GetWSDLOperations();


    }
}
