using System;
using System.Collections.Generic;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.BankNotificationManagement;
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
        public object AdditionalData { get; set; }
        public long CommunicationLogId { get; set; }
        public HostsCommunicator Host { get; set; }
        public FetchMerchantChannelRes MerchantChannel { get; set; }
        public string StoreId { get; set; }
        public Merchant TransactionMerchant { get; set; }
        public Terminal TransactionTerminal { get; set; }
        public int TransactionTypeId { get; set; }

        public static MessagesAdapter CreateAdapter(int messageType, MessageFormat messageFormat)
        {
            return new MessagesAdapter { MessageType = messageType, MessageFormat = messageFormat };
        }

        public virtual ExternalRequestBase ConvertToExternalRequest(ExecuteTransactionReq request, MessageFormat messageFormat)
        {
            return AdditionalData as ExternalRequestBase;
        }

        /// <summary>
        /// Refuses a transaction whose terminal is not one of its merchant's
        /// </summary>
        public void CheckTerminalWithMerchant(ExecuteTransactionReq transaction)
        {
            if (TransactionTerminal == null || TransactionMerchant == null
                || SOLRANEX.DBHelper.TerminalMerchantDBHelper.GetTerminalMerchantByNodeId(TransactionTerminal.NodeId, TransactionMerchant.MerchantRefId) == null)
            {
                throw new Common.Exceptions.SOLRANEXBusinessException(MwServerConstants.InvalidTerminal);
            }
        }

        public void ConvertFromExternalResponse(ExternalResponseBase messageFormat, ExecuteTransactionRes txResponse)
        {
            throw new NotImplementedException(); // GAP
        }

        public ExternalRequestBase ConvertToDCRequest(ExecuteTransactionReq transaction, ExternalRequestBase message)
        {
            throw new NotImplementedException(); // GAP
        }

        public SMSModel GenerateSMSTemplate(ExecuteTransactionReq transaction, ExecuteTransactionRes txResponse, ExternalRequestBase message, ExternalResponseBase messageFormat, long? bankId)
        {
            throw new NotImplementedException(); // GAP
        }

        public CyberSourceConstants.TrasnactionType CyberSourceTxnTypeId { get; set; }
        public EPGConstants.TrasnactionType EPGTxnTypeId { get; set; }
        public bool IsAutoBatch { get; set; }
        public bool IsTimeOutReversal { get; set; }
        public bool IsTimeOutVoid { get; set; }
        public bool IsTransactionSearch { get; set; }
        public bool IsWebRequest { get; set; }
        public List<Exception> ListExceptionLogs { get; set; }
        public CUBELang RequestLanguage { get; set; }
        public string ThirdPartyCertificationNumber { get; set; }
        public EntryMode? TxnEntryMode { get; set; }
    }
}
