/*
 * Sends a force advice for an earlier transaction to the PWMS host. The request's identifiers,
 * amounts, merchant ids, receiver name and QR code are copied field by field onto a
 * PWMSForceAdviceReq. That request is signed with a hash over the original transaction id and sent
 * through the shared PWMSCommunicator. Nothing is written to the response, so completing without
 * an exception is the only success signal.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.IntegrationMessages.PWMS;
using Common.Message.TahweelMessages;
using Framework.Core;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using System.Collections.Generic;

namespace SOLRANEX.TahweelManagement
{
    public class ForceAdviceService : ForceAdviceService<ForceAdviceReq, ForceAdviceRes>
    {
    }
    public class ForceAdviceService<T, R> : TransformOperationBase<T, R> where T : ForceAdviceReq, new()
                                                                         where R : ForceAdviceRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Step 1: Send request to cube PWMS
            var cpmRequest = new PWMSForceAdviceReq();
            cpmRequest.OriginalTransactionId = requestParameter.OriginalTransactionId;
            cpmRequest.AdviceId = requestParameter.AdviceId;
            cpmRequest.Amount = requestParameter.Amount;
            cpmRequest.ConvenienceFee = requestParameter.ConvenienceFee;
            cpmRequest.Tips = requestParameter.Tips;
            // The numeric type id is cast to PWMSTranastionTypes and sent as the member's name; an
            // id with no matching member turns into its digits, so 7 would become "7".
            cpmRequest.TransactionType = ((PWMSTranastionTypes)requestParameter.TransactionTypeID.Value).ToString();
            cpmRequest.ReceiverMerchantId = requestParameter.ReceiverMerchantId;
            cpmRequest.SenderMerchantId = requestParameter.SenderMerchantId;
            cpmRequest.ReceiverName = requestParameter.ReceiverName;
            cpmRequest.QRcode = requestParameter.QRcode;
            // The signed text holds only the TransactionID pair, so the original transaction id
            // must be assigned above before the hash is computed.
            var data = new Dictionary<string, string>() { { SecureHashKeys.TransactionID.ToString(), cpmRequest.OriginalTransactionId } };
            string stringToSign = SecureHashGenerator.ComposeData(data);
            cpmRequest.SecureHash = SecureHash.GenerateSecureHash(stringToSign, CubePwmsSecretKey);
            var pwmsIntegrationResponse = PWMSCommunicator.Instance.SendRequest<PWMSForceAdviceRes>(cpmRequest,
                PWMSCommunicatorActions.ForceAdvice);
            // A null reply is treated as the host being unreachable; an unsuccessful reply
            // rethrows the host's message as a business error.
            if (pwmsIntegrationResponse == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.ServerConnectionError);
            }
            else if (!pwmsIntegrationResponse.Success)
            {
                throw new SOLRANEXBusinessException(pwmsIntegrationResponse.Message);
            }
        }
    }
}
