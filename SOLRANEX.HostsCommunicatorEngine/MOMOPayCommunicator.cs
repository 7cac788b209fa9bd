/*
 * Sends MoMo payment API calls over HTTP and hands the raw status and body back to callers. The
 * SendMessage overload that takes configuration picks an endpoint path for each transaction type.
 * When the type needs it, that overload first gets a bearer token through SetAPIToken. It then
 * passes the serialized message to RequestToMOMOPay, which sets headers, authorization and body
 * for the type and sends one request. SetAPIToken runs a fixed chain: create an API user, then an
 * API key for that user, then a token signed with both; it keeps each result in instance members
 * so later runs skip steps already done.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.IntegrationMessages;
using Common.Message.IntegrationMessages.MOMOPay;
using Framework.Manager;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Web;
using static Common.Constants.MOMOPayConstants;

namespace SOLRANEX.HostsCommunicatorEngine
{
    /// <summary>
    /// The credential members (APIUserId, APIUserPassword, APIReferenceId, APIKey, MoMoPayAPIToken)
    /// are instance state. SetAPIToken fills them and SendMessage can overwrite them from
    /// configuration, so every call made through one instance reads and changes the same values.
    /// </summary>
    public class MOMOPayCommunicator : HostsCommunicatorWithVariables
    {
        /// <summary>
        /// Static, so one map is shared by every instance of the class; it is read by merchant
        /// reference id in RequestToMOMOPay.
        /// </summary>
        public static ConcurrentDictionary<string, string> MerchantsTokens;
        /// <summary>
        /// Nothing to open here: RequestToMOMOPay creates and disposes its own HttpClient for each
        /// request.
        /// </summary>
        public override bool Connect()
        {
            return true;
        }

        public override bool Disconnect()
        {
            return true;
        }

        public string GetURLBase
        {
            get
            {
                // With no current HttpContext every part is null, and concatenating nulls gives
                // empty strings, so the result is just "://".
                return HttpContext.Current?.Request?.Url?.Scheme + "://" + HttpContext.Current?.Request?.Url?.Authority + HttpContext.Current?.Request?.ApplicationPath;
            }
        }

        public override ExternalResponseBase SendMessage(ExternalRequestBase Message)
        {
            throw new NotImplementedException();
        }

        public override ExternalUPGResponseBase SendMessage(ExternalUPGRequestBase Message)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Runs only while MoMoPayAPIToken is blank. Each step that already has a stored value is
        /// skipped, so after one full run only the token request is repeated. Any non-success
        /// status throws a SOLRANEXException and leaves the token blank.
        /// </summary>
        private void SetAPIToken()
        {
            if (string.IsNullOrWhiteSpace(MoMoPayAPIToken))
            {
                string URL = string.Empty;

                if (string.IsNullOrWhiteSpace(APIUserId))
                {
                    URL = ServerIP.Trim('/') + MOMOPayConstants.CreateAPIUserURL;
                    // The new GUID is sent as X-Reference-Id for CreateUser in RequestToMOMOPay.
                    // It becomes APIUserId only after the user is created.
                    APIReferenceId = Guid.NewGuid().ToString();
                    /* Create User */
                    String reqString = JsonConvert.SerializeObject(new { providerCallbackHost = GetURLBase + MOMOPayConstants.ProviderCallBackURL + APIReferenceId });
                    // The callback host sent in the body is GetURLBase plus ProviderCallBackURL
                    // plus the new reference id.
                    HttpResponseMessage responseMessage = RequestToMOMOPay(reqString, URL, new MOMOPayConfigurations { TransactionType = MOMOPayTransactionType.CreateUser });
                    // A null response means RequestToMOMOPay caught and logged an exception. Only
                    // 201 Created counts as success.
                    if (responseMessage == null || responseMessage.StatusCode != HttpStatusCode.Created)
                    {
                        throw new SOLRANEXException(MwServerConstants.CreateAPIUserError);
                    }
                    else
                    {
                        APIUserId = APIReferenceId;
                    }
                }
                else
                {
                    // An existing user id becomes the reference id used in the key URL and in the
                    // Basic credentials below.
                    APIReferenceId = APIUserId;
                }

                if (string.IsNullOrWhiteSpace(APIUserPassword))
                {
                    URL = ServerIP.Trim('/') + MOMOPayConstants.CreateAPIUserURL + "/" + APIReferenceId + "/apikey";
                    // A null body makes RequestToMOMOPay send the POST with no content.
                    HttpResponseMessage responseMessage = RequestToMOMOPay(null, URL, new MOMOPayConfigurations { TransactionType = MOMOPayTransactionType.CreateKey });
                    if (responseMessage == null || responseMessage.StatusCode != HttpStatusCode.Created)
                    {
                        throw new SOLRANEXException(MwServerConstants.CreateAPIKeyError);
                    }
                    else
                    {
                        string jsonvalue = responseMessage.Content.ReadAsStringAsync().Result;

                        GenerateAPIKeyRes generateAPIKeyResponse = JsonConvert.DeserializeObject<GenerateAPIKeyRes>(jsonvalue);

                        // If the body deserializes to null, APIKey becomes null. The Basic
                        // credentials for the token are then built from the user id and an empty
                        // key.
                        APIKey = generateAPIKeyResponse?.APIKey;

                        // Storing the key as APIUserPassword makes later runs reuse it instead of
                        // creating another key.
                        APIUserPassword = APIKey;
                    }
                }
                else
                {
                    APIKey = APIUserPassword;
                }

                URL = ServerIP.Trim('/') + MOMOPayConstants.GenerateTokenURL;
                // GenerateToken is one of the Basic-auth types. For example, APIReferenceId "u"
                // and APIKey "k" give "u:k", which is sent as "Basic dTpr".
                HttpResponseMessage tokenResponseMessage = RequestToMOMOPay(null, URL, new MOMOPayConfigurations { TransactionType = MOMOPayTransactionType.GenerateToken });
                if (tokenResponseMessage == null || tokenResponseMessage.StatusCode != HttpStatusCode.OK)
                {
                    throw new SOLRANEXException(MwServerConstants.AuthorizationError);
                }
                else
                {
                    string jsonvalue = tokenResponseMessage.Content.ReadAsStringAsync().Result;
                    if (jsonvalue == null)
                    {
                        throw new SOLRANEXException(MwServerConstants.AuthorizationError);
                    }
                    else
                    {
                        GenerateTokenRes getTokenResponse = JsonConvert.DeserializeObject<GenerateTokenRes>(jsonvalue);

                        // A missing access_token leaves the token null. The next call that needs a
                        // token then repeats this method.
                        MoMoPayAPIToken = getTokenResponse?.access_token;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the endpoint URL, makes sure a token exists for token-protected types, sends the
        /// message, and on a 401 retries once with a fresh token. It returns null if no response
        /// was obtained.
        /// </summary>
        public override ExternalResponseBase SendMessage(ExternalRequestBase Message, AdditionalConfigurations additionalConfigurations)
        {
            bool requireMoMoPayAcessToken = false;
            // A configuration of any other type throws InvalidCastException here. A null
            // configuration fails on the TransactionType read below.
            MOMOPayConfigurations momoPayConfigurations = (MOMOPayConfigurations)additionalConfigurations;
            HttpResponseMessage responseMessage = null;
            // For a type that matches no branch, the request goes to the bare ServerIP with its
            // trailing slashes trimmed.
            string URL = ServerIP.Trim('/');
            if (momoPayConfigurations.TransactionType == MOMOPayTransactionType.CreateBCAuth)
            {
                URL += MOMOPayConstants.BCAuthorizeURL;
                requireMoMoPayAcessToken = true;
            }
            else if (momoPayConfigurations.TransactionType == MOMOPayTransactionType.GenerateOAuth2Token)
            {
                URL += MOMOPayConstants.oauth2Token;
                // RequestToMOMOPay builds the Basic header from APIReferenceId and APIKey, so the
                // stored user credentials are copied into them first.
                APIReferenceId = APIUserId;
                APIKey = APIUserPassword;
            }
            else if (momoPayConfigurations.TransactionType == MOMOPayTransactionType.oauth2V1Userinfo)
            {
                URL += MOMOPayConstants.oauth2V1Userinfo;
            }
            else if (momoPayConfigurations.TransactionType == MOMOPayTransactionType.PayoutRequest)
            {
                requireMoMoPayAcessToken = true;
                URL += MOMOPayConstants.R2PURL;
            }
            else if (momoPayConfigurations.TransactionType == MOMOPayTransactionType.GetPayoutStatus)
            {
                requireMoMoPayAcessToken = true;
                URL += MOMOPayConstants.R2PURL + "/" + momoPayConfigurations.RequestReferenceId;
                // Non-blank overrides replace the instance credentials and remain for later calls.
                // A token already cached is not cleared by the override.
                if (!string.IsNullOrWhiteSpace(momoPayConfigurations.MomoPayApiUser))
                {
                    APIUserId = momoPayConfigurations.MomoPayApiUser;
                }
                if (!string.IsNullOrWhiteSpace(momoPayConfigurations.MomoPayApiPassword))
                {
                    APIUserPassword = momoPayConfigurations.MomoPayApiPassword;
                }
            }
            else if (momoPayConfigurations.TransactionType == MOMOPayTransactionType.PayoutTransferRequest)
            {
                requireMoMoPayAcessToken = true;
                URL += MOMOPayConstants.TransferURL;
            }
            else if (momoPayConfigurations.TransactionType == MOMOPayTransactionType.GetPayoutTransferStatus)
            {
                requireMoMoPayAcessToken = true;
                URL += MOMOPayConstants.TransferStatusURL + "/" + momoPayConfigurations.RequestReferenceId;
                if (!string.IsNullOrWhiteSpace(momoPayConfigurations.MomoPayApiUser))
                {
                    APIUserId = momoPayConfigurations.MomoPayApiUser;
                }
                if (!string.IsNullOrWhiteSpace(momoPayConfigurations.MomoPayApiPassword))
                {
                    APIUserPassword = momoPayConfigurations.MomoPayApiPassword;
                }
            }
            else if (momoPayConfigurations.TransactionType == MOMOPayTransactionType.RefundRequest)
            {
                URL += MOMOPayConstants.RefundURL;
            }
            else if (momoPayConfigurations.TransactionType == MOMOPayTransactionType.GetRefundStatus)
            {
                if (!string.IsNullOrWhiteSpace(momoPayConfigurations.MomoPayApiUser))
                {
                    APIUserId = momoPayConfigurations.MomoPayApiUser;
                }
                if (!string.IsNullOrWhiteSpace(momoPayConfigurations.MomoPayApiPassword))
                {
                    APIUserPassword = momoPayConfigurations.MomoPayApiPassword;
                }
                URL += MOMOPayConstants.RefundStatusURL + "/" + momoPayConfigurations.RequestReferenceId;
            }

            // The token is fetched lazily, and only for types that set the flag. Other types rely
            // on a merchant token or on Basic credentials instead.
            if (requireMoMoPayAcessToken && string.IsNullOrWhiteSpace(MoMoPayAPIToken))
            {
                SetAPIToken();
            }
            // The message is serialized for every type. RequestToMOMOPay attaches it as a body
            // only for the types that send one.
            responseMessage = RequestToMOMOPay(JsonConvert.SerializeObject(Message), URL, momoPayConfigurations);
            if (responseMessage != null)
            {
                // Only one retry happens: the cached token is dropped, rebuilt, and the same
                // request is sent again. A second 401 is returned to the caller as it is.
                if (requireMoMoPayAcessToken && responseMessage.StatusCode == HttpStatusCode.Unauthorized)
                {
                    MoMoPayAPIToken = null;
                    SetAPIToken();
                    responseMessage = RequestToMOMOPay(JsonConvert.SerializeObject(Message), URL, momoPayConfigurations);
                }

                // Checked again because the retry may itself fail and return null.
                if (responseMessage != null)
                {
                    string jsonvalue = responseMessage.Content.ReadAsStringAsync().Result;
                    // The caller receives the raw body and status together with the transaction
                    // type and URL, and must interpret the body itself.
                    return new MOMOPayExternalRes
                    {
                        ResponseStr = jsonvalue,
                        ResponseCode = responseMessage.StatusCode,
                        MoMoPayTxnTypeId = momoPayConfigurations.TransactionType,
                        URL = URL
                    };
                }
            }

            // Reached when the first send produced no response.
            return null;
        }

        /// <summary>
        /// Sends one request and returns its response. It returns null when sending throws, because
        /// the exception is logged and not rethrown. Headers and method depend on the transaction
        /// type through four branches: collection calls, transfer calls, refund calls and
        /// everything else.
        /// </summary>
        private HttpResponseMessage RequestToMOMOPay(String req, String url, MOMOPayConfigurations momoPayConfigurations)
        {
            HttpResponseMessage responseMessage = null;
            // OR-ing in TLS 1.2 adds it to the protocols already enabled without removing them.
            // The setting applies to the whole process.
            ServicePointManager.SecurityProtocol = ServicePointManager.SecurityProtocol | SecurityProtocolType.Tls12;
            // A new handler and client are created for each call and disposed when the call
            // returns.
            using (HttpClientHandler httpClientHandler = new HttpClientHandler())
            {
                using (HttpClient httpClient = new HttpClient(httpClientHandler))
                {
                    HttpRequestMessage requestMessage = new HttpRequestMessage();
                    requestMessage.RequestUri = new Uri(url);
                    // These three types take the collection subscription key and the target
                    // environment. The method and auth for each are set in the inner branches.
                    if (momoPayConfigurations.TransactionType == MOMOPayTransactionType.oauth2V1Userinfo
                        || momoPayConfigurations.TransactionType == MOMOPayTransactionType.PayoutRequest
                        || momoPayConfigurations.TransactionType == MOMOPayTransactionType.GetPayoutStatus)
                    {
                        requestMessage.Headers.Add("Ocp-Apim-Subscription-Key", MomoPayCollectionPrimaryKey);
                        requestMessage.Headers.Add("X-Target-Environment", MoMoPayTargetEnvironment);

                        if (momoPayConfigurations.TransactionType == MOMOPayTransactionType.CreateBCAuth)
                        {
                            httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", MoMoPayAPIToken);
                            if (!string.IsNullOrWhiteSpace(MomoPayRemittancesPrimaryKey))
                            {
                                requestMessage.Headers.Add("X-Callback-Url", MomoPayRemittancesPrimaryKey.TrimEnd('/') + MOMOPayConstants.ProviderCallBackURL + momoPayConfigurations.RequestReferenceId);
                            }
                            else
                            {
                                if (HttpContext.Current == null)
                                {
                                    requestMessage.Headers.Add("X-Callback-Url", GetURLBase + MOMOPayConstants.ProviderCallBackURL + momoPayConfigurations.RequestReferenceId);
                                }
                                else
                                {
                                    requestMessage.Headers.Add("X-Callback-Url", momoPayConfigurations.BaseURL + MOMOPayConstants.ProviderCallBackURL + momoPayConfigurations.RequestReferenceId);
                                }
                            }
                            requestMessage.Content = new FormUrlEncodedContent(
                                new[]
                                {
                                    new KeyValuePair<string, string>("login_hint", ("ID:" + momoPayConfigurations.MerchantLoginValue + "/MSISDN")),
                                    new KeyValuePair<string, string>("scope", "profile"),
                                    new KeyValuePair<string, string>("access_type","online")
                                });
                            requestMessage.Method = HttpMethod.Post;
                        }
                        else if (momoPayConfigurations.TransactionType == MOMOPayTransactionType.GenerateOAuth2Token)
                        {
                            byte[] byteArray = Encoding.ASCII.GetBytes(APIReferenceId + ":" + APIKey);
                            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(byteArray));

                            requestMessage.Content =
                                new FormUrlEncodedContent(new[]
                                {
                                    new KeyValuePair<string, string>("grant_type", "urn:openid:params:grant-type:ciba"),
                                    new KeyValuePair<string, string>("auth_req_id", momoPayConfigurations.BcAuthRefId)
                                });
                            requestMessage.Method = HttpMethod.Post;
                        }
                        else if (momoPayConfigurations.TransactionType == MOMOPayTransactionType.oauth2V1Userinfo)
                        {
                            // The user-info call authenticates with the merchant token passed in
                            // the configuration, not with the API token.
                            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", momoPayConfigurations.MerchantToken);
                            requestMessage.Method = HttpMethod.Get;
                        }
                        else if (momoPayConfigurations.TransactionType == MOMOPayTransactionType.PayoutRequest)
                        {
                            // A blank MomoPayRemittancesPrimaryKey means no X-Callback-Url header
                            // is sent. X-Reference-Id comes from the configuration.
                            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", MoMoPayAPIToken);
                            if (!string.IsNullOrWhiteSpace(MomoPayRemittancesPrimaryKey))
                            {
                                requestMessage.Headers.Add("X-Callback-Url", MomoPayRemittancesPrimaryKey.TrimEnd('/') + MOMOPayConstants.ProviderCallBackURL.TrimEnd('/'));
                            }
                            requestMessage.Headers.Add("X-Reference-Id", momoPayConfigurations.RequestReferenceId);

                            requestMessage.Method = HttpMethod.Post;
                            requestMessage.Content = new StringContent(req);
                        }
                        else if (momoPayConfigurations.TransactionType == MOMOPayTransactionType.GetPayoutStatus)
                        {
                            // The status call is a GET with no body. Its reference id is already
                            // in the URL built by SendMessage.
                            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", MoMoPayAPIToken);
                            requestMessage.Method = HttpMethod.Get;
                        }
                    }
                    else if (momoPayConfigurations.TransactionType == MOMOPayTransactionType.PayoutTransferRequest
                        || momoPayConfigurations.TransactionType == MOMOPayTransactionType.GetPayoutTransferStatus)
                    {
                        // Transfer calls use the cached API token together with the disbursement
                        // subscription key.
                        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", MoMoPayAPIToken);
                        requestMessage.Headers.Add("X-Target-Environment", MoMoPayTargetEnvironment);
                        requestMessage.Headers.Add("Ocp-Apim-Subscription-Key", MomoPayDisbursmentPrimaryKey);
                        if (momoPayConfigurations.TransactionType == MOMOPayTransactionType.PayoutTransferRequest)
                        {
                            requestMessage.Headers.Add("X-Reference-Id", momoPayConfigurations.RequestReferenceId);

                            requestMessage.Content = new StringContent(req);
                            requestMessage.Method = HttpMethod.Post;
                        }
                        else
                        {
                            requestMessage.Method = HttpMethod.Get;
                        }
                    }
                    else if (momoPayConfigurations.TransactionType == MOMOPayTransactionType.RefundRequest
                        || momoPayConfigurations.TransactionType == MOMOPayTransactionType.GetRefundStatus)
                    {
                        // Refund calls use the merchant token from the configuration but the
                        // disbursement subscription key.
                        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", momoPayConfigurations.MerchantToken);
                        requestMessage.Headers.Add("X-Target-Environment", MoMoPayTargetEnvironment);
                        requestMessage.Headers.Add("Ocp-Apim-Subscription-Key", MomoPayDisbursmentPrimaryKey);
                        if (momoPayConfigurations.TransactionType == MOMOPayTransactionType.RefundRequest)
                        {
                            requestMessage.Headers.Add("X-Reference-Id", momoPayConfigurations.RequestReferenceId);

                            requestMessage.Content = new StringContent(req);
                            requestMessage.Method = HttpMethod.Post;
                        }
                        else
                        {
                            requestMessage.Method = HttpMethod.Get;
                        }
                    }
                    else
                    {
                        // Handles the remaining types, including user, key and token creation,
                        // CreateBCAuth, and the OAuth2 token types. The helper methods below
                        // decide each header.
                        if (momoPayConfigurations.TransactionType == MOMOPayTransactionType.CreateUser)
                        {
                            requestMessage.Headers.Add("X-Reference-Id", APIReferenceId);
                        }
                        // The Basic and API-bearer type sets share no member, so at most one of
                        // these two blocks assigns the Authorization header.
                        if (CheckIfRequireAPIBasicAuth(momoPayConfigurations.TransactionType))
                        {
                            byte[] byteArray = Encoding.ASCII.GetBytes(APIReferenceId + ":" + APIKey);
                            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(byteArray));
                        }
                        if (CheckIfRequireAPIBearerAuth(momoPayConfigurations.TransactionType))
                        {
                            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", MoMoPayAPIToken);
                        }
                        if (CheckIfRequireMerchantBearerAuth(momoPayConfigurations.TransactionType))
                        {
                            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", MerchantsTokens[momoPayConfigurations.MerchantRefId]);
                        }
                        // Picks which subscription key to send from the product that
                        // GetMoMoPayProduct assigns to the type.
                        if (GetMoMoPayProduct(momoPayConfigurations.TransactionType) == MoMoPayProduct.Disbursement)
                        {
                            requestMessage.Headers.Add("Ocp-Apim-Subscription-Key", MomoPayDisbursementWithNewCapabilitiesPrimaryKey);
                        }
                        else if (GetMoMoPayProduct(momoPayConfigurations.TransactionType) == MoMoPayProduct.CollectionWithNewCapabilities)
                        {
                            requestMessage.Headers.Add("Ocp-Apim-Subscription-Key", CollectionWithNewCapabilitiesPrimaryKey);
                        }
                        else
                        {
                            requestMessage.Headers.Add("Ocp-Apim-Subscription-Key", MomoPayCollectionPrimaryKey);
                        }
                        if (CheckIfTransactionNeedEnvironment(momoPayConfigurations.TransactionType))
                        {
                            requestMessage.Headers.Add("X-Target-Environment", MoMoPayTargetEnvironment);
                        }
                        // When MomoPayRemittancesPrimaryKey is set, its value without trailing
                        // slashes is the base of the callback URL; otherwise the base is
                        // GetURLBase. RequestReferenceId is appended after ProviderCallBackURL.
                        if (CheckIfRequireCallBack(momoPayConfigurations.TransactionType))
                        {
                            if (!string.IsNullOrWhiteSpace(MomoPayRemittancesPrimaryKey))
                            {
                                requestMessage.Headers.Add("X-Callback-Url", MomoPayRemittancesPrimaryKey.TrimEnd('/') + MOMOPayConstants.ProviderCallBackURL + momoPayConfigurations.RequestReferenceId);
                            }
                            else
                            {
                                requestMessage.Headers.Add("X-Callback-Url", GetURLBase + MOMOPayConstants.ProviderCallBackURL + momoPayConfigurations.RequestReferenceId);
                            }
                        }
                        // Form-encoded body. For example, MerchantLoginValue "123" gives
                        // login_hint "ID:123/MSISDN".
                        if (momoPayConfigurations.TransactionType == MOMOPayTransactionType.CreateBCAuth)
                        {
                            requestMessage.Content = new FormUrlEncodedContent(
                                new[]
                                {
                                    new KeyValuePair<string, string>("login_hint", ("ID:" + momoPayConfigurations.MerchantLoginValue + "/MSISDN")),
                                    new KeyValuePair<string, string>("scope", "profile"),
                                    new KeyValuePair<string, string>("access_type","online")
                                });
                        }
                        // Exchanges the BcAuthRefId from the configuration for a token using the
                        // CIBA grant type.
                        if (momoPayConfigurations.TransactionType == MOMOPayTransactionType.CreateOAuth2Token
                            || momoPayConfigurations.TransactionType == MOMOPayTransactionType.GenerateOAuth2Token)
                        {
                            requestMessage.Content =
                                new FormUrlEncodedContent(new[]
                                {
                                    new KeyValuePair<string, string>("grant_type", "urn:openid:params:grant-type:ciba"),
                                    new KeyValuePair<string, string>("auth_req_id", momoPayConfigurations.BcAuthRefId)
                                });
                        }
                        if (momoPayConfigurations.TransactionType == MOMOPayTransactionType.PayoutRequest
                            || momoPayConfigurations.TransactionType == MOMOPayTransactionType.PayoutTransferRequest)
                        {
                            requestMessage.Headers.Add("X-Reference-Id", momoPayConfigurations.RequestReferenceId);
                        }
                    }

                    try
                    {
                        // Creation and token calls are POSTs. Their body is attached only when a
                        // request string was given; CreateKey and GenerateToken pass null.
                        if (momoPayConfigurations.TransactionType == MOMOPayTransactionType.CreateUser
                            || momoPayConfigurations.TransactionType == MOMOPayTransactionType.CreateKey
                            || momoPayConfigurations.TransactionType == MOMOPayTransactionType.GenerateToken)
                        {
                            StringContent content = null;
                            if (req != null)
                            {
                                content = new StringContent(req);
                            }
                            requestMessage.Method = HttpMethod.Post;
                            requestMessage.Content = content;
                        }
                        else if (momoPayConfigurations.TransactionType == MOMOPayTransactionType.CreateBCAuth
                            || momoPayConfigurations.TransactionType == MOMOPayTransactionType.GenerateOAuth2Token)
                        {
                            requestMessage.Method = HttpMethod.Post;
                        }

                        // Blocks on the send. With the default completion option, the body is read
                        // before Result returns.
                        responseMessage = httpClient.SendAsync(requestMessage).Result;
                    }
                    catch (Exception ex)
                    {
                        // The exception is logged and not rethrown, so responseMessage stays null
                        // and callers see null.
                        LogException(ex);
                        LogManager.LogMessage(ex.ToString(), Framework.Definitions.LogSeverity.fatal);
                    }
                    finally
                    {
                        // Runs whether or not the send succeeded. For the types that
                        // CheckIfResponseHoldsSecret flags, the body is replaced by "[hidden]" in
                        // the log. A null response logs an empty body.
                        LogManager.LogMessage(string.Format("HostId {0} URL:{1} , Response:{2}", HostID, url, CheckIfResponseHoldsSecret(momoPayConfigurations.TransactionType) ? "[hidden]" : responseMessage?.Content?.ReadAsStringAsync()?.Result), Framework.Definitions.LogSeverity.fatal);
                    }
                }
            }
            return responseMessage;
        }

        /// <summary>
        /// Masks CreateKey responses, which carry the API key, and the responses of the Basic-auth
        /// types, which carry tokens.
        /// </summary>
        private bool CheckIfResponseHoldsSecret(MOMOPayTransactionType transactionType)
        {
            return transactionType == MOMOPayTransactionType.CreateKey
                || CheckIfRequireAPIBasicAuth(transactionType);
        }

        /// <summary>
        /// Only CreateBCAuth gets an X-Callback-Url header from the fallback branch.
        /// </summary>
        private bool CheckIfRequireCallBack(MOMOPayTransactionType transactionType)
        {
            return transactionType == MOMOPayTransactionType.CreateBCAuth;
        }

        /// <summary>
        /// Transfer calls map to Disbursement, and CreateBCAuth and GenerateOAuth2Token map to
        /// CollectionWithNewCapabilities. Every other type maps to Collection.
        /// </summary>
        private MoMoPayProduct GetMoMoPayProduct(MOMOPayTransactionType transactionType)
        {
            if (transactionType == MOMOPayTransactionType.PayoutTransferRequest
                || transactionType == MOMOPayTransactionType.GetPayoutTransferStatus)
            {
                return MoMoPayProduct.Disbursement;
            }
            else if (transactionType == MOMOPayTransactionType.CreateBCAuth
                || transactionType == MOMOPayTransactionType.GenerateOAuth2Token)
            {
                return MoMoPayProduct.CollectionWithNewCapabilities;
            }
            return MoMoPayProduct.Collection;
        }

        /// <summary>
        /// These types authenticate with the API user id and API key as Basic credentials.
        /// </summary>
        private bool CheckIfRequireAPIBasicAuth(MOMOPayTransactionType transactionType)
        {
            return transactionType == MOMOPayTransactionType.CreateOAuth2Token
                || transactionType == MOMOPayTransactionType.GenerateToken
                || transactionType == MOMOPayTransactionType.GenerateOAuth2Token;
        }

        private bool CheckIfRequireMerchantBearerAuth(MOMOPayTransactionType transactionType)
        {
            return false;
        }

        /// <summary>
        /// CreateBCAuth is the only fallback type that sends the cached API token as bearer.
        /// </summary>
        private bool CheckIfRequireAPIBearerAuth(MOMOPayTransactionType transactionType)
        {
            return transactionType == MOMOPayTransactionType.CreateBCAuth;
        }

        /// <summary>
        /// Types listed here get an X-Target-Environment header in the fallback branch. The three
        /// creation types are not listed.
        /// </summary>
        private bool CheckIfTransactionNeedEnvironment(MOMOPayTransactionType transactionType)
        {
            return transactionType == MOMOPayTransactionType.GetPayoutStatus
                || transactionType == MOMOPayTransactionType.RequestToPayRequest
                || transactionType == MOMOPayTransactionType.GetRequestToPayStatus
                || transactionType == MOMOPayTransactionType.oauth2V1Userinfo
                || transactionType == MOMOPayTransactionType.PayoutTransferRequest
                || transactionType == MOMOPayTransactionType.PayoutRequest
                || transactionType == MOMOPayTransactionType.CreateBCAuth
                || transactionType == MOMOPayTransactionType.CreateOAuth2Token
                || transactionType == MOMOPayTransactionType.GenerateOAuth2Token;
        }

        public override ExternalResponseBase SendMessageOnConnected(ExternalRequestBase Message)
        {
            throw new NotImplementedException();
        }
    }
}
