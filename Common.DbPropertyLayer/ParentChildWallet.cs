/*
 * Extends WalletAccount with a deploy date, terminal and name fields, and a TotalCount. Every
 * inherited member comes from WalletAccount unchanged.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class ParentChildWallet : WalletAccount
    {
        public DateTime? DeployDate { get; set; }
        public string mVisaAccountId { get; set; }
        public bool? mVisaMerchantTerminal { get; set; }
        public string Name { get; set; }
        public string TerminalId { get; set; }
        public int TotalCount { get; set; }
    }
}
