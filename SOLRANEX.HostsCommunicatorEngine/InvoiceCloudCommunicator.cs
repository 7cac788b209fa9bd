using System.Collections.Generic;
using Common.Constants;
using Common.Message.IntegrationMessages.Invoice;
using Framework.Manager;
using SOLRANEX.Security;
using SOLRANEX.Utilities;

namespace SOLRANEX.HostsCommunicatorEngine
{
    /// <summary>
    /// Talks to the invoice cloud: a request goes as JSON to the address in the parameter InvoiceCloudServiceUrl
    /// followed by the service, in the language asked, and the answer is read as the type asked for; both are logged
    /// unless logCommunication is false
    /// </summary>
    public class InvoiceCloudCommunicator
    {
        public static InvoiceCloudCommunicator Instance { get; } = new InvoiceCloudCommunicator();

        public T SendRequest<T>(object request, InvoiceCloudCommunicatorServices service, CUBELang language = CUBELang.English, bool logCommunication = true)
        {
            return JsonServiceRequest.Send<T>(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.InvoiceCloudServiceUrl).TrimEnd('/') + "/" + service, request, language, "InvoiceCloud." + service, logCommunication);
        }

        /// <summary>
        /// An order initiation goes to the InitiateOrderExternal service
        /// </summary>
        public T SendRequest<T>(InitiateOrderExternalReq request)
        {
            return SendRequest<T>(request, InvoiceCloudCommunicatorServices.InitiateOrderExternal);
        }

        /// <summary>
        /// The secure hash of a request's fields (sorted, as name=value joined by &amp;), keyed with the secret held
        /// by the ConfParameter named by key (InvoiceCloudCommunicatorConstants.INVSecretKey)
        /// </summary>
        public string GenerateRequestSecureHash(Dictionary<string, string> fields, string key)
        {
            return SecureHash.GenerateSecureHash(SecureHashGenerator.ComposeData(fields), SysConfigurationManager.GetConfParameterValue(key));
        }

        /// <summary>
        /// The secure hash of an order status inquiry: its time and order id, keyed with the invoice cloud secret
        /// </summary>
        public string GetOrderStatusHmac(OrderStatusInqExReq orderStatusRequest)
        {
            return GenerateRequestSecureHash(new Dictionary<string, string>
            {
                { InvoiceCloudCommunicatorConstants.TxnDateTime, orderStatusRequest.TxnDateTime },
                { InvoiceCloudCommunicatorConstants.OrderId, orderStatusRequest.OrderId.ToString() }
            }, InvoiceCloudCommunicatorConstants.INVSecretKey);
        }
    }
}
