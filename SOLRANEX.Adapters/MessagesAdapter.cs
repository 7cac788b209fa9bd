using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.BankNotificationManagement;
using Common.Message.CubeMessages;
using Common.Message.Framework.core;
using Common.Message.IntegrationMessages;
using Common.Message.IntegrationMessages.MOMOPay;
using Framework.Manager;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.ISOEngine;
using SOLRANEX.Utilities;
using Newtonsoft.Json;
using MPGS = Common.Message.IntegrationMessages.MPGS;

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
        /// <summary>
        /// Holds either the MPGSConfigurations of an MPGS host or a request already prepared for
        /// the host.
        /// </summary>
        public object AdditionalData { get; set; }
        public long CommunicationLogId { get; set; }
        public HostsCommunicator Host { get; set; }
        public FetchMerchantChannelRes MerchantChannel { get; set; }
        public string StoreId { get; set; }
        public Merchant TransactionMerchant { get; set; }
        public Terminal TransactionTerminal { get; set; }
        public int TransactionTypeId { get; set; }

        /// <summary>
        /// The four formats of IsIsoHost get an ISOMessagesAdapter; every other format gets this
        /// class.
        /// </summary>
        public static MessagesAdapter CreateAdapter(int messageType, MessageFormat messageFormat)
        {
            var adapter = IsIsoHost(messageFormat) ? new ISOMessagesAdapter() : new MessagesAdapter();
            adapter.MessageType = messageType;
            adapter.MessageFormat = messageFormat;
            return adapter;
        }

        /// <summary>
        /// The ISO 8583 hosts whose terminals upload their batches (0320) through SendBatch (ExecuteTransaction's MT0320 formats)
        /// </summary>
        public static bool IsIsoHost(MessageFormat messageFormat)
        {
            // NPS and NPG are not among these, though ConvertToExternalRequest composes ISO
            // messages for them too.
            return messageFormat == MessageFormat.ISO_87 || messageFormat == MessageFormat.FEP
                || messageFormat == MessageFormat.FDMS_BASE24_VISA || messageFormat == MessageFormat.SwiftV4Custom;
        }

        /// <summary>
        /// The checks run in order: MPGS with its configuration; CyberSource and EPG unless a
        /// prepared request is given; then a prepared request as it stands. A format outside NPS,
        /// NPG and the ISO hosts with nothing prepared returns null.
        /// </summary>
        public virtual ExternalRequestBase ConvertToExternalRequest(ExecuteTransactionReq request, MessageFormat messageFormat)
        {
            var mpgsConfiguration = AdditionalData as MPGSConfigurations;
            // An MPGS host without MPGSConfigurations falls through and gets the prepared request,
            // or null.
            if (mpgsConfiguration != null && messageFormat == MessageFormat.MPGS)
            {
                return ComposeMPGSRequest(request, mpgsConfiguration);
            }
            if (!(AdditionalData is ExternalRequestBase) && messageFormat == MessageFormat.CYBERSOURCE)
            {
                return CyberSourceMessages.ComposeRequest(this, request);
            }
            if (!(AdditionalData is ExternalRequestBase) && messageFormat == MessageFormat.EPG)
            {
                return EPGMessages.ComposeRequest(this, request);
            }
            if (AdditionalData is ExternalRequestBase || (messageFormat != MessageFormat.NPS && messageFormat != MessageFormat.NPG && !IsIsoHost(messageFormat)))
            {
                return AdditionalData as ExternalRequestBase;
            }
            // Reached only by NPS, NPG and the ISO formats with no prepared request.
            return ComposeIsoRequest(request);
        }

        /// <summary>
        /// The request as the MPGS gateway takes it: the operation of the request's processing code on its amount in the currency's major unit
        /// </summary>
        private static MPGS.MPGSCaptureReq ComposeMPGSRequest(ExecuteTransactionReq request, MPGSConfigurations configuration)
        {
            // Matched by the currency's Id as text. An unknown currency leaves the currency empty
            // and counts as 2 decimal places.
            var currency = CacheManager.Instance.CurrencyList.FirstOrDefault(c => c.Id.ToString() == request.CurrencyCodeTrxn);
            // The processing code wins over the configured type: PC200000 refunds and PC020000
            // voids whatever TrxnType says.
            var operation = request.ProcessingCode == ProcessingCodeConstants.PC200000 ? "REFUND"
                : request.ProcessingCode == ProcessingCodeConstants.PC020000 ? "VOID"
                : configuration.TrxnType == MPGSConstants.TransactionType.Auth ? "AUTHORIZE"
                : configuration.TrxnType == MPGSConstants.TransactionType.AuthCapture ? "CAPTURE" : "PAY";
            // A null amount counts as 0; text that is not a number throws.
            var amount = AmountConverter.ConvertFromPiaster(decimal.Parse(request.AmountTrxn ?? "0", CultureInfo.InvariantCulture), currency?.DecimalPlace ?? 2);
            return new MPGS.MPGSCaptureReq { apiOperation = operation, transaction = new MPGS.transaction { amount = AmountConverter.ToString(amount), currency = currency?.Describtion } };
        }

        /// <summary>
        /// The request as the NPS and NPG hosts take it: an ISO 8583 message of the request's type, its retrieval
        /// reference number (where the request has none) the year's last digit, the day of the year, the hour and the trace number
        /// </summary>
        private static IsoMessageReq ComposeIsoRequest(ExecuteTransactionReq request)
        {
            var now = DateTime.Now;
            // A missing trace number is drawn at random as six digits, e.g. 000417. A given one is
            // padded, e.g. 42 becomes 000042, but a longer one is not cut.
            var stan = string.IsNullOrWhiteSpace(request.SystemTraceNr) ? new Random().Next(0, 1000000).ToString("D6") : request.SystemTraceNr.PadLeft(6, '0');
            // Where RetrievalRefNr is absent, the reference joins 1+3+2+6 digits: year digit 5,
            // day 007, hour 14 and trace 000042 give 500714000042. The transmission time is UTC;
            // the local time and date are not.
            var fields = new Dictionary<ISOFields, string>
            {
                { ISOFields.PAN, request.PAN }, { ISOFields.ProcessingCode, request.ProcessingCode }, { ISOFields.Amount, request.AmountTrxn },
                { ISOFields.TransmissionDateTime, now.ToUniversalTime().ToString("MMddHHmmss") }, { ISOFields.SystemsTraceAuditNumber, stan },
                { ISOFields.LocalTime, now.ToString("HHmmss") }, { ISOFields.LocalDate, now.ToString("MMdd") }, { ISOFields.ExpirationDate, request.DateExpiration },
                { ISOFields.POSEntryMode, request.POSEntryMode }, { ISOFields.AcquiringInstitutionId, request.AcquiringInstID }, { ISOFields.Track2Data, request.Track2Data },
                { ISOFields.TraceNumber, request.RetrievalRefNr ?? string.Format("{0}{1:D3}{2:HH}{3}", now.Year % 10, now.DayOfYear, now, stan) },
                { ISOFields.TerminalId, request.AcquirerTerminalId ?? request.CardAcceptorTerminalID }, { ISOFields.MerchantId, request.CardAcceptorIDcode },
                { ISOFields.MerchantNameLocation, request.MerchantName }, { ISOFields.CurrencyCode, request.CurrencyCodeTrxn }, { ISOFields.PinBlock, request.PinBlock },
                { ISOFields.ICCData, request.ICCardSystemRelatedData },
            };
            return ToIsoRequest(request.MessageTypeID, fields);
        }

        /// <summary>
        /// The ISO 8583 message of the type with the fields that have a value
        /// </summary>
        protected static IsoMessageReq ToIsoRequest(string messageTypeId, Dictionary<ISOFields, string> fields)
        {
            var iso = new IsoMessage { TypeStr = messageTypeId };
            // Fields that are null or blank are left out of the message.
            foreach (var field in fields.Where(f => !string.IsNullOrWhiteSpace(f.Value)))
            {
                iso.SetValue(field.Key, field.Value);
            }
            // The message travels both as text and as that text's ASCII bytes.
            return new IsoMessageReq { ISO = iso.ToString(), MessageBuffer = Encoding.ASCII.GetBytes(iso.ToString()) };
        }

        /// <summary>
        /// Refuses a transaction whose terminal is not one of its merchant's
        /// </summary>
        public void CheckTerminalWithMerchant(ExecuteTransactionReq transaction)
        {
            // Also refuses where either the terminal or the merchant is unset.
            if (TransactionTerminal == null || TransactionMerchant == null
                || SOLRANEX.DBHelper.TerminalMerchantDBHelper.GetTerminalMerchantByNodeId(TransactionTerminal.NodeId, TransactionMerchant.MerchantRefId) == null)
            {
                throw new Common.Exceptions.SOLRANEXBusinessException(MwServerConstants.InvalidTerminal);
            }
        }

        /// <summary>
        /// Reads a host's ISO 8583 response into the transaction's response: its response code is the action code
        /// </summary>
        public void ConvertFromExternalResponse(ExternalResponseBase messageFormat, ExecuteTransactionRes txResponse)
        {
            var momoPayResponse = messageFormat as MOMOPayExternalRes;
            // Success needs a 200 answer whose JSON names auth_req_id. Otherwise the HTTP status
            // number, e.g. 401, becomes the action code and the body the message. A 200 body that
            // is not JSON throws.
            if (momoPayResponse != null && momoPayResponse.MoMoPayTxnTypeId == MOMOPayConstants.MOMOPayTransactionType.CreateBCAuth)
            {
                // a merchant's authorization asked for (bc-authorize): the id that MoMo Pay's callback names
                var authorization = momoPayResponse.ResponseCode == System.Net.HttpStatusCode.OK && !string.IsNullOrWhiteSpace(momoPayResponse.ResponseStr)
                    ? Newtonsoft.Json.Linq.JObject.Parse(momoPayResponse.ResponseStr) : null;
                txResponse.UniqueReferenceNumber = (string)authorization?["auth_req_id"];
                txResponse.ActionCode = txResponse.TxnResponseCode = txResponse.UniqueReferenceNumber != null ? MiGSConstants.SuccessActionCode : ((int)momoPayResponse.ResponseCode).ToString();
                txResponse.Message = txResponse.UniqueReferenceNumber != null ? null : momoPayResponse.ResponseStr;
                return;
            }
            if (momoPayResponse != null)
            {
                // a MoMo Pay payment's status: its amount in the currency's smallest unit, the currency's id (the default currency's
                // where the payment names none), MoMo Pay's transaction id
                var payment = JsonConvert.DeserializeObject<GetR2PStatusRes>(momoPayResponse.ResponseStr);
                // An unknown currency leaves CurrencyCode empty and counts as 2 decimal places.
                var currency = CacheManager.Instance.CurrencyList.FirstOrDefault(c => payment.currency == null
                    ? c.Id.ToString() == SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.DefaultCurrency) : c.Describtion == payment.currency);
                // Any status but SUCCESSFUL becomes the action code as it stands.
                txResponse.ActionCode = txResponse.TxnResponseCode = payment.status == "SUCCESSFUL" ? MiGSConstants.SuccessActionCode : payment.status;
                txResponse.AmountTrxn = AmountConverter.ConvertToPiaster(decimal.Parse(payment.amount, CultureInfo.InvariantCulture), currency?.DecimalPlace ?? 2).ToString(CultureInfo.InvariantCulture);
                txResponse.CurrencyCode = currency?.Id.ToString();
                txResponse.RetrievalRefNr = payment.financialTransactionId;
                return;
            }
            var mpgsResponse = messageFormat as MPGS.MPGSRes;
            if (mpgsResponse != null)
            {
                // approved where the gateway's result is SUCCESS and the acquirer's code (where it names one) approves; else that code,
                // 05 where it names none, 91 where the gateway did not answer
                var approved = string.Equals(mpgsResponse.result, "SUCCESS", StringComparison.OrdinalIgnoreCase);
                var code = mpgsResponse.authorizationResponse?.responseCode;
                // A code equal to the success code under a result other than SUCCESS still gives
                // 05, or 91 where the result is null. Any other code passes through whatever the
                // result.
                txResponse.ActionCode = txResponse.TxnResponseCode = approved && (string.IsNullOrWhiteSpace(code) || code == MiGSConstants.SuccessActionCode)
                    ? MiGSConstants.SuccessActionCode : !string.IsNullOrWhiteSpace(code) && code != MiGSConstants.SuccessActionCode ? code : mpgsResponse.result == null ? "91" : "05";
                txResponse.ApprovalCode = approved ? mpgsResponse.transaction?.authorizationCode : null;
                // Ids from the response itself are preferred over those in its order and
                // transaction parts. The transaction id doubles as the retrieval reference.
                txResponse.MPGSOrderId = mpgsResponse.OrderId ?? mpgsResponse.order?.id;
                txResponse.MPGSTransactionId = mpgsResponse.TransactionId ?? mpgsResponse.transaction?.id;
                txResponse.RetrievalRefNr = txResponse.MPGSTransactionId;
                txResponse.orderStatus = mpgsResponse.order?.status;
                txResponse.orderResult = mpgsResponse.result;
                return;
            }
            var cyberSourceResponse = messageFormat as Common.Message.IntegrationMessages.CyberSource.CyberSourceRes;
            if (cyberSourceResponse != null)
            {
                CyberSourceMessages.ReadResponse(cyberSourceResponse, txResponse);
                return;
            }
            var epgResponse = messageFormat as Common.Message.IntegrationMessages.EPG.EPGRes;
            if (epgResponse != null)
            {
                EPGMessages.ReadResponse(epgResponse, txResponse);
                return;
            }
            var isoResponse = messageFormat as IsoMessageRes;
            if (isoResponse == null)
            {
                throw new NotImplementedException(); // GAP: the answers of the HTTP hosts
            }
            // Parsed as Solranex2FormatISO whatever this adapter's MessageFormat is.
            var iso = MessageFactory.Instance.ParseMessage(Encoding.ASCII.GetBytes(isoResponse.ISO), MessageFormat.Solranex2FormatISO, false);
            Func<ISOFields, string> field = f => (string)iso.GetObjectValue(f);
            txResponse.ActionCode = txResponse.TxnResponseCode = field(ISOFields.ResponseCode);
            txResponse.ApprovalCode = field(ISOFields.AuthorizationCode);
            txResponse.RetrievalRefNr = field(ISOFields.TraceNumber);
            txResponse.SystemTraceNr = field(ISOFields.SystemsTraceAuditNumber);
        }

        /// <summary>
        /// CyberSource Decision Manager's request for the payment about to be sent (POST /risk/v1/decisions)
        /// </summary>
        public ExternalRequestBase ConvertToDCRequest(ExecuteTransactionReq transaction, ExternalRequestBase message)
        {
            return CyberSourceMessages.ComposeDecisionRequest(this, transaction, message);
        }

        /// <summary>
        /// The customer's SMS of a transaction: the bank's template (a void's own one), sent for an approved
        /// transaction whose request names the customer's mobile
        /// </summary>
        public SMSModel GenerateSMSTemplate(ExecuteTransactionReq transaction, ExecuteTransactionRes txResponse, ExternalRequestBase message, ExternalResponseBase messageFormat, long? bankId)
        {
            // A void's processing code picks the void template; either template is read for the
            // given bank id.
            var template = SysConfigurationManager.GetConfParameterValue(transaction.ProcessingCode == ProcessingCodeConstants.PC020000
                ? ConfParameterConstants.TransactionSMSTemplateVoid : ConfParameterConstants.TransactionSMSTemplate, bankId);
            // The model is built for every transaction; only IsSendSMS says whether it goes out.
            return new SMSModel
            {
                Amount = transaction.AmountTrxn, Curr = transaction.CurrencyCodeTrxn, MerchantID = transaction.CardAcceptorIDcode, MerchantName = TransactionMerchant?.MerchantName,
                PAN = transaction.PAN, ReferenceNumber = txResponse.RetrievalRefNr, toMobileNumber = transaction.MobileNo, CommunicationLogId = CommunicationLogId,
                TransactionSMSTemplate = template,
                IsSendSMS = txResponse.ActionCode == MiGSConstants.SuccessActionCode && !string.IsNullOrWhiteSpace(transaction.MobileNo) && !string.IsNullOrWhiteSpace(template)
            };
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
