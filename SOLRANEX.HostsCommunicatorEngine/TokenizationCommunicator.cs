using Common.Constants;
using Framework.Manager;

namespace SOLRANEX.HostsCommunicatorEngine
{
    /// <summary>
    /// Talks to the card tokenization service: a request goes as JSON to the address in the parameter
    /// TokenizationServiceUrl followed by the action, in the language asked, and the answer is read as the type asked for
    /// </summary>
    public class TokenizationCommunicator
    {
        public static TokenizationCommunicator Instance { get; } = new TokenizationCommunicator();

        public T SendRequest<T>(object request, TokenizationCommunicatorActions action, CUBELang language = CUBELang.English)
        {
            return JsonServiceRequest.Send<T>(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.TokenizationServiceUrl).TrimEnd('/') + "/" + action, request, language, "Tokenization." + action);
        }
    }
}
