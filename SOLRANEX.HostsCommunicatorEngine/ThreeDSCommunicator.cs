using Common.Constants;
using Framework.Manager;

namespace SOLRANEX.HostsCommunicatorEngine
{
    /// <summary>
    /// Talks to the 3-D Secure server: a request goes as JSON to the address in the parameter ThreeDSServerUrl followed by the action,
    /// and the answer is read as the type asked for; both are logged
    /// </summary>
    public class ThreeDSCommunicator
    {
        public static ThreeDSCommunicator Instance { get; } = new ThreeDSCommunicator();

        public T SendRequest<T>(object request, ThreeDSServerCommunicatorActions action, CUBELang language = CUBELang.English)
        {
            return JsonServiceRequest.Send<T>(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.ThreeDSServerUrl).TrimEnd('/') + "/" + action, request, language, "ThreeDS." + action);
        }
    }
}
