using Common.Constants;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.ApplePay
{
    /// <summary>
    /// A merchant session that Apple Pay's session service is asked for (its validation URL), for the merchant identifier, its
    /// shown name and the page's domain (initiative web)
    /// </summary>
    public class StartSessionReq : ExternalRequestBase
    {
        public ApplePayConstants.TrasnactionType ApplePayTransactionType { get; set; }
        public string ValidationURL { get; set; }
        public string merchantIdentifier { get; set; }
        public string displayName { get; set; }
        public string initiative { get; set; }
        public string initiativeContext { get; set; }
    }
}
