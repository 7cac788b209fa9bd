using Common.Constants;
using Newtonsoft.Json;
using SOLRANEX.Security;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Framework.Manager
{
    /// <summary>
    /// Sends push notifications to a device (its Firebase token) through the push service at the parameter
    /// PushNotificationServiceUrl, in the background; the request and the answer are logged
    /// </summary>
    public static class PushNotificationManager
    {
        /// <summary>
        /// A push without a message, that tells the app on the device to fetch what changed
        /// </summary>
        public static void Notify(string fBToken)
        {
            NotifyAsync(fBToken, 0, null, 0, CUBELang.English, null);
        }

        public static void NotifyAsync(string fBToken, int channel, string message, long userNotificationId, CUBELang language, string referenceId,
            string title = null, string category = null)
        {
            Task.Run(() =>
            {
                try
                {
                    var request = JsonConvert.SerializeObject(new
                    {
                        to = fBToken,
                        body = message,
                        title,
                        data = new { channel, userNotificationId, language = language.ToString(), referenceId, category }
                    });
                    using (var client = new HttpClient())
                    {
                        var answer = client.PostAsync(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.PushNotificationServiceUrl),
                            new StringContent(request, Encoding.UTF8, "application/json")).Result;
                        LogManager.LogCommunicationMessage(null, null, RC5DataEncryption.EncryptData(request),
                            RC5DataEncryption.EncryptData(answer.Content.ReadAsStringAsync().Result), 0, null, null, null, null, 0, null, 0, "PushNotification");
                    }
                }
                catch (Exception ex)
                {
                    LogManager.LogException(ex);
                }
            });
        }
    }
}
