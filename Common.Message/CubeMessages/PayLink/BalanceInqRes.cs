using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The merchant's balance in the currency's smallest unit: its settled (AMS) balance, its running credits and debits not yet
    /// settled, and their sum
    /// </summary>
    public class BalanceInqRes : PayLinkResponseBase
    {
        public long Balance { get; set; }
        public long RunningCredit { get; set; }
        public long RunningDebit { get; set; }
        public long AvailableBalance { get; set; }
        public string Currency { get; set; }
    }
}
