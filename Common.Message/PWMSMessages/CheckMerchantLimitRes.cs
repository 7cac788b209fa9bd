/*
 * Limit check result with separate flags: IsOrderValid, IsCheckBalanceBACC, IsSVAAcc, and the
 * balance-limit and transaction-limit checks. It also holds an int limit status, the MW action
 * code and message, and text to be logged.
 */
using Framework.Definitions;
using Framework.Definitions.Cube;
using System;
using System.Collections.Generic;

namespace Common.Message.PWMSMessages
{
    public class CheckMerchantLimitRes : CubeResponseBase
    {
        public bool IsCheckBalanceBACC { get; set; }
        public bool IsOrderValid { get; set; }
        public bool IsSVAAcc { get; set; }
        public bool IsValidMerchantBalanceLimit { get; set; }
        /// <summary>
        /// The only nullable flag. Null means no verdict was set, which differs from false, while
        /// the plain bools read false when unset.
        /// </summary>
        public bool? IsValidTransaction { get; set; }
        public bool IsValidTransactionLimit { get; set; }
        public string MessageToBeLogged { get; set; }
        public string MWActionCode { get; set; }
        public string MWMessage { get; set; }
        public int TransactionLimitStatus { get; set; }
    }
}
