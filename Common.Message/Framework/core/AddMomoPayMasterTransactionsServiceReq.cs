/*
 * Request that carries a MomoPay master transaction's ids, external receipt number, RRN and
 * merchant reference, together with its bank, currency, host and master merchant account, and the
 * data of the sub-merchants whose parts make up the master transaction.
 */
using Common.DbPropertyLayer;
using Framework.Definitions;

namespace Common.Message.Framework.core
{
    public class AddMomoPayMasterTransactionsServiceReq : RequestBase
    {
        public long BankId { get; set; }
        public int CurrencyCodeId { get; set; }
        public int? HostRefId { get; set; }
        public long MasterMerchantMomoPayAccountId { get; set; }
        public string MasterTransactionExternalReceiptNo { get; set; }
        public long MasterTransactionId { get; set; }
        public decimal? MasterTransactionRRN { get; set; }
        public string MerchantReference { get; set; }
        public MomoPaySubMerchantsData MomoPaySubMerchantsData { get; set; }
    }
}
