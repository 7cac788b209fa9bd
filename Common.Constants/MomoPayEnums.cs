/*
 * Groups MoMoPay callback and stage enums. The callback status and type take their values from
 * MomoPayTransferHoldRason and MOMOPayConstants.MOMOPayCallBackType, so a cast between them keeps
 * the same number; for example, Refund is 2.
 */
namespace Common.Constants
{
    public class MomoPayEnums
    {
        public enum EnumMomopayCallbackstatus
        {
            Refund = MomoPayTransferHoldRason.Refund,
        }

        public enum EnumMomopayCallbacktype
        {
            Transferamounttomerchant = MOMOPayConstants.MOMOPayCallBackType.Transferamounttomerchant,
        }

        public enum EnumMomopayStageAction
        {
            TransferAmountToMerchant = 1,
        }

        public enum EnumMomopayStatus
        {
            Success,
            Fail,
        }
    }
}
