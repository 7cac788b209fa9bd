using Common.Constants;
using Framework.Manager;

namespace SOLRANEX.HostsCommunicatorEngine
{
    /// <summary>
    /// Talks to the identity (sign-in) service: a request goes as JSON to the address in the parameter IdentityServiceUrl followed by the action,
    /// and the answer is read as the type asked for; both are logged
    /// </summary>
    public class IdentityCommunicator
    {
        public static IdentityCommunicator Instance { get; } = new IdentityCommunicator();

        public T SendRequest<T>(object request, IdentityCommunicatorActions action, CUBELang language = CUBELang.English)
        {
            return JsonServiceRequest.Send<T>(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.IdentityServiceUrl).TrimEnd('/') + "/" + action, request, language, "Identity." + action);
        }
    }
}
