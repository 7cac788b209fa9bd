using System.Collections.Generic;
using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using Newtonsoft.Json;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// Pays the card payment of the merchant's 3-D Secure transaction (Compose3DSTransaction) once the 3-D Secure server
    /// says its payer authenticated: the payment that the server kept is sent to the merchant's card host with the
    /// authentication's result, and the transaction is marked paid (once). The secure hash also covers the transaction's id
    /// </summary>
    public class Process3DSTransactionService : PayLinkCardOperationBase<Process3DSTransactionReq, Process3DSTransactionRes>
    {
        protected override Dictionary<string, string> GetSecureHashData(Process3DSTransactionReq requestParameter)
        {
            return new Dictionary<string, string> { { nameof(requestParameter.ThreeDSTxnId), requestParameter.ThreeDSTxnId.ToString() } };
        }

        protected override void ExecuteInternal(Process3DSTransactionReq requestParameter, Process3DSTransactionRes responseParameter)
        {
            var threeDS = ThreeDSServer.Fetch(requestParameter.ThreeDSTxnId, requestParameter.MerchantId, RequestLanguage);
            var payment = JsonConvert.DeserializeObject<Compose3DSTransactionReq>(threeDS.OriginalRequest ?? "{}");
            if (payment.TerminalId != requestParameter.TerminalId)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.TransactionNotFound);
            }
            if (threeDS.TxnStatus == (int)ThreeDSTxnStatus.Completed)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.ThreeDSTransactionAlreadyPaid);
            }
            if (threeDS.TxnStatus != (int)ThreeDSTxnStatus.Authenticated)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.ThreeDSNotAuthenticated);
            }
            responseParameter.ThreeDSStatus = threeDS.ThreeDSStatus;
            responseParameter.ECI = threeDS.ECI;
            var answer = PayByCard(new CardPayment
            {
                AmountTrxn = payment.AmountTrxn, CurrencyCodeTrxn = payment.CurrencyCodeTrxn, PAN = payment.PAN, DateExpiration = payment.DateExpiration,
                CVV2 = payment.CVV2, CardHolderName = payment.CardHolderName, Email = payment.Email, MobileNumber = payment.MobileNumber,
                MerchantReference = payment.MerchantReference, OrderId = payment.OrderId, IsSaveCard = payment.IsSaveCard, TokenCustomerId = payment.TokenCustomerId,
                ThreeDSXID = threeDS.ThreeDSXID, ThreeDSECI = threeDS.ECI, ThreeDSVerToken = threeDS.VerToken, ThreeDSStatus = threeDS.ThreeDSStatus
            }, responseParameter);
            ThreeDSServer.Update(threeDS.TxnId, requestParameter.MerchantId, ThreeDSTxnStatus.Completed, answer.SystemReference, RequestLanguage);
        }
    }
}
