/*
 * Holds audit message kinds as string constants. Each value equals its own identifier, so
 * nameof(AMSTransactionAuditMessage) and the value compare equal.
 */
using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public class AMSConstants
    {
        public const string AMSBalanceAuditMessage = "AMSBalanceAuditMessage";
        public const string AMSBalanceLimitAuditMessage = "AMSBalanceLimitAuditMessage";
        public const string AMSTransactionAuditMessage = "AMSTransactionAuditMessage";
        public const string AMSBalanceAuditBalanceErrorMessage = "AMSBalanceAuditBalanceErrorMessage";
    }
}
