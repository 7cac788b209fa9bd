using System.Linq;
using Common.Constants;
using Common.Exceptions;
using Common.Message.FinancialTransactions.Operation;
using Framework.Core;
using Framework.Core.BackgroundJobs;
using SOLRANEX.DBHelper;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// A MoMo Pay transaction of the user's merchant (or sub-merchant) whose transfer after delivery is pending is transferred now (MomoPayTransferAfterDeliveryBgJob's
    /// Transfer, as its schedule does on the settlement day); its status check settles it
    /// </summary>
    public class FinancialTransactionsOperationSettleNowService : FinancialTransactionsOperationBase<SettleNowReq, SettleNowRes>
    {
        protected override void ExecuteInternal(SettleNowReq requestParameter, SettleNowRes responseParameter)
        {
            var due = MomoPayTransferAfterDeliveryStatusDbHelper.GetByTxnId(requestParameter.TransactionId);
            if (due == null || !IsOwn(due.MerchantRefId) || due.Status != MomoPayTransferAfterDeliveryStatusEum.Pending)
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
