using System.Linq;
using Common.Constants;
using Common.Exceptions;
using Common.Message.MoMoPayManagement;
using SOLRANEX.DBHelper;

namespace Framework.Core
{
    /// <summary>
    /// Where the transfer after delivery of the request merchant's sale stands: a transfer that waits for MoMo Pay is checked now, as the
    /// callback manager checks it (ChkTransferStatusAfterDelivery, which settles it once MoMo Pay made it)
    /// </summary>
    public class MomoPayCheckTransferStatusService : MerchantAppOperationBase<MomoPayCheckTransferStatusReq, MomoPayCheckTransferStatusRes>
    {
        protected override void ExecuteInternal(MomoPayCheckTransferStatusReq requestParameter, MomoPayCheckTransferStatusRes responseParameter)
        {
            var transfer = MomoPayTransferAfterDeliveryStatusDbHelper.GetByTxnId(requestParameter.TransactionId);
            if (transfer == null || transfer.MerchantRefId != requestMerchant.MerchantRefId)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidTransaction);
            }
            foreach (var waiting in MoMoPayCallBackManager.PendingRequests.Where(p => p.Value.TransactionId == transfer.TransactionId
                && p.Value.CallBackType == (int)MOMOPayConstants.MOMOPayCallBackType.TransferAfterDelivery).Select(p => p.Key).ToList())
            {
                MoMoPayCallBackManager.CheckNow(waiting);
            }
            transfer = MomoPayTransferAfterDeliveryStatusDbHelper.GetByTxnId(requestParameter.TransactionId);
            responseParameter.Status = transfer.Status.ToString();
            responseParameter.IsSettled = transfer.IsSettled;
            responseParameter.Success = true;
        }
    }
}
