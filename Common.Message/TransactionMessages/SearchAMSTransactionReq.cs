/*
 * Request filtering AMS transactions by bank, merchant, transaction id, date range, type ids and
 * several flags, with DisplayStart and DisplayLength ints.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class SearchAMSTransactionReq : TransformRequestBase
    {
        public long? BankId { get; set; }
        public int DisplayLength { get; set; }
        public int DisplayStart { get; set; }
        public bool IsSettled { get; set; }
        public bool IsWithdrawal { get; set; }
        public bool MerchantIsSVA { get; set; }
        public bool AggregatorSubMerchant { get; set; }
        /// <summary>
        /// endDate and startDate are lower-case, unlike the other properties; both are nullable, so
        /// unset bounds stay null.
        /// </summary>
        public DateTime? endDate { get; set; }
        public int? MerchantRefID { get; set; }
        public DateTime? startDate { get; set; }
        /// <summary>
        /// TransactionTypeId and TypeId are both non-nullable ints that default to 0.
        /// </summary>
        public int TransactionTypeId { get; set; }
        public long? TrxnID { get; set; }
        public int TypeId { get; set; }
    }
}
