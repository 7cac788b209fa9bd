using System.Collections.Generic;
using System.Linq;
using Common.Constants;
using Common.Message.CubeMessages;
using Common.Message.IntegrationMessages.EPG;
using Framework.Manager;
using Newtonsoft.Json;
using SOLRANEX.Utilities;

namespace SOLRANEX.Adapters
{
    /// <summary>
    /// The EPG messages of a transaction (MessageFormat.EPG) and the reading of their answers
    /// </summary>
    public static class EPGMessages
    {
        /// <summary>
        /// The request of the operation ExecuteTransaction chose (the adapter's EPGTxnTypeId); the communicator adds the merchant's account.
        /// A follow-up names its sale (TransactionNo: the sale's RRN, EPG's transaction id)
        /// </summary>
        public static EPGReq ComposeRequest(MessagesAdapter adapter, ExecuteTransactionReq request)
        {
            var amount = HostAmounts.AmountAndCurrency(request);
            var order = request.OrderId ?? request.FingerPrintReference ?? (request.CardAcceptorTerminalID + request.SystemTraceNr);
            switch (adapter.EPGTxnTypeId)
            {
                case EPGConstants.TrasnactionType.Payment:
                    return new EPGReq { Operation = "Finalization", Properties = { { "TransactionID", request.vpc_3DSXID } } };
                case EPGConstants.TrasnactionType.Enrollment: // a refund's first request: ExecuteTransaction reads its answer as the sale's status
                case EPGConstants.TrasnactionType.Inquiry:
                    return new EPGReq { Operation = "Reporting", Properties = { { "TransactionID", request.TransactionNo } } };
                case EPGConstants.TrasnactionType.Void:
                    return new EPGReq { Operation = "Reversal", Properties = { { "TransactionID", request.TransactionNo } } };
                case EPGConstants.TrasnactionType.Refund:
                    return new EPGReq { Operation = "Refund", Properties = { { "TransactionID", request.TransactionNo }, { "Amount", amount.Key }, { "Currency", amount.Value } } };
                default: // Sale: the card's details, captured at once
                    var expiry = request.DateExpiration ?? string.Empty; // YYMM
                    return new EPGReq
                    {
                        Operation = "Authorization",
                        Properties =
                        {
                            { "Channel", request.IsWebRequest ? "Web" : "POS" }, { "Amount", amount.Key }, { "Currency", amount.Value }, { "OrderID", order }, { "OrderName", "Sale" },
                            { "Terminal", request.CardAcceptorTerminalID }, { "TransactionHint", "CPT:Y;VCC:Y;" }, { "CardNumber", HostAmounts.CardNumber(request) },
                            { "ExpiryMonth", expiry.Length == 4 ? expiry.Substring(2, 2) : null }, { "ExpiryYear", expiry.Length == 4 ? "20" + expiry.Substring(0, 2) : null }, { "VerifyCode", request.cvv2 }
                        }
                    };
            }
        }

        /// <summary>
        /// An EPG answer: ResponseCode 0 is approved (00), another code is written in two digits (05 where it does not read,
        /// 96 where the body does not); the approval code and the EPG's transaction id (the retrieval reference, and the transaction
        /// number, stored as the RRN, which the follow-ups name)
        /// </summary>
        public static void ReadResponse(EPGRes response, ExecuteTransactionRes txResponse)
        {
            EPGTransactionRes.EPGTransaction body = null;
            try
            {
                body = string.IsNullOrWhiteSpace(response.Response) ? null : JsonConvert.DeserializeObject<EPGTransactionRes>(response.Response)?.Transaction;
            }
            catch (JsonException)
            {
            }
            int code;
            txResponse.ActionCode = txResponse.TxnResponseCode = body?.ResponseCode == "0" ? MiGSConstants.SuccessActionCode
                : int.TryParse(body?.ResponseCode, out code) && code > 0 && code < 100 ? code.ToString("00") : body == null ? "96" : "05";
            txResponse.ApprovalCode = body?.ApprovalCode;
            txResponse.RetrievalRefNr = txResponse.TransactionNo = body?.TransactionID;
            txResponse.Message = body?.ResponseDescription;
        }
    }

    /// <summary>
    /// A request's amount and card as the HTTP hosts take them
    /// </summary>
    internal static class HostAmounts
    {
        /// <summary>
        /// The amount in the currency's major unit (150.00) and the currency's ISO code (EGP)
        /// </summary>
        public static KeyValuePair<string, string> AmountAndCurrency(ExecuteTransactionReq request)
        {
            var currency = CacheManager.Instance.CurrencyList.FirstOrDefault(c => c.Id.ToString() == request.CurrencyCodeTrxn);
            var places = currency?.DecimalPlace ?? 2;
            decimal minor;
            decimal.TryParse(request.AmountTrxn, out minor);
            return new KeyValuePair<string, string>(AmountConverter.FormatAmount(AmountConverter.ConvertFromPiaster(minor, places), places), currency?.Describtion ?? request.CurrencyCodeTrxn);
        }

        /// <summary>
        /// The card number, from the track 2 data where the request names none
        /// </summary>
        public static string CardNumber(ExecuteTransactionReq request)
        {
            return !string.IsNullOrWhiteSpace(request.PAN) ? request.PAN : request.Track2Data?.Split('=', 'D')[0].TrimStart(';');
        }
    }
}
