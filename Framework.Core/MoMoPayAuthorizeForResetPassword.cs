/*
 * Completes a pending MoMoPay callback request whose stored row is still in the initiated state.
 * It exchanges the auth request id for an access token, uses that token to fetch user info from
 * the same host, and saves the info with a new status on the callback row. After saving, the
 * caller is either redirected to the supplied callback URL or notified through a push token. A
 * failed check or host reply ends quietly with an empty response and leaves the row unchanged.
 */
using Common.Constants;
using Framework.Core;
using Common.Exceptions;
using Framework.Interfaces;
using Common.Message.CubeMessages;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Adapters;
using Common.Message.MoMoPayManagement;
using Common.DbPropertyLayer;

using System.Net;
using System.Web;
using Framework.Definitions.Exceptions;
using SOLRANEX.Utilities;
using SOLRANEX.DBHelper;
using Framework.Interfaces.Validations;
using SOLRANEX.Security;
using System.Transactions;
using Framework.Manager;
using Common.Message.MoMoPayManagement.CallBack;
using Common.Message.IntegrationMessages.MOMOPay;
using Common.Message.IntegrationMessages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Mime;
using SOLRANEX.HostsCommunicatorEngine.MOMOPay.Tahweel;

namespace Framework.Core
{
    /// <summary>
    /// Binds GetMoMoPayResetPassword to its concrete request and response types.
    /// </summary>
    public class MoMoPayAuthorizeForResetPassword : GetMoMoPayResetPassword<GetMoMoPayResetPasswordReq, GetMoMoPayResetPasswordRes>
    {

    }

    public class GetMoMoPayResetPassword<T, R> : SOLRANEXOperationBase<T, R>
       where T : GetMoMoPayResetPasswordReq, new()
       where R : GetMoMoPayResetPasswordRes, new()
    {
        public override R ExecuteOperation(T requestParameter)
        {
            R response = new R();
            // Loaded by the request Id; a missing row or any status other than RequestInitiated
            // makes the call do nothing.
            var CallBackRequestReq = SOLRANEX.DBHelper.MomoPayCallBackRequestDBHelper.GetMomoPayCallBackRequest(requestParameter.Id);

            if (CallBackRequestReq != null && CallBackRequestReq.CallBackStatus == MoMoPayConstants.RequestInitiated)
            {
                // Both host calls below go to this host, resolved by the HostId in the request.
                SOLRANEX.HostsCommunicatorEngine.HostsCommunicatorWithVariables host = MWServer.Instance.HostsFactory.GetHost(requestParameter.HostId);

                if (host != null)
                {
                    // First call: requests an access token for the mobile number and the
                    // auth_req_id the host issued earlier.
                    var mOMOPayConfigurations = new MOMOPayConfigurations
                    {
                        TransactionType = Common.Constants.MOMOPayConstants.MOMOPayTransactionType.GetAccessToken
                       ,
                        MerchantLoginValue = requestParameter.MobileNumber
                       ,
                        BcAuthRefId = requestParameter.auth_req_id
                    };

                    var response2 = host.SendMessage(null, mOMOPayConfigurations);

                    if (response2 != null)
                    {
                        var MOMOPayExternalRes = (Common.Message.IntegrationMessages.MOMOPay.MOMOPayExternalRes)response2;
                        // Only an HTTP 200 reply with a non-blank body is parsed; anything else
                        // ends the flow without error.
                        if (MOMOPayExternalRes != null && MOMOPayExternalRes.ResponseCode == System.Net.HttpStatusCode.OK && !string.IsNullOrWhiteSpace(MOMOPayExternalRes.ResponseStr))
                        {
                            var json = Newtonsoft.Json.JsonConvert.DeserializeObject<oAuthTokenRes>(MOMOPayExternalRes.ResponseStr);
                            if (json != null && !string.IsNullOrWhiteSpace(json.access_token))
                            {
                                // Second call: the access token alone authorises the user info
                                // request.
                                mOMOPayConfigurations = new MOMOPayConfigurations
                                {
                                    TransactionType = Common.Constants.MOMOPayConstants.MOMOPayTransactionType.GetUserInfo,
                                    MerchantToken = json.access_token
                                };

                                var response3 = host.SendMessage(null, mOMOPayConfigurations);
                                if (response3 != null)
                                {
                                    MOMOPayExternalRes = (Common.Message.IntegrationMessages.MOMOPay.MOMOPayExternalRes)response3;
                                    if (MOMOPayExternalRes != null && MOMOPayExternalRes.ResponseCode == System.Net.HttpStatusCode.OK && !string.IsNullOrWhiteSpace(MOMOPayExternalRes.ResponseStr))
                                    {
                                        // The row gets status 4 only after both calls succeed; the
                                        // status check at the top decides whether a later call
                                        // with this Id runs the exchange again.
                                        CallBackRequestReq.CallBackStatus = 4;

                                        // The user info body is kept on the row exactly as the
                                        // host returned it.
                                        CallBackRequestReq.ResponseStr = MOMOPayExternalRes.ResponseStr;

                                        SOLRANEX.DBHelper.MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(CallBackRequestReq);


                                        // A callback URL takes precedence; the push notification
                                        // is sent only when no URL is given.
                                        if (!string.IsNullOrWhiteSpace(requestParameter.CallBackURL))
                                        {

                                            // Redirects the current ASP.NET response, so this
                                            // branch needs an active HTTP context.
                                            HttpContext.Current.Response.Redirect(requestParameter.CallBackURL);
                                            return response;

                                        }
                                        else if (!string.IsNullOrWhiteSpace(requestParameter.FBToken))
                                        {
                                            PushNotificationManager.Notify(requestParameter.FBToken);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return response;
        }
    }
}
