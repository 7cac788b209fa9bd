/*
 * One merchant as the merchant app shows it: MerchantName and MerchantNameAr, address, contact
 * phone, bank, category, a MoMo Pay flag and its terminals.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    public class FetchMerchantDetailsRes : PayLinkResponseBase
    {
        public string MerchantId { get; set; }
        public string MerchantName { get; set; }
        public string MerchantNameAr { get; set; }
        public string Address1 { get; set; }
        public string ContactPersonPhone { get; set; }
        /// <summary>
        /// Nullable, so a merchant can come back with no category code.
        /// </summary>
        public long? CategoryCodeId { get; set; }
        public string BankName { get; set; }
        public bool IsMoMoPay { get; set; }
        /// <summary>
        /// Terminals as MerchantAppTerminal entries; nothing initialises the list, so it is null
        /// until filled.
        /// </summary>
        public List<MerchantAppTerminal> Terminals { get; set; }
    }
}
