using System;
using System.Collections.Generic;
using Common.Message.SurveyManagement;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The API token that the app sends in the header AuthorizationHeader, the key it signs its requests with, the merchant and terminal they name, and the questions of the newest survey while the user has not answered it
    /// </summary>
    public class LoginRes : PayLinkResponseBase
    {
        public string AuthToken { get; set; }
        public string SecureHashKey { get; set; }
        public DateTime? AuthTokenExpireTime { get; set; }
        public string UserName { get; set; }
        public string FullName { get; set; }
        public string UserType { get; set; }
        public bool ForceChangePassword { get; set; }
        public string MerchantId { get; set; }
        public string MerchantName { get; set; }
        public string TerminalId { get; set; }
        public List<Question> SurveyQuestions { get; set; }
    }
}
