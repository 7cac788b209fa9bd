/*
 * Sends notification and SMS messages to an HTTP host over one of several request styles, chosen
 * by MomoPaySMSVersion and by whether a password is set. SendMessage builds the target URL from
 * ServerIP, ServerPort and the configured notification type, serializes the message to JSON and
 * passes it to RequestToMOMOPayNotification. That method picks the transport: a JSON POST with an
 * API key, a query-string GET carrying user name and password, or a bearer-token POST. For the
 * bearer variant, SetAccessToken fills the shared MoMoPayVersionTwoToken field before the first
 * send, and again after an Unauthorized reply.
 */
using Common.Message.IntegrationMessages;
using Common.Constants;
using Common.Exceptions;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.Security;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Common.Message.IntegrationMessages.MOMOPayNotification;
using Newtonsoft.Json;
using System.Web;
using Common.Message.IntegrationMessages.MOMOPay;

namespace SOLRANEX.HostsCommunicatorEngine
{
    public class MOMOPayNotificationCommunicator : HostsCommunicatorWithVariables
    {
        /// <summary>
        /// Nothing is opened here because each send creates and disposes its own HttpClient, so
        /// this always reports success.
        /// </summary>
        public override bool Connect()
        {
            return true;
        }

        /// <summary>
        /// No connection is held between sends, so there is nothing to close and this always
        /// returns true.
        /// </summary>
        public override bool Disconnect()
        {
            return true;
        }

        /// <summary>
        /// Returns a SharedRes with the response body text and status code, or null when the
        /// request produced no response.
        /// </summary>
        public override ExternalResponseBase SendMessage(ExternalRequestBase Message, 
            AdditionalConfigurations additionalConfigurations)
        {
            MOMOPayNotificationConfigurations configurations = (MOMOPayNotificationConfigurations)additionalConfigurations;
            HttpResponseMessage httpResponseMessage = null;
            string url = ServerIP?.Trim('/');
            bool isSMSVersionTwo = false;
            // A port of zero or less leaves the URL without a port suffix.
            if (ServerPort > default(int))
            {
                url += $":{ServerPort}";
            }

            // Notification types other than these two add no path, so the request goes to host and
            // port only.
            if (configurations.NotificationType == MOMOPayNotificationConstants.MOMOPayNotificationType.NotificationV0)
            {
                url += MOMOPayNotificationConstants.NotificationURL;
            }
            else if (configurations.NotificationType == MOMOPayNotificationConstants.MOMOPayNotificationType.SMSVersionTwo)
            {
                url += MOMOPayNotificationConstants.SMSMTURL;
                isSMSVersionTwo = true;
            }

            // A token is fetched only when none is cached; SetAccessToken throws on failure, so no
            // send is attempted without one.
            if (isSMSVersionTwo && string.IsNullOrWhiteSpace(MoMoPayVersionTwoToken))
            {
                SetAccessToken();
            }

            httpResponseMessage = RequestToMOMOPayNotification(Newtonsoft.Json.JsonConvert.SerializeObject(Message),
                url, configurations);

            if (httpResponseMessage != null)
            {
                // Any Unauthorized reply, whatever the notification type, clears the cached token,
                // fetches a fresh one and resends exactly once; a second Unauthorized is returned
                // as is.
                if (httpResponseMessage.StatusCode == HttpStatusCode.Unauthorized)
                {
                    MoMoPayVersionTwoToken = null;
                    SetAccessToken();
                    httpResponseMessage = RequestToMOMOPayNotification(Newtonsoft.Json.JsonConvert.SerializeObject(Message),
                    url, configurations);
                }
                // Reading the body blocks on the async call; the body text is what ends up in
                // ResponseStr.
                var responseCode = httpResponseMessage.Content.ReadAsStringAsync().Result;
                LogManager.LogMessage("Response Code " + responseCode, MessageEventTypes.Test);

                return new SharedRes() { ResponseStr = responseCode, ResponseCode = httpResponseMessage.StatusCode };
            }
            return null;
        }
        /// <summary>
        /// Requests a token from the token path on the same host and caches it in
        /// MoMoPayVersionTwoToken for later sends.
        /// </summary>
        private void SetAccessToken()
        {
            string url = ServerIP?.Trim('/');
            if (ServerPort > default(int))
            {
                url += $":{ServerPort}";
            }
            url += MOMOPayNotificationConstants.GetAccessTokenURL;

            // A null body with the GetAccessTokenSMSVersionTwo type selects the form-encoded
            // client credentials request in RequestToMOMOPayNotification.
            var httpResponseMessage = RequestToMOMOPayNotification(req: null, url: url,
                momoPayNotificationCofiguration: new MOMOPayNotificationConfigurations()
                {
                    NotificationType = MOMOPayNotificationConstants.MOMOPayNotificationType.GetAccessTokenSMSVersionTwo
                });
            // A missing response or any status other than OK aborts with an authorization error
            // instead of caching an empty token.
            if (httpResponseMessage == null || httpResponseMessage.StatusCode != HttpStatusCode.OK)
            {
                throw new SOLRANEXException(MwServerConstants.AuthorizationError);
            }

            var response = httpResponseMessage.Content.ReadAsStringAsync().Result;
            if (response == null)
            {
                throw new SOLRANEXException(MwServerConstants.AuthorizationError);
            }
            var result = JsonConvert.DeserializeObject<GenerateTokenRes>(response);
            // If the JSON deserializes to null, the token stays null and the next SMSVersionTwo
            // send will try to fetch it again.
            MoMoPayVersionTwoToken = result?.access_token;
        }
        /// <summary>
        /// Chooses the transport by MomoPaySMSVersion; values other than 1 or 2 send nothing and
        /// return null.
        /// </summary>
        private HttpResponseMessage RequestToMOMOPayNotification(string req, string url, 
            MOMOPayNotificationConfigurations momoPayNotificationCofiguration)
        {
            HttpResponseMessage response = null;
            if (MomoPaySMSVersion == 1)
            {
                if (string.IsNullOrWhiteSpace(APIUserPassword))
                {
                    // This changes the allowed protocols for every connection in the process, not
                    // only this request.
                    System.Net.ServicePointManager.SecurityProtocol = ServicePointManager.SecurityProtocol | SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                    using (HttpClientHandler handler = new HttpClientHandler())
                    {
                        using (var client = new HttpClient(handler))
                        {
                            var requestMessage = new HttpRequestMessage() { RequestUri = new Uri(url), 
                                Method = HttpMethod.Post, 
                                Content = new StringContent(req, Encoding.UTF8, "application/json") };
                            requestMessage.Headers.Add("x-api-key", APIUserId);
                            // A new GUID is generated for every call, so a resend after
                            // Unauthorized carries a different transactionId.
                            requestMessage.Headers.Add("transactionId", Guid.NewGuid().ToString());
                            // The POST is only sent when there is a body; with null the method
                            // returns null.
                            if (req != null)
                            {
                                try
                                {
                                    response = client.SendAsync(requestMessage).Result;
                                }
                                catch (Exception ex)
                                {
                                    // Failures are logged and swallowed, leaving the response null
                                    // for the caller to treat as no reply.
                                    LogException(ex);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The JSON produced by SendMessage is read back to pull out the recipient and
                    // text for the query string.
                    var notificationReq = JsonConvert.DeserializeObject<NotificationReq>(req);
                    var _messageType = "SMS:TEXT";
                    var _recipient = HttpUtility.UrlEncode(notificationReq.to, Encoding.UTF8);
                    var _data = HttpUtility.UrlEncode(notificationReq.body, Encoding.UTF8);
                    // The url already includes the path that SendMessage chose, and
                    // "api?action=sendmessage" is appended after it.
                    string myUrl = url + "api?action=sendmessage&username=" + APIUserId + "&password=" + APIUserPassword + "&recipient=" + _recipient + "&messagetype=" + _messageType + "&messagedata=" + _data;
                    using (var oipClient = new HttpClient(new HttpClientHandler()))
                    {
                        try
                        {
                            var ss = oipClient.GetStringAsync(myUrl).Result;
                            // Only the body text comes back from GetStringAsync; the wrapper's
                            // default status code is OK, so the Unauthorized retry in SendMessage
                            // never applies here.
                            response = new HttpResponseMessage() { Content = new StringContent(ss) };
                        }
                        catch (Exception ex)
                        {
                            LogException(ex);
                        }
                    }
                }
            }
            else if (MomoPaySMSVersion == 2)
            {
                System.Net.ServicePointManager.SecurityProtocol = ServicePointManager.SecurityProtocol | SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                var requestMessage = new HttpRequestMessage() { RequestUri = new Uri(url) };
                requestMessage.Method = HttpMethod.Post;
                // The request message is shared by both branches below; for any other notification
                // type it is built but never sent.
                if (momoPayNotificationCofiguration.NotificationType == MOMOPayNotificationConstants.MOMOPayNotificationType.GetAccessTokenSMSVersionTwo)
                {
                    using (HttpClientHandler handler = new HttpClientHandler())
                    {
                        using (var client = new HttpClient(handler))
                        {
                            requestMessage.Content = new FormUrlEncodedContent(new Dictionary<string, string>{{
                          "client_id", ClientId },{ "client_secret", ClientSecret }
                                    });
                            try
                            {
                                response = client.SendAsync(requestMessage).Result;
                                // Returning inside try still runs the finally block, so the log
                                // entry is written on success and on failure.
                                return response;
                            }
                            catch (Exception ex)
                            {
                                LogException(ex);
                                LogManager.LogMessage(ex.ToString(), MessageEventTypes.Error);
                            }
                            finally
                            {
                                var headerInfo = new StringBuilder();
                                headerInfo.AppendLine($@"Headers  client_id {ClientId}");
                                headerInfo.AppendLine($@"URL {url}");
                                // When the send threw, the response is null and the status code is
                                // logged as blank.
                                headerInfo.AppendLine($"Response Code {response?.StatusCode}");
                                LogManager.LogMessage(headerInfo.ToString(), MessageEventTypes.Test);
                            }
                        }
                    }
                }
                else if (momoPayNotificationCofiguration.NotificationType == MOMOPayNotificationConstants.MOMOPayNotificationType.SMSVersionTwo)
                {
                    using (HttpClientHandler handler = new HttpClientHandler())
                    {
                        using (var client = new HttpClient(handler))
                        {
                            requestMessage.Method = HttpMethod.Post;
                            requestMessage.Headers.Add("x-country-code", CountryCode);
                            // Uses whatever token is cached at call time; SendMessage fetches or
                            // refreshes it before calling here.
                            requestMessage.Headers.Add("Authorization", $@"Bearer {MoMoPayVersionTwoToken}");
                            requestMessage.Content = new StringContent(req, Encoding.UTF8, "application/json");
                            try
                            {
                                response = client.SendAsync(requestMessage).Result;
                                return response;
                            }
                            catch (Exception ex)
                            {
                                LogException(ex);
                                LogManager.LogMessage(ex.ToString(), MessageEventTypes.Error);
                            }
                            finally
                            {
                                var headerInfo = new StringBuilder();
                                headerInfo.AppendLine($@"Headers  x-country-code {CountryCode}");
                                headerInfo.AppendLine($@"Request {req}");
                                headerInfo.AppendLine($@"URL {url}");
                                headerInfo.AppendLine($"Response Code {response?.StatusCode}");
                                LogManager.LogMessage(headerInfo.ToString(), MessageEventTypes.Test);
                            }
                        }
                    }
                }
            }
            // Reached with null when an exception was caught, when no branch sent a request, or
            // with the result of the version 1 paths.
            return response;
        }
    }
}
