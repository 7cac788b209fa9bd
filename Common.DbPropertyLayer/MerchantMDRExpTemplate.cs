/*
 * Holds one rule of a merchant settlement's exceptional MDR template for a channel and a terminal
 * type, with a version status. The boolean flags mark which kinds of rule apply, such as amount,
 * BIN, installment, MCC, MID and seasonal.
 */
using Common.Constants;
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class MerchantMDRExpTemplate
    {
        public int VersionStatus { get; set; }
        public long MerchantSettlementId { get; set; }
        public long Id { get; set; }
        public int ChanelId { get; set; }
        /// <summary>
        /// RuleOrder is a string, so any ordering of rules by it is textual, not numeric.
        /// </summary>
        public string RuleOrder { get; set; }
        public int TerminalTypeId { get; set; }
        public bool IsAmountRule { get; set; }
        public bool IsBinRule { get; set; }
        public bool IsInstallment { get; set; }
        public bool IsMCCRule { get; set; }
        public bool IsMIDRule { get; set; }
        public bool IsSeasonalRule { get; set; }
    }
}
