/*
 * Per-message settings that add an ApplePayConstants transaction type to the inherited
 * IsWebRequest flag.
 */
using Common.Constants;
using System;
using System.Collections.Generic;

namespace SOLRANEX.HostsCommunicatorEngine
{
    public class ApplePayConfigurations : AdditionalConfigurations
    {
        public ApplePayConstants.TrasnactionType ApplePayTransactionType { get; set; }
    }
}
