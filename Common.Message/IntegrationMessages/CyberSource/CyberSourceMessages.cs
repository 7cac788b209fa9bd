/*
 * Message shapes for the CyberSource REST API. Each concrete request derives from CyberSourceReq,
 * whose ToString turns the whole object graph into JSON. The small classes (card, amount details,
 * point of sale, processor and error details) are building blocks composed into the requests and
 * into PaymentRes. Members are named in lower camel case as written, so the JSON keys match them
 * without any naming setting.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Common.Message.IntegrationMessages.CyberSource
{
    /// <summary>
    /// A request to the CyberSource REST API, written as its JSON without the members that have no value
    /// </summary>
    public abstract class CyberSourceReq : ExternalRequestBase
    {
        public ClientReferenceInformation clientReferenceInformation { get; set; }

        public override string ToString()
        {
            // SerializeObject works from the runtime object, so a DecisionManagerReq's
            // paymentInformation and orderInformation are written as well; the null-ignore setting
            // applies at every nesting level.
            return JsonConvert.SerializeObject(this, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
        }
    }

    /// <summary>
    /// Decision Manager's screening of a payment (POST /risk/v1/decisions)
    /// </summary>
    public class DecisionManagerReq : CyberSourceReq
    {
        public PaymentInformation paymentInformation { get; set; }
        public OrderInformation orderInformation { get; set; }
    }

    /// <summary>
    /// A search of the merchant's transactions (POST /tss/v2/searches), e.g. query "clientReferenceInformation.code:…"
    /// </summary>
    public class TransactionSearchReq : CyberSourceReq
    {
        public string name { get; set; }
        public string query { get; set; }
        /// <summary>
        /// limit is an int, not nullable, so it is never dropped; if it is left unset the JSON
        /// carries "limit":0.
        /// </summary>
        public int limit { get; set; }
        public string sort { get; set; }
    }

    public class ProcessingInformation
    {
        /// <summary>
        /// capture is a bool and is always serialized; it is false unless set.
        /// </summary>
        public bool capture { get; set; }
        public string commerceIndicator { get; set; }
    }

    public class PaymentInformation
    {
        public PaymentCard card { get; set; }
    }

    public class PaymentCard
    {
        public string number { get; set; }
        public string expirationMonth { get; set; }
        public string expirationYear { get; set; }
        public string securityCode { get; set; }
    }

    public class OrderInformation
    {
        public AmountDetails amountDetails { get; set; }
    }

    public class AmountDetails
    {
        /// <summary>
        /// totalAmount and currency are strings, so the amount goes out exactly as its text was
        /// set.
        /// </summary>
        public string totalAmount { get; set; }
        public string currency { get; set; }
    }

    public class PointOfSaleInformation
    {
        public string terminalId { get; set; }
        public string entryMode { get; set; }
        /// <summary>
        /// terminalCapability is an int, so it is written even when unset, as 0.
        /// </summary>
        public int terminalCapability { get; set; }
        public string trackData { get; set; }
        public PointOfSaleEmv emv { get; set; }
    }

    public class PointOfSaleEmv
    {
        public string tags { get; set; }
    }

    /// <summary>
    /// The body of a payment's (or its follow-up's) or a decision's answer
    /// </summary>
    public class PaymentRes
    {
        public string id { get; set; }
        public string status { get; set; }
        public string reconciliationId { get; set; }
        public ClientReferenceInformation clientReferenceInformation { get; set; }
        public ProcessorInformation processorInformation { get; set; }
        public ErrorInformation errorInformation { get; set; }
    }

    public class ProcessorInformation
    {
        public string approvalCode { get; set; }
        public string responseCode { get; set; }
        public string transactionId { get; set; }
    }

    public class ErrorInformation
    {
        public string reason { get; set; }
        public string message { get; set; }
    }
}
