/*
 * Exposes the MOMOPay callback status and callback type enum members as int constants, each one
 * the cast of a single member. This lets code compare them with int fields without casting.
 */
namespace Common.Message.IntegrationMessages.MOMOPay
{
    /// <summary>
    /// The callback request statuses and types as ints (MomoPayCallBackRequest.CallBackStatus, CallBackType), as some MoMo Pay files name them
    /// </summary>
    public class CallBackStatus
    {
        /// <summary>
        /// Because these are const, their values are copied into calling code at compile time, so
        /// callers must be rebuilt if the enum values change.
        /// </summary>
        public const int NEW = (int)Constants.MOMOPayConstants.MOMOPayCallBackStatus.NEW;
        public const int InProgress = (int)Constants.MOMOPayConstants.MOMOPayCallBackStatus.InProgress;
        public const int ToBeProcessed = (int)Constants.MOMOPayConstants.MOMOPayCallBackStatus.ToBeProcessed;
        public const int PROCESSED = (int)Constants.MOMOPayConstants.MOMOPayCallBackStatus.PROCESSED;
        public const int Completed = (int)Constants.MOMOPayConstants.MOMOPayCallBackStatus.Completed;
        public const int Failed = (int)Constants.MOMOPayConstants.MOMOPayCallBackStatus.Failed;
        public const int ERROR = (int)Constants.MOMOPayConstants.MOMOPayCallBackStatus.ERROR;
    }

    /// <summary>
    /// Follows the same pattern for the callback types, with two int constants.
    /// </summary>
    public class MOMOPayCallBackType
    {
        public const int CheckTransferLogisticStatus = (int)Constants.MOMOPayConstants.MOMOPayCallBackType.CheckTransferLogisticStatus;
        public const int CheckTransferStatusAutoSettlement = (int)Constants.MOMOPayConstants.MOMOPayCallBackType.CheckTransferStatusAutoSettlement;
    }
}
