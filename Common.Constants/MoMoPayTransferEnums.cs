/*
 * Gathers MoMoPay transfer, refund, settlement and reporting values. Several enums alias members
 * of TransactionType, AMSTransactionType or MomoPayTransferHoldRason, so their numbers stay
 * identical to the source's. A few classes hold int constants instead of enum members.
 */
namespace Common.Constants
{
    /// <summary>
    /// Why a merchant's transfer after delivery is held (MomoPayTransferAfterDeliveryStatus.HoldReason; 3 is a request to pay from the merchant to the OVA)
    /// </summary>
    public enum MomoPayTransferHoldRason
    {
        /// <summary>
        /// The values are 1, 2 and 4, so casting 3 gives a value that has no name in this enum.
        /// </summary>
        MerchantIsDisabled = 1,
        Refund = 2,
        SharedTansactionsBalanceCheck = 4,
    }

    /// <summary>
    /// Members run 0 to 5 in declaration order. failed is an alias equal to Failed (4), so both
    /// names parse to 4, and ToString of 4 may return either name.
    /// </summary>
    public enum MomoPayTransferAfterDeliveryStatusEum
    {
        Pending,
        Requested,
        Transferred,
        Successful,
        Failed,
        CheckTransferStatusError,
        failed = Failed,
    }

    public enum MoMoPayCallBackRequestRerunTimes
    {
        /// <summary>
        /// First is 1, so a rerun count of zero has no name here.
        /// </summary>
        First = 1,
    }

    public enum Reported2StatusEnum
    {
        NotReported,
        Merchant,
    }

    public enum NotifyStatus
    {
        UnReported,
        NotificationError,
    }

    public class RefundRequestStatus
    {
        /// <summary>
        /// These are plain ints, not enum members, so they mix with integers without casts.
        /// ToRefund (0) is also the default of an unset int.
        /// </summary>
        public const int ToRefund = 0;
        public const int InProgress = 1;
        public const int Completed = 2;
        public const int Failed = 3;
    }

    public enum MomoPayTransactionStage
    {
        GetRefundStatus = 1,
    }

    public enum MomoPayTransactionStatus
    {
        Successful,
        Failed,
    }

    public enum MoMoPayRefundStage
    {
        MerchantAuthorization = 1,
    }

    public class MoMoPayStatus
    {
        /// <summary>
        /// Success is 0, the same number as CommunicationSuccess below.
        /// </summary>
        public const int Success = 0;
        public const int Failure = 1;
    }

    public enum enRefundTransferStatus
    {
        Success,
        Refund,
        Reject,
    }

    public enum enSettlementAfterDeliveryStage
    {
        VerifyOVAToMerchantFeesAndTransfer = 1,
    }

    public enum enMomoPayHoldReason
    {
        /// <summary>
        /// Takes its value, 4, from MomoPayTransferHoldRason, so casting between the two enums
        /// keeps this reason.
        /// </summary>
        SharedTansactionsBalanceCheck = MomoPayTransferHoldRason.SharedTansactionsBalanceCheck,
    }

    public enum TxnTypeConstants
    {
        Purchase = TransactionType.Sale,
    }

    public class AMSTransactionConstants
    {
        public enum AMSTransactionType
        {
            /// <summary>
            /// The Constants. prefix reaches the namespace-level enum. Inside this class, the
            /// nested enum of the same name would otherwise hide it; the same holds in
            /// OtherConstants below.
            /// </summary>
            Withdrawal = Constants.AMSTransactionType.Withdrawal,
        }
    }

    public class OtherConstants
    {
        public enum AMSTransactionType
        {
            WithdrawCommission = Constants.AMSTransactionType.WithdrawCommission,
        }
    }

    public class CommunicationConstants
    {
        public const int CommunicationSuccess = 0;
    }

    public class MwDefinitions
    {
        public enum ReportingServices
        {
            Success,
            Failed,
        }
    }
}
