/*
 * Removes a mobile number's registration under a Tahweel scheme on the PWMS host. After the mobile
 * number, bank id and scheme id are validated, the scheme is loaded from the database. Its scheme
 * and Tahweel bank ids are combined with the caller's bank id, mobile number and channel id into
 * an UnRegisterMobileReq. The request is signed over the mobile number and channel id and sent
 * through the shared PWMSCommunicator. A missing or failed reply becomes a business exception, and
 * the response object is left untouched.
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
    public class UnregisterMobileService : UnregisterMobileService<UnregisterMobileReq, UnregisterMobileRes>
    {
    }
    public class UnregisterMobileService<T, R> : TransformOperationBase<T, R> where T : UnregisterMobileReq, new()
                                                                               where R : UnregisterMobileRes, new()
    {
        protected override void ValidateRequest(T requestParameter)
        {
            // With a nullable BankId, a null value makes the lifted <= comparison false, so it
            // passes; the negated scheme check instead fails for any value not greater than zero,
            // null included.
            if (string.IsNullOrWhiteSpace(requestParameter.MobileNumber)
                || requestParameter.BankId <= 0
                || !(requestParameter.TahweelSchemeId > 0))
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Step 0: Get Tahweel Scheme
            TahweelScheme scheme = TahweelSchemeDBHelper.GetTahweelScheme(requestParameter.TahweelSchemeId);

            // Step 1: Prepare cube PWMS integrational request
            UnRegisterMobileReq pwmsIntegrationRequest = new UnRegisterMobileReq()
            {
                TahweelSchemeID = scheme.TahweelSchemeId,
                TahweelBankId = scheme.TahweelBankId,
                CubeBankId = requestParameter.BankId.GetValueOrDefault(),
                MobileNumber = requestParameter.MobileNumber,
                ChannelId = CubePwmsChannelId
            };

            //calculate secure hash value
            var data = new Dictionary<string, string>()
            {
                { SecureHashKeys.MobileNo.ToString(), pwmsIntegrationRequest.MobileNumber },
                { SecureHashKeys.Channel2.ToString(), pwmsIntegrationRequest.ChannelId.ToString() }
            };
            // The mobile number and channel id, keyed MobileNo and Channel2, both feed the signed
            // text.
            string stringToSign = SecureHashGenerator.ComposeData(data);
            pwmsIntegrationRequest.SecureHash = SecureHash.GenerateSecureHash(stringToSign, CubePwmsSecretKey);

            //Step 2: Send request to cube PWMS
            var pwmsIntegrationResponse = PWMSCommunicator.Instance.SendRequest<UnRegisterMobileRes>(pwmsIntegrationRequest,
                PWMSCommunicatorActions.UnRegisterMobile);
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
