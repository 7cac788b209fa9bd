using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.CubeMessages;
using Common.Message.Framework.core;
using Common.Message.IntegrationMessages;
using SOLRANEX.HostsCommunicatorEngine;

namespace SOLRANEX.Adapters
{
    /// <summary>
    /// Turns the platform's requests into the messages a host takes. The message that a caller has already
    /// prepared for the host travels as AdditionalData and is sent as it is
    /// </summary>
    public class MessagesAdapter
    {
        public int MessageType { get; set; }
        public MessageFormat MessageFormat { get; set; }
        public ExternalRequestBase AdditionalData { get; set; }
        public long CommunicationLogId { get; set; }
        public HostsCommunicator Host { get; set; }
        public FetchMerchantChannelRes MerchantChannel { get; set; }
        public long? StoreId { get; set; }
        public Merchant TransactionMerchant { get; set; }
        public Terminal TransactionTerminal { get; set; }
        public int TransactionTypeId { get; set; }

        public static MessagesAdapter CreateAdapter(int messageType, MessageFormat messageFormat)
        {
            return new MessagesAdapter { MessageType = messageType, MessageFormat = messageFormat };
        }

        public virtual ExternalRequestBase ConvertToExternalRequest(ExecuteTransactionReq request, MessageFormat messageFormat)
        {
            return AdditionalData;
        }
    }
}
