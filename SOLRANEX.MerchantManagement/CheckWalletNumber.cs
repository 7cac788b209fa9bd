/*
 * Checks that a mobile number has no existing wallet by sending a signed account inquiry to PWMS.
 * The inquiry is signed with a secure hash over the mobile number and channel id. Success here
 * means no exception is thrown: nothing is written to the response. Any failed call, or a found
 * wallet, raises a business exception instead.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.IntegrationMessages.PWMS;
using Common.Message.MerchantMessages;
using Framework.Core;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Security;
using SOLRANEX.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace SOLRANEX.MerchantManagement
{
    public class CheckWalletNumber : CheckWalletNumber<CheckWalletNumberReq, CheckWalletNumberRes>
    {

    }

    public class CheckWalletNumber<T, R> : TransformOperationBase<T, R> where T : CheckWalletNumberReq, new() where R : CheckWalletNumberRes, new()
    {
        #region Protected Methods

        /// <summary>
        /// A blank number raises a system exception rather than a business one.
        /// </summary>
        protected override void ValidateRequest(T requestParameter)
        {
            if (string.IsNullOrWhiteSpace(requestParameter.MobileNumber))
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }
        }

        /// <summary>
        /// Execute request on Cube
        /// </summary>
        /// <param name="requestParameter">Request that created from caller method</param>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            AccountInqReq accountReq = new AccountInqReq()
            {
                MobileNumber = requestParameter.MobileNumber,
                ChannelId = CubePwmsChannelId
            };
            // Only the mobile number and channel id go into the hash. These values must match the
            // fields sent in accountReq, or the hash will not correspond to the request.
            var dictionary = new Dictionary<string, string>
            {
                { Common.Constants.SecureHashKeys.MobileNumber.ToString(), accountReq.MobileNumber },
                { Common.Constants.SecureHashKeys.ChannelID.ToString(), accountReq.ChannelId.ToString() }
            };

            string data = SecureHashGenerator.ComposeData(dictionary);
            accountReq.SecureHash = SecureHash.GenerateSecureHash(data, CubePwmsSecretKey);


            AccountInqRes accountRes = PWMSCommunicator.Instance.SendRequest<AccountInqRes>(accountReq, PWMSCommunicatorActions.AccountInquiry, CUBELang.none);

            // A null response and an unsuccessful one are reported the same way, as
            // CheckWalletNumberError.
            if (accountRes == null || !accountRes.Success)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.CheckWalletNumberError);
            }

            // A positive Id means a wallet already exists for this number, so the number is
            // reported as not available. An Id of zero or less lets the call complete normally.
            if (accountRes.Id > 0)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.MobileNumberNotAvailable);
            }
        }

        #endregion
    }
}
