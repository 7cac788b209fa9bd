using Common.Constants;
using Common.Message.CubeMessages;
using Common.Message.IntegrationMessages;
using SOLRANEX.ISOEngine;
using System;
using System.Collections.Generic;

namespace SOLRANEX.Adapters
{
    public class ISOMessagesAdapter : MessagesAdapter
    {
        /// <summary>
        /// Uploads one transaction of the terminal's batch to the ISO host (0320): the transaction as the terminal took it,
        /// with its approval code and response code, the original request (60: its type 0200, trace number and retrieval
        /// reference number) and the batch number (62). The host's answer (0330) reads as any ISO answer
        /// </summary>
        public ExternalResponseBase SendBatch(ExecuteTransactionReq transaction, MessageFormat messageFormat)
        {
            var now = DateTime.Now;
            var local = transaction.DateTimeLocalTrxn ?? string.Empty; // yyMMddHHmmss
            var stan = (transaction.SystemTraceNr ?? string.Empty).PadLeft(6, '0');
            var fields = new Dictionary<ISOFields, string>
            {
                { ISOFields.PAN, transaction.PAN }, { ISOFields.ProcessingCode, transaction.ProcessingCode }, { ISOFields.Amount, transaction.AmountTrxn },
                { ISOFields.TransmissionDateTime, now.ToUniversalTime().ToString("MMddHHmmss") }, { ISOFields.SystemsTraceAuditNumber, stan },
                { ISOFields.LocalTime, local.Length >= 12 ? local.Substring(6, 6) : now.ToString("HHmmss") }, { ISOFields.LocalDate, local.Length >= 12 ? local.Substring(2, 4) : now.ToString("MMdd") },
                { ISOFields.ExpirationDate, transaction.DateExpiration }, { ISOFields.POSEntryMode, transaction.POSEntryMode }, { ISOFields.POSConditionCode, transaction.MsgReasonCode },
                { ISOFields.TraceNumber, transaction.RetrievalRefNr }, { ISOFields.AuthorizationCode, transaction.ApprovalCode },
                { ISOFields.ResponseCode, string.IsNullOrWhiteSpace(transaction.ActionCode) ? null : transaction.ActionCode.PadLeft(2, '0') },
                { ISOFields.TerminalId, transaction.AcquirerTerminalId ?? transaction.CardAcceptorTerminalID }, { ISOFields.MerchantId, transaction.CardAcceptorIDcode },
                { ISOFields.CurrencyCode, transaction.CurrencyCodeTrxn },
                { ISOFields.PrivateData60, MessageTypeConstants.MT0200 + stan + (transaction.RetrievalRefNr ?? string.Empty).PadLeft(12, '0') },
                { ISOFields.PrivateData62, string.IsNullOrWhiteSpace(transaction.BatchID) ? null : transaction.BatchID.PadLeft(6, '0') },
            };
            return Host.SendMessage(ToIsoRequest(transaction.MessageTypeID ?? MessageTypeConstants.MT0320, fields));
        }
    }
}
