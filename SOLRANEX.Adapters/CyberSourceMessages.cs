using System.Linq;
using Common.Constants;
using Common.Message.CubeMessages;
using Common.Message.IntegrationMessages;
using Common.Message.IntegrationMessages.CyberSource;
using Newtonsoft.Json;

namespace SOLRANEX.Adapters
{
    /// <summary>
    /// The CyberSource REST messages of a transaction (MessageFormat.CYBERSOURCE) and the reading of their answers
    /// </summary>
    public static class CyberSourceMessages
    {
        /// <summary>
        /// The request of the operation ExecuteTransaction chose (the adapter's CyberSourceTxnTypeId, IsTransactionSearch,
        /// IsTimeOutReversal, IsTimeOutVoid): the payment carries the card, the amount and, off the web, the terminal; a
        /// follow-up (its path names the payment) the amount; the search the payment's reference (TransactionNo)
        /// </summary>
        public static CyberSourceReq ComposeRequest(MessagesAdapter adapter, ExecuteTransactionReq request)
        {
            var reference = new ClientReferenceInformation { code = request.FingerPrintReference, transactionId = request.FingerPrintReference };
            if (adapter.IsTransactionSearch)
            {
                return new TransactionSearchReq { clientReferenceInformation = reference, name = "TimeoutSearch", query = "clientReferenceInformation.code:" + request.TransactionNo, limit = 10, sort = "id:desc" };
            }
            var amount = HostAmounts.AmountAndCurrency(request);
            var order = new OrderInformation { amountDetails = new AmountDetails { totalAmount = amount.Key, currency = amount.Value } };
            if (adapter.IsTimeOutReversal || adapter.IsTimeOutVoid)
            {
                reference.transactionId = request.TransactionNo;
                return new ProcessPaymentReq { clientReferenceInformation = reference, orderInformation = adapter.IsTimeOutVoid ? null : order };
            }
            if (adapter.CyberSourceTxnTypeId != CyberSourceConstants.TrasnactionType.Auth && adapter.CyberSourceTxnTypeId != CyberSourceConstants.TrasnactionType.StandAloneAuth)
            {
                return new ProcessPaymentReq { clientReferenceInformation = reference, orderInformation = order };
            }
            var expiry = request.DateExpiration ?? string.Empty; // YYMM
            var entry = (request.POSEntryMode ?? string.Empty).PadLeft(3, '0').Substring(0, 2);
            return new ProcessPaymentReq
            {
                clientReferenceInformation = reference,
                processingInformation = new ProcessingInformation
                {
                    capture = adapter.CyberSourceTxnTypeId == CyberSourceConstants.TrasnactionType.Auth && adapter.MerchantChannel?.IsAuthCaptureCyberSource != true,
                    commerceIndicator = request.IsWebRequest ? "internet" : "retail"
                },
                paymentInformation = new PaymentInformation
                {
                    card = new PaymentCard
                    {
                        number = HostAmounts.CardNumber(request), securityCode = request.cvv2,
                        expirationMonth = expiry.Length == 4 ? expiry.Substring(2, 2) : null, expirationYear = expiry.Length == 4 ? "20" + expiry.Substring(0, 2) : null
                    }
                },
                orderInformation = order,
                pointOfSaleInformation = request.IsWebRequest ? null : new PointOfSaleInformation
                {
                    terminalId = request.CardAcceptorTerminalID, terminalCapability = 4, trackData = request.Track2Data,
                    entryMode = entry == "05" ? "contact" : entry == "07" ? "contactless" : entry == "02" || entry == "80" || entry == "90" ? "swiped" : "keyed",
                    emv = string.IsNullOrWhiteSpace(request.ICCardSystemRelatedData) ? null : new PointOfSaleEmv { tags = request.ICCardSystemRelatedData }
                }
            };
        }

        /// <summary>
        /// Decision Manager's request for the payment about to be sent: its reference, card and amount
        /// </summary>
        public static DecisionManagerReq ComposeDecisionRequest(MessagesAdapter adapter, ExecuteTransactionReq transaction, ExternalRequestBase message)
        {
            var payment = message as ProcessPaymentReq ?? ComposeRequest(adapter, transaction) as ProcessPaymentReq;
            return new DecisionManagerReq
            {
                clientReferenceInformation = payment?.clientReferenceInformation,
                paymentInformation = payment?.paymentInformation,
                orderInformation = payment?.orderInformation
            };
        }

        /// <summary>
        /// A CyberSource answer: approved (00) where its status is one of success, else the processor's two-digit response
        /// code (05 where it gives none, 96 where the body does not read); the approval code, CyberSource's id of the payment
        /// (the retrieval reference, stored as ExternalReceiptNo, which the follow-ups name) and its reconciliation id
        /// </summary>
        public static void ReadResponse(CyberSourceRes response, ExecuteTransactionRes txResponse)
        {
            PaymentRes body = null;
            try
            {
                body = string.IsNullOrWhiteSpace(response.Response) ? null : JsonConvert.DeserializeObject<PaymentRes>(response.Response);
            }
            catch (JsonException)
            {
            }
            var approved = new[] { "AUTHORIZED", "ACCEPTED", "PENDING", "TRANSMITTED", "REVERSED", "VOIDED" }.Contains(body?.status);
            var processorCode = body?.processorInformation?.responseCode;
            int code;
            txResponse.ActionCode = txResponse.TxnResponseCode = approved ? MiGSConstants.SuccessActionCode : body == null ? "96"
                : processorCode != null && processorCode.Length == 2 && int.TryParse(processorCode, out code) && code > 0 ? processorCode : "05";
            txResponse.ApprovalCode = body?.processorInformation?.approvalCode;
            txResponse.RetrievalRefNr = body?.id;
            txResponse.TransactionNo = body?.reconciliationId;
            txResponse.Message = body?.errorInformation?.message;
        }
    }
}
