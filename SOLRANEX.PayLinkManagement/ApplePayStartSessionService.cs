using System.Linq;
using System.Net;
using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using Common.Message.IntegrationMessages;
using Common.Message.IntegrationMessages.ApplePay;
using Framework.Core;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// Apple Pay's merchant validation for the pay-link page: Apple Pay's session service (the host of the format TXN_ApplePay_API)
    /// is asked, at the validation URL that Apple Pay JS gave the page, for a merchant session of the merchant's Apple Pay account
    /// (its merchant identifier, its name, the page's domain); its answer goes back to the page as it came
    /// </summary>
    public class ApplePayStartSessionService : PayLinkOperationBase<ApplePayStartSessionReq, ApplePayStartSessionRes>
    {
        protected override void CheckRequiredFields(ApplePayStartSessionReq requestParameter)
        {
            if (string.IsNullOrWhiteSpace(requestParameter.ValidationURL))
                errors.Add(nameof(requestParameter.ValidationURL));
            if (string.IsNullOrWhiteSpace(requestParameter.DomainName))
                errors.Add(nameof(requestParameter.DomainName));
        }

        protected override void ExecuteInternal(ApplePayStartSessionReq requestParameter, ApplePayStartSessionRes responseParameter)
        {
            var account = requestBankConfiguration.IsApplePay && requestMerchant.ApplePayAccountId.HasValue
                ? ApplePayAccountDBHelper.GetApplePayAccount(requestMerchant.ApplePayAccountId.Value) : null;
            if (account == null || string.IsNullOrWhiteSpace(account.InternalMerchantIdentifier))
            {
                throw new SOLRANEXBusinessException(MwServerConstants.ApplePayNotEnabled);
            }
            var host = MWServer.Instance.HostsFactory.HostsList.FirstOrDefault(h => h.MessageFormat == MessageFormat.TXN_ApplePay_API);
            if (host == null)
            {
                throw new SOLRANEXSystemException(MwServerConstants.HostNotExist);
            }
            var session = new StartSessionReq
            {
                ApplePayTransactionType = ApplePayConstants.TrasnactionType.StartSession,
                ValidationURL = requestParameter.ValidationURL,
                merchantIdentifier = account.InternalMerchantIdentifier,
                displayName = requestMerchant.MerchantName,
                initiative = "web",
                initiativeContext = requestParameter.DomainName
            };
            ExternalRequest = JsonConvert.SerializeObject(session);
            var answer = host.SendMessage(session, new ApplePayConfigurations { ApplePayTransactionType = ApplePayConstants.TrasnactionType.StartSession }) as SharedRes;
            ExternalResponse = answer?.ResponseStr;
            if (answer == null || answer.ResponseCode != HttpStatusCode.OK || string.IsNullOrWhiteSpace(answer.ResponseStr))
            {
                throw new SOLRANEXBusinessException(answer?.ResponseStr ?? MwServerConstants.ServerConnectionError);
            }
            responseParameter.MerchantSession = answer.ResponseStr;
            responseParameter.Success = true;
        }
    }
}
