using Common.Constants;
using Framework.Manager;

namespace SOLRANEX.HostsCommunicatorEngine
{
    /// <summary>
    /// Talks to the tokenization service: a request goes as JSON to the address in the parameter
    /// BraroniaTokenizationServiceUrl followed by /controller/action, with the tokenization account's API key where one
    /// is given, and the answer is read as the type asked for
    /// </summary>
    public class BraroniaTokenizationCommunicator
    {
        public static BraroniaTokenizationCommunicator Instance { get; } = new BraroniaTokenizationCommunicator();

        public T SendRequest<T>(object request, BraroniaTokenizationCommunicatorControllers controller, BraroniaTokenizationCommunicatorActions action, CUBELang language, string apiKey = null)
        {
            return JsonServiceRequest.Send<T>(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.BraroniaTokenizationServiceUrl).TrimEnd('/') + "/" + controller + "/" + action, request, language,
                "BraroniaTokenization." + action, true, apiKey);
        }
    }
}
