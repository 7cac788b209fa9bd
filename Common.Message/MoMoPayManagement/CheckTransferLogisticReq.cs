/*
 * Transfer check request for a merchant's transaction, keyed by a Guid reference, with an optional
 * logistic amount.
 */
using System;
using Framework.Definitions;

namespace Common.Message.MoMoPayManagement
{
    public class CheckTransferLogisticReq : RequestBase
    {
        public int MerchantRefId { get; set; }
        public Guid ReferenceId { get; set; }
        public long TransactionId { get; set; }
        /// <summary>
        /// A null value means no logistic amount was given, which differs from zero.
        /// </summary>
        public long? TransactionLogisticAmount { get; set; }
    }
}
