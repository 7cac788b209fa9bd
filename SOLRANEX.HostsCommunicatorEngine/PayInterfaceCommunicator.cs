using Common.Constants;
using Framework.Manager;

namespace SOLRANEX.HostsCommunicatorEngine
{
    /// <summary>
    /// Talks to the pay interface (the retail web portal's payment side): a request goes as JSON to the address in the
    /// parameter PayInterfaceServiceUrl followed by the service, and the answer is read as the type asked for
    /// </summary>
    public class PayInterfaceCommunicator
    {
        public static PayInterfaceCommunicator Instance { get; } = new PayInterfaceCommunicator();

        public T SendRequest<T>(object request, PayInterfaceCommunicatorServices service, CUBELang language, bool logCommunication = true,
            bool forceCryptographyOn = false, bool isDynamicQrModel = false)
        {
            return JsonServiceRequest.Send<T>(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.PayInterfaceServiceUrl).TrimEnd('/') + "/" + service, request, language, "PayInterface." + service, logCommunication);
        }
    }
}
