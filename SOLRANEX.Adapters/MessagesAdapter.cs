using Common.Message.IntegrationMessages;
using Common.DbPropertyLayer;
using Common.Message.Framework.core;
using Common.Message.IntegrationMessages.BankNotificationManagement;
using SOLRANEX.HostsCommunicatorEngine;
using System;
using System.Collections.Generic;

namespace SOLRANEX.Adapters
{
    public abstract class MessagesAdapter
    {
        public ExternalRequestBase ConvertToExternalRequest(object p0, object messageFormat)
        {
            throw new NotImplementedException(); // GAP
        }

        public ExternalRequestBase AdditionalData { get; set; }
        public long CommunicationLogId { get; set; }
        public HostsCommunicator Host { get; set; }
        public FetchMerchantChannelRes MerchantChannel { get; set; }
        public long? StoreId { get; set; }
        public Merchant TransactionMerchant { get; set; }
        public Terminal TransactionTerminal { get; set; }
        public static MessagesAdapter CreateAdapter(object messageType, object messageFormat)
        {
            throw new NotImplementedException(); // GAP
        }
        public int TransactionTypeId { get; set; }
    }
}
