using System;
using System.Collections.Generic;
using System.Linq;
using Common.Constants;
using Common.Exceptions;
using Common.Message.IntegrationMessages.ThreeDSServer;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Security;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// The 3-D Secure server's transactions that the pay-link operations read and change, each request signed as
    /// PayLinkOperationBase.Create3DSTxn signs their creation (the HMAC of the merchant and the local time, keyed with the 3-D Secure secret)
    /// </summary>
    public static class ThreeDSServer
    {
        /// <summary>
        /// The merchant's 3-D Secure transaction (none where the server does not know it as the merchant's)
        /// </summary>
        public static Fetch3DSTxnRes Fetch(long txnId, string merchantId, CUBELang language)
        {
            var request = new Fetch3DSTxnReq { TxnId = txnId, MerchantID = merchantId, DateTimeLocalTrxn = DateTime.Now.ToString("yyMMddHHmmss") };
            request.SecureHash = Sign(request.MerchantID, request.DateTimeLocalTrxn);
            var answer = ThreeDSCommunicator.Instance.SendRequest<Fetch3DSTxnRes>(request, ThreeDSServerCommunicatorActions.Fetch3DSTransaction, language);
            if (answer == null)
            {
                throw new SOLRANEXSystemException(MwServerConstants.ServerConnectionError);
            }
            if (answer.Success != SuccessEnum.Success || answer.TxnId != txnId || answer.MerchantID != merchantId)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.TransactionNotFound);
            }
            return answer;
        }

        /// <summary>
        /// Sets the transaction's status and the payment made with it
        /// </summary>
        public static void Update(long txnId, string merchantId, ThreeDSTxnStatus status, long systemReference, CUBELang language)
        {
            var request = new Update3DSTxnReq { TxnId = txnId, TxnStatus = (int)status, SystemReference = systemReference, MerchantID = merchantId, DateTimeLocalTrxn = DateTime.Now.ToString("yyMMddHHmmss") };
            request.SecureHash = Sign(request.MerchantID, request.DateTimeLocalTrxn);
            var answer = ThreeDSCommunicator.Instance.SendRequest<Update3DSTxnRes>(request, ThreeDSServerCommunicatorActions.Update3DSTransaction, language);
            if (answer == null || answer.Success != SuccessEnum.Success)
            {
                LogManager.LogException(new SOLRANEXSystemException("3DS Server Error::" + answer?.Message));
            }
        }

        private static string Sign(string merchantId, string dateTimeLocalTrxn)
        {
            var fields = new SortedDictionary<string, string>(StringComparer.Ordinal)
            {
                { MwServerConstants.MerchantId, merchantId }, { MwServerConstants.DateTimeLocalTrxn, dateTimeLocalTrxn }
            };
            return SecureHash.GenerateSecureHash(string.Join("&", fields.Select(f => f.Key + "=" + f.Value)), MwServerConstants.ThreeDSSecretKey);
        }
    }
}
