/*
 * Starts a MoMo Pay merchant authorization and later reads back its outcome. Ask sends the
 * authentication request to the bank's MoMo Pay host under a new Guid. On a success action code it
 * saves the request row and queues the same Guid in MoMoPayCallBackManager.PendingRequests,
 * carrying the auth_req_id the host returned. After the callback is handled, Authorized loads the
 * row by that Guid and accepts it only if its type, its status and the number in its response text
 * all match.
 */
using System;
using System.Linq;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.CubeMessages;
using Framework.Manager;
using SOLRANEX.Adapters;
using SOLRANEX.DBHelper;
using SOLRANEX.HostsCommunicatorEngine;

namespace Framework.Core
{
    /// <summary>
    /// Asks MoMo Pay to have the merchant authorize a request (bc-authorize), as MoMoPayAuthorizeMerchantForRefund asks it: the request
    /// waits (MomoPayCallBackRequest, MoMoPayCallBackManager.PendingRequests) for MoMo Pay's callback, which names its auth_req_id
    /// </summary>
    public static class MoMoPayAuthorization
    {
        /// <summary>
        /// The id of the request that waits for the callback
        /// </summary>
        public static Guid Ask(Merchant merchant, string mobileNumber, MOMOPayConstants.MOMOPayCallBackType callBackType, string baseUrl, string callBackUrl, string fbToken)
        {
            // Only the first host that has the MOMOPay format and the merchant's bank is used;
            // when there is none, nothing is sent or saved.
            HostsCommunicator host = MWServer.Instance.HostsFactory.HostsList.FirstOrDefault(s => s.MessageFormat == MessageFormat.MOMOPay && s.BankId == merchant.BankId);
            if (host == null)
            {
                throw new SOLRANEXException(MwServerConstants.HostNotExist);
            }
            // One Guid serves as the host request reference, the saved row's key, the pending
            // entry's key and the returned id.
            var id = Guid.NewGuid();
            var answer = host.SendMessage(null, new MOMOPayConfigurations
            {
                TransactionType = MOMOPayConstants.MOMOPayTransactionType.GenerateAuthenticationForCallBackRequest,
                RequestReferenceId = id.ToString(),
                MerchantLoginValue = mobileNumber,
                BaseURL = baseUrl
            });
            if (answer == null)
            {
                throw new SOLRANEXException(MwServerConstants.AuthorizationError);
            }
            var authorization = new ExecuteTransactionRes();
            MessagesAdapter.CreateAdapter(host.MessageType, host.MessageFormat).ConvertFromExternalResponse(answer, authorization);
            // Any action code other than the success code ends here, before anything is saved,
            // with the host's message when it gave one.
            if (authorization.ActionCode != MiGSConstants.SuccessActionCode)
            {
                throw new SOLRANEXBusinessException(authorization.Message ?? MwServerConstants.AuthorizationError);
            }
            MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(new MomoPayCallBackRequest
            {
                IdGuid = id,
                CallBackType = (int)callBackType,
                CallBackStatus = MOMOPayConstants.RequestInitiated,
                MobileNumber = mobileNumber,
                MerchantRefId = merchant.MerchantRefId,
                HostRefId = host.HostRefId,
                AuthReqId = authorization.UniqueReferenceNumber,
                BaseURL = baseUrl,
                CallBackURL = callBackUrl
            });
            // The pending entry repeats the row's fields and adds the FBToken. For the
            // authorization types, a check before MoMo Pay calls back only re-queues the entry,
            // and the first check is five minutes ahead. SetIsReturnCallBack matches a callback's
            // auth_req_id to AuthReqId and checks the entry at once.
            MoMoPayCallBackManager.PendingRequests.TryAdd(id, new PendingRequest
            {
                RunTime = DateTime.Now.AddMinutes(5),
                CallBackType = (int)callBackType,
                CallBackStatus = MOMOPayConstants.RequestInitiated,
                AuthReqId = authorization.UniqueReferenceNumber,
                MobileNumber = mobileNumber,
                HostId = host.HostID,
                MerchantRefId = merchant.MerchantRefId,
                BaseURL = baseUrl,
                CallBackURL = callBackUrl,
                FBToken = fbToken
            });
            return id;
        }

        /// <summary>
        /// The request that MoMo Pay's callback (handled by its operation) left in the status asked for: its type's, for the number
        /// that MoMo Pay's user information (the callback's token) names
        /// </summary>
        public static MomoPayCallBackRequest Authorized(string referenceId, MOMOPayConstants.MOMOPayCallBackType callBackType, MOMOPayConstants.MOMOPayCallBackStatus status)
        {
            Guid id;
            // A reference that is not a Guid is treated like a missing row and gives the same
            // error.
            var request = Guid.TryParse(referenceId, out id) ? MomoPayCallBackRequestDBHelper.GetMomoPayCallBackRequest(id) : null;
            // A wrong type or status, or blank response text, fails with the same message.
            if (request == null || request.CallBackType != (int)callBackType || request.CallBackStatus != (int)status || string.IsNullOrWhiteSpace(request.ResponseStr))
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidMomoPayData);
            }
            var user = Newtonsoft.Json.Linq.JObject.Parse(request.ResponseStr);
            // The number is taken from phone_number, else from sub, and must equal the stored
            // number exactly; with neither key the value is null and the check fails.
            if ((string)(user["phone_number"] ?? user["sub"]) != request.MobileNumber)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidMomoPayData);
            }
            return request;
        }
    }
}
