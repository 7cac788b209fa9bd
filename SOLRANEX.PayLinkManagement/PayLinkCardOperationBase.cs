using System;
using System.Linq;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.CubeMessages;
using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using Framework.Manager;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Utilities;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// A pay-link operation on a card payment of the request's merchant: the payment goes, as ExecuteTransaction sends a web
    /// request, to the merchant's card host (the host of its MPGS account at its bank; without one ExecuteTransaction routes
    /// it by the bank's configuration); a merchant that authorizes and captures through MPGS (IsAuthCaptureMPGS) has its
    /// payments authorized (processing code 200100) for a capture. Card numbers are masked in the logs
    /// </summary>
    public abstract class PayLinkCardOperationBase<T, R> : PayLinkOperationBase<T, R>
        where T : PayLinkRequestBase, new()
        where R : PayLinkResponseBase, new()
    {
        /// <summary>
        /// Random is not thread-safe, so every draw from this shared instance is taken under the
        /// lock below.
        /// </summary>
        private static readonly Random Trace = new Random();

        protected static string NextTraceNr()
        {
            lock (Trace)
            {
                // The upper bound is exclusive, so trace numbers run from 1 to 999998 and never
                // read 000000. D6 pads them: 42 gives 000042.
                return Trace.Next(1, 999999).ToString("D6");
            }
        }

        /// <summary>
        /// A card payment to send: its amount (smallest unit), currency, card, payer and the 3-D Secure result it carries
        /// </summary>
        protected class CardPayment
        {
            public string AmountTrxn;
            public string CurrencyCodeTrxn;
            public string PAN;
            public string DateExpiration;
            public string CVV2;
            public string CardHolderName;
            public string Email;
            public string MobileNumber;
            public string MerchantReference;
            public string OrderId;
            public bool IsSaveCard;
            public string TokenCustomerId;
            public string TokenCardAliasName;
            public string ThreeDSXID;
            public string ThreeDSECI;
            public string ThreeDSVerToken;
            public string ThreeDSStatus;
        }

        protected override string GetRequestForLog(T requestParameter)
        {
            // Requests without a PAN property are logged as the base logs them.
            var pan = requestParameter.GetType().GetProperty("PAN");
            var cvv = requestParameter.GetType().GetProperty("CVV2");
            if (pan == null)
            {
                return base.GetRequestForLog(requestParameter);
            }
            var card = (string)pan.GetValue(requestParameter);
            var code = (string)cvv?.GetValue(requestParameter);
            // The card and CVV are masked on the live request only while it is serialized. Blank
            // values are left as they are.
            pan.SetValue(requestParameter, string.IsNullOrWhiteSpace(card) ? card : card.MaskCard());
            cvv?.SetValue(requestParameter, string.IsNullOrWhiteSpace(code) ? code : "***");
            InternalRequest = JsonConvert.SerializeObject(requestParameter);
            // This restore must follow the serialization, or the payment sent afterwards would
            // carry the masked card and CVV.
            pan.SetValue(requestParameter, card);
            cvv?.SetValue(requestParameter, code);
            return InternalRequest;
        }

        /// <summary>
        /// The merchant's card host: the host of its MPGS account at its bank, else none (0: ExecuteTransaction routes by the bank's configuration)
        /// </summary>
        protected HostsCommunicator MerchantCardHost()
        {
            // A merchant with no bank is looked up as bank 0.
            var hostRefId = MPGSAccountDBHelper.GetMPGSAccountHostRefId(requestMerchant.MerchantRefId, requestMerchant.BankId.GetValueOrDefault());
            // A host reference that matches no loaded host also gives null, which means no host.
            return hostRefId.HasValue ? MWServer.Instance.HostsFactory.HostsList.FirstOrDefault(h => h.HostRefId == hostRefId.Value) : null;
        }

        /// <summary>
        /// Whether the merchant's card payments are authorizations that a capture completes
        /// </summary>
        protected bool IsAuthorization(HostsCommunicator host)
        {
            // All three must hold. Without a host a payment is never an authorization.
            return host != null && host.MessageFormat == MessageFormat.MPGS && merchantChannel.IsAuthCaptureMPGS;
        }

        /// <summary>
        /// Sends the card payment as ExecuteTransaction's web request from the request's terminal and answers the host's answer
        /// </summary>
        protected ExecuteTransactionRes PayByCard(CardPayment payment, R responseParameter)
        {
            // The amount must be a positive whole number in the smallest unit. 12.50 fails here
            // and 1250 passes.
            if (string.IsNullOrWhiteSpace(payment.AmountTrxn) || !long.TryParse(payment.AmountTrxn, out long amount) || amount <= 0)
            {
                throw new SOLRANEXSystemException(string.Format(MwServerConstants.RequestFieldsRequiredError, MwServerConstants.AmountTrxn));
            }
            // With a null host, HostID below is 0.
            var host = MerchantCardHost();
            var authorization = IsAuthorization(host);
            var sale = new ExecuteTransactionReq
            {
                MessageTypeID = MessageTypeConstants.MT0200,
                ProcessingCode = authorization ? ProcessingCodeConstants.PC200100 : ProcessingCodeConstants.PC000000,
                AmountTrxn = payment.AmountTrxn,
                CurrencyCodeTrxn = string.IsNullOrWhiteSpace(payment.CurrencyCodeTrxn) ? SysConfigurationManager.GetDefaultCurrency(requestMerchant.BankId.Value)?.ParamValue : payment.CurrencyCodeTrxn,
                CardAcceptorIDcode = requestMerchant.MerchantId.ToString("0"),
                CardAcceptorTerminalID = requestTerminal.TerminalId.ToString("0"),
                HostID = host?.HostID ?? 0,
                DateTimeLocalTrxn = DateTime.Now.ToString("yyMMddHHmmss"),
                SystemTraceNr = NextTraceNr(),
                POSEntryMode = "012",
                PAN = payment.PAN,
                DateExpiration = payment.DateExpiration,
                cvv2 = payment.CVV2,
                CardHolderName = payment.CardHolderName,
                email = payment.Email,
                MobileNo = payment.MobileNumber,
                MerchantReference = payment.MerchantReference,
                OrderId = payment.OrderId,
                IsWebRequest = true,
                IsSaveCard = payment.IsSaveCard,
                TokenCustomerId = payment.TokenCustomerId,
                TokenCardAliasName = payment.TokenCardAliasName,
                vpc_3DSXID = payment.ThreeDSXID,
                vpc_3DSECI = payment.ThreeDSECI,
                vpc_VerToken = payment.ThreeDSVerToken,
                vpc_3DSstatus = payment.ThreeDSStatus,
                vpc_3DSenrolled = string.IsNullOrWhiteSpace(payment.ThreeDSStatus) ? null : "Y",
                vpc_VerType = string.IsNullOrWhiteSpace(payment.ThreeDSStatus) ? null : "3DS"
            };
            // A null answer is a connection failure, not a decline.
            var answer = new ExecuteTransaction { AllowAnonymous = true }.ExecuteOperation(sale);
            if (answer == null)
            {
                throw new SOLRANEXSystemException(MwServerConstants.ServerConnectionError);
            }
            // Only PayByCardRes receives the card fields. Other responses get just Success and
            // Message.
            var byCard = responseParameter as PayByCardRes;
            if (byCard != null)
            {
                byCard.ActionCode = answer.ActionCode;
                byCard.AuthCode = answer.ApprovalCode;
                byCard.IsAuthorization = authorization;
                byCard.MerchantReference = payment.MerchantReference;
                // The network reference prefers the host's transaction number over the retrieval
                // reference number.
                byCard.NetworkReference = answer.TransactionNo ?? answer.RetrievalRefNr;
                byCard.ReceiptNumber = answer.RetrievalRefNr;
                byCard.SystemReference = answer.SystemReference;
                byCard.TokenCard = answer.TokenCard;
                byCard.TokenCustomerId = answer.TokenCustomerId;
            }
            // On a decline the message prefers the middleware's, then the host's, then the bare
            // action code.
            responseParameter.Success = Approved(answer);
            responseParameter.Message = Approved(answer) ? answer.Message ?? TransactionResponseStatus.Success.ToString()
                : answer.MWMessage ?? answer.Message ?? answer.ActionCode;
            return answer;
        }

        /// <summary>
        /// Whether the host approved the transaction
        /// </summary>
        protected static bool Approved(ExecuteTransactionRes answer)
        {
            // An action code from the middleware makes the transaction a decline even when the
            // host's code reads success.
            return answer != null && string.IsNullOrWhiteSpace(answer.MWActionCode) && answer.ActionCode == MiGSConstants.SuccessActionCode;
        }

        /// <summary>
        /// The merchant's transaction of the system reference (its id), else of the network reference (its retrieval reference number)
        /// </summary>
        protected Transaction MerchantTransaction(long systemReference, string networkReference)
        {
            // A system reference of 0 or less skips the lookup by id.
            Transaction transaction = systemReference > 0 ? TransactionDBHelper.GetTransaction(systemReference) : null;
            if (transaction == null && !string.IsNullOrWhiteSpace(networkReference))
            {
                // The retrieval reference number is looked up only among the request merchant's
                // transactions.
                transaction = TransactionDBHelper.GetTransactionByRRN(networkReference, null, null, requestMerchant.MerchantId);
            }
            // Another merchant's transaction is answered as not found, the same as a missing one.
            if (transaction == null || transaction.MerchantRefId != requestMerchant.MerchantRefId)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.TransactionNotFound);
            }
            return transaction;
        }
    }
}
