using Common.Constants;
using Framework.Manager;

namespace SOLRANEX.HostsCommunicatorEngine
{
    /// <summary>
    /// Talks to the BEE biller: a request goes as JSON to the address in the parameter BEEServiceUrl followed by the
    /// service, in the language asked, and the answer is read as the type asked for; both are logged
    /// </summary>
    public class BEECommunicator
    {
        public static BEECommunicator Instance { get; } = new BEECommunicator();

        public T SendRequest<T>(object request, BEECommunicatorServices service, CUBELang language = CUBELang.English)
        {
            // A trailing slash on BEEServiceUrl is dropped so exactly one slash separates it from
            // the service name. The log tag is "BEE." plus the service.
            return JsonServiceRequest.Send<T>(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.BEEServiceUrl).TrimEnd('/') + "/" + service, request, language, "BEE." + service);
        }
    }
}
