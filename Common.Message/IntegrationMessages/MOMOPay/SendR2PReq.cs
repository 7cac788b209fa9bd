/*
 * An R2P request that holds decimal amount and fee fields next to string amount and currency
 * fields. Nothing in this class links TxnAmount to amount, so each is set on its own. The payer is
 * a Payer.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MOMOPay
{
    public class SendR2PReq : ExternalRequestBase
    {
        public decimal TxnAmount { get; set; }
        public decimal PercentageConvenienceFees { get; set; }
        public decimal FixedConvenienceFees { get; set; }
        public bool TipsEnabled { get; set; }
        public int? MerchantRefId { get; set; }
        public string amount { get; set; }
        public string currency { get; set; }
        public string externalId { get; set; }
        public string payeeNote { get; set; }
        public Payer payer { get; set; }
        public string payerMessage { get; set; }
    }
}
