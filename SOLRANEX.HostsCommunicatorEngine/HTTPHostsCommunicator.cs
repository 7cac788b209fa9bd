/*
 * Sends a form-encoded POST to the configured host and returns the reply as a list of name=value
 * strings. SendMessage builds a fresh HttpClient for each call, choosing https or http from
 * IsSSLEnabled, and disposes it afterwards. Connect and Disconnect do nothing and report success,
 * and the other overloads throw NotSupportedException.
 */
using Common.Message.IntegrationMessages;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Web;

namespace SOLRANEX.HostsCommunicatorEngine
{
    public class HTTPHostsCommunicator : HostsCommunicatorWithVariables
    {
        HttpClient hostClient;

        public override ExternalResponseBase SendMessage(ExternalRequestBase Message)
        {
            // A request of any other type throws InvalidCastException here, which the outer catch
            // logs and rethrows to the caller.
            MiGSHttpReq migsReq = (MiGSHttpReq)Message;
            MiGSHttpRes migsRes = new MiGSHttpRes();
            try
            {
                // This setting is process-wide, so it also limits the TLS versions that other
                // ServicePointManager connections in the process may use.
                ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
                this.hostClient = null;
                string protoHttp = string.Empty;
                if (this.IsSSLEnabled)
                {
                    WebRequestHandler webRequestHandler = new WebRequestHandler();
                    this.hostClient = new HttpClient(webRequestHandler);
                    protoHttp = "https";
                }
                else
                {
                    this.hostClient = new HttpClient();
                    protoHttp = "http";
                }

                try
                {
                    // ServerPort is not passed to the format.
                    string finalUrl = string.Format(Common.Constants.MiGSConstants.MiGSURLFormat, protoHttp, this.ServerIP);

                    FormUrlEncodedContent formUrlEncodedContent = new FormUrlEncodedContent(migsReq.MiGSRequest);
                    // Failures arrive wrapped in AggregateException and reach the catch below. An
                    // HTTP error status does not throw, so the error body is still read and split.
                    string result = this.hostClient.PostAsync(finalUrl, formUrlEncodedContent).Result.Content.ReadAsStringAsync().Result;
                    // For example, a body a=1&b=2 becomes [a=1, b=2], and the pairs are not
                    // URL-decoded.
                    migsRes.MiGSResponse = result.Split('&');
                }
                catch (Exception ex)
                {
                    this.LogException(ex);
                    // MiGSResponse stays unset on this path.
                    migsRes.RoutingResult = Common.Constants.RoutingResult.InvalidResponse;
                }
                finally
                {
                    this.hostClient.Dispose();
                }
            }
            catch (Exception ex)
            {
                this.LogException(ex);
                throw;
            }
            return migsRes;
        }

        public override bool Connect()
        {
            return true;
        }

        public override bool Disconnect()
        {
            return true;
        }

        public override ExternalResponseBase SendMessageOnConnected(ExternalRequestBase Message)
        {
            throw new NotSupportedException();
        }

        public override ExternalResponseBase SendMessage(ExternalRequestBase Message, AdditionalConfigurations mpgsConfigurations)
        {
            throw new NotSupportedException();
        }

        public override ExternalUPGResponseBase SendMessage(ExternalUPGRequestBase Message)
        {
            throw new NotSupportedException();
        }
    }
}
