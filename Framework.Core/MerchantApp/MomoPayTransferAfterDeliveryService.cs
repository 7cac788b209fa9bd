using System.Linq;
using Common.Constants;
using Common.Exceptions;
using Common.Message.MoMoPayManagement;
using Framework.Core.BackgroundJobs;
using SOLRANEX.DBHelper;

namespace Framework.Core
{
    /// <summary>
    /// The request merchant's MoMo Pay sale was delivered: its pending transfer after delivery is made now (MomoPayTransferAfterDeliveryBgJob's
    /// Transfer, as on its settlement day); the answer is the transfer's MoMo Pay reference, whose check (MomoPayCheckTransferStatus) settles it
    /// </summary>
    public class MomoPayTransferAfterDeliveryService : MerchantAppOperationBase<MomoPayTransferAfterDeliveryServiceReq, MomoPayTransferAfterDeliveryServiceRes>
    {
        protected override void ExecuteInternal(MomoPayTransferAfterDeliveryServiceReq requestParameter, MomoPayTransferAfterDeliveryServiceRes responseParameter)
        {
            var due = MomoPayTransferAfterDeliveryStatusDbHelper.GetByTxnId(requestParameter.TransactionId);
            if (due == null || due.MerchantRefId != requestMerchant.MerchantRefId || due.Status != MomoPayTransferAfterDeliveryStatusEum.Pending)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidTransaction);
            }
            MomoPayTransferAfterDeliveryBgJob.Transfer(due);
            responseParameter.ReferenceId = MoMoPayCallBackManager.PendingRequests.Where(p => p.Value.TransactionId == due.TransactionId
                && p.Value.CallBackType == (int)MOMOPayConstants.MOMOPayCallBackType.TransferAfterDelivery).Select(p => p.Key.ToString()).LastOrDefault();
            responseParameter.Success = true;
        }
    }
}
