/*
 * Forwards a deposit from a sender mobile number to a receiver mobile number to the PWMS host, and
 * returns the host's transaction id. The request is checked for both numbers and mapped onto a
 * DepositExReq stamped with the channel id. It is then signed with a secure hash and sent through
 * the shared PWMSCommunicator instance. TxnId is copied to the response only when the host reports
 * success.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.IntegrationMessages.PWMS;
using Common.Message.TahweelMessages;
using Framework.Core;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using System.Collections.Generic;

namespace SOLRANEX.TahweelManagement
{
    /// <summary>
    /// Closed form that binds the generic service to the concrete deposit messages.
    /// </summary>
    public class DepositService : DepositService<DepositReq, DepositRes>
    {
    }
    public class DepositService<T, R> : TransformOperationBase<T, R> where T : DepositReq, new()
                                                                     where R : DepositRes, new()
    {
        protected override void ValidateRequest(T requestParameter)
        {
            // Blank or whitespace-only numbers are rejected as an invalid request.
            if (string.IsNullOrWhiteSpace(requestParameter.SenderMobileNumber)
                || string.IsNullOrWhiteSpace(requestParameter.ReceiverMobileNumber))
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Step 1: Prepare cube PWMS integrational request
            DepositExReq pwmsIntegrationRequest = new DepositExReq()
            {
                From = requestParameter.SenderMobileNumber,
                To = requestParameter.ReceiverMobileNumber,
                Amount = requestParameter.Amount,
                ChannelId = CubePwmsChannelId
            };

            //calculate secure hash value
            var data = new Dictionary<string, string>() { { SecureHashKeys.Channel2.ToString(), pwmsIntegrationRequest.ChannelId.ToString() } };
            // The signed text is built from a single pair, the Channel2 key mapped to the channel
            // id, and is hashed with the PWMS secret key.
            string stringToSign = SecureHashGenerator.ComposeData(data);
            pwmsIntegrationRequest.SecureHash = SecureHash.GenerateSecureHash(stringToSign, CubePwmsSecretKey);

            //Step 2: Send request to cube PWMS
            var pwmsIntegrationResponse = PWMSCommunicator.Instance.SendRequest<DepositExRes>(pwmsIntegrationRequest,
                PWMSCommunicatorActions.Deposit_EX);
            // A null reply is reported as a connection error, and a reply with Success false
            // surfaces the host's own message; both throw before TxnId is set.
            if (pwmsIntegrationResponse == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.ServerConnectionError);
            }
            else if (!pwmsIntegrationResponse.Success)
            {
                throw new SOLRANEXBusinessException(pwmsIntegrationResponse.Message);
            }
            responseParameter.TxnId = pwmsIntegrationResponse.TxnId;
        }
    }
}
