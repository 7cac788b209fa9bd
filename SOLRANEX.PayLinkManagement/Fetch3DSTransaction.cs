using System.Collections.Generic;
using Common.Constants;
using Common.Message.CubeMessages.PayLink;
using SOLRANEX.DBHelper;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// The merchant's 3-D Secure transaction as the 3-D Secure server keeps it: its status, the authentication's result and,
    /// once paid, its payment and whether the host approved it. The secure hash also covers the transaction's id
    /// </summary>
    public class Fetch3DSTransaction : PayLinkCardOperationBase<Fetch3DTransactionReq, Fetch3DTransactionRes>
    {
        protected override Dictionary<string, string> GetSecureHashData(Fetch3DTransactionReq requestParameter)
        {
            return new Dictionary<string, string> { { nameof(requestParameter.ThreeDSTxnId), requestParameter.ThreeDSTxnId.ToString() } };
        }

        protected override void ExecuteInternal(Fetch3DTransactionReq requestParameter, Fetch3DTransactionRes responseParameter)
        {
            var threeDS = ThreeDSServer.Fetch(requestParameter.ThreeDSTxnId, requestParameter.MerchantId, RequestLanguage);
            responseParameter.Status = ((ThreeDSTxnStatus)threeDS.TxnStatus).ToString();
            responseParameter.ThreeDSStatus = threeDS.ThreeDSStatus;
            responseParameter.ECI = threeDS.ECI;
            responseParameter.ThreeDSXID = threeDS.ThreeDSXID;
            responseParameter.AmountTrxn = threeDS.Amount?.ToString("0");
            responseParameter.CurrencyCodeTrxn = threeDS.Currency.ToString();
            responseParameter.MerchantReference = threeDS.MerchTxnRef;
            responseParameter.SystemReference = threeDS.SystemReference;
            if (threeDS.SystemReference > 0)
            {
                var payment = TransactionDBHelper.GetTransaction(threeDS.SystemReference);
                responseParameter.IsPaid = payment != null && payment.MerchantRefId == requestMerchant.MerchantRefId && payment.ResponseCode == (int)TransactionResponseStatus.Success;
            }
            responseParameter.Success = true;
        }
    }
}
